/*
 * Singleton that survives scene loads and holds three lists of entries, articles, tutorials and
 * arts, all of the same BlackBookArticle type. The instance is found by object name or
 * instantiated from a Resources prefab on first access, and Awake marks it persistent. Each list
 * offers lookup by id, adding a new entry with an id one past the highest in use, and removal.
 * Progress is only the unlocked and hasBeenRead flags: Load copies them from saved lists by
 * position and Reset clears them, while ids, names, sprites and chapter links stay as configured.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using System.Xml.Serialization;

public class BlackBookManager : MonoBehaviour
{
    private static BlackBookManager instance;

    [SerializeField] List<BlackBookArticle> articlesList = new List<BlackBookArticle>();
    [SerializeField] List<BlackBookArticle> tutorialsList = new List<BlackBookArticle>();
    [SerializeField] List<BlackBookArticle> artsList = new List<BlackBookArticle>();

    /// <summary>
    /// One entry of any of the three lists. Only unlocked and hasBeenRead lack XmlIgnore, so
    /// XmlSerializer writes just those two flags and a saved entry carries progress but no content.
    /// </summary>
    [Serializable]
    public class BlackBookArticle
    {
        [XmlIgnore]
        public int id;
        [XmlIgnore]
        public string name;
        [XmlIgnore]
        public Sprite sprite;
        [XmlIgnore]
        public int linkedChapter;
        [SerializeField]
        public bool unlocked;
        [SerializeField]
        public bool hasBeenRead;
        [XmlIgnore]
        public bool editorFoldout = false;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild saved entries; new
        /// entries start with a placeholder name.
        /// </summary>
        public BlackBookArticle()
        {
            name = "New entry";
        }

        /// <summary>
        /// Copies only the two progress flags, so this entry keeps its own id, name, sprite and
        /// chapter.
        /// </summary>
        public void Load(BlackBookArticle _saveArticle)
        {
            unlocked = _saveArticle.unlocked;
            hasBeenRead = _saveArticle.hasBeenRead;
        }

        public void Reset()
        {
            unlocked = false;
            hasBeenRead = false;
        }
    }

    public BlackBookManager()
    {

    }

    /// <summary>
    /// Looks for an active object named BlackBookManager first and only otherwise instantiates the
    /// prefab, renaming the clone so later lookups by name find it. The result is cached in the
    /// static field.
    /// </summary>
    public static BlackBookManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject _instance = GameObject.Find("BlackBookManager");
                if (_instance == null)
                {
                    _instance = Instantiate(Resources.Load("BlackBookManager")) as GameObject;
                    _instance.name = "BlackBookManager";
                }
                instance = _instance.GetComponent<BlackBookManager>();
            }

            return instance;
        }
    }

    public List<BlackBookArticle> ArticlesList
    {
        get
        {
            return articlesList;
        }
    }

    public List<BlackBookArticle> TutorialsList
    {
        get
        {
            return tutorialsList;
        }
    }

    public List<BlackBookArticle> ArtsList
    {
        get
        {
            return artsList;
        }
    }

    #region Normal articles functions
    private void Awake()
    {
        // Keeps the manager, and with it the unlock and read state, alive across scene changes.
        DontDestroyOnLoad(this.gameObject);
    }

    public BlackBookArticle GetArticleById(int _id)
    {
        // Returns the first entry with the id, or null when none has it.
        List<BlackBookArticle> _articlesFound = articlesList.Where(a => a.id == _id).ToList();
        if (_articlesFound.Count > 0)
            return _articlesFound.First();

        return null;
    }

    int GetLastUnusedArticleId()
    {
        // Returns one past the highest id, or 0 for an empty list, so gaps left by removals are
        // never reused. Example: ids 0, 3 and 1 give 4.
        int _lastId = 0;

        foreach (BlackBookArticle _article in articlesList)
        {
            if (_article.id >= _lastId)
                _lastId = _article.id + 1;
        }

        return _lastId;
    }

    public void AddArticle()
    {
        BlackBookArticle _newArticle = new BlackBookArticle();
        _newArticle.id = GetLastUnusedArticleId();

        articlesList.Add(_newArticle);
    }

    public void RemoveArticle(BlackBookArticle _article)
    {
        if (articlesList.Contains(_article))
            articlesList.Remove(_article);
    }

    public int GetNotReadCount()
    {
        int _notReadCount = 0;

        foreach (BlackBookArticle _article in articlesList)
        {
            // Counts entries that are unlocked but not yet read; locked entries never count.
            if (_article.unlocked && _article.hasBeenRead == false)
                _notReadCount++;
        }

        return _notReadCount;
    }

    public int GetFirstNotReadArticleId()
    {
        foreach (BlackBookArticle _article in articlesList)
        {
            if (_article.unlocked && _article.hasBeenRead == false)
                return _article.id;
        }

        // Reached when no unlocked article is unread, including when none is unlocked.
        return 0;
    }

    public List<BlackBookArticle> GetArticlesForChapter(int _chapterIndex)
    {
        // Matches on linkedChapter only, whether or not the entries are unlocked.
        return articlesList.Where(a => a.linkedChapter == _chapterIndex).ToList();
    }
    #endregion

    #region Tutorial functions
    /// <summary>
    /// Same rule as for articles, applied to tutorialsList: one past the highest id, 0 when empty.
    /// </summary>
    int GetLastUnusedTutorialId()
    {
        int _lastId = 0;

        foreach (BlackBookArticle _article in tutorialsList)
        {
            if (_article.id >= _lastId)
                _lastId = _article.id + 1;
        }

        return _lastId;
    }

    public BlackBookArticle GetTutorialById(int _id)
    {
        List<BlackBookArticle> _articlesFound = tutorialsList.Where(a => a.id == _id).ToList();
        if (_articlesFound.Count > 0)
            return _articlesFound.First();

        return null;
    }

    public void AddTutorial()
    {
        BlackBookArticle _newArticle = new BlackBookArticle();
        _newArticle.id = GetLastUnusedTutorialId();

        tutorialsList.Add(_newArticle);
    }

    public void RemoveTutorial(BlackBookArticle _article)
    {
        if (tutorialsList.Contains(_article))
            tutorialsList.Remove(_article);
    }
    #endregion

    #region Arts functions
    int GetLastUnusedArtId()
    {
        int _lastId = 0;

        foreach (BlackBookArticle _article in artsList)
        {
            if (_article.id >= _lastId)
                _lastId = _article.id + 1;
        }

        return _lastId;
    }

    public BlackBookArticle GetArtById(int _id)
    {
        List<BlackBookArticle> _articlesFound = artsList.Where(a => a.id == _id).ToList();
        if (_articlesFound.Count > 0)
            return _articlesFound.First();

        return null;
    }

    public int GetUnlockedArtsCount()
    {
        int _unlockedArt = 0;

        foreach (BlackBookArticle _art in artsList)
        {
            // Read state plays no part here; only the unlocked flag is counted.
            if (_art.unlocked == true)
                _unlockedArt++;
        }

        return _unlockedArt;
    }

    public void AddArt()
    {
        BlackBookArticle _newArt = new BlackBookArticle();
        _newArt.id = GetLastUnusedArtId();

        artsList.Add(_newArt);
    }

    public void RemoveArt(BlackBookArticle _art)
    {
        if (artsList.Contains(_art))
            artsList.Remove(_art);
    }

    public List<BlackBookArticle> GetArtForChapter(int _chapterIndex)
    {
        return artsList.Where(a => a.linkedChapter == _chapterIndex).ToList();
    }
    #endregion

    #region Save functions
    /// <summary>
    /// Saved entries are matched to current ones by list position, not by id, so reordering a list
    /// changes which entry receives which saved flags. When a saved list is shorter, each unmatched
    /// entry logs an error and keeps its current flags; extra saved entries are ignored.
    /// </summary>
    public void Load(List<BlackBookArticle> _savedArticles, List<BlackBookArticle> _savedTutorials, List<BlackBookArticle> _savedArts)
    {
        for (int _i = 0; _i < articlesList.Count; _i++)
        {
            if (_i >= _savedArticles.Count)
            {
                Debug.LogError("Not enought saved articles => " + articlesList.Count);
                continue;
            }
            articlesList[_i].Load(_savedArticles[_i]);
        }

        for (int _i = 0; _i < tutorialsList.Count; _i++)
        {
            if (_i >= _savedTutorials.Count)
            {
                Debug.LogError("Not enought saved tutorial => " + _savedTutorials.Count);
                continue;
            }
            tutorialsList[_i].Load(_savedTutorials[_i]);
        }

        for (int _i = 0; _i < artsList.Count; _i++)
        {
            if (_i >= _savedArts.Count)
            {
                Debug.LogError("Not enought saved arts => " + artsList.Count);
                continue;
            }
            artsList[_i].Load(_savedArts[_i]);
        }
    }

    /// <summary>
    /// Clears progress in all three lists while leaving their content in place.
    /// </summary>
    public void Reset()
    {
        for (int _i = 0; _i < articlesList.Count; _i++)
        {
            articlesList[_i].Reset();
        }

        for (int _i = 0; _i < tutorialsList.Count; _i++)
        {
            tutorialsList[_i].Reset();
        }

        for (int _i = 0; _i < artsList.Count; _i++)
        {
            artsList[_i].Reset();
        }
    }
    #endregion
}
