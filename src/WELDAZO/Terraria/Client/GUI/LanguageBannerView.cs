/*
 * Provides a pooled language entry: a toggle in a shared group with its localized label. It raises
 * LanguageSelected with its language whenever the toggle changes.
 */
using System;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.Pool;

namespace WELDAZO.Terraria.Client.GUI
{
    public class LanguageBannerView : MonoBehaviour, IPoolable
    {
        public bool IsCached { get; set; }
        [SerializeField] private Toggle _toggle;
        [SerializeField] private Text _text;
        private SystemLanguage _language;
        
        public event Action<SystemLanguage> LanguageSelected = delegate {  };

        private void Awake()
        {
            // The new value is ignored, so the event is raised both when this toggle turns on and
            // when it turns off.
            _toggle.onValueChanged.AddListener((val) =>
            {
                LanguageSelected(_language);
            });
        }
        
        public void Init(SystemLanguage language, UIText uiText, ToggleGroup toggleGroup)
        {
            _toggle.name = uiText.ToString();
            _toggle.group = toggleGroup;
            _language = language;
            _text.text = Main.Instance.LocalizationController.GetDescription(uiText);
            // Only the current system language is switched on. Setting isOn raises onValueChanged
            // when the value changes, so LanguageSelected can fire during Init.
            if (Main.Instance.LocalizationController.SystemLanguage == language)
            {
                _toggle.isOn = true;
            }
        }
        
        public void OnGetFromPool()
        {
        }

        public void OnPutToPool()
        {
        }

        public void OnPoolInitialize()
        {
        }

        public void Dispose()
        {
        }
    }
}
