// Stand-in for SmartLocalization's SL_NGUILabel: its UILabel shows the text of localizedKey from Start on,
// and again after every language change.
using UnityEngine;

namespace SmartLocalization
{
    public class SL_NGUILabel : MonoBehaviour
    {
        public string localizedKey = "INSERT_KEY_HERE";

        void Start()
        {
            LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
            OnChangeLanguage(LanguageManager.Instance);
        }

        void OnDestroy()
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }

        void OnChangeLanguage(LanguageManager languageManager)
        {
            // A label destroyed without OnDestroy (an engine reset) drops out here.
            if (this == null)
            {
                languageManager.OnChangeLanguage -= OnChangeLanguage;
                return;
            }
            UILabel label = GetComponent<UILabel>();
            if (label != null)
                label.text = languageManager.GetTextValue(localizedKey);
        }
    }
}
