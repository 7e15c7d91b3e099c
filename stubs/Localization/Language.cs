// Stand-in for the M2H Localization kit's Language: strings from resources/Languages/<CODE>.json (a flat {"KEY": "text"} object);
// a key the current language lacks is taken from English.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Language
{
	// The chosen language is kept in the preferences, as the kit does.
	const string KEY_LANGUAGE = "M2H_lastLanguage";
	const LanguageCode DEFAULT_LANGUAGE = LanguageCode.EN;

	static readonly Dictionary<LanguageCode, Dictionary<string, string>> s_strings = new Dictionary<LanguageCode, Dictionary<string, string>>();

	public static LanguageCode CurrentLanguage()
	{
		LanguageCode code;
		string saved = PlayerPrefs.GetString(KEY_LANGUAGE, string.Empty);
		if (Enum.TryParse(saved, out code) && code != LanguageCode.NoLanguage)
		{
			return code;
		}
		return DEFAULT_LANGUAGE;
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		if (code == LanguageCode.NoLanguage)
		{
			return;
		}
		PlayerPrefs.SetString(KEY_LANGUAGE, code.ToString());
	}

	// The text for key in the current language, else in English; a key with no entry in either comes back as the key itself.
	public static string Get(string key)
	{
		if (key == null)
		{
			return string.Empty;
		}
		string text;
		return Strings(CurrentLanguage()).TryGetValue(key, out text) || Strings(DEFAULT_LANGUAGE).TryGetValue(key, out text) ? text : key;
	}

	public static CultureInfo GetCultureForCurrentLanguage()
	{
		switch (CurrentLanguage())
		{
			case LanguageCode.FR: return CultureInfo.GetCultureInfo("fr-FR");
			case LanguageCode.DE: return CultureInfo.GetCultureInfo("de-DE");
			case LanguageCode.IT: return CultureInfo.GetCultureInfo("it-IT");
			case LanguageCode.ES: return CultureInfo.GetCultureInfo("es-ES");
			case LanguageCode.PT: return CultureInfo.GetCultureInfo("pt-BR");
			case LanguageCode.RU: return CultureInfo.GetCultureInfo("ru-RU");
			case LanguageCode.JA: return CultureInfo.GetCultureInfo("ja-JP");
			case LanguageCode.KO: return CultureInfo.GetCultureInfo("ko-KR");
			case LanguageCode.ZH: return CultureInfo.GetCultureInfo("zh-CN");
			default: return CultureInfo.GetCultureInfo("en-US");
		}
	}

	static Dictionary<string, string> Strings(LanguageCode code)
	{
		Dictionary<string, string> strings;
		if (!s_strings.TryGetValue(code, out strings))
		{
			strings = new Dictionary<string, string>();
			string path = Path.Combine(Resources.Root, "Languages", code + ".json");
			if (File.Exists(path))
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
				{
					foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
					{
						strings[entry.Name] = entry.Value.GetString();
					}
				}
			}
			s_strings[code] = strings;
		}
		return strings;
	}
}
