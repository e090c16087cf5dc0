// Imported by Coin; nothing of the namespace is used.
namespace PRIDETIX.Common.Serialization { }
