/*
 * On Start, replaces the text component's font material with the assigned one.
 */
using UnityEngine;
using TMPro;
using PritaTro.UI;

public class TEST_TMProMaterials : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI _tmp = null;
	[SerializeField] private Material _newMat = null;

    private void Start()
    {
		_tmp.fontMaterial = _newMat;
    }
}
