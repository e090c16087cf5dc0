/*
 * On Start, puts the Texto data's string conversion into the TextMeshPro text.
 */
using UnityEngine;
using PRIDETIX.Texto;
using PritaTro.UI;
using TMPro;

public class TextoTesting : MonoBehaviour
{
	[SerializeField] private TextoData _texto = null;
	[SerializeField] private TextMeshProUGUI _textMeshPro = null;

	private void Start()
	{
		_textMeshPro.text = (string)_texto;
	}
}
