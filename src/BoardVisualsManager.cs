/*
 * Scene singleton that applies a graphics quality by swapping the shader on each chapter material.
 * While it is enabled, it listens for the scene loader's end-of-loading event. Whenever a scene
 * finishes loading, it applies the quality currently set in the graphic quality manager. It also
 * exposes the materials, widths and colors used for link and square visuals.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BoardVisualsManager : MonoBehaviour
{

    static BoardVisualsManager instance;
    /// <summary>
    /// Finds an object named BoardVisualsManager and caches its component; logs an error and
    /// returns null when there is none.
    /// </summary>
    public static BoardVisualsManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject GO = GameObject.Find("BoardVisualsManager");
                if (GO != null)
                    instance = GO.GetComponent<BoardVisualsManager>();
                if (instance == null)
                    Debug.LogError("No BoardVisualsManager on this scene!");
            }
            return instance;
        }
    }

    #region Serialized fields
    [Header("Squares (unused atm)")]
    public bool showMovePossibilities;
    public Material squareAccessibleOutline;

    [Header("Links")]
    public Material linkBaseAccess;
    public Material linkOnlyPlayerAccess;
    public Material linkFenceAccess;
    public Material linkGridAccess;
    #endregion

    #region Serialized fields
    [Header("City visual parameters")]
    public Material mainCityMaterial;
    #endregion

    #region Private fields

    private SceneLoader sceneLoader;

    public float linkDashsPerMeters = 10f;
    public float linkBaseWidth = 0.03f;
    public float linkFenceWidth = 0.03f;

    [Header("Colors")]
    public Color passiveColor = Color.yellow;
    public Color alertedColor = Color.red;
    #endregion

    #region Class
    [System.Serializable]
    public class MaterialShaders
    {
        public Material material;
        public Shader lowShader;
        public Shader mediumShader;
        public Shader highShader;

        /// <summary>
        /// Sets the shader for Low, Medium or High; any other value leaves the shader as it is.
        /// </summary>
        public void ApplyQualitySettings(GraphicQualityManager.GraphicQuality _quality)
        {
            switch (_quality)
            {
                case GraphicQualityManager.GraphicQuality.Low:
                    material.shader = lowShader;
                    break;
                case GraphicQualityManager.GraphicQuality.Medium:
                    material.shader = mediumShader;
                    break;
                case GraphicQualityManager.GraphicQuality.High:
                    material.shader = highShader;
                    break;
                default:
                    break;
            }
        }
    }
	#endregion

	#region MonoBehavior
	void OnEnable()
    {
        sceneLoader = SceneLoader.Instance;
        sceneLoader.OnEndLoading += OnEndLoading;
    }

    /// <summary>
    /// Unsubscribes only if OnEnable captured a loader, undoing the subscription made there.
    /// </summary>
    void OnDisable()
    {
        if (sceneLoader != null)
        {
            sceneLoader.OnEndLoading -= OnEndLoading;
        }
    }

    void OnEndLoading(string _sceneName)
    {
        ApplyQualitySettings(GraphicQualityManager.Instance.CurrentQuality);
    }

    /// <summary>
    /// The graphic performance scene always uses the chapter at index 1; any other scene uses the
    /// current chapter and stops with an error when the level is in no chapter.
    /// </summary>
    public void ApplyQualitySettings(GraphicQualityManager.GraphicQuality _quality)
    {
        ChaptersManager.Chapter chapter = null;
        if (SceneManager.GetActiveScene().name == ChaptersManager.Instance.GetGraphicPerfSceneName())
        {
            chapter = ChaptersManager.Instance.Chapters[1];
        }
        else
        {
            chapter = ChaptersManager.Instance.GetCurrentChapter();
            if (chapter == null)
            {
                Debug.LogError("This level is not on any chapter on chapter manager");
                return;
            }
        }

        foreach (MaterialShaders m in chapter.materialShaders)
        {
            m.ApplyQualitySettings(_quality);
        }
    }
    #endregion
}
