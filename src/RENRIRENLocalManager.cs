/*
 * During Awake, loads a localization table for the device language from a JSON text asset under
 * Resources/Locale into a string dictionary, then serves lookups from it with a fallback the
 * caller supplies. GetFileName maps the system language to the asset name, and GenerateDic loads
 * and parses that asset. isReady is set only after a non-empty asset has been parsed, so any
 * lookup made before that, or after a failed load, returns the fallback.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class RENRIRENLocalManager : MonoBehaviour
{
    public static RENRIRENLocalManager instance;
    [HideInInspector]
    public Dictionary<string,string> localDic;
    [HideInInspector]
    public bool isReady;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
            GenerateDic();
        }
    }

    void Start () {
    }

    public string GetLocalizedValue(string key, string defaultValue = "")
    {
        if (!isReady)
            return defaultValue;

        string value;
        // A key that is missing and a key that maps to an empty string both give defaultValue.
        if (localDic.TryGetValue(key, out value) && !string.IsNullOrEmpty(value))
        {
            Debug.Log("value:"+value);
            return value;
        }
        else
        {
            return defaultValue;
        }
    }

    private void GenerateDic()
    {
        localDic = new Dictionary<string, string>();
        var fileName = GetFileName();
        var textAsset = Resources.Load("Locale/" + fileName) as TextAsset;
        // A missing or empty asset leaves localDic empty and isReady false.
        if (!textAsset || string.IsNullOrEmpty(textAsset.text))
            return;
        
        localDic = JsonConvert.DeserializeObject<Dictionary<string,string>>(textAsset.text);
        isReady = true;
    }

    private string GetFileName()
    {
        var fileName = "";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Arabic:
                fileName = "ar";
                break;
            case SystemLanguage.German:
                fileName = "de";
                break;
            case SystemLanguage.English:
                fileName = "en";
                break;
            case SystemLanguage.Spanish:
                fileName = "es";
                break;
            case SystemLanguage.French:
                fileName = "fr";
                break;
            case SystemLanguage.Italian:
                fileName = "it";
                break;
            case SystemLanguage.Japanese:
                fileName = "ja";
                break;
            case SystemLanguage.Korean:
                fileName = "ko";
                break;
            case SystemLanguage.Portuguese:
                fileName = "pt";
                break;
            case SystemLanguage.Russian:
                fileName = "ru";
                break;
            case SystemLanguage.Turkish:
                fileName = "tr";
                break;
            case SystemLanguage.ChineseTraditional:
                fileName = "zh_TW";
                break;
            // Any language without a case here, simplified Chinese included, loads the English
            // table; for example, SystemLanguage.Spanish loads Locale/es while
            // SystemLanguage.Dutch loads Locale/en.
            default:
                fileName = "en";
                break;
        }
        Debug.Log("LocalFileName:" + fileName);
        return fileName;
    }
    
}
