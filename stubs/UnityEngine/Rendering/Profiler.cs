// Stand-in for UnityEngine.Profiling.Profiler (outside code: Unity engine). Answers from the .NET runtime.
namespace UnityEngine.Profiling
{
    /// <summary>Memory figures and profiler samples.</summary>
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong() { return System.GC.GetTotalMemory(false); }
    }
}
