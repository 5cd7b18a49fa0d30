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

    [Fact]
    public void OutlinePlayer_PlayingForward_DrivesTheOutlineFromEmptyToFull()
    {
        OutlinePlayer player = null;
        Host.LoadScene(() =>
        {
            var outlined = new GameObject("Outlined");
            outlined.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Outlined"));
            player = outlined.AddComponent<OutlinePlayer>();
        });
        player.isPlayingForward = true;
        Host.Step();
        Material material = player.renderer.material;
        Assert.InRange(material.GetFloat("_Outline"), 0.00001f, player.OutlineValueFull * 0.99f);
        Host.Run(1f);
        Assert.Equal(player.OutlineValueFull, material.GetFloat("_Outline"));
        Assert.Equal(player.OutlineColorFull, material.GetColor("_OutlineColor"));
    }
}
