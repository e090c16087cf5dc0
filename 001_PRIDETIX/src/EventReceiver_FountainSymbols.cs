/*
 * Tracks which symbol each statue currently shows. Events whose EventID matches _eventID carry a
 * statue and a symbol id. Trigger marks that statue's entry selected only if the symbol matches
 * its id, and shows or hides its symbol object to match. Once every entry is selected it fires the
 * door button trigger, hides the statue waypoints and shows _benMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class EventReceiver_FountainSymbols : GameEventReceiver
{
    [Serializable]
    public class Symbol
    {
        public string id;
        public string statueId;
        public bool currentlySelected;
        public GameObject symbol;
    }

    [SerializeField] private List<Symbol> _symbolsToCollect;
    [SerializeField] private GameEventTrigger _doorButtonEventTrigger;
    [SerializeField] private string _eventID;
    [SerializeField] private GameObject _centerPoint;

    [SerializeField] private GameEventData _pauseLoadedEventData;
    [SerializeField] private RectTransform _mapCirclePrefab;
    [SerializeField] private List<GameObject> _statueWaypoints;
    [SerializeField] private GameObject _benMessage;

    protected override void Awake()
    {
        base.Awake();

        _pauseLoadedEventData.AddListener(ShowMapEvent);
    }

    protected override void ReceiveEvent(GameEventInfo gameEventInfo)
    {
        if (gameEventInfo.GetString("EventID") != _eventID)
            return;

        Trigger(gameEventInfo.GetString("StatueID"), gameEventInfo.GetString("SymbolID"));
    }

    public void Trigger(string statueID, string symbolID)
    {
        // Only the first entry for a statue is updated; an unknown statue id changes nothing.
        Symbol temp = _symbolsToCollect.FirstOrDefault(s => s.statueId == statueID);
        if (temp != null)
        {
            temp.currentlySelected = temp.id == symbolID;
            temp.symbol.SetActive(temp.id == symbolID);

            // The completion check runs after every matching event, so it fires again on later
            // events while all entries stay selected.
            if (_symbolsToCollect.Where(s => s.currentlySelected).ToList().Count >= _symbolsToCollect.Count)
            {
                _doorButtonEventTrigger.Trigger(true);

                _statueWaypoints.ForEach(g => g.SetActive(false));
                _benMessage.SetActive(true);
            }
        }
    }

    private void ShowMapEvent(GameEventInfo gameEventInfo)
    {
        ShowMapCircle();
    }

    private void ShowMapCircle()
    {

    }
}
