/*
 * Collects an article fragment when the player enters: the action is hidden, the player is
 * credited, the fragment is marked discovered and a jingle plays. Discovered passes the square to
 * the player, raises OnDiscover for any listener, then disables the square. In the editor, a gizmo
 * icon marks tutorial and black-book fragments differently.
 */
using UnityEngine;

public class ArticleFragmentSquare : SquareElement
{
    [Header("Fragment entry")]
    public bool isTutorial;
    public int articleIndex;

    public delegate void BlackBookSquareDelegate(ArticleFragmentSquare _blackBookSquare);
    public BlackBookSquareDelegate OnDiscover;

    private void OnDrawGizmos()
    {
        if (isTutorial)
        {
            Gizmos.DrawIcon(transform.position + new Vector3(0, 0.4f, 0), "icon_tuto.png", false);
        }
        else
        {
            Gizmos.DrawIcon(transform.position + new Vector3(0, 0.4f, 0), "icon_blackbook.png", false);
        }
    }

    public override void DoActionEnter()
    {
        SetActionVisible(false, false);
        Player.Instance.GetFragment();
        Discovered();
        VandalsAudioManager.Instance.PlayJingleFragment();
    }

    public void Discovered()
    {
        Player.Instance.DiscoverArticleFragment(this);
        if (OnDiscover != null)
        {
            OnDiscover(this);
        }
        // Disabling last means listeners still see the square before it goes inactive.
        Disable();
    }

    public void Disable()
    {
        IsActionActive = false;
        SetActionVisible(false, true);
    }
}
