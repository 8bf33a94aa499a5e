/*
 * Drives the options screen through scripted Run commands and checks what each option changes: the
 * audio mixer, lights, HUD layout, language, graphics quality and sign-in label. The changes are
 * checked right away, and again after Restart reloads the game from what was saved. The order is
 * therefore fixed: options are changed, the screen is closed so they are saved, then the game
 * restarts. Mixer reads a parameter from the first audio mixer so that slider values can be
 * compared with the decibels AudioManager computes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OptionsTests : MenuTest
{
    /// <summary>
    /// Reads an exposed parameter of the first mixer in AudioManager's list; GetFloat's success
    /// flag is not checked, so only names the mixer exposes give a meaningful value.
    /// </summary>
    private static float Mixer(string _parameter)
    {
        float value;
        AudioManager.Instance.AudioMixers[0].GetFloat(_parameter, out value);
        return value;
    }

    [Fact]
    public void Options_DriveWhatTheyChangeAreSavedOnCloseReadBackAtTheNextStartAndResetWipesTheProgress()
    {
        StartAtTheHub();
        Run("press HUDChapterHUB.PressOptions", "wait 2",
            "press HUDOptions.ForceMusicVolumeSliderValue 0.3", "press HUDOptions.ForceFxVolumeSliderValue 0.6",
            "press HUDOptions.ForceBrightnessSliderValue 0.2", "press HUDOptions.ChangePostEffectsValue",
            "press HUDOptions.ChangeLeftHandedValue", "press HUDOptions.ChangeiCloudEnableValue",
            "press HUDOptions.OnPseudoValueChange Ace-99x");
        // The mixer holds decibels, so each slider fraction goes through GetDecibelVolume before
        // the comparison.
        Assert.Equal(AudioManager.Instance.GetDecibelVolume(0.3f), Mixer("musicGlobal"));
        Assert.Equal(AudioManager.Instance.GetDecibelVolume(0.6f), Mixer("sfxGlobal"));
        HUDOptions options = Active<HUDOptions>();
        // Once the cloud toggle is changed, the icon shows the enabled asset, compared by
        // reference.
        Assert.Same(options.asset_icloudEnable, options.img_iCloud.vectorGraphics);
        Run("press HUDOptions.BtnClose", "wait 2");
        // The card shows Acex, which is the typed Ace-99x with its digits and hyphen dropped.
        Assert.Contains("HUDChapterElement_BlackBook(Clone)/Button/Polaroid/Content/Name: Acex", Run("texts"));

        // After the restart the music volume is read back from what was saved, not from the closed
        // screen.
        Restart();
        Assert.Equal(AudioManager.Instance.GetDecibelVolume(0.3f), Mixer("musicGlobal"));
        Run("load City_01", "wait 5");
        // Brightness 0.2 becomes the shadow strength of every light in the level.
        Assert.All(Object.FindObjectsOfType<Light>(), l => Assert.Equal(0.2f, l.shadowStrength));
        // Left-handed mode turns on the left-hand button parent.
        Assert.True(SceneBuilder.Get<GameObject>(Active<HUDActionButtons>(), "buttonsParent_LH").activeSelf);

        // Reopening the options from the main menu shows the saved values as labels.
        Run("load 01_MainMenu", "wait 5", "press HUDChapterHUB.PressOptions", "wait 2");
        string texts = Run("texts");
        Assert.Contains("Music/Value: 0.3", texts);
        Assert.Contains("Sound/Value: 0.6", texts);
        Assert.Contains("Brightness/Value: 0.2", texts);
        Assert.Contains("PostEffects/Value: OFF", texts);
        Assert.Contains("Hand/Value: LEFT-HANDED", texts);
        Assert.Contains("PseudoPanel/Input/Text: Acex", texts);

        // Reset only acts after the popup is confirmed, and the wait covers the reload that
        // follows.
        Run("press HUDOptions.BtnReset", "wait 1", "press HUDPopup.Confirm", "wait 6");
        // No level ended: the game starts over on its first level, with the default options.
        Assert.Equal(Chapter(0).levels[0].sceneName, SceneManager.GetActiveScene().name);
        Assert.False(Chapter(0).levels[0].Ended);
        Assert.Equal("Pseudo", OptionsManager.Instance.Pseudo);
        // Reset also restores the saved music volume to 1, replacing the 0.3 set above.
        Assert.Equal(1f, PlayerPrefs.GetFloat("musicVolume"));
        // A second restart shows the wiped progress was written, not only cleared in memory.
        Restart();
        Assert.False(Chapter(0).levels[0].Ended);
    }

    [Fact]
    public void Language_ASwitchRelocalizesTheTextsIsKeptAcrossStartsAndAMissingKeyShowsTheKey()
    {
        // A chapter whose name has no text: its card, unlocked, shows the key.
        StartAtTheHub(() => Chapter(1).levels.Last().EndLevel(), () => Chapter(2).name = "Lighthouse");
        // Ending chapter 1's last level unlocks chapter 2, whose card then shows its renamed key
        // in upper case.
        Assert.Contains("Grid/Lighthouse/Button/Polaroid/Content/Name: LIGHTHOUSE", Run("texts"));

        // From the default English, one NextLanguage step gives French.
        Run("press HUDChapterHUB.PressOptions", "wait 2", "press HUDOptions.NextLanguage");
        string french = Run("texts");
        Assert.Contains("RightPanel/Language/Value: FRANÇAIS", french);
        Assert.Contains("HUDOptions/BtnClose/Text: RETOUR", french);

        Run("press HUDOptions.BtnClose", "wait 2");
        Restart();
        Assert.Equal("French", LanguageManager.Instance.CurrentLanguage);
        // After the restart, the title screen must be touched before the hub's City card shows its
        // French name.
        Assert.Contains("Grid/City/Button/Polaroid/Content/Name: CENTRE-VILLE", Run("wait 4", "press HUDMainMenu.TouchStartScreen", "wait 2", "texts"));
    }

    [Fact]
    public void Language_AnUnknownSavedLanguageFallsBackToTheDefault()
    {
        // The unknown language is saved before the game starts, so it is read at startup.
        PlayerPrefs.SetString("language", "Klingon");

        StartAtTheHub();

        Assert.Equal("English", LanguageManager.Instance.CurrentLanguage);
        Assert.Contains("HUDChapterHUB/BtnOptions/Text: OPTIONS", Run("texts"));
    }

    [Fact]
    public void GraphicsQuality_IsKeptAcrossStartsAndApplied()
    {
        StartAtTheHub();
        Run("press HUDChapterHUB.PressOptions", "wait 2", "press HUDOptions.NextGraphics", "press HUDOptions.BtnClose", "wait 2");

        Restart();
        // One NextGraphics step from the starting level, kept across the restart, is the AND_Low
        // level.
        Assert.Equal("AND_Low", QualitySettings.names[QualitySettings.GetQualityLevel()]);
        Run("load City_01", "wait 5");
        BoardVisualsManager.MaterialShaders board = Chapter(1).materialShaders[0];
        // At that quality the board material uses its low shader, compared by reference.
        Assert.Same(board.lowShader, board.material.shader);
    }

    /// <summary>
    /// The sign-in watch was never started, so the online services label kept its
    /// signed-out colour after signing in.
    /// </summary>
    [Fact]
    public void Options_TheOnlineServicesLabelFollowsTheSignIn()
    {
        // An earlier sign-in was cancelled: the game doesn't sign in by itself.
        StartAtTheHub(() => PlayerPrefs.SetString("socialLoginCancelled", "True"));
        Run("press HUDChapterHUB.PressOptions", "wait 2");
        HUDOptions options = Active<HUDOptions>();
        Assert.Equal(options.txtOffColor, options.txtGooglePlayGames.color);

        // The sign-in button authenticates, and the label must switch to the on colour within half
        // a second.
        Run("press HUDOptions.BtnGameCenter", "wait 0.5");

        Assert.True(Social.localUser.authenticated);
        Assert.Equal(options.txtOnColor, options.txtGooglePlayGames.color);
    }
}
