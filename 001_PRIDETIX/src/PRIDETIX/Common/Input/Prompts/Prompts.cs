// Imported by GameMenu_Stats; nothing of the namespace is used.
namespace PRIDETIX.Common.Input.Prompts { }
