// TEMPORARY stand-in for UnityEngine's Time, only so the math compiles alone; delete at merge.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 0.02f;
    }
}
