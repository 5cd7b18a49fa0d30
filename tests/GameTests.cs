using System.Globalization;
using I2.Loc;
using UnityEngine;
using Xunit;

public class GameTests : EngineTest
{
    [Fact]
    public void LanguageManager_StartsWithTheSavedLanguage_ElseTheSystemOne_AndSetLanguageSavesAndApplies()
    {
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try
        {
            LanguageManager manager = null;
            Host.LoadScene(() =>
            {
                new GameObject("I2").AddComponent<LanguageSource>().Languages.AddRange(new[] { "English", "French", "German" });
                manager = new GameObject("Language").AddComponent<LanguageManager>();
            });
            Host.Step();
            Assert.Equal("German", LocalizationManager.CurrentLanguage);

            manager.SetLanguage(LanguageManager.Language.French);
            Assert.Equal("French", LocalizationManager.CurrentLanguage);
            Assert.Equal((int)LanguageManager.Language.French, PlayerPrefs.GetInt("Language"));

            Host.Reset(Folder);
            Host.LoadScene(() =>
            {
                new GameObject("I2").AddComponent<LanguageSource>().Languages.AddRange(new[] { "English", "French", "German" });
                new GameObject("Language").AddComponent<LanguageManager>();
            });
            Host.Step();
            Assert.Equal("French", LocalizationManager.CurrentLanguage);
        }
        finally { CultureInfo.CurrentUICulture = culture; }
    }
}
