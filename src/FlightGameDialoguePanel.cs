/*
 * Shows a dialogue box that fades in over 0.2 s each time it is enabled and closes on a key press.
 * The press only counts after a half-second delay and after every key has been released, so a key
 * held from earlier cannot dismiss it. Closing fades the panel and text out, invokes OnClose at
 * once, and deactivates the object 0.2 s later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

/// <summary>
/// Serializable UnityEvent subclass, so the close callback can be wired up in the inspector.
/// </summary>
[Serializable]
public class FlightGameDialoguePanelEvent : UnityEvent
{
}

public class FlightGameDialoguePanel : MonoBehaviour
{
    /// <summary>
    /// Invoked in the same frame the key is accepted, before the fade-out ends.
    /// </summary>
    public FlightGameDialoguePanelEvent OnClose;
    public Image Panel;
    public Text Text;

    /// <summary>
    /// Time since the panel was enabled; input is ignored until it reaches 0.5 s.
    /// </summary>
    float timer = 0;
    /// <summary>
    /// Set on the first frame with no key held, which arms the close check.
    /// </summary>
    bool noKeysDown = false;
    /// <summary>
    /// Blocks further handling while the fade-out and deactivation are pending.
    /// </summary>
    bool inputFinished = false;
    /// <summary>
    /// OnEnable runs before Start the first time, when the target colours are not cached yet, so
    /// this flag makes that first call do nothing.
    /// </summary>
    bool isStarted = false;
    Color textColor;
    Color textColorTransparent;

    Color panelColor;
    Color panelColorTransparent;

    /// <summary>
    /// Caches the opaque colours from the inspector and transparent copies of them. Start must run
    /// before any fade uses these colours.
    /// </summary>
    void Start()
    {
        textColor = textColorTransparent = Text.color;
        textColorTransparent.a = 0;
        panelColor = panelColorTransparent = Panel.color;
        panelColorTransparent.a = 0;

        isStarted = true;
        // Runs the fade-in that the skipped first OnEnable would have started.
        OnEnable();
    }

    /// <summary>
    /// Runs on every re-enable and resets the timer and key flags, so a reused panel waits for its
    /// delay and for keys to be released again.
    /// </summary>
    void OnEnable()
    {
        if (!isStarted)
        {
            return;
        }
        timer = 0;
        noKeysDown = false;
        inputFinished = false;
        Panel.color = panelColorTransparent;
        Text.color = textColorTransparent;
        // Both fades start from fully transparent, as set just above.
        StartCoroutine(CorgiTools.FadeImage(Panel, 0.2f, panelColor));
        StartCoroutine(CorgiTools.FadeText(Text, 0.2f, textColor));
        
    }

    void Update()
    {
        

        if (inputFinished)
        {
            return;
        }

        // During the first 0.5 s the timer counts up, and no key is read at all.
        if (timer < 0.5f)
        {
            timer += Time.deltaTime;
            return;
        }

        // While keys are still held from before, this returns until a frame arrives with no key
        // held.
        if (!noKeysDown && Input.anyKey)
        {
            return;
        }
        else
        {
            noKeysDown = true;
        }

        // Any held key closes the panel, not just a newly pressed one; the release check above
        // keeps a held key from counting.
        if (!Input.anyKey)
        {
            return;
        }

        inputFinished = true;
        StartCoroutine(CorgiTools.FadeImage(Panel, 0.2f, panelColorTransparent));
        StartCoroutine(CorgiTools.FadeText(Text, 0.2f, textColorTransparent));
        // Deactivation waits for the 0.2 s fade to end; deactivating the object also stops its
        // coroutines.
        StartCoroutine(CloseAfterTime(0.2f));
        OnClose.Invoke();
    }

    IEnumerator CloseAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
