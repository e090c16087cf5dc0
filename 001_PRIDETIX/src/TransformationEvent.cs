/*
 * Declares a typed secure event that carries a Transformation payload.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;

public class TransformationEvent : SecureEvent<Transformation>
{

}
