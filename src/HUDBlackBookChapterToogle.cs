/*
 * Binds one chapter to a UI toggle. Init shows the chapter's logo and attaches a selection
 * callback, and SelectChapter passes that chapter to every attached handler, then plays a sound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;

public class HUDBlackBookChapterToogle : MonoBehaviour
{
    public delegate void ChapterDelegate(ChaptersManager.Chapter _chapter);

    public SVGImage chapterImg;

    private ChaptersManager.Chapter linkedChapter;

    public ChapterDelegate OnSelectChapter;

    public void Init(ChaptersManager.Chapter _chapter, ChapterDelegate _onSelectChapter)
    {
        linkedChapter = _chapter;
        chapterImg.vectorGraphics = _chapter.logo;
        // Uses += so each Init call adds one more handler, and a later select invokes each of
        // them.
        OnSelectChapter += _onSelectChapter;
    }

    public void SelectChapter()
    {
        if (OnSelectChapter != null)
        {
            OnSelectChapter(linkedChapter);
            // Plays only when at least one handler is attached, and after the handlers have run.
            AudioManager.Instance.PlaySound2D("blackbook_fragment");
        }
    }
}
