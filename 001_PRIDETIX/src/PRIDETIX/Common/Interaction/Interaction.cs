// Imported by PushPullBox, PushPullTrigger and Overloadable_GameEvent(s); nothing of the namespace is used.
namespace PRIDETIX.Common.Interaction { }
