// Stand-in for the localization asset's language manager: a singleton made on first use that loads
// the strings of the chosen language from data/lang_<code>.json (one flat JSON object, key: text)
// and answers HasKey and GetTextValue.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager : MonoBehaviour
	{
		static LanguageManager instance;

		Dictionary<string, string> strings = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("LanguageManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<LanguageManager>();
				}
				return instance;
			}
		}

		public void ChangeLanguage(string languageCode)
		{
			string file = GameData.Path("lang_" + languageCode + ".json");
			if (!File.Exists(file))
			{
				Debug.LogWarning("LanguageManager: no strings for language " + languageCode);
				strings = new Dictionary<string, string>();
				return;
			}
			strings = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
		}

		public bool HasKey(string key)
		{
			return key != null && strings.ContainsKey(key);
		}

		public string GetTextValue(string key)
		{
			string value;
			return key != null && strings.TryGetValue(key, out value) ? value : null;
		}
	}
}
