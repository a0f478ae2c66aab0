/*
 * Drives the settings dialog: sound volume, the sticking toggle, language cycling and a store
 * link. The constructor fills the controls from current state, show attaches click and slider
 * handlers, and hide removes them. The sticking flag lives in SettingsManager under a single key.
 * Its label is re-read whenever the language changes, so both texts follow the loaded culture.
 */
using Acme.Downloadable;
using Acme.Downloadable.Models;
using Torvavik.Analytics;
using Torvavik.Utils;
using Shared.Engine.UI;
using SmartLocalization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class SettingsViewController : ViewControllerBase
    {
        private SettingsView viewBase;
        List<SmartCultureInfo> languageList;
        /// <summary>
        /// Index of the loaded culture in languageList; IndexOf gives -1 when the culture is not in
        /// the list.
        /// </summary>
        int currentLang;
        private SmartCultureInfo currentCultureInfo;

        public SettingsViewController() : base()
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.SETTINGS_DIALOG));
            viewBase = viewObject.GetComponent<SettingsView>();
            viewBase.soundSlider.value = MusicPlayer.SoundVolume;

            // The key is seeded with true on first use, so sticking reads as on before the label
            // is set.
            if (!SettingsManager.HasKey("is_sticking_enabled"))
            {
                SettingsManager.SetBoolean("is_sticking_enabled", true);
            }
            viewBase.lableSticking.text = LanguageManager.Instance.GetTextValue(SettingsManager.GetBoolean("is_sticking_enabled") ? "settingsDialogOn" : "settingsDialogOff");

            languageList = LanguageManager.Instance.GetSupportedLanguages();
            currentLang = languageList.IndexOf(LanguageManager.Instance.CurrentlyLoadedCulture);
            viewBase.lableLang.text = LanguageManager.Instance.CurrentlyLoadedCulture.nativeName.ToUpper();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();

            UIEventListener.Get(viewBase.btnClose).onClick = OnCloseClick;
            UIEventListener.Get(viewBase.btnLanguageNext).onClick = OnLanguageClickNext;
            UIEventListener.Get(viewBase.btnLanguagePrev).onClick = OnLanguageClickPrev; 
            UIEventListener.Get(viewBase.overlay).onClick = OnCloseClick;
            UIEventListener.Get(viewBase.btnRateUs).onClick = OnRateUsClick;
            UIEventListener.Get(viewBase.btnStickingNext).onClick = OnStickingClick;
            UIEventListener.Get(viewBase.btnStickingPrev).onClick = OnStickingClick;
            // The slider uses NGUI's onChange list rather than UIEventListener, so it is added
            // here and removed with Clear on hide.
            viewBase.soundSlider.onChange.Add(new EventDelegate(OnSoundChange));
        }


        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();

            UIEventListener.Get(viewBase.btnClose).onClick = null;
            UIEventListener.Get(viewBase.btnLanguageNext).onClick = null;
            UIEventListener.Get(viewBase.btnLanguagePrev).onClick = null;
            UIEventListener.Get(viewBase.overlay).onClick = null;
            UIEventListener.Get(viewBase.btnRateUs).onClick = null;
            UIEventListener.Get(viewBase.btnStickingNext).onClick = null;
            UIEventListener.Get(viewBase.btnStickingPrev).onClick = null;
            // Clear drops every delegate on the slider's list, not only the one added on show.
            viewBase.soundSlider.onChange.Clear();
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            NavigationController.PopViewController();
        }

        void OnRateUsClick(GameObject sender)
        {
            Application.OpenURL("market://details?id=" + Utils.GetApplicationIdentifer());
        }

        /// <summary>
        /// Writes the slider value straight to the volume and treats exactly 0 as muted; for
        /// example 0.25 keeps sound enabled while 0 disables it.
        /// </summary>
        void OnSoundChange()
        {
            MusicPlayer.SoundVolume = viewBase.soundSlider.value;

            if (viewBase.soundSlider.value == 0)
            {
                MusicPlayer.isSoundEnabled = false;
            }
            else
            {
                MusicPlayer.isSoundEnabled = true;
            }
        }

        /// <summary>
        /// Steps the index down by one and wraps: with three languages, 0 goes to 2, and from -1
        /// (culture not in the list) it also goes to Count - 1.
        /// </summary>
        void OnLanguageClickNext(GameObject sender)
        {
            if (currentLang >= 1)
            {
                currentLang--;
            }
            else
            { 
                currentLang = languageList.Count - 1;
            }
            
            
            // After switching, the UI manager's language code and both labels are refreshed from
            // the newly loaded culture.
            LanguageManager.Instance.ChangeLanguage(languageList[currentLang]);
            NGUIUIManager.CurrentLanguage = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
            viewBase.lableLang.text = LanguageManager.Instance.CurrentlyLoadedCulture.nativeName.ToUpper();
            viewBase.lableSticking.text = LanguageManager.Instance.GetTextValue(SettingsManager.GetBoolean("is_sticking_enabled") ? "settingsDialogOn" : "settingsDialogOff");
        }


        /// <summary>
        /// Steps the index up and wraps to 0 after the last entry; with three languages 2 goes to
        /// 0, and -1 goes to 0.
        /// </summary>
        void OnLanguageClickPrev(GameObject sender)
        {
            if (currentLang < languageList.Count - 1)
            {
                currentLang++;
            }
            else
            {
                currentLang = 0;
            }

            
            LanguageManager.Instance.ChangeLanguage(languageList[currentLang]);
            NGUIUIManager.CurrentLanguage = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
            viewBase.lableLang.text = LanguageManager.Instance.CurrentlyLoadedCulture.nativeName.ToUpper();
            viewBase.lableSticking.text = LanguageManager.Instance.GetTextValue(SettingsManager.GetBoolean("is_sticking_enabled") ? "settingsDialogOn" : "settingsDialogOff");
        }

        void OnCloseClick(GameObject sender)
        {
            HandleBackAction();
        }

        /// <summary>
        /// Flips the stored sticking flag, writes it back, relabels it in the current language and
        /// reports the new value to analytics.
        /// </summary>
        void OnStickingClick(GameObject sender)
        {
            bool isSticking = !SettingsManager.GetBoolean("is_sticking_enabled");
            SettingsManager.SetBoolean("is_sticking_enabled", isSticking);
            viewBase.lableSticking.text = LanguageManager.Instance.GetTextValue(isSticking ? "settingsDialogOn" : "settingsDialogOff");
            AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleSticking, "sticking", isSticking.ToString());
        }
    }
}
