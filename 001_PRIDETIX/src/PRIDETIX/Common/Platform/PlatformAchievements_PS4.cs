/*
 * Achievement store that adds no behaviour of its own and leaves everything to
 * PlatformAchievements.
 */
namespace PRIDETIX.Common.Platform
{
    public class PlatformAchievements_PS4 : PlatformAchievements
    {

        protected override void Initialized()
        {

        }
    }
}
