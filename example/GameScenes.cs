using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The scene builders registered in Host.Scenes: scene files are not written, so each builds its
/// scene's objects in code.
/// </summary>
public static partial class GameScenes
{
    public static void Register()
    {
        Host.Scenes[GameHost.FirstSceneName] = BuildFirstScene;
        Host.Scenes["01_MainMenu"] = BuildMainMenu;
        Host.Scenes[LevelListSceneName] = BuildLevelList;
        RegisterLevels();
    }

    /// <summary>
    /// The first scene: only the loader of the main menu.
    /// </summary>
    private static void BuildFirstScene()
    {
        SceneBuilder builder = new SceneBuilder();
        builder.Obj("FirstSceneLoader", null, typeof(FirstSceneLoader));
        builder.Activate();
    }

    /// <summary>
    /// The main camera and the event system that every scene holds.
    /// </summary>
    public static Camera AddCameraAndEvents(SceneBuilder _builder, Vector3 _position, Vector3 _euler)
    {
        GameObject cameraObject = _builder.Obj("Main Camera", null, typeof(Camera));
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = _position;
        cameraObject.transform.rotation = Quaternion.Euler(_euler);
        _builder.Obj("EventSystem", null, typeof(EventSystem));
        return cameraObject.GetComponent<Camera>();
    }
}
