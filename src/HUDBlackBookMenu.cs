using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;

public class HUDBlackBookMenu : MonoBehaviour
{
    public HUDScrollSnap scrollSnap;
    public GridLayoutGroup articlesGrid;

    public TextMeshProUGUI txt_UnlockedCount;

    /// <summary>
    /// Public, so an outside reset to false makes the next Show run DestroyAll and
    /// InitializeCategories again.
    /// </summary>
    public bool initialized = false;
    private bool centerOnShow;
    private string catName;

    private void Awake() {
    }

	public void Show()
	{
        gameObject.SetActive(true);

        // Builds the categories only on the first Show, or after initialized has been cleared.
        if (!initialized)
        {
            DestroyAll();
            InitializeCategories();
        }

        // Centers on catName only when centerOnShow is set.
        if (centerOnShow)
        {
            // The flag is cleared before centering, so a later Show does not center again.
            centerOnShow = false;
            CenterToCategory(catName);
        }
	}

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void InitializeCategories()
    {
        initialized = true;
    }

    private void DestroyAll()
    {
    }

    public void CenterToCategory(string _categoryName)
    {
    }
}
