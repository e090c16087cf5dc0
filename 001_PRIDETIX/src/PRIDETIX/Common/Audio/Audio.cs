// Imported by GameMenu_Stats and GridMenu_JukeBox; nothing of the namespace is used.
namespace PRIDETIX.Common.Audio { }
