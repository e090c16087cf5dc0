/*
 * Sets and reads back the rich presence of the app's current Xbox user once someone is signed in.
 * Initialize creates the text-systems manager, stores a sign-in predicate and then hands off to
 * the base class. Initialized builds presence data from the primary service config id and the
 * string "playing ", submits it, and requests the user's presence record; PresenceSet and
 * ReceivePresence only log what comes back.
 */
using UnityAOT;
using UnityEngine;

namespace PRIDETIX.Common.Platform
{
    public class PlatformRichPresence_Xbox : PlatformRichPresence
    {
        public PlatformRichPresence_Xbox()
        {
            Initialize();
        }

        public override void Initialize()
        {
            TextSystems.TextSystemsManager.Create(0);

            // The predicate is stored before base.Initialize runs, so it is already set when the
            // base class starts initializing.
            _initPredicate = () => { return Users.UsersManager.IsSomeoneSignedIn; };

            base.Initialize();
        }

        protected override void Initialized()
        {
            Debug.LogError("+++++ Unity INITTT " + this);


            TextSystems.PresenceData presenceData = TextSystems.PresenceService.CreatePresenceData(ConsoleUtils.ConsoleUtilsManager.PrimaryServiceConfigId(), "playing ", null);
            // The set and get requests are both started here without waiting for each other.
            TextSystems.PresenceService.SetPresenceAsync(Users.UsersManager.GetAppCurrentUser().Id, true, presenceData, PresenceSet);
            TextSystems.PresenceService.GetPresenceAsync(Users.UsersManager.GetAppCurrentUser().Id, Users.UsersManager.GetAppCurrentUser().UID, ReceivePresence);
        }

        void ReceivePresence(TextSystems.PresenceRecord obj, GetObjectAsyncOp<TextSystems.PresenceRecord> op)
        {
            Debug.LogError("+++++ Unity UNITY" + obj.UserState + " " + obj.XboxUserId);
        }
        void PresenceSet(UnityPlugin.AsyncStatus status, ActionAsyncOp op)
        {
            if (!op.Success)
            {
                // A failure logs op.Result as a hexadecimal code.
                Debug.LogError("+++++ Unity UNITY Failed to set presence string return code: [0x" + op.Result.ToString("X") + "]");
            }
            else
            {
                Debug.Log("+++++ Unity UNITY Attempt to set presence string succeeded. Remember rendering this presence string can still fail if required statistics are not defined.");
            }
        }
    }
}
