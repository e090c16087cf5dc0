/*
 * A secure event whose listeners receive an Actor argument.
 */
using UnityEngine;


    public class PlayerEvent : PRIDETIX.Common.Utility.SecureEvent<Actor>
    {
    }
