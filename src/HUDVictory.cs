/*
 * Drives the end-of-level victory screen. Show fills in the map name, the last paint screenshot,
 * one row per objective and a blackbook progress graphic. ShowObjectivesCompleted then reveals
 * each objective in turn with a sound. BackToMenu, Retry and NextLevel first store the screenshot
 * in the current chapter and only then, through a callback, load the next scene. Show must run
 * before ShowObjectivesCompleted, because the coroutine reads the objective-to-widget dictionary
 * that SetObjectives fills.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using SVGImporter;

using System.Collections;
using System.Collections.Generic;

public class HUDVictory : MonoBehaviour
{

	private ObjectivesManager	objManager;
	public TextMeshProUGUI		txt_mapName;
	public TextMeshProUGUI		txt_levelNumber;
	
	[SerializeField]
	private SVGImage			img_blackbookProgress;
	[SerializeField]
	private SVGAsset[]			fragmentsSVG;
	[SerializeField]
	private SVGAsset			newBBSVG;
	
	[Header("Share")]
	[SerializeField]
	private GameObject			btnShareParent;

	[Header("Objectives")]
	public Transform			objectivesStarsParent;
	public HUDVictoryStarObjective		objectiveStarsPrefab;
	public Transform			objectivesTextsParent;
	public HUDVictoryTextObjective[]	objectiveTexts;
	/// <summary>
	/// Running count of resolved objectives seen by the reveal coroutine; it picks which star sound
	/// plays.
	/// </summary>
	private int					objNb;
	/// <summary>
	/// Links each objective in use to its star widget and text widget; filled by SetObjectives,
	/// read by ShowObjectivesCompletedCoroutine.
	/// </summary>
	private Dictionary<ObjectivesManager.Objective, HUDObjective>	currentVictoryObjDict = new Dictionary<ObjectivesManager.Objective, HUDObjective>();
	public struct HUDObjective
	{
		public HUDVictoryStarObjective 		objectiveStars;
		public HUDVictoryTextObjective 		objectiveTexts;
	}



	[Header("Screenshot")]
	public RawImage				img_screenshot;
	private Texture2D			screenshot;

	private delegate void VoidDelegate();


	
	
	void Awake()
	{
		// Cached in Awake so it is ready before Start or Show runs.
		objManager		= ObjectivesManager.GetInstance();
	}
	
	void Start()
	{
		// The screen stays hidden until Show is called.
		Hide();

		if (!ShareManager.IsShareButtonEnable())
		{
			btnShareParent.SetActive(false);
		}
	}
	
	
	
	//===========================================================================================
	public void Show()
	{
		gameObject.SetActive(true);

		if (ChaptersManager.Instance.CurrentLevel != null)
		{
			txt_mapName.text	= ChaptersManager.Instance.CurrentLevel.levelDisplayName;
		}
		else
		{
			txt_mapName.text	= "Not set";
		}

		// May be null; then the image keeps its previous texture, no sound plays, and saving and
		// sharing are skipped later.
		screenshot = GrafVisualManager.Instance.GetLastPaintScreenshot();
		if (screenshot != null)
		{
			img_screenshot.texture = screenshot;

			AudioManager.Instance.PlaySound2D("endlevel_photograph");
		}
		
		SetObjectives();
		SetFragments();
	}

	//===========================================================================================
	private void SetFragments()
	{
		// Player just unlocked a new fragment
		if (Player.Instance.UnlockedArticle != null)
		{
			// An article unlocked this level takes priority over the fragment progress graphic.
			img_blackbookProgress.vectorGraphics = newBBSVG;
		}
		else
		{
			ChaptersManager.Chapter curChap = ChaptersManager.Instance.GetCurrentChapter();
			if (curChap == null)
			{
				return;
			}

			// Player didn't unlock any fragment, but
			int unlockedFragScore = curChap.GetUnlockedFragmentsCount() - ((curChap.GetUnlockedFragmentsCount() / ChaptersManager.Instance.FragmentsRequired) * ChaptersManager.Instance.FragmentsRequired);
			img_blackbookProgress.vectorGraphics = fragmentsSVG[unlockedFragScore];
		}



	}
	
	//===========================================================================================
	private void SaveScreenshot(VoidDelegate _callback)
	{
		// The callback runs either after the save coroutine or at once when there is nothing to
		// save.
		if (screenshot != null)
		{
			// Save the screenshot in the chapter's picture of the level
			StartCoroutine(SaveScreenshotCoroutine(_callback));
		}
		else if (_callback != null)
		{
			_callback();
		}
	}

	private IEnumerator SaveScreenshotCoroutine(VoidDelegate _callback)
	{
		if (ChaptersManager.Instance.CurrentLevel != null)
		{
			ChaptersManager.Instance.GetCurrentChapter().SavePictureForLevel(screenshot, ChaptersManager.Instance.CurrentLevel);
		}

		// Waits one frame after the save before running the callback that loads another scene.
		yield return null;

		if (_callback != null)
		{
			_callback();
		}
	}
	//===========================================================================================
	
	private void SetObjectives()
	{
		// At most three rows are filled; objectiveTexts must hold at least three entries, and
		// unused text rows are hidden.
		for (int i = 0; i < 3; i++)
		{
			if (objManager.usedObjectives.Count <= i )
			{
				objectiveTexts[i].gameObject.SetActive(false);
				continue;
			}

			// Star widgets are created fresh for each objective, while text widgets are the
			// existing array entries.
			HUDVictoryStarObjective hudStarsObj	= Instantiate(objectiveStarsPrefab);
			hudStarsObj.transform.SetParent(objectivesStarsParent.transform, false);

			hudStarsObj.Init(objManager.usedObjectives[i]);
			objectiveTexts[i].Init(objManager.usedObjectives[i]);

			HUDObjective objHUD = new HUDObjective();
			objHUD.objectiveStars = hudStarsObj;
			objHUD.objectiveTexts = objectiveTexts[i];

			// Add throws if the key is already present, so each objective can appear only once in
			// the dictionary.
			currentVictoryObjDict.Add(objManager.usedObjectives[i], objHUD);
		}
	}
	
	public void ShowObjectivesCompleted()
	{
		StartCoroutine(ShowObjectivesCompletedCoroutine());
	}
	
	private IEnumerator ShowObjectivesCompletedCoroutine()
	{
		// Short pause before the first objective is revealed.
		yield return new WaitForSeconds(0.3f);

		foreach (ObjectivesManager.Objective obj in objManager.usedObjectives)
		{
			currentVictoryObjDict[obj].objectiveStars.SetSuccess();
			currentVictoryObjDict[obj].objectiveTexts.SetSuccess();
			
			// Objectives complete
			// YEAH
			if (obj.Resolved == true)
			{
				objNb++;
				
				// Resolved objectives play a sound based on their order: the first and second play
				// stars_01, the third plays stars_02. For example, resolved, failed, resolved
				// plays stars_01, negative, stars_01, and a fourth resolved one plays nothing.
				switch(objNb)
				{
				case 1:
					AudioManager.Instance.PlaySound2D("endlevel_display_stars_01");

					break;
					
				case 2:
					AudioManager.Instance.PlaySound2D("endlevel_display_stars_01");
				
					break;
					
				case 3:
					AudioManager.Instance.PlaySound2D("endlevel_display_stars_02");
					
					break;
				}
			}
			// Objective failed
			// NOPE
			else
			{
				AudioManager.Instance.PlaySound2D("endlevel_display_stars_negative");
			}
			
			// Half a second between reveals, so each sound and animation plays on its own.
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	
	//===========================================================================================
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	
	
	//===========================================================================================
	public void BackToMenu()
	{
		// The scene change waits for the screenshot save through the callback, but the click sound
		// plays right away.
		SaveScreenshot(BackToMenuAction);

		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	//===========================================================================================
	private void BackToMenuAction()
	{
		// Load main scene
		string chapterName = string.Empty;
		ChaptersManager.Chapter currentChapter = ChaptersManager.Instance.GetCurrentChapter();
		if (currentChapter != null)
		{
			// The chapter name is sent to the main scene as its argument; it stays empty when
			// there is no current chapter.
			chapterName = currentChapter.name; 
		}
		SceneLoader.Instance.LoadSceneAsync(
			ChaptersManager.Instance.GetMainSceneName(),
			-1f,
			new string[] { chapterName }
		);
	}
	
	//===========================================================================================
	public void ShowBlackBook()
	{
		// Develop article ? If the player just won something, center on this article
		if (Player.Instance.UnlockedArticle != null)
		{
			// Opens the blackbook on the article just unlocked instead of its first page.
			HUDBlackBook.GetInstance().ShowAndCenterOnArticle(ChaptersManager.Instance.GetCurrentChapter(), Player.Instance.UnlockedArticle);
		}
		// Show first page
		else
		{
			HUDBlackBook.GetInstance().ShowAndCenterOnFirst(ChaptersManager.Instance.GetCurrentChapter());
		}
	}
	
	//===========================================================================================
	public void Share()
	{
		Debug.Log("Share");
		if (screenshot != null)
		{
			// Sharing needs a screenshot; without one the click does nothing.
			ShareManager.instance.ShareScreenshot(screenshot);

			AudioManager.Instance.PlaySound2D("sfx_ui_default");
		}
	}

	//===========================================================================================
	public void Retry()
	{
		SaveScreenshot(RetryAction);

		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	//===========================================================================================
	public void RetryAction()
	{
		// Reloads the current scene, so the level starts again.
		SceneLoader.Instance.ReloadCurrentSceneAsync(-1f);
	}
	
	
	//===========================================================================================
	public void NextLevel()
	{
		SaveScreenshot(NextLevelAction);

		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	//===========================================================================================
	private void NextLevelAction()
	{
		// Go back to menu if no next level
		// Or load next level

		ChaptersManager chaptersMgr	= ChaptersManager.Instance;

		// Null when there is no level after this one, which the branch below treats as the end of
		// the last chapter.
		ChaptersManager.Level nextLevel		= chaptersMgr.GetNextLevel();

		// If there is a next level
		if (nextLevel != null)
		{
			ChaptersManager.Chapter chapter		= chaptersMgr.GetLevelChapter(nextLevel);

			// If it is the first level of a new chapter 
			// Show the chapter first, so the player knows he unlocked a new chapter
			if (chapter.levels[0] == nextLevel
			    && nextLevel.unlockedStarsCount == 0
			    && chapter != chaptersMgr.Chapters[chaptersMgr.Chapters.Count - 1])
			{
				// The main scene opens on the new chapter with the extra "True" argument, but only
				// for the first level of a chapter that has no stars yet and that is not the last
				// chapter.
				SceneLoader.Instance.LoadSceneAsync(
					chaptersMgr.GetMainSceneName(),
					-1f,
					new string[] { chapter.name, "True" }
				);
			}
			else
			{
				// Any other next level is loaded directly with no arguments.
				SceneLoader.Instance.LoadSceneAsync(
					nextLevel.sceneName,
					-1f,
					new string[] {  }
				);
			}
		}
		
		// There is no next level = last level of last chapter
		else
		{
			// With no next level, the main scene loads with no chapter argument.
			SceneLoader.Instance.LoadSceneAsync(
				chaptersMgr.GetMainSceneName(),
				-1f,
				new string[] {  }
			);
		}
	}

	

}
