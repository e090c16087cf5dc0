// Imported by some files; the typed events themselves (FloatEvent, IntEvent, BoolEvent, StringEvent)
// stand in PRIDETIX.Common.Utility, where their other users find them.
namespace PRIDETIX.Common.GameEvents.GameTypeEvents { }
