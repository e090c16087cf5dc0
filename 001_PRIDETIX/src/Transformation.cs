/*
 * Pairs an alien data asset with a list of actor behaviours.
 */
using System.Collections.Generic;
using UnityEngine;

public class Transformation : MonoBehaviour
{
    public AlienData alienData;

    public List<ActorBehaviour> behaviours;
}
