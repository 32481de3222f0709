/*
 * Loads the localization strings for the device language. Awake starts a coroutine that parses a
 * bundled text resource and hands it to Localization, then fetches the same file from the server;
 * if the download succeeds, it parses that file and hands it over too. The static OnLoadedLanguage
 * event fires after the online attempt whether or not it succeeded. Both sources go through the
 * same parser, and unsupported device languages fall back to Swedish through the code and culture
 * mappings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System;

public class LanguageManager : MonoBehaviour {
    #region Singleton
    public static LanguageManager instance;
    #endregion

    public static SystemLanguage[] supportedLanguages = new SystemLanguage[] { SystemLanguage.Norwegian, SystemLanguage.English, SystemLanguage.Swedish };

    // Awake happens before Start.
    void Awake() {
        instance = this;
        StartCoroutine(LoadLanguageCR());
    }


    // Get language code
    public static string LanguageToCode(SystemLanguage language) {
        // Only these three languages get their own code; any other, such as German, maps to "sv".
        switch (language) {
            case SystemLanguage.Norwegian:
                return "no";
            case SystemLanguage.Swedish:
                return "sv";
            case SystemLanguage.English:
                return "en";
            default:
                return "sv";
        }
    }


    // Get language code
    public static SystemLanguage CodeToLanguage(string code) {
        // Unknown codes, including null or empty ones, map to Swedish.
        switch (code) {
            case "no":
                return SystemLanguage.Norwegian;
            case "sv":
                return SystemLanguage.Swedish;
            case "en":
                return SystemLanguage.English;
            default:
                return SystemLanguage.Swedish;
        }
    }


    // Get culture info from language
    public static CultureInfo GetCultureInfo(SystemLanguage language) {
        switch (language) {
            case SystemLanguage.Norwegian:
                return new CultureInfo("nb-NO");
            case SystemLanguage.Swedish:
                return new CultureInfo("sv-SE");
            case SystemLanguage.English:
                return new CultureInfo("en-US");
            default:
                return new CultureInfo("sv-SE");
        }
    }


    // Get language name
    public static string GetLanguageName(SystemLanguage language) {
        string languageName = GetCultureInfo(language).NativeName;
        // Capitalizes the first letter and drops a trailing " (region)" part, so a native name
        // like "name (Region)" becomes "Name".
        languageName = Char.ToUpper(languageName[0]) + languageName.Substring(1);
        if (languageName.Contains("(")) {
            languageName = languageName.Substring(0, languageName.IndexOf(" ("));
        }
        return languageName;
    }


    IEnumerator LoadLanguageCR() {

        string languageCode = LanguageToCode(Application.systemLanguage);

        // Load local file
        string path = "Languages/" + languageCode;
        ResourceRequest request = Resources.LoadAsync<TextAsset>(path);
        yield return request;
        TextAsset textAsset = request.asset as TextAsset;
        string txt = textAsset.text;
        // Parse file
        {
            Dictionary<string, string> localizationDictionary = ParseLocalizationFile(txt);
            // Handed over before the download starts, so strings are available even if the online
            // file never arrives.
            Localization.Set(LanguageToCode(Application.systemLanguage), localizationDictionary);
        }


        // Load online file
        WWW www = new WWW(ServerManager.instance.getBaseUrl + "localization_" + languageCode + ".txt");
        yield return www;
        // On a download error, only the bundled strings have been handed to Localization.
        if (string.IsNullOrEmpty(www.error)) {

            // Parse online file
            {
                Dictionary<string, string> localizationDictionary = ParseLocalizationFile(www.text);
                Localization.Set(languageCode, localizationDictionary);
            }
        }

        // Fire completed event...
        if (OnLoadedLanguage != null) {
            OnLoadedLanguage();
        }
    }


    /// <summary>
    /// This synchronous variant parses only the bundled file and returns the dictionary without
    /// passing it to Localization.
    /// </summary>
    public Dictionary<string, string> GetCurrentLocalLanguage() {
        // Load local file
        string path = "Languages/" + LanguageToCode(Application.systemLanguage);
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        return ParseLocalizationFile(textAsset.text);
    }


    /// <summary>
    /// Reads lines like "TITLE" = "Hi\nthere"; with optional spaces around the equals sign, giving
    /// key TITLE and a value with a real line break. Lines not starting with a quote are skipped;
    /// lines missing = or ; are skipped with a warning.
    /// </summary>
    private Dictionary<string, string> ParseLocalizationFile(string txt) {
        Dictionary<string, string> localizationDictionary = new Dictionary<string, string>();

        // Normalizes Windows line endings so each entry splits on a single newline.
        txt = txt.Replace("\r", "");
        txt = txt.Replace("\n\n", "\n");

        string[] linesSplitted = txt.Split('\n');
        string line;
        for (int i = 0; i < linesSplitted.Length; i++) {
            line = linesSplitted[i];

            // Ignore lines not starting with "
            if (!line.StartsWith("\"")) continue;

            // Ignore empty line
            if (string.IsNullOrEmpty(line)) continue;

            if (!line.Contains("=")) {
                Debug.LogWarning("Line did not contain \"=\".\n" + line);
            }
            else if (!line.Contains(";")) {
                Debug.LogWarning("Line did not contain \";\".\n" + line);
            }
            else {
                // Remove everything after ";"
                line = line.Substring(0, line.LastIndexOf(";"));
                // After cutting at the last semicolon, each spelling of the quote-equals-quote
                // separator becomes a single ¤ mark.
                line = line.Replace("\" = \"", "\"¤\"");
                line = line.Replace("\"= \"", "\"¤\"");
                line = line.Replace("\" =\"", "\"¤\"");
                line = line.Replace("\"=\"", "\"¤\"");
                string[] keyValuePair = line.Split('¤');
                // If a value itself holds ¤ or a second separator, the line splits into more parts
                // and is dropped without a message. The key and value are the text between the
                // first and last quote of each part.
                if (keyValuePair.Length == 2) {
                    int firstQuote = keyValuePair[0].IndexOf("\"") + 1;
                    string key = keyValuePair[0].Substring(firstQuote, keyValuePair[0].LastIndexOf("\"") - firstQuote);
                    firstQuote = keyValuePair[1].IndexOf("\"") + 1;
                    string value = keyValuePair[1].Substring(firstQuote, keyValuePair[1].LastIndexOf("\"") - firstQuote);
                    
                    // All ok
                    if (localizationDictionary.ContainsKey(key)) {
                        // On a duplicate key the first entry is kept and the later one is only
                        // logged.
                        Debug.LogError(key + " was already in the dict in language: " + LanguageToCode(Application.systemLanguage));
                    }
                    else {
                        // New line...
                        localizationDictionary.Add(key, value.Replace("\\n", "\n"));
                    }
                }
            }
        }
        
        return localizationDictionary;
    }

    // Get localized weekday
    public string GetLocalizedWeekday(int weekday) {
        // DayNames starts at Sunday, so 0 gives Sunday and 6 gives Saturday in the current
        // culture; values outside 0 to 6 throw.
        return GetCurrentCultureInfo().DateTimeFormat.DayNames[weekday];
    }


    // Get localized hour, including AM/PM when needed
    public string GetLocalizedHour(int hour) {

        // Different for languages, for now I only have English
        if (Application.systemLanguage == SystemLanguage.English) {
            // The fixed date only carries the hour, which must be 0 to 23; e.g. 14 gives 02:00 PM
            // in en-US.
            return new DateTime(2000, 1, 1, hour, 0, 0).ToString("hh:mm tt", GetCurrentCultureInfo());
        }
        else {
            // Other languages get 24-hour text without padding, e.g. 9 gives 9:00.
            return hour + ":00";
        }
    }

    public CultureInfo GetCurrentCultureInfo() {
        // Round-tripping through the code maps unsupported system languages to Swedish before the
        // culture is chosen.
        return GetCultureInfo(CodeToLanguage(LanguageToCode(Application.systemLanguage)));
    }


    // Delegates
    public delegate void LoadedLanguageDelegate();

    public static event LoadedLanguageDelegate OnLoadedLanguage;

}
