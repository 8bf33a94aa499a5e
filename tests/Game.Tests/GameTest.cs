using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a clean engine with its own data folder, as a fresh install would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA", DataPath);
        Host.Reset();
        HUDMainMenu.FirstLoad = true;
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(DataPath))
        {
            Directory.Delete(DataPath, true);
        }
    }

    /// <summary>
    /// A new start of the game on the same data folder.
    /// </summary>
    protected static void Restart()
    {
        Host.Reset();
        HUDMainMenu.FirstLoad = true;
        GameHost.Boot();
    }

    /// <summary>
    /// Loads a scene as the game does, through the scene loader, and runs until it has started.
    /// </summary>
    protected static void LoadScene(string _sceneName)
    {
        GameScenes.Register();
        SceneLoader.Instance.LoadSceneAsync(_sceneName, 0f);
        Host.Run(1f);
        Assert.Equal(_sceneName, SceneManager.GetActiveScene().name);
    }

    protected static T Active<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    protected static string Run(params string[] _commands)
    {
        StringWriter output = new StringWriter();
        foreach (string command in _commands)
        {
            GameHost.Execute(command, output);
        }
        return output.ToString();
    }

    /// <summary>
    /// How many sources are playing one of these clips.
    /// </summary>
    protected static int Playing(params string[] _clips)
    {
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(_a => _a.isPlaying && _clips.Contains(_a.clip.name));
    }

    /// <summary>
    /// What the game logs while _action runs.
    /// </summary>
    protected static string Logged(Action _action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            _action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
