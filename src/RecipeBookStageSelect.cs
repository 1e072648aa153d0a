/*
 * Builds a sliding book carousel from bookStageRangeSelect, with one book sprite and one page
 * toggle button per entry. Start lays the books out one background width apart under rotationer
 * and puts a centred button row under rotationerButtons. Outside the RecipesBookSelect scene it
 * also totals stage stars, then jumps to the book saved in CurrentBook. ChangeCurrentBook, reached
 * from toggles, swipes or Next and Previous, syncs the toggles, saves the index and starts a slide
 * that Update lerps over maxTime seconds. StageSelect and RecipeSelect save the chosen range prefs
 * and load a scene, but only while not sliding.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecipeBookStageSelect : MonoBehaviour
{
    public string prefixAlert_Select;

    public GameObject bookPrefab;
    public GameObject buttonPrefabToCalculateBounds;
    public GameObject buttonPrefab;

    public GameObject leftArrow;
    public GameObject rightArrow;
        
    /// <summary>
    /// Each entry is both a sprite name and an underscore-separated range. The first part becomes
    /// InitialRange and the second becomes FinalRange.
    /// </summary>
    public List<string> bookStageRangeSelect;
    public List<tk2dUIToggleButton> buttons;

    public GameObject bg;
    public Vector3 bgCenter;

    public float distanceBetweenBooks;
    private float buttonsOffset = 10;
    public int currentBookSelected;

    public Vector3 rotationerInitialPos;
    public Transform rotationer;
    public Transform rotationerButtons;

    public bool moving;
    public float maxTime = 1f;
    Vector3 currentRotationerPos;
    public float currentTime;
        
    public int myStars = 0;
    public int totalStars;

    public tk2dTextMesh myRate;

    private string currentAnimInitialRange = string.Empty;


    public string analyticsBasicCall;


    void Awake()
    {
        Resources.UnloadUnusedAssets();
    }

    void Start()
    {
        bool autoPositionation = true;
        int manualCurrentBook = 0;

        bgCenter = bg.GetComponent<Renderer>().bounds.center;
        distanceBetweenBooks = bg.GetComponent<Renderer>().bounds.size.x;
        float distanceBetweenButtons = buttonPrefabToCalculateBounds.GetComponent<Renderer>().bounds.size.x;
        rotationer.transform.position = bgCenter;
        // Shifts the button row left so it sits around the starting point. With 4 buttons 50 wide
        // and an offset of 10, it moves 4*50/2 + 5 = 105 units.
        rotationerButtons.position = new Vector3(rotationerButtons.position.x - ((bookStageRangeSelect.Count * distanceBetweenButtons) / 2) - buttonsOffset / 2, rotationerButtons.position.y, rotationerButtons.position.z);

        int count = 0;
        foreach (string data in bookStageRangeSelect)
        {
            count++;
            GameObject book = (GameObject)Instantiate(bookPrefab, bgCenter, Quaternion.identity);
            // IndexOf returns the first match, so duplicate entries would share one position,
            // sprite number and button parameter.
            book.transform.position = bgCenter + new Vector3(distanceBetweenBooks * bookStageRangeSelect.IndexOf(data), -5f, -10f);
            book.GetComponent<tk2dSprite>().spriteId =  book.GetComponent<tk2dSprite>().GetSpriteIdByName(data);
            book.transform.SetParent(rotationer.transform);

            book.GetComponent<tk2dButton>().targetObject = this.gameObject;
            // count is one-based, so the first book's alert ends in 1.
            book.GetComponent<tk2dButton>().analyticsAlert = analyticsBasicCall + count.ToString();

            string[] split = data.Split('_');
            string initialRange = split[0];
            book.transform.Find("Lock").gameObject.SetActive(false);

            GameObject buttonObject = (GameObject)Instantiate(buttonPrefab, rotationerButtons.position, Quaternion.identity);
            buttonObject.transform.position = rotationerButtons.position + new Vector3(distanceBetweenButtons * bookStageRangeSelect.IndexOf(data) + bookStageRangeSelect.IndexOf(data) * buttonsOffset, 0, 0);
            buttonObject.transform.SetParent(rotationerButtons.transform);
            buttonObject.transform.FindChild("onState").GetComponent<tk2dSprite>().SetSprite("pageselect_" + (bookStageRangeSelect.IndexOf(data)+1));
            buttonObject.transform.FindChild("offState").GetComponent<tk2dSprite>().SetSprite("pageselect_" + (bookStageRangeSelect.IndexOf(data) + 1) + "_selected");

            // Only the first toggle starts on. AutoSetRotationerPos then resyncs the toggles to
            // the saved book.
            if (bookStageRangeSelect.IndexOf(data) == 0)
            {
                buttonObject.GetComponent<tk2dUIToggleButton>().IsOn = true;
            }
            else
            {
                buttonObject.GetComponent<tk2dUIToggleButton>().IsOn = false;
            }
            buttonObject.GetComponent<tk2dUIItem>().parameter = bookStageRangeSelect.IndexOf(data);
            buttons.Add(buttonObject.GetComponent<tk2dUIToggleButton>());
        }

        rotationerInitialPos = rotationer.position;
        // The template button objects are no longer needed once every copy is built, so both are
        // destroyed here.
        Destroy(buttonPrefabToCalculateBounds);
        Destroy(buttonPrefab);
        if (Application.loadedLevelName != "RecipesBookSelect")
        {
            DishManager dishManager = LevelManager.instance.dishManagerOb.GetComponent<DishManager>();
            // Each dish counts as three possible stars. Saved stars are read from Stage1Stars,
            // Stage2Stars and so on, and missing keys count as zero. With 10 dishes, totalStars is
            // 30.
            for (int i = 0; i < dishManager.allDishes.Count; i++)
            {
                totalStars += 3;
                myStars += PlayerPrefs.GetInt("Stage" + (i + 1) + "Stars");
            }
            myRate.text = "" + myStars;
            myRate.Commit();
        }
        if (autoPositionation)
        {
            AutoSetRotationerPos();
        }
        else {
            ManualSetRotationerPos(manualCurrentBook);
        }
    }


    void Update()
    {
        if (moving == true)
        {
            // The target is one book width further left per index. With a width of 800 and book 2
            // selected, the rotationer ends 1600 left of its starting position.
            Vector3 destinyPos = new Vector3(rotationerInitialPos.x - distanceBetweenBooks * currentBookSelected, rotationerInitialPos.y, rotationerInitialPos.z);
            if (rotationer.position != destinyPos)
            {
                currentTime += Time.deltaTime;
                // On the last step the lerp factor is clamped to one, so the rotationer lands
                // exactly on the target. currentTime is then reset for the next slide.
                if (currentTime >= maxTime)
                {
                    currentTime = maxTime;
                    moving = false;
                    rotationer.position = Vector3.Lerp(currentRotationerPos, destinyPos, currentTime / maxTime);
                    currentTime = 0;
                }
                else {
                    rotationer.position = Vector3.Lerp(currentRotationerPos, destinyPos, currentTime / maxTime);
                }
            }            
        }

    
        // Each arrow is hidden at its end of the list and shown everywhere else.
        if (currentBookSelected == buttons.Count - 1)
        {
            rightArrow.SetActive(false);
        }
        else
        {
            rightArrow.SetActive(true);
        }

        if (currentBookSelected == 0)
        {
            leftArrow.SetActive(false);
        }
        else
        {
            leftArrow.SetActive(true);
        }

    }
    /// <summary>
    /// A coroutine that plays the lock's particles and sound and stores a flag under
    /// currentAnimInitialRange plus "AnimationPlayed". It fades the lock sprite over the clip
    /// length minus 0.2 s (a 1.2 s clip gives a 1.0 s fade), waits for the sound to end, then
    /// destroys the lock.
    /// </summary>
    private IEnumerator BookUnlockedAnimation( GameObject book) {
        GameObject lockObject = book.transform.Find("Lock").gameObject;
        lockObject.GetComponentInChildren<ParticleSystem>().Play();
        lockObject.GetComponent<AudioSource>().Play();
        PlayerPrefs.SetInt(currentAnimInitialRange+"AnimationPlayed", 1);
        yield return new WaitForSeconds(0.2f);
        float timeToFadeOut = lockObject.GetComponent<AudioSource>().clip.length - 0.2f;
        float currentFadeTime = 0f;
        while (currentFadeTime < timeToFadeOut)
        {
            currentFadeTime += Time.deltaTime;
            lockObject.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, Mathf.Lerp(1,0,currentFadeTime/timeToFadeOut));
            yield return new WaitForEndOfFrame();
        }

        while (lockObject.GetComponent<AudioSource>().isPlaying) {
            yield return new WaitForSeconds(0.5f);
        }

        Destroy(lockObject);
    }
    
     public void AutoSetRotationerPos()
    {
        // A missing pref gives 0, the first book. Because currentBookSelected already equals the
        // value, ChangeCurrentBook only refreshes the toggles, and the position is then set
        // directly without a slide.
        currentBookSelected = PlayerPrefs.GetInt("CurrentBook");

        ChangeCurrentBook(currentBookSelected);
        moving = false;
        Vector3 destinyPos = new Vector3(rotationerInitialPos.x - distanceBetweenBooks * currentBookSelected, rotationerInitialPos.y, rotationerInitialPos.z);
        rotationer.position = destinyPos;
    }

     /// <summary>
     /// Works like AutoSetRotationerPos but takes the index from the caller. The index must be
     /// within the button list.
     /// </summary>
     public void ManualSetRotationerPos(int pos)
     {
         currentBookSelected = pos;
         ChangeCurrentBook(currentBookSelected);
         moving = false;
         Vector3 destinyPos = new Vector3(rotationerInitialPos.x - distanceBetweenBooks * currentBookSelected, rotationerInitialPos.y, rotationerInitialPos.z);
         rotationer.position = destinyPos;
     }

    public void ChangeCurrentBook(int value)
    {
        if (currentBookSelected != value)
        {
            foreach (tk2dUIToggleButton button in buttons)
            {
                button.IsOn = false;
            }
            buttons[value].IsOn = true;

            // The slide starts from the current book's resting position, not from wherever the
            // rotationer is now.
            currentRotationerPos = new Vector3(rotationerInitialPos.x - distanceBetweenBooks * currentBookSelected, rotationerInitialPos.y, rotationerInitialPos.z);
          

            if (moving)
            {
                // If a slide is already running, the elapsed time is mirrored. For example, 0.3 s
                // into a 1 s slide becomes 0.7 s, so the new lerp starts 70% of the way from the
                // old resting spot.
                currentTime = maxTime - currentTime;
            }
            currentBookSelected = value;
            PlayerPrefs.SetInt("CurrentBook", currentBookSelected);
            moving = true;
        }
        else
        {
            foreach (tk2dUIToggleButton button in buttons)
            {
                button.IsOn = false;
            }
            buttons[currentBookSelected].IsOn = true;
        }
    }

    /// <summary>
    /// A left swipe advances and a right swipe goes back; other directions are ignored.
    /// </summary>
    public void OnSwipe(SwipeGesture gesture)
    {
        switch (gesture.Direction)
        {
            case FingerGestures.SwipeDirection.Left:
                Next();
                break;
            case FingerGestures.SwipeDirection.Right:
                Previous();                
                break;
        }
    }

    public void Next()
    {
        // The change is skipped while sliding or at the last book, but the pref write below runs
        // either way.
        if (currentBookSelected < buttons.Count - 1 && !moving)
        {
            ChangeCurrentBook(currentBookSelected + 1);
        }
        PlayerPrefs.SetInt("CurrentBook", currentBookSelected);
    }

    public void Previous()
    {
        if (currentBookSelected > 0 && !moving)
        {
            ChangeCurrentBook(currentBookSelected - 1);
        }
        PlayerPrefs.SetInt("CurrentBook", currentBookSelected);
    }

    public void StageSelect()
    {
        if (!moving)
        {
            // selectedBook is stored one-based, unlike the zero-based CurrentBook.
            string[] split = bookStageRangeSelect[currentBookSelected].Split('_');
            PlayerPrefs.SetInt("selectedBook", currentBookSelected + 1);
            PlayerPrefs.SetString("InitialRange", split[0]);
            PlayerPrefs.SetString("FinalRange", split[1]);
            Application.LoadLevel("StageSelect");
        }
    }

    public void RecipeSelect()
    {
        if (!moving)
        {
                Application.LoadLevel("RecipeSelect");
                string[] split = bookStageRangeSelect[currentBookSelected].Split('_');
                PlayerPrefs.SetString("InitialRange", split[0]);
                PlayerPrefs.SetString("FinalRange", split[1]);
        }
    }

}
