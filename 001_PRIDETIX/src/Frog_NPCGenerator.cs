/*
 * Builds the frog's visual at start. A random NPC prefab is instantiated under _npcParent with its
 * AmbientNPC disabled, and its animator is switched to the frog controller and handed to
 * Actor_FrogAnimation.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;


public class Frog_NPCGenerator : MonoBehaviour
{
    [SerializeField]
    private Actor_FrogAnimation _frogAnimation;

    [SerializeField]
    private RuntimeAnimatorController _frogController;

    [SerializeField]
    private Transform _npcParent;
    private void Start()
    {
        // Needs at least one prefab. The integer Random.Range picks any index from 0 to Count-1.
        GameObject npc = Instantiate(ScriptableObjectSingleton<NPCDatabase>.instance.prefabs[Random.Range(0, ScriptableObjectSingleton<NPCDatabase>.instance.prefabs.Count)]);
        npc.GetComponent<AmbientNPC>().enabled = false;
        npc.transform.parent = _npcParent;
        npc.transform.localPosition = Vector3.zero;
        npc.transform.localEulerAngles = Vector3.zero;
        Animator animator = npc.GetComponent<Animator>();
        animator.runtimeAnimatorController = _frogController;
        _frogAnimation.SetAnimator(animator);
    }
}
