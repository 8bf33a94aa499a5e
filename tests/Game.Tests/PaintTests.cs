using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PaintTests : GameTest
{
    private readonly ITestOutputHelper log;
    public PaintTests(ITestOutputHelper _log) { log = _log; }

    [Fact]
    public void Probe()
    {
        GameHost.Boot();
        LoadScene("City_01");
        string o = Run("wait 5", "tap 1 0", "wait 3", "tap 1 1", "wait 3", "tap 1 2", "wait 3", "tap 1 3", "wait 3", "tap 1 4", "wait 4");
        log.WriteLine(o);
        HUDGraf graf = HUDInGameManager.Instance.GrafHUD;
        log.WriteLine("graf active " + graf.gameObject.activeInHierarchy + " inner " + graf.innerPanel.activeSelf + " confirm " + graf.btn_confirm.gameObject.activeSelf);
        PaintSquare sq = PaintSquare.CurrentPaintedSquare;
        log.WriteLine("sq " + (sq != null) + " drawActive " + graf.drawManager.DrawActive);
        bool ok = sq.drawCanvas.DrawStroke(new Vector2(100, 100), new Vector2(600, 400));
        log.WriteLine("stroke " + ok + " count " + graf.drawManager.DrawCount + " undo " + graf.btn_undo.interactable + " confirm " + graf.btn_confirm.interactable);
        log.WriteLine(Run("press HUDGraf.BtnFinalize", "wait 8", "board"));
        string temp = Path.Combine(DataPath, "Pictures", "Temps");
        log.WriteLine("files: " + (Directory.Exists(temp) ? string.Join(",", Directory.GetFiles(temp, "*", SearchOption.AllDirectories)) : "none"));
        log.WriteLine("indicator " + sq.indicator.gameObject.activeSelf + " exit " + UnityEngine.Object.FindObjectOfType<ExitSquare>().Activated);
        log.WriteLine("graf active " + graf.gameObject.activeInHierarchy + " paused " + GameManager.Instance.Paused);
        Texture2D t = new Texture2D(2, 2); t.LoadImage(File.ReadAllBytes(Directory.GetFiles(temp, "*", SearchOption.AllDirectories)[0]));
        log.WriteLine("tex " + t.width + "x" + t.height + " nonblack " + t.GetPixels32().Count(c => c.r + c.g + c.b > 0));
        log.WriteLine(Run("tap 2 4", "wait 3", "tap 3 4", "wait 3", "tap 4 4", "wait 3", "tap 5 4", "wait 6", "board", "texts"));
        string pics = Path.Combine(DataPath, "Pictures");
        log.WriteLine("files: " + string.Join(",", Directory.GetFiles(pics, "*", SearchOption.AllDirectories)));
        log.WriteLine(Run("press HUDVictory.NextLevel", "wait 3"));
        log.WriteLine("files: " + string.Join(",", Directory.GetFiles(pics, "*", SearchOption.AllDirectories)));
    }
}
