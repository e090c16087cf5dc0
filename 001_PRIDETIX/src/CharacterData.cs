/*
 * Asset holding a character's name as a plain string and as TextoData, plus animation clips to
 * play while the character talks.
 */
using System.Collections.Generic;
using UnityEngine;

using PRIDETIX.Texto;

[CreateAssetMenu(fileName = "Character", menuName = "PRIDETIX/Character", order = 0)]
public class CharacterData : ScriptableObject
{
    public string characterName;
    public TextoData characterNameTexto;
    public List<AnimationClip> talkAnimations;
}
