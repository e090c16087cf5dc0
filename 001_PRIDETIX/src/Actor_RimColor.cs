/*
 * Applies a rim highlight to the actor's renderers, driven by the highest-priority RimColorChange
 * in a RimColorChangeGroup. Colour and amount blend toward the active change quickly and fade back
 * to clear slowly when none is active. Only materials that use _alienShader are written. While a
 * conversation has stopped gameplay, the rim is forced off, but blending continues underneath.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_RimColor : ActorBehaviour
{
    //Fields
    [SerializeField] private List<Renderer> _rimRenderers;
    [SerializeField] private Shader _alienShader;
    private RimColorChangeGroup _rimColorChangeGroup = new RimColorChangeGroup();
    private Actor_Conversation _conversation;

    /// <summary>
    /// Blended values carried between frames. They start at default (clear and zero).
    /// </summary>
    Color _currentColor;
    float _currentAmount;

    //////////////////////////////////////////////////////////////////
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _conversation = GetBehaviour<Actor_Conversation>();
    }

    //////////////////////////////////////////////////////////////////
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        var rim = _rimColorChangeGroup.GetRimColor();
        if (rim == null)
        {
            // A rate of 2 fades out. The rate of 16 below fades in, which is about 27% of the
            // remaining gap per frame at 60 fps.
            _currentColor = Color.Lerp(_currentColor, Color.clear, Time.deltaTime * 2);
            _currentAmount = Mathf.Lerp(_currentAmount, 0, Time.deltaTime * 2);
        }
        else
        {
            _currentColor = Color.Lerp(_currentColor, rim.color, Time.deltaTime * 16);
            _currentAmount = Mathf.Lerp(_currentAmount, rim.amount, Time.deltaTime * 16);
        }

        foreach (var renderer in _rimRenderers)
        {
            // Renderer.materials gives per-renderer material instances, so these property writes
            // affect only this renderer.
            for(int i = 0; i < renderer.materials.Length; i++)
            {
                if (renderer.materials[i].shader == _alienShader)
                {
                    if (CanShowRim())
                    {
                        renderer.materials[i].SetColor("_RimColor", _currentColor);
                        renderer.materials[i].SetFloat("_RimAmount", _currentAmount);
                    }
                    else
                    {
                        renderer.materials[i].SetColor("_RimColor", Color.clear);
                        renderer.materials[i].SetFloat("_RimAmount", 0.0f);
                    }
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////
    public void AddRimColorChange(RimColorChange rimColorChange)
    {
        // Duplicate adds are ignored. The change stays active until its own Destroy is called.
        _rimColorChangeGroup.AddRimColorChange(rimColorChange);
    }
    //////////////////////////////////////////////////////////////////
    private bool CanShowRim()
    {
        if (_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        return true;
    }
}
