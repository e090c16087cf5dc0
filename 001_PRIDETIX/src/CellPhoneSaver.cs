/*
 * Three seconds after Start, checks once whether any listed custom value is 1. For the first pair
 * that matches, it puts that pair's conversation prefab into the first phone trigger and executes
 * the whole trigger list.
 */
using System.Collections.Generic;
using UnityEngine;

using PRIDETIX.Common.GameEvents;

public class CellPhoneSaver : MonoBehaviour
{
    [SerializeField]
    private List<GameEventTrigger> _phoneTrigger;

    [System.Serializable]
    private class CellPhoneIDPair
    {
        //For querying entry in CustomValues
        public string customValueID;
        //The prefab to switch the dialogue phone with if true
        public GameObject conversationPrefab;
    }

    [SerializeField]
    private List<CellPhoneIDPair> _idPairs;

    private bool _checked;
    private float _checkTimer;

    void Start()
    {
        // Counted down with scaled deltaTime, so the wait pauses while timeScale is 0.
        _checkTimer = 3f;
    }

    void Update()
    {
        if (_checked)
        {
            return;
        }

        if (_checkTimer > 0f)
        {
            _checkTimer -= Time.deltaTime;
            return;
        }

        // Set before the search, so the check never repeats, even when no pair matches.
        _checked = true;

        // List order sets precedence: only the first matching pair is applied.
        foreach (CellPhoneIDPair idPair in _idPairs)
        {
            if (CustomValues.GetCustomValue(idPair.customValueID) == 1)
            {
                //Set the new prefab
                _phoneTrigger[0].objects.Find(x => x.id == "ConversationPrefab").value = idPair.conversationPrefab;

                GameEventManager.Execute(_phoneTrigger);

                //Stop Checking
                return;
            }
        }
    }
}
