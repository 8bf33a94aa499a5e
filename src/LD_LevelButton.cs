/*
 * Level-select button whose label holds the scene name, which is also the scene it loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class LD_LevelButton : MonoBehaviour
{
    public Image imgBackground;
    public Text lblName;

    public void Init(ChaptersManager.Level _level)
    {
        lblName.text = _level.sceneName;

        // Levels with at least one unlocked star get a green background.
        if (_level.unlockedStarsCount > 0)
            imgBackground.color = Color.green;
    }

    public void PressBtn()
    {
        // Loads the label text, so renaming the label changes which scene loads.
        SceneLoader.Instance.LoadSceneAsync(lblName.text);
    }
}
