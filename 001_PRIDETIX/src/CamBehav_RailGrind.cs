/*
 * Adds nothing to CamBehav_Static and behaves exactly like it.
 */
using UnityEngine;

public class CamBehav_RailGrind : CamBehav_Static
{
    
}
