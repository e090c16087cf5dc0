/*
 * PS4 variant of platform suspension handling. Construction runs the inherited Initialize, and the
 * Subscribe override adds a listener to the resumed event held by the GlobalReferences singleton,
 * so each platform resume is routed into the base Resume with a zero argument. A scene-loaded
 * handler removes itself once the Splash scene loads.
 */
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Security;
using PRIDETIX.Common.UI;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PRIDETIX.Common.Platform
{
    public class PlatformSuspension_PS4 : PlatformSuspension
    {
        public PlatformSuspension_PS4() { Initialize(); }

        protected override void Subscribe()
        {
            // Base subscriptions are registered first, and the resume listener is added on top of
            // them.
            base.Subscribe();

            GlobalReferences references = ScriptableObjectSingleton<GlobalReferences>.instance;
            references.platformResumedEvent.AddListener(PlatformResume);
        }

        /// <summary>
        /// Resume from suspension.
        /// </summary>
        /// <param name="info"></param>
        private void PlatformResume(GameEventInfo info)
        {
            Resume(0d);
        }

        private bool _isShowingP2Disconnect = false;

        private void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "Splash")
            {
                // The handler detaches itself here, so it runs no further after the first Splash
                // load seen while attached.
                SceneManager.sceneLoaded -= SceneLoaded;
            }
        }
    }
}
