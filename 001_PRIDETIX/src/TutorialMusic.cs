/*
 * Declares an empty class with no members.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class TutorialMusic
{
    
}
