using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Writes and reads the progress in one XML file: the chapters and the black book's articles,
/// tutorials and arts (only their fields that are not [XmlIgnore]).
/// </summary>
public class SaveManager
{
    public delegate void VoidDelegate();

    [Serializable]
    public class SaveGame
    {
        public List<ChaptersManager.Chapter> chapters = new List<ChaptersManager.Chapter>();
        public List<BlackBookManager.BlackBookArticle> articles = new List<BlackBookManager.BlackBookArticle>();
        public List<BlackBookManager.BlackBookArticle> tutorials = new List<BlackBookManager.BlackBookArticle>();
        public List<BlackBookManager.BlackBookArticle> arts = new List<BlackBookManager.BlackBookArticle>();
    }

    #region attributes
    private static SaveManager instance;
    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveManager();
            }

            return instance;
        }
    }

    private bool loaded;
    /// <summary>
    /// True once a load attempt ended, whether it found a save or not.
    /// </summary>
    public bool Loaded { get { return loaded; } }
    #endregion

    #region events
    public VoidDelegate OnGameLoaded;
    #endregion

    public static string GetSaveGameDirectoryPath()
    {
        return Application.persistentDataPath;
    }

    #region public functions
    public void Save(string _fileName)
    {
        SaveGame save = new SaveGame();
        save.chapters = ChaptersManager.Instance.Chapters;
        save.articles = BlackBookManager.Instance.ArticlesList;
        save.tutorials = BlackBookManager.Instance.TutorialsList;
        save.arts = BlackBookManager.Instance.ArtsList;

        try
        {
            Directory.CreateDirectory(GetSaveGameDirectoryPath());
            using (FileStream stream = new FileStream(Path.Combine(GetSaveGameDirectoryPath(), _fileName), FileMode.Create))
            {
                new XmlSerializer(typeof(SaveGame)).Serialize(stream, save);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Save failed => " + e.Message);
        }
    }

    /// <summary>
    /// False when there is no save file or it can't be read; the progress then stays as it is.
    /// </summary>
    public bool Load(string _fileName)
    {
        string path = Path.Combine(GetSaveGameDirectoryPath(), _fileName);
        SaveGame save = null;

        if (File.Exists(path))
        {
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open))
                {
                    save = new XmlSerializer(typeof(SaveGame)).Deserialize(stream) as SaveGame;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Load failed => " + e.Message);
            }
        }

        loaded = true;
        if (save == null)
        {
            return false;
        }

        ChaptersManager.Instance.Load(save.chapters, null);
        BlackBookManager.Instance.Load(save.articles, save.tutorials, save.arts);

        if (OnGameLoaded != null)
        {
            OnGameLoaded();
        }
        return true;
    }
    #endregion
}
