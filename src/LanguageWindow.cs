/*
 * Fills a toggle list with one pooled banner for each language the localization controller
 * reports, and switches the game language when a banner is picked. Each Show first returns the
 * previous banners to the pool and removes their handlers, so reopening the window does not double
 * banners or subscriptions.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class LanguageWindow : BaseWindow
{
    [SerializeField] private GameObject _grid;
    [SerializeField] private ToggleGroup _toggleGroup;
    
    /// <summary>
    /// Maps each language to the text key for its own label. A language that is reported as
    /// available but is missing here makes the indexer in InitBanner throw.
    /// </summary>
    private readonly Dictionary<SystemLanguage, UIText> LocalizationMapping = new Dictionary<SystemLanguage, UIText>()
    {
        {SystemLanguage.English, UIText.LanguageEN},
        {SystemLanguage.Russian, UIText.LanguageRU},
        {SystemLanguage.Portuguese, UIText.LanguagePT},
        {SystemLanguage.Spanish, UIText.LanguageES},
        {SystemLanguage.French, UIText.LanguageFR},
        {SystemLanguage.German, UIText.LanguageDE},
    };

    private Dictionary<SystemLanguage, LanguageBannerView> _languageBanners = new Dictionary<SystemLanguage, LanguageBannerView>();
    
    public override void Show()
    {
        base.Show();
        Clear();

        foreach (var language in Main.Instance.LocalizationController.AvailableLanguages)
        {
            var lang = InitBanner(language);
            if (lang != null)
            {
                // Add throws on a repeated key, so each available language must appear only once.
                _languageBanners.Add(language, lang);
            }
        }
    }

    private LanguageBannerView InitBanner(SystemLanguage lang)
    {
        var banner = Main.Instance.PoolManager.GetLanguageBanner();
        if (banner != null && _grid != null)
        {
            banner.transform.SetParent(_grid.transform, false);
            banner.Init(lang, LocalizationMapping[lang], _toggleGroup);
            // The handler is subscribed after Init, so switching the toggle on for the current
            // language inside Init does not call ChangeLanguage.
            banner.LanguageSelected += OnLanguageSelected;
        }
        return banner;
    }
    
    private void Clear()
    {
        foreach (var languageBanner in _languageBanners)
        {
            languageBanner.Value.LanguageSelected -= OnLanguageSelected;
            Main.Instance.PoolManager.Put(languageBanner.Value);
        }
        _languageBanners.Clear();
    }

    private void OnLanguageSelected(SystemLanguage language)
    {
        Main.Instance.LocalizationController.ChangeLanguage(language);
    }
}
