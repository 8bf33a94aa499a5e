using UnityEngine;

public class GraphicQualityManager : MonoBehaviour {

	public enum GraphicQuality
	{
		Low = 0,
		Medium = 1,
		High = 2
	}

	GraphicQuality currentQuality = GraphicQuality.Medium;

	public GraphicQuality CurrentQuality {
		get {
			return currentQuality;
		}
	}

	private static GraphicQualityManager instance;
	public static GraphicQualityManager Instance {
		get {
			// Finds an object named "GraphicQualityManager" in the scene first, and loads the
			// prefab from Resources only if none is found.
			if(instance == null) {
				// on cherche le singleton
				GameObject go = GameObject.Find("GraphicQualityManager");

				if(go == null) {
					//on l'instancie à partir des ressources
					go = Instantiate(Resources.Load("GraphicQualityManager")) as GameObject;
					go.name = "GraphicQualityManager";
				}

				instance = go.GetComponent<GraphicQualityManager>();
			}

			return instance;
		}
	}

	void Awake() {
		DontDestroyOnLoad(gameObject);

		//on applique la dernière qualité
		SetQuality((GraphicQuality)PlayerPrefs.GetInt("graphicQuality", (int)GraphicQuality.High));
        ApplyGlobalQualitySettings();
	}

	public void SetQuality(GraphicQuality _quality)
	{
		currentQuality = _quality;
	}

    // fonction qui applique les paramètres choisis dans les options
    public void ApplyGlobalQualitySettings()
    {
        // Names the quality level as "AND_" plus the enum name, e.g. "AND_Medium"; a level of that
        // exact name must exist, or the current level is kept.
        string setting = "AND_" + currentQuality.ToString();

		// Skips SetQualityLevel when the level is already active, so it is not reapplied with
		// expensive changes.
		if(GetCurrentQualitySettingsName() != setting)
			QualitySettings.SetQualityLevel(GetQualitySettingIdFromName(setting), true);
    }

    // fonction qui renvoie les paramètres actuels
    private string GetCurrentQualitySettingsName()
    {
        return QualitySettings.names[QualitySettings.GetQualityLevel()];
    }

    // fonction qui renvoie l'id du paramètre via son nom
    private int GetQualitySettingIdFromName(string _name)
    {
        // Starts from the current level, so an unknown name leaves the quality unchanged.
        int id = QualitySettings.GetQualityLevel();
        for (int i = 0; i < QualitySettings.names.Length; i++)
        {
            if (QualitySettings.names[i] == _name)
            {
                id = i;
                break;
            }
        }

        return id;
    }
}
