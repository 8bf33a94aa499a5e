/*
 * Plays the graffiti walls of City_01 and Harbor_01 through scripted taps and HUD presses. It
 * checks painting and undo, the stencil browser, the pseudo input, cancelling, and the pictures a
 * finished level leaves. WalkToTheWall taps squares (1,0) to (1,4) in turn, so the graffiti screen
 * is open when it returns, and most tests start from it. Canvas and City read the square being
 * painted and the current chapter, so they only make sense once a wall is reached. Painted and
 * Strokes count pixels, so amounts of paint can be compared without exact positions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The graffiti (City_01's wall at (1,4) opens its exit once painted; Harbor_01's at (4,0) asks for
/// the pseudo) and the pictures it leaves.
/// </summary>
public class PaintTests : GameTest
{
    #region Helpers
    /// <summary>
    /// City_01, the player walked up to the wall: the graffiti screen is open.
    /// </summary>
    private static HUDGraf WalkToTheWall()
    {
        LoadScene("City_01");
        // The waits give each move time, and the last one is longer so that the graffiti screen is
        // open.
        Run("wait 2", "tap 1 0", "wait 2", "tap 1 1", "wait 2", "tap 1 2", "wait 2", "tap 1 3", "wait 2", "tap 1 4", "wait 3");
        return HUDInGameManager.Instance.GrafHUD;
    }

    private static DrawCanvas Canvas
    {
        // Reads the canvas of the wall square being painted, so it is used only after a wall has
        // been reached.
        get { return PaintSquare.CurrentPaintedSquare.drawCanvas; }
    }

    private static ChaptersManager.Chapter City
    {
        get { return ChaptersManager.Instance.GetCurrentChapter(); }
    }

    private static int Painted(Texture2D _texture)
    {
        // Any pixel with alpha above zero counts, so an empty canvas gives 0.
        return _texture.GetPixels32().Count(c => c.a > 0);
    }

    // Pixels of the tool's colour (black): the strokes on the captured wall.
    private static int Strokes(Texture2D _texture)
    {
        // A pixel whose r, g and b sum to 0 is pure black, whatever its alpha.
        return _texture.GetPixels32().Count(c => c.r + c.g + c.b == 0);
    }
    #endregion

    #region Paint
    [Fact]
    public void Paint_DrawUndoRedoResetThenFinalizeSavesThePaintingAndOpensTheExit()
    {
        HUDGraf graf = WalkToTheWall();
        Assert.True(graf.innerPanel.activeInHierarchy);
        // The game stays paused while the graffiti screen is open.
        Assert.True(GameManager.Instance.Paused);
        // Each tool bar at its own place.
        Assert.Equal(new Vector2(-15f, -15f), SceneBuilder.Get<RectTransform>(graf, "sizeBarParent").anchoredPosition);
        Assert.Equal(new Vector2(100f, -15f), SceneBuilder.Get<RectTransform>(graf, "undoBarParent").anchoredPosition);

        Run("press DrawCanvas.Stroke 100 100 600 100");
        int one = Painted(Canvas.Texture);
        Run("press DrawCanvas.Stroke 100 400 600 400");
        int two = Painted(Canvas.Texture);
        // The second stroke lies at another height, so a larger count shows that strokes add up
        // rather than replace each other.
        Assert.True(one > 0 && two > one);
        // Undo takes back only the last stroke, to exactly one's count, and Redo restores two's
        // count.
        Run("press HUDGraf.BtnUndo");
        Assert.Equal(one, Painted(Canvas.Texture));
        Run("press HUDGraf.BtnRedo");
        Assert.Equal(two, Painted(Canvas.Texture));
        Run("press HUDGraf.BtnReset");
        Assert.Equal(0, Painted(Canvas.Texture));
        // After a reset there is nothing to undo and nothing to confirm.
        Assert.False(graf.btn_undo.interactable || graf.btn_confirm.interactable);

        Run("press DrawCanvas.Stroke 100 100 600 400");
        Run("press HUDGraf.BtnFinalize", "wait 5");

        ChaptersManager.Level level = ChaptersManager.Instance.CurrentLevel;
        // The finalized painting is stored under DataPath/Pictures/Temps.
        Assert.StartsWith(Path.Combine(DataPath, "Pictures", "Temps"), City.GetTempPaintPathForLevel(level));
        Texture2D saved = City.GetTempPaintForLevel(level);
        // The saved painting is a screen-wide capture of the wall, and the black strokes are in
        // it.
        Assert.Equal(Screen.width, saved.width);
        Assert.True(Strokes(saved) > 0);
        // With no stencil chosen, both category infos are 0; the restore test below gets {1, 2}
        // once stencil 2 is picked.
        Assert.Equal(new[] { 0, 0 }, City.GetTempPaintCategoryInfos(level));
        Assert.False(PaintSquare.CurrentPaintedSquare.indicator.gameObject.activeSelf);
        // Finalizing hides the wall's indicator, opens the exit and closes the graffiti screen.
        Assert.True(Object.FindObjectOfType<ExitSquare>().Activated);
        Assert.False(graf.gameObject.activeSelf);
    }

    [Fact]
    public void Paint_SwitchToTheStencilsBrowseThemAndBack()
    {
        HUDGraf graf = WalkToTheWall();
        GrafVisualManager visuals = GrafVisualManager.Instance;

        // BtnSwitch moves from free painting to the stencils.
        Run("press HUDGraf.BtnSwitch");
        int first = visuals.PaintArrayIndex;
        Run("press HUDGraf.BtnNext", "wait 0.1");
        Assert.Equal(GrafVisualManager.GrafType.PaintElement, visuals.CurrentType);
        Assert.True(graf.grid_switchElements.activeSelf && graf.btn_confirm.interactable);
        // Next steps the index by one and wraps past the last prefab; with 3 prefabs, for example,
        // index 2 goes to 0.
        Assert.Equal((first + 1) % visuals.paintElementPrefabsArray.Length, visuals.PaintArrayIndex);
        PaintElement.GrafType category = visuals.paintElementPrefabsArray[visuals.PaintArrayIndex].Category;
        Assert.Equal(category, visuals.CurrentElement.Category);
        // The chosen stencil is spawned on the wall as a clone whose name is its category.
        Assert.Equal(category + "(Clone)", PaintSquare.CurrentPaintedSquare.itemsPosition.GetComponentInChildren<ItemsAppear>().name);

        Run("press HUDGraf.BtnSwitch");
        // A second BtnSwitch goes back to free painting and hides the stencil grid.
        Assert.Equal(GrafVisualManager.GrafType.Normal, visuals.CurrentType);
        Assert.False(graf.grid_switchElements.activeSelf);
    }

    [Fact]
    public void Paint_ThePseudoIsTypedWithoutDigitsOrHyphensAndKept()
    {
        // Harbor 1's wall asks for the pseudo.
        LoadScene("Harbor_01");
        // These taps walk along z=0 to the Harbor wall at (4,0).
        Run("wait 2", "tap 1 0", "wait 2", "tap 2 0", "wait 2", "tap 3 0", "wait 2", "tap 4 0", "wait 3");
        HUDGraf graf = HUDInGameManager.Instance.GrafHUD;
        Assert.True(graf.askPseudoPanel.activeSelf);
        Assert.Equal(PaintElement.GrafType.AskPseudo, GrafVisualManager.Instance.CurrentElement.Category);
        // Confirm stays off until a pseudo has been typed.
        Assert.False(graf.btn_confirm.interactable);

        Run("press HUDGraf.PseudoValueChange Z-9x");
        // Digits and hyphens are filtered out, so Z-9x becomes Zx, and with Zx confirm is still
        // off.
        Assert.Equal("Zx", graf.inputField.text);
        Assert.False(graf.btn_confirm.interactable);
        Run("press HUDGraf.PseudoValueChange Kid-42-Zed");
        // The stencil's text shows the filtered pseudo.
        Assert.Equal("KidZed", GrafVisualManager.Instance.CurrentElement.GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(graf.btn_confirm.interactable);

        Run("press HUDGraf.BtnFinalize", "wait 5");
        // Finalizing stores the pseudo in the options and opens the exit.
        Assert.Equal("KidZed", OptionsManager.Instance.Pseudo);
        Assert.True(Object.FindObjectOfType<ExitSquare>().Activated);
        // No temporary painting is written for a pseudo wall.
        Assert.False(File.Exists(City.GetTempPaintPathForLevel(ChaptersManager.Instance.CurrentLevel)));
    }

    [Fact]
    public void Paint_CancelGivesTheTurnBackAndLeavesTheWallToPaint()
    {
        HUDGraf graf = WalkToTheWall();
        Run("press DrawCanvas.Stroke 100 100 600 400");

        // Cancel closes the screen without saving anything.
        Run("press HUDGraf.BtnCancel", "wait 5");
        Assert.False(graf.gameObject.activeSelf);
        // The Paint action is available again, so the turn was given back.
        Assert.True(GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.Paint));
        Assert.False(Object.FindObjectOfType<ExitSquare>().Activated);
        Assert.True(PaintSquare.CurrentPaintedSquare.indicator.gameObject.activeSelf);
        Assert.False(File.Exists(City.GetTempPaintPathForLevel(ChaptersManager.Instance.CurrentLevel)));

        // Stepping off to (2,4) and back onto (1,4) opens the wall's screen again.
        Run("tap 2 4", "wait 2", "tap 1 4", "wait 3");
        Assert.True(graf.innerPanel.activeInHierarchy);
    }
    #endregion

    #region Rules the painting rests on
    [Fact]
    public void Paint_TheNextVisitRestoresTheSavedPaintingWithItsStencil()
    {
        HUDGraf graf = WalkToTheWall();
        Run("press DrawCanvas.Stroke 100 100 600 100", "press HUDGraf.BtnSwitch");
        // Next is pressed until the stencil index reaches 2, wrapping round from wherever the
        // switch started.
        while (GrafVisualManager.Instance.PaintArrayIndex != 2)
        {
            Run("press HUDGraf.BtnNext");
        }
        Run("press HUDGraf.BtnFinalize", "wait 5");
        // {1, 2} records stencil mode and the chosen stencil index.
        Assert.Equal(new[] { 1, 2 }, City.GetTempPaintCategoryInfos(ChaptersManager.Instance.CurrentLevel));
        int first = Strokes(City.GetTempPaintForLevel(ChaptersManager.Instance.CurrentLevel));

        // Retry reloads the level, while the saved temporary painting stays.
        Run("press HUDInGameManager.PauseGame", "press HUDPause.BtnRetry", "wait 2");
        graf = WalkToTheWall();
        Assert.Equal(GrafVisualManager.GrafType.PaintElement, GrafVisualManager.Instance.CurrentType);
        Assert.Equal(2, GrafVisualManager.Instance.PaintArrayIndex);
        // The earlier painting is restored as previousDraw at screen width, along with the stencil
        // mode and index.
        Assert.True(PaintSquare.CurrentPaintedSquare.previousDraw.gameObject.activeSelf);
        Assert.Equal(Screen.width, PaintSquare.CurrentPaintedSquare.previousDraw.texture.width);
        // Confirm is already on, because the restored painting counts as something to confirm.
        Assert.True(graf.btn_confirm.interactable);

        // The painting saved at this visit holds both visits' strokes.
        Run("press DrawCanvas.Stroke 100 400 600 400", "press HUDGraf.BtnFinalize", "wait 5");
        // Both strokes are horizontal and of the same length, so the black count exactly doubles.
        Assert.Equal(2 * first, Strokes(City.GetTempPaintForLevel(ChaptersManager.Instance.CurrentLevel)));
    }
    #endregion

    #region Pictures and share
    [Fact]
    public void Pictures_TheVictorySavesThePictureThatTheBlackBookShowsZoomsAndShares()
    {
        WalkToTheWall();
        ChaptersManager.Instance.Chapters[0].levels[0].EndLevel();
        Run("press DrawCanvas.Stroke 100 100 600 400");
        // After finalizing, the taps walk along z=4 to (5,4), and the walk ends on the victory
        // screen.
        Run("press HUDGraf.BtnFinalize", "wait 7", "tap 2 4", "wait 2", "tap 3 4", "wait 2", "tap 4 4", "wait 2", "tap 5 4", "wait 5");
        Assert.NotNull(Object.FindObjectOfType<HUDVictory>().img_screenshot.texture);
        string picture = City.GetPicturePathForLevel(ChaptersManager.Instance.CurrentLevel);
        Run("press HUDVictory.BackToMenu", "wait 1");
        // The picture file is checked only after returning to the menu.
        Assert.True(File.Exists(picture));

        Restart();
        Run("press HUDMainMenu.TouchStartScreen", "wait 2", "press HUDMainMenu.ShowBlackBookNoTransition", "wait 2");
        HUDPictureElement[] elements = Object.FindObjectsOfType<HUDPictureElement>().Where(e => e.isActiveAndEnabled).ToArray();
        // Three picture elements are active, and exactly one has a texture: the level just won.
        Assert.Equal(3, elements.Length);
        RawImage[] images = elements.Select(e => e.GetComponentsInChildren<RawImage>(true).First()).ToArray();
        Assert.Single(images, i => i.texture != null);
        int ended = System.Array.FindIndex(images, i => i.texture != null);
        HUDPictureElement shown = elements[ended];
        Texture2D thumbnail = (Texture2D)images[ended].texture;
        // The black book shows a 320-wide thumbnail that still holds black strokes.
        Assert.Equal(320, thumbnail.width);
        Assert.True(Strokes(thumbnail) > 0);

        shown.PressPicture();
        Run("wait 1");
        // Pressing the picture zooms it to maxSize within a second.
        Assert.Equal(shown.maxSize, shown.transform.localScale.x);
        shown.BtnShare();
        Texture2D shared = new Texture2D(2, 2);
        // LoadImage resizes the 2x2 texture to the image it reads, so its width is the width of
        // the shared file.
        shared.LoadImage(File.ReadAllBytes(Path.Combine(DataPath, "Pictures", "sharedScreenshot.jpg")));
        Assert.Equal(320, shared.width);
    }

    /// <summary>
    /// In a level the book closes over its hide animation: a picture still zooming in or out then
    /// is put back for good and zooms again at the next opening.
    /// </summary>
    [Fact]
    public void Pictures_ABookClosedInALevelWhileAPictureZoomsLeavesItToZoomAgain()
    {
        ChaptersManager.Chapter city = ChaptersManager.Instance.Chapters[1];
        city.levels[0].EndLevel();
        // A blank 64x64 picture is saved for the first City level, so the book has a picture to
        // show in City_02.
        city.SavePictureForLevel(new Texture2D(64, 64), city.levels[0]);
        LoadScene("City_02");
        Run("wait 0.5", "press HUDInGameManager.PauseGame", "press HUDPause.BtnBook", "wait 2");
        HUDPictureElement picture = Object.FindObjectsOfType<HUDPictureElement>().First(e => e.isActiveAndEnabled);

        picture.PressPicture();
        // The book is closed 0.1 seconds into the zoom, and after reopening the picture is back at
        // scale 1.
        Run("wait 0.1", "press HUDBlackBook.PressBtnCancel", "wait 1", "press HUDPause.BtnBook", "wait 2");
        Assert.Equal(1f, picture.transform.localScale.x);
        picture.PressPicture();
        Run("wait 1");
        Assert.Equal(picture.maxSize, picture.transform.localScale.x);

        // A touch zooms it out; the book is closed on the way.
        Input.SetKey(KeyCode.Mouse0, true);
        Run("wait 0.1");
        Input.SetKey(KeyCode.Mouse0, false);
        Run("wait 0.1");
        // Logged collects the log written while the book closes, and it must hold no exception.
        string log = Logged(() => Run("press HUDBlackBook.PressBtnCancel", "wait 1"));
        Assert.DoesNotContain("Exception", log);
        Assert.Equal(1f, picture.transform.localScale.x);
    }

    [Fact]
    public void Share_TheVignetteIsLaidWithItsOwnAlpha()
    {
        // A white pixel under black at alpha 0.5: blending by the vignette's alpha gives 1 × (1 −
        // 0.5) + 0 × 0.5 = 0.5 red.
        Texture2D picture = new Texture2D(1, 1);
        picture.SetPixel(0, 0, Color.white);
        Texture2D vignette = new Texture2D(1, 1);
        vignette.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.5f));

        Color shared = new GameObject().AddComponent<ShareManager>().CombineTextures(picture, vignette).GetPixel(0, 0);
        // The red value is compared to one decimal place.
        Assert.Equal(0.5f, shared.r, 1);
    }
    #endregion
}
