/*
 * Declares a voice-over behaviour that adds nothing to Actor_VO.
 */
using UnityEngine;

public class Actor_VO_Shockrock : Actor_VO
{
}
