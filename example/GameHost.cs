using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using HedgehogTeam.EasyTouch;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: screen, scene builders, first scene, frames, and the commands of the start.
/// </summary>
public static class GameHost
{
    public const string FirstSceneName = "01_StartLoadingScreen";

    #region Boot
    /// <summary>
    /// Registers the scenes, loads the first one and runs frames until the first loading ends.
    /// </summary>
    public static void Boot(float _seconds = 6f)
    {
        Screen.SetResolution(1280, 720, true);
        GameScenes.Register();
        SceneManager.LoadScene(FirstSceneName);
        Host.Run(_seconds);
    }
    #endregion

    #region Commands
    public static void Execute(string _line, TextWriter _output)
    {
        string[] words = _line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }

        switch (words[0])
        {
            case "wait":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                Tap(int.Parse(words[1]), int.Parse(words[2]), _output);
                break;
            case "load":
                SceneLoader.Instance.LoadSceneAsync(words[1]);
                break;
            case "press":
                Press(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null, _output);
                break;
            case "longtap":
                LongTap(int.Parse(words[1]), int.Parse(words[2]), words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 1f, _output);
                break;
            case "icon":
                Icon(int.Parse(words[1]), int.Parse(words[2]), _output);
                break;
            case "texts":
                _output.Write(Texts());
                break;
            case "board":
                _output.Write(BoardText());
                break;
            case "audio":
                _output.Write(AudioText());
                break;
            default:
                _output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Taps the board square at X, Z: its screen point through the main camera.
    /// </summary>
    public static void Tap(int _x, int _z, TextWriter _output)
    {
        Vector2 screenPoint;
        if (SquareScreenPoint(_x, _z, _output, out screenPoint))
        {
            EasyTouch.Tap(screenPoint);
        }
    }

    /// <summary>
    /// Holds a finger on the board square at X, Z for some seconds of frames, then lifts it.
    /// </summary>
    public static void LongTap(int _x, int _z, float _seconds, TextWriter _output)
    {
        Vector2 screenPoint;
        if (SquareScreenPoint(_x, _z, _output, out screenPoint))
        {
            EasyTouch.LongTap(screenPoint, _seconds);
        }
    }

    private static bool SquareScreenPoint(int _x, int _z, TextWriter _output, out Vector2 _screenPoint)
    {
        Square square = FindSquare(_x, _z);
        if (square == null || Camera.main == null)
        {
            _output.WriteLine("no square at " + _x + " " + _z);
            _screenPoint = Vector2.zero;
            return false;
        }

        _screenPoint = Camera.main.WorldToScreenPoint(square.transform.position);
        return true;
    }

    /// <summary>
    /// Presses the action icon over the square at X, Z (a manhole to go to, a hideout's skip
    /// turn...): the HUD button that the finger would hit there, unless the game hides it.
    /// </summary>
    public static void Icon(int _x, int _z, TextWriter _output)
    {
        Square square = FindSquare(_x, _z);
        HUDActionButtons actionButtons = UnityEngine.Object.FindObjectOfType<HUDActionButtons>();
        HUDActionButtons.IconButton icon = square == null || actionButtons == null ? null : actionButtons.GetIconFromSquare(square);
        if (icon == null || !icon._isIconVisible || !icon._targetButton.activeInHierarchy || !icon.Button.interactable)
        {
            _output.WriteLine("no icon to press at " + _x + " " + _z);
            return;
        }
        icon.Button.onClick.Invoke();
    }

    /// <summary>
    /// Calls a public method on the active component of that type, as the scene's button would;
    /// "Type@Name.Method" picks the one on the object of that name, "Type#N.Method" (also
    /// "Type@Name#N.Method") the Nth of them in hierarchy order.
    /// </summary>
    public static void Press(string _target, string _argument, TextWriter _output)
    {
        int dot = _target.LastIndexOf('.');
        string[] pickAndNumber = _target.Substring(0, dot).Split('#');
        string[] typeAndName = pickAndNumber[0].Split('@');
        string typeName = typeAndName[0];
        int number = pickAndNumber.Length > 1 ? int.Parse(pickAndNumber[1]) : 1;
        string methodName = _target.Substring(dot + 1);

        MonoBehaviour component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .Where(c => c.GetType().Name == typeName && c.isActiveAndEnabled && (typeAndName.Length == 1 || c.name == typeAndName[1]))
            .ElementAtOrDefault(number - 1);
        if (component == null)
        {
            _output.WriteLine("no active " + _target.Substring(0, dot));
            return;
        }

        int argumentCount = _argument == null ? 0 : 1;
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == argumentCount);
        if (method == null)
        {
            _output.WriteLine("no method " + _target + " with " + argumentCount + " argument(s)");
            return;
        }

        object[] arguments = argumentCount == 0 ? new object[0] : new[] { Convert(_argument, method.GetParameters()[0].ParameterType) };
        method.Invoke(component, arguments);
    }

