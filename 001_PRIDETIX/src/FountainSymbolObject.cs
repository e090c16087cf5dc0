/*
 * A rotatable symbol that steps through a list of target angles on each interaction and eases
 * toward the current one in Update. Every step runs EvaluateSymbol, which fires the correct
 * triggers on landing at _correctIndex and the incorrect triggers only on stepping away from it.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class FountainSymbolObject : Interactable
{
    [SerializeField] private GameObject _objectToRotate;
    [SerializeField] private List<Vector3> _rotationAngles;
    [SerializeField] private float _rotationSpeed;
    [SerializeField] private List<GameEventTrigger> _correctSymbolShownTrigger;
    [SerializeField] private List<GameEventTrigger> _incorrectSymbolShownTrigger;
    [SerializeField] private List<GameEventTrigger> _interactedTriggers;
    [SerializeField] private GameEventTrigger _correctSymbol;
    [SerializeField] private GameEventTrigger _incorrectSymbol;

    private Vector3 _targetAngle;
    private int _targetedIndex;
    /// <summary>
    /// Not assigned in this class, so it keeps its default of 0.
    /// </summary>
    private int _correctIndex;
    private bool _correct;

    protected override void Interact(Actor sourceActor)
    {
        base.Interact(sourceActor);

        ChangeSymbol();

        GameEventManager.Execute(_interactedTriggers);
    }

    private void Start()
    {
        int temp = 0;
        while(temp == 0)
        {
            // Integer Random.Range excludes the upper bound, so the start index is 1, 2 or 3,
            // never 0; the angle list needs at least four entries.
            temp = Random.Range(1, 4);
            _targetedIndex = temp;
        }

        SetRotation(temp);
    }

    public void ChangeSymbol()
    {
        RotateRight();
    }

    [ContextMenu("Left")]
    public void RotateLeft()
    {
        _targetedIndex = ExtraMath.Modulus(_targetedIndex - 1, _rotationAngles.Count);

        SetRotation(_targetedIndex);
    }

    [ContextMenu("Right")]
    public void RotateRight()
    {
        // Steps forward one angle, wrapped by the list count; with four angles, index 3 goes to 0.
        _targetedIndex = ExtraMath.Modulus(_targetedIndex + 1, _rotationAngles.Count);
        
        SetRotation(_targetedIndex);
    }

    public void SetRotation(int index)
    {
        _targetAngle = _rotationAngles[index];
        EvaluateSymbol(index);
    }

    private void EvaluateSymbol(int index)
    {
        if(_correctIndex == index) 
        {
            _correctSymbolShownTrigger.ForEach(t => t.Trigger(true));
            _correct = true;
            _correctSymbol.Trigger(true);
        }
        else if (_correct)
        {
            _incorrectSymbolShownTrigger.ForEach(t => t.Trigger(true));
            _correct = false;
            _incorrectSymbol.Trigger(true);
        }
    }

    private void Update()
    {
        // Each frame slerps a fraction _rotationSpeed * deltaTime of the remaining turn, so
        // rotation slows as it nears the target.
        _objectToRotate.transform.localRotation = Quaternion.Slerp(_objectToRotate.transform.localRotation, Quaternion.Euler(_targetAngle), _rotationSpeed * Time.deltaTime);
    }
}
