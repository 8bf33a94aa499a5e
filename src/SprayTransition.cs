/*
 * Plays or stops the spray transition's particles and animator triggers. Only playing also plays
 * the whoosh sound through AudioManager.
 */
using UnityEngine;

public class SprayTransition : MonoBehaviour
{
    public ParticleSystem particles;
    public Animator animator;

    public void PlayTransition()
    {
        particles.Play();
        animator.SetTrigger("play");
        PlaySprayTransitionSfx();
    }

    public void StopTransition()
    {
        particles.Stop();
        animator.SetTrigger("stop");
    }

    private void PlaySprayTransitionSfx()
    {
        AudioManager.Instance.PlaySound2D("endlevel_next_level_whoosh");
    }
}