    private static object Convert(string _value, Type _type)
    {
        if (_type.IsEnum)
        {
            return Enum.Parse(_type, _value);
        }
        return System.Convert.ChangeType(_value, _type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Each active text object's path and text, a fully transparent one left out: what the screen
    /// shows.
    /// </summary>
    public static string Texts()
    {
        StringBuilder builder = new StringBuilder();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && t.color.a > 0f))
        {
            builder.AppendLine(PathOf(text.transform) + ": " + text.text);
        }
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.isActiveAndEnabled && t.color.a > 0f))
        {
            builder.AppendLine(PathOf(text.transform) + ": " + text.text);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Each value the game has set on its mixers, "name value" a line, then the clip of each
    /// source playing: what is heard.
    /// </summary>
    public static string AudioText()
    {
        StringBuilder builder = new StringBuilder();
        foreach (AudioMixer mixer in UnityEngine.Object.FindObjectsOfType<AudioManager>().SelectMany(m => m.AudioMixers).Distinct())
        {
            foreach (KeyValuePair<string, float> value in mixer.Floats.OrderBy(f => f.Key))
            {
                builder.AppendLine(value.Key + " " + value.Value.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.clip != null))
        {
            builder.AppendLine("playing " + source.clip.name);
        }
        return builder.ToString();
    }

    /// <summary>
    /// The board as a grid, the highest Z first: '.' a square, 'P' the player, 'G' a guard,
    /// 'X' an exit, ' ' no square.
    /// </summary>
    public static string BoardText()
    {
        Square[] squares = UnityEngine.Object.FindObjectsOfType<Square>();
        if (squares.Length == 0)
        {
            return "no board\n";
        }

        StringBuilder builder = new StringBuilder();
        for (int z = squares.Max(s => s.Z); z >= squares.Min(s => s.Z); z--)
        {
            for (int x = squares.Min(s => s.X); x <= squares.Max(s => s.X); x++)
            {
                Square square = squares.FirstOrDefault(s => s.X == x && s.Z == z);
                builder.Append(SquareChar(square));
            }
            builder.AppendLine();
        }
        return builder.ToString();
    }

    private static char SquareChar(Square _square)
    {
        if (_square == null) { return ' '; }
        if (_square.IsPlayerOn) { return 'P'; }
        if (_square.IsEnemyOn) { return 'G'; }
        if (_square.GetComponentInChildren<ExitSquare>() != null) { return 'X'; }
        return '.';
    }

    public static Square FindSquare(int _x, int _z)
    {
        return UnityEngine.Object.FindObjectsOfType<Square>().FirstOrDefault(s => s.X == _x && s.Z == _z);
    }

    public static string PathOf(Transform _transform)
    {
        return _transform.parent == null ? _transform.name : PathOf(_transform.parent) + "/" + _transform.name;
    }
    #endregion
}
