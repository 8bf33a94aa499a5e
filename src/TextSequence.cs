/*
 * Asset that steps a TextLocalize through keys, waiting each entry's lenght in seconds, and clears
 * it to an empty key when done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TextSequence", menuName = "Text Sequence")]
public class TextSequence : ScriptableObject
{
    [System.Serializable]
    public struct TextKey
    {
        public string key;
        public float lenght;
    }

    public TextKey[] _textSequence;

    /// <summary>
    /// Stored on the shared asset, so StopSequence affects every sequence currently running from
    /// this asset.
    /// </summary>
    private bool m_stopSequence;

    public void StopSequence()
    {
        m_stopSequence = true;
    }

    public IEnumerator RunSequence(TextLocalize textTarget, bool loop = false)
    {
        m_stopSequence = false;
        // An empty sequence never waits, so it is not looped.
        do
        {
            foreach (TextKey txtKey in _textSequence)
            {
                textTarget.ChangeKey(txtKey.key, true);
                yield return new WaitForSeconds(txtKey.lenght);
            }
        } while (loop && !m_stopSequence && _textSequence.Length > 0);

        m_stopSequence = false;
        textTarget.ChangeKey(string.Empty, true);
    }
}
