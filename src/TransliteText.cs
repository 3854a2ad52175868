/*
 * Uses a UI Text's initial content as its lookup key when none is set, then shows the translation
 * from the shared Localisation instance.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class TransliteText : MonoBehaviour {

	public string key = string.Empty;

	void OnEnable(){

		if (key == string.Empty)
			key = GetComponent<Text> ().text;

		if(key != string.Empty)
			GetText ();
	}

	public void GetText(){
		if (key == string.Empty)
			key = GetComponent<Text> ().text;

		if (SmartLocalization.Localisation.instanceLocalisation)
			GetComponent<Text> ().text = SmartLocalization.Localisation.instanceLocalisation.GetText (key);
	}

}
