/*
 * Shows one stat category as a row of icons plus a "complete/count" label, lighting the first
 * complete icons and hiding any beyond count.
 */
using UnityEngine;
using TMPro;

using Sprite = UnityEngine.Sprite;
using GameObject = UnityEngine.GameObject;
using Array = System.Array;
using Convert = System.Convert;
using Image = UnityEngine.UI.Image;

public class GameMenu_StatsElement : MonoBehaviour
{
    #region Values

    [SerializeField]
    private Sprite[] _offOnSprites;

    [SerializeField]
    private TextMeshProUGUI _header;

    [SerializeField]
    private RectTransform _list;

    [SerializeField]
    private TextMeshProUGUI _completion;

    private Image[] _icons;

    #endregion

    #region RiS

    public void Populate(int count, int complete)
    {
        // Create Icons List
        _icons = _list.GetComponentsInChildren<Image>();
        for(int i = 0; i < _icons.Length; i++)
        {
            // Set if Active
            _icons[i].gameObject.SetActive(i < count);

            // Set Sprite
            if (i < count)
            {
                // True converts to 1 and false to 0, so _offOnSprites needs the off sprite at 0
                // and the on sprite at 1. With count 3 and complete 1, icon 0 is on, icons 1 and 2
                // are off and the rest are hidden.
                _icons[i].sprite = _offOnSprites[Convert.ToInt32(i < complete)];
            }
        }

        // Populate Text
        _completion.text = string.Format("{0}/{1}", complete, count);
    }

    #endregion
}
