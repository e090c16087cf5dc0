using UnityEngine;
using PRIDETIX.Texto;
using PritaTro.UI;
using TMPro;

public class textotesting2 : MonoBehaviour
{
	[SerializeField] private TextoData _texto = null;
	[SerializeField] private TextMeshProUGUI _tmp = null;

    // Start is called before the first frame update
    void Start()
    {
		// Always shows the French line, whatever the current language.
		_tmp.text = _texto.GetLine(TextoLanguage.French);
    }

}
