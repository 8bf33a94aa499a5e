/*
 * Builds the level-select grid. Awake loads the save, then Start creates one LD_LevelButton per
 * level of every chapter, in chapter order, and wires each button's click to load its scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LD_HUD : MonoBehaviour
{
    ChaptersManager chapManager;

    public LD_LevelButton prefab;
    public GridLayoutGroup parent;

	// Use this for initialization
	void Awake ()
    {
        chapManager = ChaptersManager.Instance;

        // Awake runs before any Start, so the save named "vandalsSavegame" is loaded before the
        // buttons read level data.
        SaveManager.Instance.Load("vandalsSavegame");
    }
	
	void Start ()
    {
        foreach (ChaptersManager.Chapter chapter in chapManager.Chapters)
        {
            foreach (ChaptersManager.Level level in chapter.levels)
            {
                // Passing false keeps the prefab's local layout values, so the grid layout places
                // the copy.
                LD_LevelButton button = Instantiate(prefab, parent.transform, false);
                button.name = "Btn_" + level.sceneName;
                button.Init(level);
                button.GetComponent<Button>().onClick.AddListener(button.PressBtn);
            }
        }
    }
}
