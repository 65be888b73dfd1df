/*
 * Looks up translated UI text, entity and item names, tips and random names for the current
 * language, loaded from Resources under Localization/<language>/<table>. Each lookup tries the
 * current language, then English, then a fallback such as the enum name or an empty string. The
 * chosen language is read from preferences in the constructor and written back by ChangeLanguage.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Localization {

	public class LocalizationController {

		private const string Folder = "Localization";

		private static readonly SystemLanguage[] Languages = {
			SystemLanguage.English,
			SystemLanguage.Russian,
			SystemLanguage.Portuguese,
			SystemLanguage.Spanish,
			SystemLanguage.French,
			SystemLanguage.German
		};

		private readonly LanguageTexts _english;
		private LanguageTexts _current;
		/// <summary>
		/// Starts at -1 so the first GetTip returns the first tip.
		/// </summary>
		private int _tipIndex = -1;

		public LocalizationController() {
			_english = new LanguageTexts(SystemLanguage.English);
			int saved = Main.Instance.PrefsManager.LanguageComponent.Get();
			// A negative stored value selects English.
			SetLanguage(saved < 0 ? SystemLanguage.English : (SystemLanguage) saved);
		}

		public IEnumerable<SystemLanguage> AvailableLanguages => Languages;

		public SystemLanguage SystemLanguage => _current.Language;

		public void ChangeLanguage(SystemLanguage language) {
			SetLanguage(language);
			// Saves the language that was actually set, so an unsupported request is stored as
			// English.
			Main.Instance.PrefsManager.LanguageComponent.Set((int) SystemLanguage);
		}

		public string GetDescription(UIText text) {
			return Find(t => t.UI, text.ToString()) ?? text.ToString();
		}

		public string GetDescription(EntityId entityId) {
			// Entity and item keys are the numeric enum value as text: for example, an id of 12 is
			// looked up as "12".
			return Find(t => t.Entities, ((short) entityId).ToString()) ?? entityId.ToString();
		}

		public void GetItemDescription(ItemId itemId, out string name, out string description) {
			string key = ((short) itemId).ToString();
			name = Find(t => t.Items, key) ?? itemId.ToString();
			// An absent description gives an empty string rather than the id name.
			description = Find(t => t.ItemDescriptions, key) ?? string.Empty;
		}

		public string GetTip() {
			List<string> tips = List(t => t.Tips);
			if (tips.Count == 0) {
				return string.Empty;
			}

			// Cycles through the tips: with three tips, successive calls return indices 0, 1, 2,
			// 0. The modulo keeps the index valid even if the tip count changes with the language.
			_tipIndex = (_tipIndex + 1) % tips.Count;
			return tips[_tipIndex];
		}

		public string GetRandomNickName() {
			return RandomFrom(List(t => t.NickNames));
		}

		public string GetRandomWorldName() {
			return RandomFrom(List(t => t.WorldNames));
		}

		private void SetLanguage(SystemLanguage language) {
			if (!Languages.Contains(language)) {
				language = SystemLanguage.English;
			}

			// English always reuses the instance loaded in the constructor, while other languages
			// are loaded from Resources again on each switch.
			_current = language == SystemLanguage.English ? _english : new LanguageTexts(language);
		}

		private string Find(System.Func<LanguageTexts, Dictionary<string, string>> table, string key) {
			if (table(_current).TryGetValue(key, out string text) || table(_english).TryGetValue(key, out text)) {
				return text;
			}

			return null;
		}

		private List<string> List(System.Func<LanguageTexts, List<string>> list) {
			// If the current language's list is empty, the whole English list is used instead.
			return list(_current).Count > 0 ? list(_current) : list(_english);
		}

		private static string RandomFrom(List<string> names) {
			// Random.Range with int bounds excludes the upper bound, so the index always falls
			// inside the list.
			return names.Count == 0 ? string.Empty : names[UnityEngine.Random.Range(0, names.Count)];
		}

		private class LanguageTexts {

			public readonly SystemLanguage Language;
			public readonly Dictionary<string, string> UI;
			public readonly Dictionary<string, string> Items;
			public readonly Dictionary<string, string> ItemDescriptions;
			public readonly Dictionary<string, string> Entities;
			public readonly List<string> Tips;
			public readonly List<string> WorldNames;
			public readonly List<string> NickNames;

			public LanguageTexts(SystemLanguage language) {
				Language = language;
				UI = LoadTable(language, "UI");
				Items = LoadTable(language, "Items");
				ItemDescriptions = LoadTable(language, "ItemDescriptions");
				Entities = LoadTable(language, "Entities");
				// An absent asset, such as Localization/French/Tips, gives an empty tips list.
				var tips = Resources.Load<TipsLocalization>($"{Folder}/{language}/Tips");
				Tips = tips == null ? new List<string>() : tips.DataArray.Select(d => d.Description).ToList();
				WorldNames = LoadNames(language, "WorldNames");
				NickNames = LoadNames(language, "NickNames");
			}

			private static Dictionary<string, string> LoadTable(SystemLanguage language, string name) {
				var table = Resources.Load<UILocalization>($"{Folder}/{language}/{name}");
				return table == null
					? new Dictionary<string, string>()
					: table.DataArray.ToDictionary(d => d.Key, d => d.Description);
			}

			private static List<string> LoadNames(SystemLanguage language, string name) {
				var names = Resources.Load<WorldNamesLocalization>($"{Folder}/{language}/{name}");
				return names == null ? new List<string>() : names.DataArray.Select(d => d.Name).ToList();
			}
		}
	}
}
