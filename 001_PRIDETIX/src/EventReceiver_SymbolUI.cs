/*
 * Records pickups in a symbol hunt. An event whose EventID matches _eventID names a symbol by Id.
 * The first pickup of a listed symbol marks it collected, enables it in the symbol holder and
 * increments the SymbolHunt.symbols custom value, which Awake resets to 0. The last pickup fires
 * the hunt-complete and fountain-start triggers; any earlier pickup fires the pause trigger
 * instead.
 */
using System;
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using System.Linq;
using PRIDETIX.Common.Utility;
using UnityEngine.UI;
using PathCreation;

public class EventReceiver_SymbolUI : GameEventReceiver
{
    [Serializable]
    public class Symbol
    {
        public string id;
        public bool collected;
        public GameObject symbol;
    }

    [SerializeField] private List<Symbol> _symbolsToCollect;
    [SerializeField] private string _eventID;
    [SerializeField] private SymbolHolder_Controller _symbolController;

    [SerializeField] private GameEventData _pauseLoadedEventData;
    [SerializeField] private GameEventTrigger _pauseEventTrigger;
    [SerializeField] private GameEventTrigger _symbolHuntCompleteTrigger;
    [SerializeField] private GameEventTrigger _fountainStartTrigger;
    [SerializeField] private RectTransform _mapCirclePrefab;

    protected override void Awake()
    {
        base.Awake();

        _pauseLoadedEventData.AddListener(ShowMapEvent);

        CustomValues.SetCustomValue("SymbolHunt.symbols", 0);
    }

    protected override void ReceiveEvent(GameEventInfo gameEventInfo)
    {
        if(gameEventInfo.GetString("EventID") != _eventID)
            return;

        string symbolID = gameEventInfo.GetString("Id");

        Symbol symbol = _symbolsToCollect.FirstOrDefault(s => s.id == symbolID);
        // Unknown ids and repeat pickups are ignored, so the counter and triggers run once per
        // symbol.
        if (symbol != null && !symbol.collected)
        {
            symbol.collected = true;
            _symbolController.EnableSymbol(symbol.id);
            CustomValues.SetCustomValue("SymbolHunt.symbols", CustomValues.GetCustomValue("SymbolHunt.symbols") + 1);

            // Example: with three symbols, the third distinct pickup makes both counts 3 and
            // completes the hunt instead of pausing.
            if (_symbolsToCollect.Count == _symbolsToCollect.Where(s => s.collected).ToList().Count)
            {
                _symbolHuntCompleteTrigger.Trigger(true);
                _fountainStartTrigger.Trigger(true);
            }
            else
            {
                _pauseEventTrigger.Trigger(true);
            }
        }
    }

    private void ShowMapEvent(GameEventInfo gameEventInfo)
    {
        ShowMapCircles();
    }

    private void ShowMapCircles()
    {
        List<Symbol> toShow = new List<Symbol>(); ;

        toShow = _symbolsToCollect.Where(s => !s.collected).ToList();

        for (int i = 0; i < toShow.Count; i++)
        {

        }
    }
}
