// Imported by Actor_Coins; nothing of the namespace is used.
namespace PRIDETIX.Common.Conditions { }
