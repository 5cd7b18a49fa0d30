/*
 * Picks the localization language at startup. A saved choice in PlayerPrefs wins; otherwise the
 * device's system language is mapped to one of the supported languages, with English as the
 * fallback. SetLanguage applies the choice to the I2 localization manager and saves it under the
 * same key, so later launches skip the system-language mapping.
 */
using UnityEngine;

public class LanguageManager : MonoBehaviour
{

  public Language language;
  /// <summary>
  /// The integer index of each member is what gets saved, so reordering or inserting members
  /// changes which language an existing saved value selects.
  /// </summary>
  public enum Language { Chinese, English, French, German, Italian, Portuguese, Spanish };

  // Use this for initialization
  void Start()
  {
    if (PlayerPrefs.HasKey("Language"))
    {
      // A saved int outside the enum range still casts without error; its name is then just the
      // number, for example "9".
      Language languageInPrefs = (Language)PlayerPrefs.GetInt("Language");
      SetLanguage(languageInPrefs);
    }
    else
    {
      Language defaultLanguage = Language.English;
      switch (Application.systemLanguage)
      {
        case SystemLanguage.Chinese:
        case SystemLanguage.ChineseSimplified:
        case SystemLanguage.ChineseTraditional:
          defaultLanguage = Language.Chinese;
          break;
        case SystemLanguage.English:
          defaultLanguage = Language.English;
          break;
        case SystemLanguage.French:
          defaultLanguage = Language.French;
          break;
        case SystemLanguage.German:
          defaultLanguage = Language.German;
          break;
        case SystemLanguage.Italian:
          defaultLanguage = Language.Italian;
          break;
        case SystemLanguage.Portuguese:
          defaultLanguage = Language.Portuguese;
          break;
        case SystemLanguage.Spanish:
          defaultLanguage = Language.Spanish;
          break;
      }
      SetLanguage(defaultLanguage);
    }
  }

  public void SetLanguage(Language newLanguage)
  {
    language = newLanguage;
    UpdateLanguage();
    PlayerPrefs.SetInt("Language", (int)newLanguage);
  }

  public void UpdateLanguage()
  {
    string newLang = language.ToString();
    // The enum name itself is the lookup key. If no language of that name exists, the current
    // localization stays as it was, even though the language field already holds the new value.
    if (I2.Loc.LocalizationManager.HasLanguage(newLang))
    {
      I2.Loc.LocalizationManager.CurrentLanguage = newLang;
    }
  }
}
