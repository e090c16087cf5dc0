using TMPro;
using UnityEngine;

namespace PRIDETIX.Texto
{
    /// <summary>
    /// Keeps a text showing its TextoData line in the current language, with the font that
    /// language needs. A language whose script the text's own font lacks ships a font asset
    /// named after it under Resources/Texto/Fonts; other languages use the text's base font.
    /// </summary>
    public class TextoAutoAssigner : MonoBehaviour
    {
        [SerializeField] private TextoData _texto = null;
        [SerializeField] private TMP_Text _text = null;

        private TMP_FontAsset _baseFont;
        private Material _baseMaterial;

        private void Awake()
        {
            if (_text == null)
                _text = GetComponent<TMP_Text>();

            _baseFont = _text.font;
            _baseMaterial = _text.fontSharedMaterial;
        }

        private void OnEnable()
        {
            Texto.languageUpdatedEvent.AddListener(Assign);
            Assign();
        }

        private void OnDisable()
        {
            Texto.languageUpdatedEvent.RemoveListener(Assign);
        }

        private void Assign()
        {
            AssignFont(_text, _baseFont, _baseMaterial);
            if (_texto != null)
                _text.text = _texto;
        }

        public static void AssignFont(TMP_Text text, TMP_FontAsset baseFont, Material baseMaterial)
        {
            TMP_FontAsset languageFont = null;
            foreach (TMP_FontAsset font in Resources.LoadAll<TMP_FontAsset>("Texto/Fonts"))
            {
                if (font.name == Texto.currentLanguage.ToString())
                    languageFont = font;
            }

            text.font = languageFont != null ? languageFont : baseFont;
            text.fontSharedMaterial = languageFont != null ? languageFont.material : baseMaterial;
        }
    }
}
