/*
 * A fact pop-up that starts invisible, fades in once when its position moves left of 90% of the
 * main camera's viewport width, and fades out once when LinkedObject becomes inactive in the
 * hierarchy. Showing it reports its text to AnalyticsManager. After it has closed, it can never
 * show, even if it was never shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlightGameDialoguePopUp : MonoBehaviour
{
    public Image[] Panels;
    public Text Text;

    /// <summary>
    /// Optional; when it is not set, the pop-up never fades out.
    /// </summary>
    public GameObject LinkedObject;

    /// <summary>
    /// Each of the two flags can only go from false to true, so fade-in and fade-out each happen at
    /// most once.
    /// </summary>
    bool hasBeenTriggered = false;
    bool hasBeenClosed = false;
    Color panelColor;
    Color textColor;

    Color panelColorNoAlpha;
    Color textColorNoAlpha;

    
    /// <summary>
    /// Stores the inspector colours as fade targets and makes every panel and the text transparent.
    /// </summary>
    void Awake()
    {
        foreach (Image panel in Panels)
        {
            panelColorNoAlpha = panelColor = panel.color;
            panelColorNoAlpha.a = 0;
            panel.color = panelColorNoAlpha;
        }
        textColorNoAlpha = textColor = Text.color;
        textColorNoAlpha.a = 0;
        Text.color = textColorNoAlpha;

        
    }

    /// <summary>
    /// Called every frame while on screen; the guard makes only the first call do anything.
    /// </summary>
    void Triggered()
    {
        if (hasBeenTriggered || hasBeenClosed)
        {
            return;
        }
        // The pop-up's text is reported once, at the moment it first shows.
        AnalyticsManager.Factoid(Text.text);
        foreach (Image panel in Panels)
        {
            panel.color = panelColorNoAlpha;
        }
        Text.color = textColorNoAlpha;
        foreach (Image panel in Panels)
        {
            StartCoroutine(CorgiTools.FadeImage(panel, 0.2f, panelColor));
        }
        StartCoroutine(CorgiTools.FadeText(Text, 0.2f, textColor));
        hasBeenTriggered = true;
    }

    

    void Update()
    {
        // Viewport x runs from 0 at the left edge to 1 at the right, so the pop-up shows once it
        // is 10% inside the right edge.
        if (Camera.main.WorldToViewportPoint(transform.position).x < 0.9)
        {
            Triggered();
        }

        // Checked every frame, so deactivating the linked object (for example a collected pickup)
        // fades the pop-up out on the next frame.
        if (LinkedObject && !LinkedObject.activeInHierarchy && !hasBeenClosed)
        {
            hasBeenClosed = true;
            foreach (Image panel in Panels)
            {
                StartCoroutine(CorgiTools.FadeImage(panel, 0.2f, panelColorNoAlpha));
            }
            StartCoroutine(CorgiTools.FadeText(Text, 0.2f, textColorNoAlpha));
        }
    }
}
