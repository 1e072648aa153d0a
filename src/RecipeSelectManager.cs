/*
 * Builds the recipe-book grid for a stage range and shows one recipe at a time in a detail screen.
 * Start reads InitialRange and FinalRange from PlayerPrefs and lays out one button per stage in
 * that range, using the locked prefab for a stage with zero stars. OpenRecipeScreen fills the
 * detail screen's sprites from the stage's dish and shows or hides the arrows. Next and Previous
 * move curSelected through the range and wrap around at its ends. Update switches between the two
 * scroll areas every frame according to infoGraphOpen, which ShowInfoGraph sets.
 */
using UnityEngine;

public class RecipeSelectManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake replaces any earlier one.
    /// </summary>
    public static RecipeSelectManager instance;

    public float stageButtonMargin = 5;

    public GameObject recipeButtonPrefab;
    public GameObject lockedRecipeButton;
    

    public GameObject leftArrow;
    public GameObject rightArrow;
    

    public int columns = 5;

    public Transform stageButtonsArea;

    public int selectedRecipe;

    public GameObject individualRecipeScreen;

    /// <summary>
    /// A stage number within the range, not a zero-based position; OpenRecipeScreen sets it.
    /// </summary>
    public int curSelected;

    /// <summary>
    /// Inclusive first and last stage numbers of the range, read in Start.
    /// </summary>
    private int initialRange;
    private int finalRange;

    public bool infoGraphOpen;

    public GameObject scrollAreaA;
    public GameObject scrollAreaB;

    public tk2dSprite infoImage;

    public tk2dSpriteCollection currentInfographCollection;
    public tk2dSpriteCollection currentTittlesCollection;
    public tk2dSpriteCollection currentInstructionsCollection;

    public string prefixAlertGA;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        int eachX = 0;
        int eachY = 0;

        // Both keys must hold integer strings, or int.Parse throws and no buttons are built.
        initialRange = int.Parse(PlayerPrefs.GetString("InitialRange"));
        finalRange = int.Parse(PlayerPrefs.GetString("FinalRange"));
        
        int count = 0;

        // i is zero-based, so the loop covers stage numbers initialRange to finalRange; with 3 and
        // 7 it builds stages 3 to 7.
        for (int i = initialRange - 1; i < finalRange; i++)
        {
            Dish d = LevelManager.instance.dishManagerOb.GetComponent<DishManager>().GetStageDish(i + 1);

            // Starts a new row once a row is full: with columns 5, the sixth button (count 5) goes
            // to row 1, column 0.
            if (count % columns == 0 && count > 0)
            {
                eachY++;
                eachX = 0;
            }

            GameObject stageButton = null;

            if (PlayerPrefs.GetInt("Stage" + (i + 1) + "Stars") == 0)
            {
                stageButton = Instantiate(lockedRecipeButton) as GameObject;
            }
            else
            {
                stageButton = Instantiate(recipeButtonPrefab) as GameObject;
            }

            float width = stageButton.GetComponent<Renderer>().bounds.size.x;
            float height = stageButton.GetComponent<Renderer>().bounds.size.y;

            // Columns step right by width plus margin, and rows step down by height plus 5 plus
            // margin; with width 100, height 80 and margin 5, column 2 of row 1 sits 210 right and
            // 90 down from the area's origin.
            stageButton.transform.position = new Vector3(width * eachX + stageButtonMargin * eachX + stageButtonsArea.position.x, stageButtonsArea.position.y - ((height + 5) * eachY + stageButtonMargin * eachY), stageButtonsArea.position.z);

            stageButton.transform.parent = stageButtonsArea;

            // Random.Range with ints excludes its upper bound, so the id is drawn from 0 to Count
            // - 2.
            stageButton.GetComponent<tk2dSprite>().spriteId = Random.Range(0, stageButton.GetComponent<tk2dSprite>().Collection.Count - 1);

            eachX++;

            // A locked button without a RecipeButton skips this block and gets no recipe number,
            // image or name.
            if (stageButton.GetComponent<RecipeButton>())
            {
                RecipeButton b = stageButton.GetComponent<RecipeButton>();

                b.recipe = i + 1;

                b.transform.FindChild("ButtonRecipe").GetComponent<tk2dSprite>().SetSprite(d.spriteName);

                b.transform.FindChild("RecipeName").GetComponent<tk2dTextMesh>().text = d.name;
                b.transform.FindChild("RecipeName").GetComponent<tk2dTextMesh>().Commit();

                // The object name uses the zero-based i, one less than b.recipe.
                stageButton.name = "Recipe " + i;

            }

            count++;
        }
    }

    void Update()
    {
        // Runs every frame, so the scroll areas and the infographic's renderer and collider always
        // follow infoGraphOpen; while it is false, the infographic stays hidden and cannot be
        // clicked.
        if (infoGraphOpen)
        {
            this.scrollAreaA.SetActive(false);
            this.scrollAreaB.SetActive(true);
        }
        else
        {
            this.scrollAreaA.SetActive(true);
            this.scrollAreaB.SetActive(false);
        
            this.individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().infoGraph.GetComponent<Renderer>().enabled = false;
            this.individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().infoGraph.GetComponent<Collider>().enabled = false;
           
        }
    }

    

    internal void OpenRecipeScreen(int index)
    {
        this.curSelected = index;
        
        this.individualRecipeScreen.SetActive(true);

        // Reports the screen to analytics as the configured prefix plus the recipe number.
        Analytics.changeScreen(prefixAlertGA + "/receita-" + index.ToString());

        // A locked recipe shows the "blockedRecipe" instruction sprite and leaves the image sprite
        // unchanged.
        if (PlayerPrefs.GetInt("Stage" + index + "Stars") == 0)
        {
            string spriteName = LevelManager.instance.dishManagerOb.GetComponent<DishManager>().GetStageDish(index).spriteName;
            this.individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().tittle.SetSprite(spriteName);
            this.individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().instruction.SetSprite("blockedRecipe");
            this.individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().infoGraph.SetSprite(spriteName);
        }
        else
        {
            string spriteName = LevelManager.instance.dishManagerOb.GetComponent<DishManager>().GetStageDish(index).spriteName;
            this.individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().tittle.SetSprite(spriteName);
            this.individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().instruction.SetSprite(spriteName);
            this.individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().image.SetSprite(spriteName);
            this.individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().infoGraph.SetSprite(spriteName);
        }

        // The right arrow hides at the last stage of the range, or when the following stage has no
        // stars yet.
        if (PlayerPrefs.GetInt("Stage" + (index + 1) + "Stars") == 0 || finalRange == index)
        {
            this.rightArrow.SetActive(false);
        }
        else
        {
            this.rightArrow.SetActive(true);
        }

        if (initialRange == index)
        {
            this.leftArrow.SetActive(false);
        }
        else
        {
            this.leftArrow.SetActive(true);
        }

        // The scroll length follows the height of the instruction sprite minus 120, so longer
        // instructions scroll further.
        scrollAreaA.GetComponent<tk2dUIScrollableArea>().ContentLength = individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().instruction.GetComponent<Renderer>().bounds.size.y - 120;
    }

    public void Next()
    {
        // At finalRange, Next wraps around to initialRange; that branch leaves both scroll
        // positions as they were.
        if (curSelected < finalRange)
        {
            curSelected++;

            this.OpenRecipeScreen(curSelected);

            this.scrollAreaA.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            this.scrollAreaB.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
        }
        else
        {
            this.OpenRecipeScreen(initialRange);
        }
    }

    public void Previous()
    {
        // At initialRange, Previous wraps around to finalRange without resetting the scroll
        // positions.
        if (curSelected > initialRange)
        {
            curSelected--;

            this.OpenRecipeScreen(curSelected);

            this.scrollAreaA.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            this.scrollAreaB.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
        }
        else
        {
            this.OpenRecipeScreen(finalRange);
        }
    }

    public void ShowInfoGraph()
    {
        // Opens only for a stage with saved stars, or when curSelected is 0.
        if (PlayerPrefs.GetInt("Stage" + curSelected + "Stars") != 0 || curSelected == 0)
        {
            this.infoGraphOpen = true;

            this.scrollAreaB.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);

            individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().infoGraph.GetComponent<Renderer>().enabled = true;
            individualRecipeScreen.GetComponent<CurrentRecipeInfoScreen>().infoGraph.GetComponent<Collider>().enabled = true;

        }
    }

    public void GoToRecipesBookSelect()
    {
        Application.LoadLevel("RecipesBookSelect");
    }


}
