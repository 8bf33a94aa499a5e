using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ZScratch : GameTest
{
    static StreamWriter w;
    static void Dump(string _label)
    {
        w.WriteLine("== " + _label + " " + ZX.Links() + " dis=" + string.Join(",", Object.FindObjectsOfType<Enemy>().Select(e => e.isDisrupted)) + " chased=" + Player.Instance.IsChased + " player=" + Player.Instance.Mov.currentSquare.name + " paused=" + GameManager.Instance.Paused + " end=" + GameManager.Instance.GameEnd);
        foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
        {
            w.WriteLine("  " + e.name + " sq=" + (e.Mov.currentSquare == null ? "-" : e.Mov.currentSquare.name) + " mode=" + e.mode + " sees=" + e.SeePlayer + " rot=" + e.Sight.GetCurrentRotation() + " anim=" + e.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Bark"));
        }
        w.Flush();
    }
    static void Do(string _cmds)
    {
        foreach (string c in _cmds.Split(';'))
        {
            string o = Run(c.Trim());
            if (o.Length > 0) w.Write(o);
            if (c.StartsWith("tap") || c.StartsWith("press") || c.StartsWith("icon")) { Run("wait " + (System.Environment.GetEnvironmentVariable("SW") ?? "2")); Dump(c); }
        }
    }
    [Fact]
    public void Scratch()
    {
        w = new StreamWriter("/tmp/lt/out.txt");
        LoadScene(System.Environment.GetEnvironmentVariable("SL") ?? "Tuto_03");
        Dump("start");
        Do(File.ReadAllText("/tmp/lt/cmds.txt"));
        w.Close();
    }
}
public static class ZX
{
    public static string Links()
    {
        return string.Join(" ", Object.FindObjectsOfType<SquareLink>().Where(l => l.LinkedDoor != null || l.LinkedFence != null).Select(l => l.name + ":" + l.Traversability));
    }
}
