/*
 * Picks the UI language once on Awake, either from the saved PlayerPrefs "lang" value or from the
 * system language. It passes that choice to LanguageManager and then refreshes every TransliteText
 * in the scene. Only the first instance becomes the shared static one. ChoseLang steps to the next
 * code in langs, saves it, switches the manager and refreshes again.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

namespace SmartLocalization{
	public class Localisation : MonoBehaviour {

		public static Localisation instanceLocalisation;

		List<SmartCultureInfo> availableLanguages;

		LanguageManager langManager;

		public Languages[] languages;

		public string lang="en";
		string[] langs = {"ru", "en"};

		public bool isNotBull;

		// Use this for initialization
		void Awake () {

			// A later copy destroys its own GameObject before touching the language, so the first
			// instance stays in use.
			if (instanceLocalisation != null) {
				Destroy (this.gameObject);
				return;
			}else{
				instanceLocalisation = this;
			}

			GetLocalisation ();

			Init ();
		}

		public string GetText(string _key){

			string str = string.Empty;

			if (_key != null)
				str = _key;

			// With no manager or no entry for the key, the key itself is returned; a null key
			// returns an empty string.
			if (langManager && langManager.HasKey (str))
				str = langManager.GetTextValue (_key);

			return str;
		}

		public void SaveLang(){
			PlayerPrefs.SetString ("lang", lang);
			PlayerPrefs.Save ();
		}

		public void ChoseLang(){

			int ind = 0;
			// Example: lang "ru" stops at 0 and steps to 1 ("en"), while "en" steps to 2 and wraps
			// to "ru".
			for (int i = 0; i < langs.Length; i++) {
				if(langs[i] == lang)
					break;
				ind++;
			}

			ind += 1;
			if(ind <= langs.Length - 1){ 
				lang = langs[ind];
			}else{
				lang = langs[0];
			}

			PlayerPrefs.SetString ("lang", lang);
			PlayerPrefs.Save ();

			langManager = LanguageManager.Instance;
			langManager.ChangeLanguage (lang);

			Init ();
		}

		public Sprite GetCurrentLangIcon(){

			Debug.Log (lang);

			Sprite icon = languages[0].iconLanguage;

			int ind = 0;
			for (int i = 0; i < languages.Length; i++) {
				if(languages[i].nameLanguage == lang)
					break;
				ind++;
			}

			icon = languages[ind].iconLanguage;

			return icon;
		}


		string GetLocalisation(){
			lang = string.Empty;

			if (!PlayerPrefs.HasKey ("lang")) {
				// Если язык ещё не был сохранён ранее - будем использовать язык операционной системы
				string systemLanguage = Application.systemLanguage.ToString ();

				
				// Every system language other than these three, German included, falls back to
				// "en".
				if (systemLanguage == "Ukrainian" || systemLanguage == "Russian" || systemLanguage == "Belarusian") {
					lang = "ru";
				} else if (systemLanguage == "English") {
					lang = "en";
				} else if (systemLanguage == "German") {
					lang = "en";
				} else {
					lang = "en";
				}

				PlayerPrefs.SetString("lang", lang);
				PlayerPrefs.Save();

			} else {
				// Если язык уже был сохранён ранеее - будем использовать его.
				lang = PlayerPrefs.GetString ("lang");
			}

			langManager = LanguageManager.Instance;
			langManager.ChangeLanguage (lang);

			return lang;
		}

		public void Init(){

			// Call this after ChangeLanguage so each text looks up its key in the new language.
			TransliteText[] texts = FindObjectsOfType<TransliteText>();
			foreach (TransliteText text in texts) {
				text.GetText();
			}
		}
	}

	[System.Serializable]
	public class Languages{
		public string nameLanguage;
		public Sprite iconLanguage;
	}
}
