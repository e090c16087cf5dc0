// Stand-in for UnityEngine.QualitySettings (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>The quality level and its settings.</summary>
    public static class QualitySettings
    {
        private static int _level = 2;

        public static string[] names { get; } = { "Low", "Medium", "High" };

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { _level = Mathf.Clamp(index, 0, names.Length - 1); }
    }
}
