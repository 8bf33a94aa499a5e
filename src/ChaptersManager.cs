/*
 * Holds the game's ordered list of chapters, each with an ordered list of levels, in a persistent
 * singleton and answers lookups over them: by index, by name, by scene name, and next or previous
 * in play order. After each scene load reported by SceneLoader, it sets the current level from the
 * loaded scene's name, or clears it for the main menu scene, then raises OnCurrentLevelFound.
 * Saved progress flows in through Load, which copies it onto the configured chapters position by
 * position, and Reset clears it. Chapter also writes level pictures and temporary paint images as
 * PNG files under the save directory and keeps the paint category and index in PlayerPrefs.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System;
using System.Linq;
using UnityEngine;

public class ChaptersManager : MonoBehaviour
{
    /// <summary>
    /// Bare scene names, with no folder or extension, derived from the configured paths in
    /// SetMainMenuName during Awake; they stay null until then.
    /// </summary>
    private string mainMenuSceneName;
    private string grapicPerfSceneName;

    public delegate void VoidDelegate();

    #region attributes
    [Header("Settings")]
    public bool testMode;
    [SerializeField] private string obbScenePath = "Assets/01_Scenes/01_FinalScenes/00_OBBDownload.unity";
    [SerializeField] private string startLoadingSceneScenePath = "Assets/01_Scenes/01_FinalScenes/01_StartLoadingScreen.unity";
    [SerializeField] private string mainMenuScenePath = "Assets/01_Scenes/01_FinalScenes/01_MainMenu.unity";
    [SerializeField] private string grapicPerfScenePath = "Assets/01_Scenes/01_FinalScenes/01_MainMenu.unity";
     
    [SerializeField] private int fragmentsRequired = 1;
    [SerializeField] private List<Chapter> testChapters = new List<Chapter>();
    [SerializeField] private List<Chapter> chapters = new List<Chapter>();

    /// <summary>
    /// Level whose scene was loaded last; it is set and cleared only in OnEndLoading. It is null in
    /// the main menu, or when no level uses the loaded scene.
    /// </summary>
    private Level currentLevel = null;

    private static ChaptersManager instance;
    public static ChaptersManager Instance
    {
        get
        {
            // Lazily resolves the singleton: it reuses a scene object named ChaptersManager, or
            // else instantiates the Resources prefab of that name and renames it so later Find
            // calls match. That object must carry a ChaptersManager component.
            if (instance == null) 
            {
                // Instantiate prefab
                GameObject go = GameObject.Find("ChaptersManager");
                if(go == null)
                {
                    go = Instantiate(Resources.Load("ChaptersManager")) as GameObject;
                    go.name = "ChaptersManager";
                }

                instance = go.GetComponent<ChaptersManager>();
            }

            return instance;
        }
    }
    public string OBBScenePath { get { return obbScenePath; } }
    public string StartLoadingSceneScenePath { get { return startLoadingSceneScenePath; } }
    public string MainMenuScenePath { get { return mainMenuScenePath; } }
    public string GrapicPerfScenePath { get { return grapicPerfScenePath; } }
    public int FragmentsRequired { get { return fragmentsRequired; } }
    public Level CurrentLevel { get { return currentLevel; } }
    public List<Chapter> Chapters
    {
        get
        {
            // Logs an error on every access while in test mode, so each lookup below logs once.
            if (testMode)
            { 
                Debug.LogError("Using test chapters");
                return testChapters; 
            }
                else
            { return chapters; }

        }
    }
    #endregion

    #region events
    /// <summary>
    /// Raised after any non-main-menu scene finishes loading, even when no level matched, so
    /// handlers must check CurrentLevel for null.
    /// </summary>
    public VoidDelegate OnCurrentLevelFound;
    #endregion

    /// <summary>
    /// Keeps this object alive across scene loads and subscribes to SceneLoader's loading events;
    /// SceneLoader.Instance must be reachable when this runs.
    /// </summary>
    private void Awake ()
    {
        DontDestroyOnLoad (gameObject);

        SceneLoader.Instance.OnStartLoading += OnStartLoading;
        SceneLoader.Instance.OnEndLoading += OnEndLoading;

        SetMainMenuName();
    }

    /// <summary>
    /// Keeps the text after the last '/' and before the first '.': "Assets/A/01_MainMenu.unity"
    /// splits into "01_MainMenu.unity" and then "01_MainMenu". A file name with extra dots keeps
    /// only its first part.
    /// </summary>
    private void SetMainMenuName ()
    {
        string[] splitPath = mainMenuScenePath.Split ('/');
        splitPath = splitPath [splitPath.Length - 1].Split ('.');
        mainMenuSceneName = splitPath [0];

        splitPath = grapicPerfScenePath.Split ('/');
        splitPath = splitPath [splitPath.Length - 1].Split ('.');
        grapicPerfSceneName = splitPath [0];
    }

    #region getters
    /// <summary>
    /// Returns -1 when the chapter is not in the list. Chapter does not override Equals, so the
    /// match is by reference.
    /// </summary>
    public int GetChapterIndex (Chapter _chapter)
    {
        List<Chapter> chaps = Chapters;
        return chaps.IndexOf (_chapter);
    }
    public Chapter GetChapterByName (string _chapterName)
    {
        List<Chapter> chaps = Chapters;
        // Returns the first chapter whose name matches exactly; when none does, it logs an error
        // and returns null.
        List<Chapter> results = chaps.Where (c => c.name == _chapterName).ToList ();
        if (results != null && results.Count > 0)
        { return results.First (); }
        else
        {
            Debug.LogError ("Aucun chaptire avec le nom " + _chapterName);
            return null;
        }
    }
    /// <summary>
    /// With no current level, as in the main menu, this goes through GetLevelChapter's not-found
    /// path: it logs an error and returns null.
    /// </summary>
    public Chapter GetCurrentChapter ()
    {
        return GetLevelChapter (currentLevel);
    }
    public Chapter GetLevelChapter (Level _level)
    {
        List<Chapter> chaps = Chapters;
        // Finds the first chapter holding this exact Level instance, matched by reference. If a
        // level sits in two chapters, the earlier chapter wins.
        List<Chapter> results = chaps.Where (c => c.levels.Contains (_level)).ToList ();
        if (results != null && results.Count > 0)
        { return results.First (); }
            else
        {
            Debug.LogError ("Aucun chapitre pour ce niveau !");
            return null;
        }
    }
    public Chapter GetChapterById (int _chapterId)
    {
        List<Chapter> chaps = Chapters;
        // Only the upper bound is checked: an id at or above Count gives null. Callers must pass a
        // non-negative id.
        if (chaps.Count <= _chapterId)
        {
            return null;
        }
            
        return chaps [_chapterId];
    }
    public Level GetLevelByName (string _levelName)
    {
        List<Chapter> chaps = Chapters;
        foreach (Chapter chap in chaps)
        {
            // Searches the chapters in order and returns the first level with this display name.
            List<Level> results = chap.levels.Where (l => l.levelDisplayName == _levelName).ToList ();
            if (results != null && results.Count > 0)
            { return results.First (); }
        }

        Debug.LogError ("Aucun niveau avec le nom " + _levelName);
        return null;
    }
    public Level GetLevelBySceneName (string _sceneName)
    {
        List<Chapter> chaps = Chapters;
        foreach (Chapter chap in chaps)
        {
            // Used by OnEndLoading to map a freshly loaded scene back to its level; the first
            // match in play order wins.
            List<Level> results = chap.levels.Where (l => l.sceneName == _sceneName).ToList ();
            if (results != null && results.Count > 0)
            { return results.First (); }
        }

        Debug.LogError ("Aucun niveau n'utilise la scene " + _sceneName);
        return null;
    }
    public Level GetNextLevel ()
    {
        if (currentLevel == null)
        {
            Debug.LogError ("GetNextLevel => Current level is not set.");
            return null;
        }

        return GetNextLevel (currentLevel);
    }
    /// <summary>
    /// From a chapter's last level, this returns the next chapter's first level, or null after the
    /// final chapter. A following level with NeededStars above zero is skipped by jumping to the
    /// one after it. Example: for levels L0 to L5 where L3 needs stars, the next level from L2 is
    /// L4. A level in no chapter gives null.
    /// </summary>
    public Level GetNextLevel (Level _level)
    {
        List<Chapter> chaps = Chapters;
        Chapter chap = GetLevelChapter (_level);
        if (chap == null)  { return null; }

        int i = chap.levels.IndexOf (_level);
        // i is the level's position, so Count <= i + 1 means it is the chapter's last level.
        if (chap.levels.Count <= i + 1)
        {
            // Last level of the chapter
            int chapIndex = chaps.IndexOf (chap);
            if (chapIndex + 1 < chaps.Count)
            {
                // A level entered in a new chapter is returned without the NeededStars check.
                return chaps [chapIndex + 1].levels [0];
            }

            return null;
        }

        if(chap.levels[i + 1].NeededStars > 0)
        {
            // Skip fragments levels
            return chap.levels [i + 2];
        }

        return chap.levels [i + 1];
    }
    public Level GetPreviousLevel ()
    {
        if (currentLevel == null)
        {
            Debug.LogError ("GetPreviousLevel => Current level is not set.");
            return null;
        }

        return GetPreviousLevel (currentLevel);
    }
    /// <summary>
    /// Mirrors GetNextLevel going backwards, but it skips star-gated levels by recursion, so a run
    /// of them is passed over entirely. Example: for levels A, B and C where B needs stars, the
    /// previous level of C is B, which recurses to A. At the first level of the first chapter, it
    /// returns the level itself rather than null.
    /// </summary>
    public Level GetPreviousLevel (Level _level)
    {
        List<Chapter> chaps = Chapters;
        Chapter chap = GetLevelChapter (_level);
        if (chap == null) { return null; }

        int i = chap.levels.IndexOf (_level);
        if (i - 1 < 0)
        {
            // First level of the chapter
            int chapIndex = chaps.IndexOf (chap);
            if (chapIndex - 1 >= 0)
            {
                // Crossing into the earlier chapter returns that chapter's last level, without the
                // NeededStars check.
                return chaps [chapIndex - 1].levels [chaps [chapIndex - 1].levels.Count - 1];
            }

            return _level;
        }

        Level prev = chap.levels [i - 1];
        if (prev.NeededStars > 0)
        {
            // Skip fragments levels
            return GetPreviousLevel(prev);
        }

        return prev;
    }
    public Level GetLevelOnChapterById (Chapter _chapter, int _levelId)
    {
        if (_chapter == null)
        {
            return null;
        }

        // Same upper-bound-only check as GetChapterById: a negative id is not caught here.
        if (_chapter.levels.Count <= _levelId)
        {
            return null;
        }

        return _chapter.levels [_levelId];
    }
    public Level GetLevelByIdChapterAndIdLevel (int _chapterId, int _levelId)
    {
        Chapter chap = GetChapterById (_chapterId);
        if (chap == null)
        {
            return null;
        }

        return GetLevelOnChapterById (chap, _levelId);
    }
    /// <summary>
    /// Returns the first level in play order that is neither ended nor special (the fifth or tenth
    /// of a chapter). If every level is ended or special, it falls back to the very first level.
    /// There must be at least one chapter with at least one level, since chaps[0].levels[0] is read
    /// up front.
    /// </summary>
    public Level GetLastLevel ()
    {
        List<Chapter> chaps = Chapters;
        Level res = chaps [0].levels [0];
        foreach (Chapter chap in chaps)
        {
            foreach (Level level in chap.levels)
            {
                if (!level.Ended && !chap.IsLevelSpecial (level))
                {
                    return level;
                }
            }
        }

        return res;
    }
    /// <summary>
    /// Unlike GetLastLevel, special levels count here: it returns the first chapter holding any
    /// unended level, or chapter 0 when all are ended.
    /// </summary>
    public Chapter GetLastChapter ()
    {
        List<Chapter> chaps = Chapters;
        foreach (Chapter chap in chaps)
        {
            foreach (Level level in chap.levels)
            {
                if (!level.Ended)
                {
                    return chap;
                }
            }
        }

        return chaps [0];
    }
    public string GetMainSceneName ()
    {
        return mainMenuSceneName;
    }
    public string GetGraphicPerfSceneName ()
    {
        return grapicPerfSceneName;
    }
    #endregion

    private void OnStartLoading (string _sceneName, float _waitingTime)
    {
        
    }

    private void OnEndLoading (string _sceneName)
    {
        // Compares with the name derived in SetMainMenuName, so SceneLoader must report the bare
        // scene name for the main menu to clear the current level.
        if (_sceneName == GetMainSceneName())
        {
            currentLevel = null;
        }
        else
        {
            // Any other scene is looked up as a level; on a miss, currentLevel becomes null and an
            // error is logged.
            currentLevel = GetLevelBySceneName (_sceneName);

            if (currentLevel != null)
            {
                Debug.Log ("Current level is " + currentLevel.sceneName);
            }
            else
            {
                Debug.LogError ("No level for scene : " + _sceneName);
            }

            if (OnCurrentLevelFound != null)
            {
                OnCurrentLevelFound.Invoke ();
            }
        }
    }

    #region public functions
    /// <summary>
    /// Matches saved chapters to configured ones by index, not by name, so the two lists must keep
    /// the same order. Extra saved chapters are ignored. Each configured chapter without a saved
    /// counterpart logs an error and keeps its current progress.
    /// </summary>
    public void Load (List<Chapter> _savedChapters, Chapter _savedTestChapter)
    {
        List<Chapter> chaps = Chapters;

        for (int i = 0; i < chaps.Count; i++)
        {
            if (i >= _savedChapters.Count)
            {
                Debug.LogError ("Not enought saved chapters => " + _savedChapters.Count);
            }
            else
            {
                chaps [i].Load (_savedChapters [i]);
            }
        }
    }

    /// <summary>
    /// Chapter.Reset also deletes each level's temporary paint file, so this clears both progress
    /// and those images.
    /// </summary>
    public void Reset ()
    {
        List<Chapter> chaps = Chapters;

        foreach (Chapter chap in chaps)
        {
            chap.Reset ();
        }
    }

    #region test mode functions
    /// <summary>
    /// These edit whichever list Chapters returns, so in test mode they change testChapters.
    /// </summary>
    public void AddNewChapter ()
    {
        List<Chapter> chaps = Chapters;
        chaps.Add (new Chapter ());
    }
    public void RemoveChapter (Chapter _city)
    {
        List<Chapter> chaps = Chapters;
        chaps.Remove (_city);
    }
    /// <summary>
    /// Swaps the chapter with the one _move positions away, and an out-of-range target leaves the
    /// order unchanged. Example: for a chapter at index 2, a _move of -1 swaps indices 1 and 2.
    /// </summary>
    public void MoveChapter (Chapter _city, int _move)
    {
        List<Chapter> chaps = Chapters;
        int id1 = chaps.IndexOf (_city);
        int id2 = id1 + _move;
        if (id2 >= chaps.Count || id2 < 0)
        {
            return;
        }

        Chapter chap2 = chaps [id2];
        chaps [id2] = _city;
        chaps [id1] = chap2;
    }
    #endregion

    public int GetAllUnlockedStarsCount ()
    {
        List<Chapter> chaps = Chapters;
        int res = 0;
        // Starts at index 1, so the chapter at index 0 never counts: with four chapters, only
        // chapters 1 to 3 are summed.
        for (int i = 1 ; i < chaps.Count ; i++)
        {
            res += chaps [i].GetUnlockedStarsCount ();
        }

        return res;
    }
    public int GetMaxStarsCount ()
    {
        List<Chapter> chaps = Chapters;
        // Counts 12 levels per chapter and leaves two chapters out: with 5 chapters, the result is
        // 3 * 12 * ObjectivesManager.MAX_STARS.
        return (chaps.Count - 2) * 12 * ObjectivesManager.MAX_STARS;
    }


    #endregion

    #region classes
    /// <summary>
    /// One chapter's presentation assets and its ordered levels. Every member except levels is
    /// XmlIgnore or has no setter, so an XML copy of a Chapter carries only its levels' progress.
    /// </summary>
    [System.Serializable]
    public class Chapter
    {
        [XmlIgnore] public string name;
        [XmlIgnore] public int year;
        [XmlIgnore] public bool showInMenu;
        [XmlIgnore] public SVGImporter.SVGAsset logo;
        [XmlIgnore] public Sprite menuSprite;
        [XmlIgnore] public Material graffToolsMaterial;
        [XmlIgnore] public BoardVisualsManager.MaterialShaders[] materialShaders;
        [XmlIgnore] public Color boardMainColor = Color.white;

        /// <summary>
        /// Private and serialized by Unity, so they are set in the inspector and read through the
        /// properties below.
        /// </summary>
        [XmlIgnore] [SerializeField] private Mesh distractedMesh;
        [XmlIgnore] [SerializeField] private Mesh staticMesh;
        [XmlIgnore] [SerializeField] private Mesh patrolMesh;
        [XmlIgnore] [SerializeField] private Mesh sentinelMesh;
        [XmlIgnore] [SerializeField] private Mesh dogMesh;
        [XmlIgnore] [SerializeField] private Mesh securityGuardMesh;

        [SerializeField] public List<Level> levels = new List<Level>();

        public Chapter ()
        {
            name = "New chapter";
        }

        public Mesh DistractedMesh { get { return distractedMesh; } }
        public Mesh StaticMesh { get { return staticMesh; } }
        public Mesh PatrolMesh { get { return patrolMesh; } }
        public Mesh SentinelMesh { get { return sentinelMesh; } }
        public Mesh DogMesh { get { return dogMesh; } }
        public Mesh SecurityGuardMesh { get { return securityGuardMesh; } }

        /// <summary>
        /// Copies progress level by level in index order. Unlike ChaptersManager.Load, it stops at
        /// the first missing saved level, so every later level keeps its current values.
        /// </summary>
        public void Load (Chapter _savedChapter)
        {
            for (int i = 0; i < levels.Count; i++)
            {
                if (i >= _savedChapter.levels.Count)
                {
                    Debug.LogError ("Not enought saved levels on chapter : " + name + " => " + _savedChapter.levels.Count);
                    return;
                }

                levels [i].Load (_savedChapter.levels [i]);
            }
        }

        public void Reset ()
        {
            foreach (Level lvl in levels)
            {
                // Deletes the level's temporary paint file before clearing its progress; a failed
                // delete is only logged.
                DeleteTempPaintForLevel (lvl);
                lvl.Reset ();
            }
        }

        #region test mode functions
        public void AddLevel ()
        {
            levels.Add (new Level ());
        }
        public void RemoveLevel (Level _level)
        {
            levels.Remove (_level);
        }
        /// <summary>
        /// Same swap rule as MoveChapter, applied within this chapter's levels.
        /// </summary>
        public void MoveLevel (Level _level, int _move)
        {
            int id1 = levels.IndexOf (_level);
            int id2 = id1 + _move;
            if (id2 >= levels.Count || id2 < 0)
            {
                return;
            }

            Level lvl2 = levels [id2];
            levels[id2] = _level;
            levels[id1] = lvl2;
        }
        #endregion

        #region other functions
        public int GetUnlockedFragmentsCount ()
        {
            int res = 0;
            foreach (Level level in levels)
            {
                if (level.FragmentUnlocked)
                {
                    res++;
                }
            }

            return res;
        }

        public int GetUnlockedStarsCount ()
        {
            int res = 0;
            foreach (Level level in levels)
            {
                res += level.unlockedStarsCount;
            }

            return res;
        }

        public int GetTotalStarsCount ()
        {
            // Every level counts for MAX_STARS here, including special ones.
            return levels.Count * ObjectivesManager.MAX_STARS;
        }

        public bool IsLevelSpecial (Level _level)
        {
            // Only chapters with ten or more levels have special levels, namely the fifth and
            // tenth (indices 4 and 9); a 9-level chapter has none.
            if (levels.Count < 10)
            {
                return false;
            }

            if (levels [4] == _level || levels [9] == _level)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes to &lt;save dir&gt;/Pictures/&lt;chapter name&gt;/&lt;level display name&gt;.png,
        /// creating the folder when needed and overwriting any earlier file. Both names go straight
        /// into the path, so they must be valid file names. Failures are logged, not thrown.
        /// </summary>
        public void SavePictureForLevel (Texture2D _picture, Level _level)
        {
            try
            {
                byte[] bytes = _picture.EncodeToPNG ();

                string picDirPath = Path.Combine (SaveManager.GetSaveGameDirectoryPath (), "Pictures");
                picDirPath = Path.Combine (picDirPath, name);
                if (!Directory.Exists (picDirPath))
                {
                    Directory.CreateDirectory (picDirPath);
                }

                picDirPath = Path.Combine (picDirPath, _level.levelDisplayName + ".png");
                File.WriteAllBytes (picDirPath, bytes);

                bytes = null;
            }
            catch (Exception e)
            {
                Debug.LogError ("SavePictureForLevel => " + _level.levelDisplayName + " : " + e.Message);
            }
        }

        /// <summary>
        /// Builds the same path as SavePictureForLevel without checking that the file exists.
        /// </summary>
        public string GetPicturePathForLevel (Level _level)
        {
            try
            {
                string picDirPath = Path.Combine (SaveManager.GetSaveGameDirectoryPath (), "Pictures");
                picDirPath = Path.Combine (picDirPath, name);

                picDirPath = Path.Combine (picDirPath, _level.levelDisplayName + ".png");

                return picDirPath;
            }
            catch (Exception e)
            {
                Debug.LogError ("GetPicturePathForLevel => " + _level.levelDisplayName + " : " + e.Message);
                return null;
            }
        }

        public void SaveTempPaintForLevel (Texture2D _picture, Level _level, int _category, int _index)
        {
            // A null level uses the key "Default", and every temp paint method below applies the
            // same rule.
            string saveKey = "Default";
            if (_level != null)
            {
                saveKey = _level.levelDisplayName;
            }

            // Category and index are saved to PlayerPrefs under "<chapter>/<key>/Category" and
            // "<chapter>/<key>/Index" before the image write, so they persist even when writing
            // the PNG fails.
            PlayerPrefs.SetInt (name + "/" + saveKey + "/Category", _category);
            PlayerPrefs.SetInt (name + "/" + saveKey + "/Index", _index);
            PlayerPrefs.Save ();

            try
            {
                byte[] bytes = _picture.EncodeToPNG ();

                // The image goes to Pictures/Temps/<chapter>/<key>.png; GetTempPaintPathForLevel
                // must build the same path.
                string picDirPath = Path.Combine (SaveManager.GetSaveGameDirectoryPath (), "Pictures/Temps");
                picDirPath = Path.Combine (picDirPath, name);
                if (!Directory.Exists (picDirPath))
                {
                    Directory.CreateDirectory (picDirPath);
                }

                picDirPath = Path.Combine (picDirPath, saveKey + ".png");
                File.WriteAllBytes (picDirPath, bytes);

                bytes = null;
            }
            catch (Exception e)
            {
                Debug.LogError ("SaveTempPaintForLevel => " + saveKey + " : " + e.Message);
            }
        }

        public int[] GetTempPaintCategoryInfos (Level _level)
        {
            string saveKey = "Default";
            if (_level != null)
            {
                saveKey = _level.levelDisplayName;
            }
                
            // Returns {category, index}. A category that was never saved reads as 1, and a missing
            // index reads as 0.
            return new int[] { PlayerPrefs.GetInt (name + "/" + saveKey + "/Category", 1), PlayerPrefs.GetInt (name + "/" + saveKey + "/Index") };
        }

        /// <summary>
        /// Any failure, including a missing file, logs a warning and returns null, so callers treat
        /// null as having no saved temp paint.
        /// </summary>
        public Texture2D GetTempPaintForLevel (Level _level)
        {
            string saveKey = "Default";
            if (_level != null)
            {
                saveKey = _level.levelDisplayName;
            }

            try
            {
                string picDirPath = GetTempPaintPathForLevel (_level);

                byte[] fileData = File.ReadAllBytes (picDirPath);
                // The screen size is only a starting size: LoadImage replaces it with the PNG's
                // own dimensions, then Compress(true) compresses the texture at high quality.
                Texture2D tex = new Texture2D (Screen.width, Screen.height);
                tex.LoadImage (fileData); //..this will auto-resize the texture dimensions.
                tex.Compress (true);

                fileData = null;

                return tex;
            }
            catch (Exception e)
            {
                Debug.LogWarning ("GetTempPaintForLevel => " + saveKey + " : " + e.Message);
                return null;
            }
        }

        public string GetTempPaintPathForLevel (Level _level)
        {
            string saveKey = "Default";
            if (_level != null)
            {
                saveKey = _level.levelDisplayName;
            }

            try
            {
                string picDirPath = Path.Combine (SaveManager.GetSaveGameDirectoryPath (), "Pictures/Temps");
                picDirPath = Path.Combine (picDirPath, name);

                picDirPath = Path.Combine (picDirPath, saveKey + ".png");

                return picDirPath;
            }
            catch (Exception e)
            {
                Debug.LogError ("GetTempPaintPathForLevel => " + saveKey + " : " + e.Message);
                return null;
            }
        }

        private void DeleteTempPaintForLevel (Level _level)
        {
            string saveKey = "Default";
            if (_level != null)
            {
                saveKey = _level.levelDisplayName;
            }

            try
            {
                // Errors such as a missing chapter folder are logged, not thrown, so Chapter.Reset
                // still goes on to reset the level's progress.
                string picDirPath = GetTempPaintPathForLevel (_level);

                File.Delete (picDirPath);
            }
            catch (Exception e)
            {
                Debug.LogError ("GetTempPaintForLevel => " + saveKey + " : " + e.Message);
            }
        }

        public bool IsLastLevel (Level _level)
        {
            // Last() needs a non-empty levels list, and the match is by reference.
            if (levels.Last () == _level)
            {
                return true;
            }

            return false;
        }
        #endregion
    }

    /// <summary>
    /// A level's scene reference and saved progress. In XML, a Level carries only
    /// unlockedStarsCount, ended and the FragmentUnlocked property, its only public read-write
    /// members without XmlIgnore; these are exactly what Load copies.
    /// </summary>
    [System.Serializable]
    public class Level
    {
        [XmlIgnore] public string levelDisplayName;
        [XmlIgnore] public string sceneName;
        [XmlIgnore] public string scenePath;
        [XmlIgnore] public bool editorFoldout;
        [SerializeField] private bool fragmentUnlocked = false;
        /// <summary>
        /// Above zero, it marks a level that GetNextLevel and GetPreviousLevel skip over. It has no
        /// setter, so it is set only in the inspector.
        /// </summary>
        [SerializeField] [XmlIgnore] private int neededStars;
        [SerializeField] public int unlockedStarsCount;
        [SerializeField] public bool ended;

        public Level ()
        {
            levelDisplayName = "New level";
        }

        public bool FragmentUnlocked { get { return fragmentUnlocked; } set { fragmentUnlocked = value; } }
        public int NeededStars { get { return neededStars; } }
        public bool Ended { get { return ended; } }


        #region functions
        public void EndLevel ()
        {
            ended = true;
        }
        public bool IsTotalyCompleted ()
        {
            // True only at exactly ObjectivesManager.MAX_STARS stars.
            return unlockedStarsCount == ObjectivesManager.MAX_STARS;
        }
        public bool IsPartiallyCompleted ()
        {
            return unlockedStarsCount > 0;
        }
        /// <summary>
        /// Copies progress only; the names, scene data and NeededStars stay as configured.
        /// </summary>
        public void Load (Level _savedLevel)
        {
            ended = _savedLevel.ended;
            unlockedStarsCount = _savedLevel.unlockedStarsCount;
            fragmentUnlocked = _savedLevel.fragmentUnlocked;
        }

        public void Reset ()
        {            
            ended = false;
            unlockedStarsCount = 0;
            fragmentUnlocked = false;
        }
        #endregion
    }
    #endregion
}
