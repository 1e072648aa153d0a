/*
 * Asks the player for a name when none is stored. The name is kept in PlayerPrefs under
 * "player_name", and renames are reported to DatabaseManager. Start opens the popup only when no
 * name is saved. OnGUI then draws an immediate-mode text field over the popup once its grow tween
 * reaches full scale, and Enter calls ClosePopup. ClosePopup keeps the popup open while no name
 * exists; otherwise it shrinks the popup, and on the first successful close it shows a tooltip
 * that CloseTooltip hides after tooltipTime seconds.
 */
using UnityEngine;
using System;

public class NamePopup : MonoBehaviour
{

    public Transform GUIPosition;
    private Vector3 screenPosition;
    public GameObject tooltip;
    public GameObject myPopup;
    private bool showTooltip;
    public float tooltipTime = 3;
    private bool decreaseTime;
    public string currentText;
    string keyboardName = string.Empty;
    float keyInputCoolDownTime = 1;

    public GUIStyle style = new GUIStyle();
    private GameObject cam;
    private int originalFontSize;


    /// <summary>
    /// Every write also stores the current time string in RankingManager.code, so a rename and that
    /// code change together. Reads give an empty string when no name has been saved.
    /// </summary>
    public static string playerpref {
        set { RankingManager.code = DateTime.Now.ToString("yyyyyMMddHHmmssfff"); PlayerPrefs.SetString("player_name", value); }
        get { return PlayerPrefs.GetString("player_name"); }
    }

    public void Start()
    {
        originalFontSize = style.fontSize;
        cam = GameObject.FindWithTag("MainCamera");

        if (string.IsNullOrEmpty(playerpref)) {
            // Only a launch with no saved name arms the tooltip, which ClosePopup shows once.
            showTooltip = true;
            OpenKeyboard();
        }
        else
        {
            currentText = playerpref;
        }
    }

    public void OpenKeyboard()
    {
        iTween.ScaleTo(myPopup, new Vector3(1, 1, 1), 0.25f);
        myPopup.SetActive(true);
        currentText = playerpref;
    }

    void OnGUI()
    {
        // While the popup is tweening in or out, its scale is not exactly one, so no field is
        // drawn until the ScaleTo in OpenKeyboard finishes.
        if (myPopup.transform.localScale != new Vector3(1, 1, 1))
        {
            return;
        }

        if (myPopup.activeInHierarchy)
        {
            // Font size follows screen width. At 1536 pixels wide, widthPropX is 2, so a 20-point
            // original becomes 40. The field width uses the larger of the two factors.
            float widthPropX = (float)Screen.width / 768;
            float widthPropY = 1024 / (float)Screen.height;
            style.fontSize = Mathf.CeilToInt(widthPropX * originalFontSize);

            screenPosition = Camera.main.WorldToScreenPoint(GUIPosition.position);
            GUI.SetNextControlName("MyTextField");
            // GUI y runs down from the top, so the screen point's y is flipped. Input is capped at
            // 18 characters.
            currentText = GUI.TextField(new Rect(screenPosition.x, Screen.height - screenPosition.y, 400 * Mathf.Max(widthPropX, widthPropY), 80 * widthPropX), currentText, 18, style);
            if (Input.inputString == "\n")
            {
                ClosePopup();
            }

            GUI.FocusControl("MyTextField");
        }
    }

    public void ClosePopup()
    {        

        // tira quebra de linha do final da mensagem
        currentText = currentText.Replace("\n", string.Empty);

        // entra no if caso alguma alteração for feita
        Debug.Log("Chamou o close");
        Debug.Log(currentText);
        // Only a non-empty name that differs from the stored one is saved. An unchanged name falls
        // through to closing, while an empty field with no stored name keeps the popup open.
        if (!string.IsNullOrEmpty(currentText) && currentText != playerpref)
        {
            Debug.Log("Alterou o nome");
            DatabaseManager.instance.Rename(currentText);
            playerpref = currentText;
        }
        else if (string.IsNullOrEmpty(playerpref))
        {
            // dando return pq deve ter um nick
            return;
        }
        iTween.ScaleTo(myPopup, new Vector3(0, 0, 0), 0.25f);
        if (showTooltip)
        {
            OpenTooltip();
            // Invoke finds the method by its name string, so renaming CloseTooltip or
            // RealyCloseTooltip stops the timed close without a compile error.
            Invoke("CloseTooltip", tooltipTime);
            showTooltip = false;
        }
       
    }

    public void OpenTooltip()
    {
        tooltip.SetActive(true);
        iTween.ScaleFrom(tooltip, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f));
        // Needs an OptionsPopup on the same GameObject. Its background is shown behind the tooltip
        // and hidden again in CloseTooltip.
        GetComponent<OptionsPopup>().ShowBackground();
    }

    public void CloseTooltip()
    {
        iTween.ScaleTo(tooltip, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f));
        // The 0.5 s delay matches the shrink tween, so the tooltip is deactivated only after it
        // has shrunk.
        Invoke("RealyCloseTooltip", 0.5f);
        
        GetComponent<OptionsPopup>().HideBackground();
    }

    public void RealyCloseTooltip()
    {
        // The shrink leaves the scale at zero, so it is restored for the next open.
        tooltip.SetActive(false);
        tooltip.transform.localScale = new Vector3(1, 1, 1);
    }
}
