using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The row of symbol icons of the symbol hunt: each starts hidden and is shown once its symbol is collected.
/// </summary>
public class SymbolHolder_Controller : MonoBehaviour
{
    [Serializable]
    public class SymbolIcon
    {
        public string id;
        public GameObject icon;
    }

    [SerializeField] private List<SymbolIcon> _symbols;

    private void Awake()
    {
        _symbols.ForEach(s => s.icon.SetActive(false));
    }

    public void EnableSymbol(string id)
    {
        SymbolIcon symbol = _symbols.Find(s => s.id == id);
        if (symbol != null)
            symbol.icon.SetActive(true);
    }
}
