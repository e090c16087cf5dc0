// Stand-in for the Xbox One console utilities plugin, namespace ConsoleUtils (outside code: Xbox One SDK).
namespace ConsoleUtils
{
    /// <summary>The title's identity from its manifest; the stand-in has no manifest.</summary>
    public static class ConsoleUtilsManager
    {
        public static uint TitleIdInt()
        {
            return 0;
        }

        public static string PrimaryServiceConfigId()
        {
            return string.Empty;
        }
    }
}
