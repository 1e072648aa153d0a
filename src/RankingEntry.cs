/*
 * Shows the hats and stars tooltips of one ranking row and keeps at most one tooltip visible
 * across all rows. Each entry adds itself to the static allEntries list on Awake and removes
 * itself on OnDestroy. This lets CancelAll hide every row's tooltips and cancel its pending
 * Invokes before a new tooltip appears. A tooltip scales in over 0.5 s, starts shrinking after
 * tooltipTime, and an Invoke deactivates it at tooltipTime + 1 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingEntry : MonoBehaviour {

    public TextMesh position;
    public TextMesh name;
    public TextMesh points;
    public TextMesh hats;
    public SpriteRenderer crown;
    public SpriteRenderer background;

    public Colors colors;
    public Crowns crowns;
    public Backgrounds backgrounds;

    /// <summary>
    /// Shared by all rows; kept in step with live objects through Awake and OnDestroy.
    /// </summary>
    public static List<RankingEntry> allEntries = new List<RankingEntry>();

    public GameObject hatsTooltip;
    public GameObject starsTooltip;
    public float tooltipTime;
    
    [System.Serializable]
    public class Backgrounds {
        public Sprite top;
        public Sprite other;
        public Sprite me;
    }

    [System.Serializable]
    public class Crowns {
        public Sprite gold;
        public Sprite silver;
        public Sprite bronze;
        public Sprite normal;
        public Sprite top;
    }

    [System.Serializable]
    public class Colors {
        public Color me;
        public Color other;
    }

    public void Awake() {
        allEntries.Add(this);
    }

    public void OnDestroy() {
        allEntries.Remove(this);
    }

    public void ShowHatsTooltip() {
        CancelAll();
        ShowTooltip(hatsTooltip);
        // With tooltipTime 2: the tooltip grows from 0 to 0.5 s, shrinks from 2 to 2.5 s, and is
        // deactivated at 3 s.
        Invoke("HideHatsTooltip", tooltipTime + 1);
    }
    public void ShowStarsTooltip() {
        CancelAll();
        ShowTooltip(starsTooltip);
        Invoke("HideStarsTooltip", tooltipTime + 1);
    }

    public void ShowTooltip(GameObject tooltip) {
        tooltip.SetActive(true);
        iTween.ScaleFrom(tooltip, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f));

        iTween.ScaleTo(tooltip, iTween.Hash("scale", new Vector3(0, 0, 0), "delay", tooltipTime, "time", 0.5f));
    }

    public void CancelAll() {
        foreach (RankingEntry entry in allEntries) {
            entry.HideHatsTooltip();
            entry.HideStarsTooltip();
            // This also cancels the calling entry's own pending hide, so the Invoke scheduled
            // right after it is the only one left.
            entry.CancelInvoke();
        }
    }

    public void HideHatsTooltip() {
        // Scale is reset to 1 because the next ScaleFrom animates from zero up to the current
        // scale, which the shrink left at zero.
        hatsTooltip.transform.localScale = new Vector3(1, 1, 1);
        hatsTooltip.SetActive(false);
    }

    public void HideStarsTooltip() {
        starsTooltip.transform.localScale = new Vector3(1, 1, 1);
        starsTooltip.SetActive(false);
    }
}
