/*
 * Shows the localized value for LocalizableKey on the attached Text at Start, and offers a static
 * lookup with a default.
 */
using UnityEngine;

using UnityEngine.UI;

public class RENRIRENLocalizationText : MonoBehaviour
{
    public string LocalizableKey = string.Empty;
    // Use this for initialization
    void Start()
    {
		string localValue = RENRIRENLocalManager.instance.GetLocalizedValue(LocalizableKey, string.Empty);
		Debug.Log ("Starttext " + localValue);

		// Keeps the existing text when the lookup is empty or only echoes the key back.
		if (localValue.Length > 0 && localValue != LocalizableKey) {
			GetComponent<Text> ().text = localValue;
			CheckAndAddFitter ();
		}
    }

	void CheckAndAddFitter()
	{
	}

	public static string Localize(string key, string defaultValue)
	{
		return RENRIRENLocalManager.instance.GetLocalizedValue(key, defaultValue);
	}
}
