/*
 * Runs a stage's orders from the Dish that LevelManager places in stageDish. StartGame measures
 * the ingredient block prefab and builds the board. BuildBoard shows the current recipe step as a
 * DishBlock with one ingredient block per item, and registers every ingredient of every step as a
 * block type on the Board. Matched blocks reach CollectIngredient, which records them in
 * currentReceipt. When a step is complete, SetOrder flashes the blocks and then
 * ClearMatchedReceipts scores the step, moves currentReceiptStage on (or back to 0 after the last
 * step), redraws the step and re-sorts the board. A finished last step also adds a timed bar to
 * CookingQueue; Update keeps those bars in slots and sounds a warning, and ReleaseCookedItem
 * scores them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Orders : MonoBehaviour {
    /// <summary>
    /// Only one step is live at a time; its DishBlock is destroyed whenever a new one is built.
    /// </summary>
    public ActiveRecipeStage currentDish;

    public GameObject ingredientBlockPrefab;
    public GameObject ingredientBlockDisplayPrefab;
    public GameObject timeTextPrefab;

    public Transform initialPosition;
    public Transform initialRecipeBlockPositionIngame;
    public Transform CookingMinigameBlocksPosition;

    public int maximumIngredientsPerReceipt;
    public int maxDishesOnScreen;
    public tk2dSprite preparationType;
    public tk2dSprite orders;
    public Dish stageDish;
    public string currentReceipt;
    public static Orders instance;
    public GameObject ascendEffectPrefab;
    public tk2dTextMesh scoreText;
    public float score;
    public int currentReceiptStage;
    public GameObject cookingBlockPrefab;
    /// <summary>
    /// The list order is the on-screen order from left to right: index i sits at slot i, as laid
    /// out by Update and GetCurPositionToAddTimer.
    /// </summary>
    public List<GameObject> CookingQueue;

    /// <summary>
    /// Both are measured from the prefab's renderer in StartGame, so any block layout before
    /// StartGame sees 0.
    /// </summary>
    internal float blockWidth;
    internal float blockHeight;

    public GameObject introScreenDisplay;
    public Transform introScreenRecipeCurPos;
    public Transform blocksIntroScreenPos;
	public float IngredientPowerupBonus = 15f;
    /// <summary>
    /// These are the in-game blocks of the current step, in ingredient order; they are destroyed
    /// and rebuilt every time the step changes.
    /// </summary>
    public List<GameObject> currentBlocks;
    public int introScreenColumns = 2;
    public int currentIntroScreenColumn = 1;
    public float widthDistanceBetweenColumns = 100f;
    public int stageScoreMultiplier = 10;
    public float recipeScoreMultiplier = .5f;
    public int recipeScoreWorth;
    public int totalDishesCompleted;
    public Transform scrollableArea;
    public float usellesIncredientBonus = 30f;
    /// <summary>
    /// Maps an ingredient sprite name to the label shown on the intro screen. Several variant
    /// sprites share one label.
    /// </summary>
    public Dictionary<string, string> ingredientNames;
    public tk2dTextMesh recipeStageText;

    void Awake() {
        instance = this;
        // The table is built here so it exists before the intro screen looks up labels.
        CreateIndredientsDictionary();
    }

    /// <summary>
    /// A collection initializer calls Add, so a repeated key would throw when Awake runs. Any
    /// sprite name missing from the table throws in CreateIngredientBlocksDisplay.
    /// </summary>
    internal void CreateIndredientsDictionary() {
        ingredientNames = new Dictionary<string, string> {
            {"abacaxi", "Abacaxi"}, 
            {"acucar", "Açúcar" }, 
            {"acelga_tiras", "Acelga"}, 
            {"agriao", "agrião"},
            {"amoras", "Amoras"},
            {"agua", "Água"}, 
            {"aveia_flocos_blazing", "Aveia em Flocos" }, 
            {"alface", "Alface"}, 
            {"alface_lisa", "Alface"},
            {"alho", "Alho"},
            {"alho_picado", "Alho"}, 
            {"alho_blazing", "Alho"},
            {"amendoim", "Amendoim"}, 
            {"amendoim_torrado_blazing", "Amendoim Torrado"},
            {"amido_de_milho", "Amido de Milho"}, 
            {"amora_tijela", "Amoras"},
            {"azeite", "Azeite"},
            {"banana_tijela", "Tigela de Banana"},
            {"banana", "Banana"}, 
            {"batata", "Batata"},
            {"batata_palha", "Batata Palha"},
            {"baunilha", "Baunilha"}, 
            {"biscoito_queijo", "Biscoito de Queijo"}, 
            {"biscoito_maizena_blazing", "Biscoito de Maizena"},
            {"brownie", "Brownie"},
            {"broto_feijao", "Broto de Feijão"}, 
            {"brocolis_cortado", "Brócolis Cortado"},
            {"cakepop", "Cake Pop"},
            {"canela", "Canela"}, 
            {"carne_moida", "Carne Moída"},
            {"carne_seca", "Carne Seca"},
            {"cebola", "Cebola"},
            {"cebolinha", "Cebolinha"}, 
            {"cebola_picada_blazing", "Cebola"},
            {"cenoura", "Cenoura"}, 
            {"cenoura_cortada", "Cenoura Cortada" },
            {"cenoura_blazable", "Cenoura"}, 
            {"cenoura_blazing", "Cenoura"},
            {"cenoura_ralada", "Cenoura Ralada"},
            {"chocolate_em_po", "Chocolate em Pó"},
            {"chocolate", "Chocolate"},
            {"coco_ralado", "Coco Ralado"}, 
            {"confeito", "Confeito"},
            {"confeitos", "Confeitos"},
            {"cream_cheese", "Creme de Leite"}, 
            {"creme_de_leite", "Creme de Leite"}, 
            {"creme_de_leite_blazing", "Creme de Leite"},
            {"doce_de_leite", "Doce de Leite"},
            {"erva", "Ervas Finas"}, 
            {"espinafre", "Espinafre"},
            {"farinha", "Farinha"},
            {"farinhas", "Farinhas"},
            {"farinha_integral", "Farinha \n Integral"}, 
            {"fatias_de_pao", "Fatias de Pão"},
            {"fermento", "Fermento"}, 
            {"fondue", "Fondue de Chocolate"},
            {"framboesa", "Framboesa"}, 
            {"fruta_sortida", "Frutas Sortidas"},
            {"fuba", "Fubá"},
            {"gelatina_sem_sabor", "Gelatina sem Sabor"},
            {"gelatina", "Gelatina"}, 
            {"geleia", "Geleia"},
            {"geleia_morango", "Geleia de Morango"},
            {"geleia_amora", "Geleia de Amora"},
            {"goma_tapioca", "Goma para Tapioca"}, 
            {"goiabada_cascao", "Goiabada Cascão"}, 
            {"guarana", "Guaraná"},
            {"hamburguer", "Carne de Hamburguer"},
            {"hortela", "Hortelã"},
            {"iogurte", "Iogurte"},
            {"kiwi", "Kiwi"},
            {"laranja", "Laranja"},
            {"leite_condensado", "Leite Condensado"},
            {"leite_de_coco", "Leite de Coco"}, 
            {"leite_de_coco_blazable", "Leite de Coco"}, 
            {"leite_de_coco_blazing", "Leite de Coco"}, 
            {"leite", "Leite"},
            {"limao_raspa", "Raspa de Limão"}, 
            {"limao", "Limão"},
            {"maca", "Maçã"}, 
            {"maca_verde", "Maçã Verde"},
            {"maca_picada_blazable", "Maçãs"}, 
            {"maca_picada_blazing", "Maçãs"},
            {"macarrao", "Macarrão"},
            {"macarrao_yakisoba_blazing", "Macarrão de Yakisoba"}, 
            {"macarrao_arroz_blazing", "Macarrão de Arroz"}, 
            {"macarrao_arroz_padthai_blazing", "Macarrão de Arroz"}, 
            {"manga", "Manga"}, 
            {"manteiga", "Manteiga"}, 
            {"manteiga_sem_sal", "Manteiga"}, 
            {"manteiga_derretida_blazing", "Manteiga"}, 
            {"maracuja", "Maracujá"}, 
            {"massa_folhada", "Massa Folhada"}, 
            {"massa_folhada_blazable", "Massa Folhada"}, 
            {"massa_folhada_blazing", "Massa Folhada"},
            {"melancia", "Melancia"},
            {"mini_salsicha_blazable", "Salsicha"},
            {"mini_salsicha_blazing", "Salsicha"},
            {"milho_verde", "Milho Verde"},
            {"molho_shoyu", "Shoyu"},
            {"molho_tamarindo", "Molho Tamarindo"},
            {"molho_peixe", "Molho de Peixe"},
            {"morango", "Morangos"},
            {"mussarela_bufala", "Muçarela de Búfala"},
            {"noz_moscada", "Nós Moscada"},
            {"nozes", "Nozes"},
            {"oregano", "Orégano"},
            {"oleo", "Óleo de Soja"},
            {"oleo_coco", "Óleo de Coco"},
            {"ovo_codorna", "Ovo de Codorna"},
            {"ovo", "Ovos"},
            {"ovos", "Ovos"},
            {"pao_facil", "Pão Fácil"},
            {"pao_hamburguer", "Pão de Hamburguer"},
            {"pao_surpresa", "Pão Surpresa"},
            {"pao", "Pão de Forma"},
            {"parmesao_ralado", "Parmesão Ralado"},
            {"pasta_Azeitona", "Pasta de Azeitona"},
            {"pasta_salmao", "Pasta de Salmão"},
            {"pasta_beterraba", "Pasta de Beterraba"},
            {"pasta_de_ovo", "Pasta de Ovo"},
            {"pasta_ricota", "Pasta de Ricota"},
            {"peito_de_frango_desfiado_blazable", "Peito de Frango"},
            {"peito_de_frango_desfiado_blazing", "Peito de Frango"},
            {"peito_de_frango_cubos", "Peito de Frango"},
            {"presunto", "Presunto"},
            {"queijo_coalho", "Queijo Coalho"},
            {"queijo_minas", "Queijo Minas"},
            {"queijo_prato", "Queijo Prato"},
            {"queijo_ralado", "Queijo Ralado"},
            {"queijo", "Queijo"},
            {"quiche", "Quiche"},
            {"radiche", "Radichio"},
            {"ricota", "Queijo Ricota"},
            {"sacole", "Sacolé"},
            {"salsinha", "Salsinha"},
            {"sal", "Sal"},
            {"salmao", "Salmão"},
            {"salpicao_frango", "Salpicão de Frango"},
            {"suco_limao", "Suco de Limão"},
            {"tabuleiro_bolo_branco", "Bolo Branco"},
            {"tangerina", "Tangerina"},
            {"tapioca", "Tapioca"},
            {"tomate_cereja", "Tomate Cereja"},
            {"tomate", "Tomate"},
            {"uva_verde", "Uva Verde"},
            {"uva_passa_preta", "Uvas Passas"},
            {"vagem_cortada", "Vagens"},
            {"missingno", string.Empty},
			{"gema_ovo", "Gema de ovo"},
        };

    }
	
	/// <summary>
	/// Appends qtd empty cooking blocks at the next free slots without setting any timers.
	/// </summary>
	void addItens(int qtd){
		for (int i = 0; i < qtd; i++) {
			// The slot uses CookingQueue.Count before the Add, so consecutive blocks land one
			// width plus 5 apart.
			GameObject newBlock = (GameObject)Instantiate(Resources.Load("Prefab/Minigames/Cooking/Cookingblock"), this.CookingMinigameBlocksPosition.position + new Vector3(this.CookingQueue.Count * (cookingBlockPrefab.GetComponent<Renderer>().bounds.size.x + 5), 0, 0), Quaternion.identity);
			newBlock.transform.SetParent(scrollableArea);
			CookingQueue.Add(newBlock);
		}
	}
	
    /// <summary>
    /// Needs stageDish to be set first, and expects Board.instance to exist.
    /// </summary>
    public void StartGame() {
        blockWidth =  ingredientBlockPrefab.GetComponent<Renderer>().bounds.max.x - ingredientBlockPrefab.GetComponent<Renderer>().bounds.min.x;
        blockHeight = ingredientBlockPrefab.GetComponent<Renderer>().bounds.max.y - ingredientBlockPrefab.GetComponent<Renderer>().bounds.min.y;
       
        // A new queue discards references to earlier bars but does not destroy them;
        // ClearCookingQueue does that.
        CookingQueue = new List<GameObject>();

        Board.instance.allStageBlockTypes = new List<string>();

        int ingredientsNum = 0;
        foreach (Recipe re in stageDish.recipes) {
            ingredientsNum += re.ingredients.Count;
        }
        // This is the full ingredient count times the multiplier, plus the recipe share of that.
        // For example, 12 ingredients × 10 = 120, plus 120 × 0.5 = 60, gives 180; the cast drops
        // any fraction.
        recipeScoreWorth = (int) (ingredientsNum * stageScoreMultiplier + ingredientsNum * stageScoreMultiplier * recipeScoreMultiplier);

        // Only Fridge and Oven change the base sprite; any other cooking type keeps whatever the
        // sprite already shows.
        switch (stageDish.cookingType) {
            case CookingTypes.Fridge:
                preparationType.spriteId = preparationType.GetSpriteIdByName("base_geladeira");
                break;
            case CookingTypes.Oven:
                preparationType.spriteId = preparationType.GetSpriteIdByName("base_fogao");
                break;
        }

        BuildBoard();
    }

    /// <summary>
    /// The Update BUILD state calls this again, which replaces the DishBlock with a fresh one.
    /// </summary>
    void BuildBoard() {
        // PopulateActiveDish reassigns recipeStageText, so the hide on the next line acts on the
        // new DishBlock's label.
        PopulateInitialDishes();
        // The step counter is shown only from stage 13 onward.
        if (LevelManager.StageNumber < 13) {
            recipeStageText.gameObject.SetActive(false);
        }
        RebuildLevelBlocks();
        // Rows and columns are set before the Board is enabled, so the board starts with the
        // stage's own size.
        Board.instance.rows = stageDish.stageRows;
        Board.instance.cols = stageDish.stageCols;
        Board.instance.enabled = true;
    }

    /// <summary>
    /// Collects the union of ingredients from all steps, not just the current one, and adds each
    /// name once. The list is never cleared here, so later calls only add names that are not
    /// already present.
    /// </summary>
    void RebuildLevelBlocks() {
        foreach (Recipe recipe in stageDish.recipes) {
            foreach (string ingredient in recipe.ingredients) {
                if (!Board.instance.allStageBlockTypes.Contains(ingredient)) {
                    Board.instance.allStageBlockTypes.Add(ingredient);
                }
            }
        }
    }

    /// <summary>
    /// If recipes is empty, or currentReceiptStage is past its end, the indexer below throws.
    /// </summary>
    public void PopulateInitialDishes() {
        // The old DishBlock is removed before a new one is made, so rebuilding never leaves two on
        // screen.
        if (currentDish != null) {
            Destroy(currentDish.DishBlock);
        }
        currentDish = new ActiveRecipeStage();

        currentDish.recipe = stageDish.recipes[currentReceiptStage];
        PopulateActiveDish(blockWidth, blockHeight);
    }

    /// <summary>
    /// Pairs the recipe step being collected with its on-screen DishBlock.
    /// </summary>
    [Serializable]
    public class ActiveRecipeStage {
        public Recipe recipe;
        public GameObject DishBlock;
        public bool enabled;
    }

    /// <summary>
    /// Builds the DishBlock header (image, name, step counter) and then replaces the ingredient
    /// blocks for currentDish.recipe.
    /// </summary>
    void PopulateActiveDish(float blockWidth, float blockHeight ) {
        GameObject DishBlock = Instantiate(Resources.Load("Prefab/Core/DishBlock"), this.initialPosition.position, initialPosition.transform.rotation) as GameObject;
        currentDish.DishBlock = DishBlock;

        DishBlock.transform.FindChild("Image").GetComponent<tk2dSprite>().SetSprite(stageDish.spriteName);
        DishBlock.transform.FindChild("Name").GetComponent<tk2dTextMesh>().text = stageDish.name;
        DishBlock.transform.FindChild("Name").GetComponent<tk2dTextMesh>().Commit();

        recipeStageText = DishBlock.transform.FindChild("RecipeStage").gameObject.GetComponent<tk2dTextMesh>();
        recipeStageText.GetComponent<Renderer>().enabled = true;
        // Shown one-based: step index 0 of 3 reads "Etapa: 1/3".
        recipeStageText.text = "Etapa: " + (currentReceiptStage + 1) + "/" + stageDish.recipes.Count;
        recipeStageText.Commit();

        // Blocks from the previous step are destroyed first, so only the current step's blocks
        // remain in currentBlocks.
        if (currentBlocks != null) {
            foreach (GameObject b in currentBlocks) {
                Destroy(b);
            }
        }
        currentBlocks = new List<GameObject>();
        int i = 0;
        foreach (string item in currentDish.recipe.ingredients) {
            currentBlocks.Add(CreateIngredientBlocks(blockWidth, blockHeight, i, item));
            i++;
        }
        currentDish.enabled = true;
    }

    /// <summary>
    /// The white overlay child carries the same sprite but starts hidden; WhiteoutDisplayBlocks
    /// later shows it for the flash.
    /// </summary>
    GameObject CreateIngredientBlocks(float blockWidth, float blockHeight, int i, string item) {
        GameObject DishItem = (GameObject)Instantiate(this.ingredientBlockPrefab, this.initialRecipeBlockPositionIngame.position, Quaternion.identity);
        DishItem.transform.FindChild("ingredient").GetComponent<tk2dSprite>().SetSprite(item);
        DishItem.transform.FindChild("ingredientWhiteEffect").GetComponent<tk2dSprite>().SetSprite(item);
        DishItem.transform.FindChild("ingredientWhiteEffect").GetComponent<Renderer>().enabled = false;

         // The block moves along its own x axis by one block width plus 2 units per index. With a
         // width of 40, index 2 is shifted 84 from the anchor.
         DishItem.transform.Translate( (blockWidth * i) + (2 * i), 0, 0);
         DishItem.name = "ingredient_" + item;
        return DishItem;
    }
    /// <summary>
    /// The block is placed in world space at position and then parented under the Recipes child of
    /// cd.
    /// </summary>
    GameObject CreateIngredientBlocksDisplay(Transform cd, string item, Vector3 position) {
        GameObject DishItem = (GameObject)Instantiate(ingredientBlockDisplayPrefab, position, Quaternion.Euler(0, 0, 0));
        DishItem.transform.FindChild("ingredient").GetComponent<tk2dSprite>().SetSprite(item);
        DishItem.transform.SetParent( cd.transform.FindChild("Recipes").transform);

        // This throws if item is not a key in ingredientNames.
        DishItem.GetComponentInChildren<tk2dTextMesh>().text = ingredientNames[item];
        DishItem.GetComponentInChildren<tk2dTextMesh>().Commit();
        DishItem.name = "ingredient_" + item;
        return DishItem;
    }
    /// <summary>
    /// Flashes the current step's blocks white. The overlay's alpha rises from 0 to 1 over 0.3
    /// seconds, holds for 0.1 seconds, and then the overlay is hidden again.
    /// </summary>
    IEnumerator WhiteoutDisplayBlocks() {
        foreach (GameObject DishItem in currentBlocks) {
            DishItem.transform.FindChild("ingredientWhiteEffect").GetComponent<Renderer>().enabled = true;
            DishItem.transform.FindChild("ingredientWhiteEffect").GetComponent<Renderer>().material.shader = Shader.Find("GUI/Text Shader");
            DishItem.transform.FindChild("ingredientWhiteEffect").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
        }
        // Time.deltaTime scales with Time.timeScale, so the fade only advances while time is
        // running.
        float currentFadeTime = 0;
        float fadeTime = .3f;
        while (currentFadeTime < fadeTime) {
            currentFadeTime += Time.deltaTime;
            foreach (GameObject DishItem in currentBlocks) {
                DishItem.transform.FindChild("ingredientWhiteEffect").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, (Mathf.Lerp(0, 1, currentFadeTime / fadeTime)));
            }
            // Mathf.Lerp clamps its fraction, so the last frame's overshoot past fadeTime still
            // gives an alpha of 1.
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(.1f);
        foreach (GameObject DishItem in currentBlocks) {
            DishItem.transform.FindChild("ingredientWhiteEffect").GetComponent<Renderer>().enabled = false;
        }
    }
    /// <summary>
    /// A match of an ingredient of the current step collects it in currentReceipt. When the step
    /// has all of its ingredients it is done; a done last step goes to the cooking queue.
    /// </summary>
    public void CollectIngredient(string ingredient) {
        // Because every entry ends with ';', the split also yields one empty string. That entry
        // never matches an ingredient name.
        List<string> collected = new List<string>(currentReceipt.Split(';'));
        // The call is ignored if the step is already complete, if the ingredient does not belong
        // to this step, or if it was already collected.
        if (currentDish.recipe.matched || !currentDish.recipe.ingredients.Contains(ingredient) || collected.Contains(ingredient)) {
            return;
        }
        currentReceipt += ingredient + ";";
        collected.Add(ingredient);
        // For example, with the step [ovo, leite] and currentReceipt "ovo;", collecting leite
        // makes "ovo;leite;". Every item is then present, so execution falls through and the step
        // is marked matched.
        foreach (string item in currentDish.recipe.ingredients) {
            if (!collected.Contains(item)) {
                return;
            }
        }
        currentDish.recipe.matched = true;
        // Only the last step sends the dish to cooking; earlier steps are scored later in
        // ClearMatchedReceipts.
        if (currentReceiptStage == stageDish.recipes.Count - 1) {
            CreateCookingItem();
            TutorialController.instance.mayTriggerScreen2 = true;
        }
        SetOrder(0);
    }

    /// <summary>
    /// Restarts the flash by name, so a flash already running starts over. ClearMatchedReceipts is
    /// then scheduled once the block prefab's fadeTime has passed.
    /// </summary>
    public void SetOrder(int total) {
        StopCoroutine("WhiteoutDisplayBlocks");
        StartCoroutine("WhiteoutDisplayBlocks");
        Invoke("ClearMatchedReceipts", Board.instance.blockPrefabForBounds.GetComponentInChildren<Block>().fadeTime);
    }

    /// <summary>
    /// Runs after the flash delay that SetOrder schedules. It moves to the next step, redraws the
    /// step's blocks and re-sorts the board.
    /// </summary>
    public void ClearMatchedReceipts() {

        // Each step except the last scores its ingredient count times stageScoreMultiplier here; 4
        // ingredients × 10 adds 40.
        if (currentReceiptStage < stageDish.recipes.Count - 1) {
            UpdateScore(currentDish.recipe.ingredients.Count * this.stageScoreMultiplier);
            currentReceiptStage++;
        } else {
            // The last step was already scored in CreateCookingItem, so the dish starts again at
            // step 0 without scoring a second time.
            currentReceiptStage = 0;
        }

        recipeStageText.text = "Etapas: " + (currentReceiptStage + 1) + "/" + stageDish.recipes.Count;
        recipeStageText.Commit();
        // The collected list is emptied so the next step starts from nothing.
        currentReceipt = string.Empty;
        // This rebuilds only the ingredient blocks; the DishBlock header stays as it was.
        CreateNewReceipt(currentDish);
        RebuildLevelBlocks();
        StartCoroutine(ReSortWhenBoardFilled());
    }

    /// <summary>
    /// The matched blocks are still going and the columns above them falling when the step
    /// changes, so the board is re-sorted once it is whole again, as its own reshuffle waits for.
    /// </summary>
    IEnumerator ReSortWhenBoardFilled() {
        // The board is checked once per frame until it is full.
        while (!Match3Board.instanceSon.WholeBoardFilled()) {
            yield return null;
        }
        Match3Board.instanceSon.ReSortBoard();
    }

    /// <summary>
    /// Scores the last step, places a bar at the next free slot with the dish's timers and cooking
    /// type, and queues it.
    /// </summary>
    public GameObject CreateCookingItem() {
        UpdateScore(currentDish.recipe.ingredients.Count * this.stageScoreMultiplier);
        // The slot is computed before the Add, so the new bar takes index CookingQueue.Count.
        GameObject bar = (GameObject)Instantiate(Resources.Load("Prefab/Minigames/Cooking/Cookingblock"), GetCurPositionToAddTimer(), Quaternion.identity);
        bar.transform.SetParent(scrollableArea);
        bar.GetComponent<CookingItem>().cookedTime = this.stageDish.cookedTime;
        bar.GetComponent<CookingItem>().rawTime = this.stageDish.rawTime;
        bar.GetComponent<CookingItem>().burntTime = this.stageDish.burnedTime;
        bar.GetComponent<CookingItem>().autoremoveTime = this.stageDish.autoremoveTime;
        bar.GetComponent<CookingItem>().itemType = stageDish.cookingType;
        CookingQueue.Add(bar);
        return bar;
    }

    /// <summary>
    /// The slot is Count × (cooking block width + 5) to the right of the anchor. With a width of 60
    /// and two queued bars, that is 130.
    /// </summary>
    public Vector3 GetCurPositionToAddTimer() {
        return this.CookingMinigameBlocksPosition.position + new Vector3(this.CookingQueue.Count * (cookingBlockPrefab.GetComponent<Renderer>().bounds.size.x + 5), 0, 0);
        
    }

    /// <summary>
    /// The bar leaves the queue at once. Update then slides the bars behind it left into the freed
    /// slots.
    /// </summary>
    public void ReleaseCookedItem(GameObject go, CookingFoodState CookState) {
        this.CookingQueue.Remove(go);
        Destroy(go);
        switch (CookState) {
            case CookingFoodState.Cooked:
                int ingredientsCount = 0;
                foreach (Recipe re in stageDish.recipes) {
                    ingredientsCount += re.ingredients.Count;
                }
                // A cooked dish earns all ingredients across every step times stageScoreMultiplier
                // × recipeScoreMultiplier. For example, 12 × (10 × 0.5) = 60.
                UpdateScore(ingredientsCount * (stageScoreMultiplier * recipeScoreMultiplier));
                totalDishesCompleted++;
                SoundManager.instance.PlaySound("tempo_certo", 1);
                break;
            // Any state other than Cooked gets no score and no completion count.
            default:
                SoundManager.instance.PlaySound("tempo_errado", 1);
                break;
        }
    }

    /// <summary>
    /// The method parameter hides the currentDish field and is the only thing it changes.
    /// </summary>
    void HideRecipe(ActiveRecipeStage currentDish) {
        currentDish.DishBlock.SetActive(false);
        Destroy(currentDish.DishBlock);
        currentDish.enabled = false;
    }

    /// <summary>
    /// It works on the currentDish field rather than on cd, so it always updates the live step.
    /// </summary>
    public void CreateNewReceipt(ActiveRecipeStage cd) {
        int i = 0;

        currentDish.recipe = stageDish.recipes[currentReceiptStage];
        // Clearing matched lets a step that comes round again after the dish loops be collected
        // once more.
        currentDish.recipe.matched = false;

        if (currentBlocks != null) {
            foreach (GameObject b in currentBlocks) {
                Destroy(b);
            }
        }
        currentBlocks = new List<GameObject>();
        foreach (string item in currentDish.recipe.ingredients) {
            currentBlocks.Add(CreateIngredientBlocks(blockWidth, blockHeight, i, item));
            i++;
        }
    }

    /// <summary>
    /// Each call also spawns a floating "+value" text at the score label.
    /// </summary>
    public void UpdateScore(float value) {
        score += value;

        GameObject txt = (GameObject)GameObject.Instantiate(ascendEffectPrefab, scoreText.transform.position, Quaternion.identity);
        // The text is moved one unit along negative z from the label's position.
        txt.transform.Translate(0, 0, -1);
        txt.GetComponent<TextMesh>().text = "+" + value;
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when no score is saved, so the first positive score is stored.
    /// A later equal score does not overwrite the saved time.
    /// </summary>
    public void SaveLocalScore(int score,float time) {
        int savedScore = PlayerPrefs.GetInt("Stage" + LevelManager.StageNumber + "Score");
        
        if (score > savedScore ) {
            PlayerPrefs.SetInt("Stage" + LevelManager.StageNumber + "Score", score);
            PlayerPrefs.SetFloat("Stage" + LevelManager.StageNumber + "Time", time);
        }
    }

    void Update() {
        // The state changes to LOADING before building, so one BUILD request builds only once.
        if (GameManager.instance.state == GameManager.State.BUILD) {
            GameManager.instance.state = GameManager.State.LOADING;
            BuildBoard();
        }
        if (GameManager.instance.state == GameManager.State.RUNNING) {
            scoreText.text = string.Empty + score;
            scoreText.Commit();

            // The warning sound loops while any bar's timer shows yellow and stops once none does.
            bool flagTimer = false;
            foreach (GameObject item in CookingQueue) {
                if (item.GetComponent<CookingItem>().timerColor == Color.yellow) {
                    flagTimer = true;
                    break;
                }
            }
            if (flagTimer && !GetComponent<AudioSource>().isPlaying) {
                this.GetComponent<AudioSource>().Play();
            } else if (!flagTimer) {
                this.GetComponent<AudioSource>().Stop();

            }

            // Each bar is pulled 40% of the way to its slot every frame. The approach depends on
            // frame rate and nears the target without landing exactly on it.
            for (int i = 0; i < CookingQueue.Count; i++) {
                float _xPos = this.CookingMinigameBlocksPosition.position.x + (cookingBlockPrefab.GetComponent<Renderer>().bounds.size.x * i + (5) * i);

                if (CookingQueue[i].transform.position.x != _xPos) {
                    CookingQueue[i].transform.position = Vector3.Lerp(CookingQueue[i].transform.position, new Vector3(_xPos, this.CookingMinigameBlocksPosition.position.y, this.CookingMinigameBlocksPosition.position.z), 0.4f);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every queued bar and empties the list.
    /// </summary>
    public void ClearCookingQueue() {
        foreach (GameObject item in CookingQueue) {
            Destroy(item);
        }
        CookingQueue.Clear();
    }

    /// <summary>
    /// Shows the dish's image, name and character background, with one row of labelled ingredient
    /// blocks per recipe step.
    /// </summary>
    internal void ShowIntroRecipesScreen() {
        introScreenDisplay.SetActive(true);
        // Time stands still behind the intro until Close sets it back to 1.
        Time.timeScale = 0;

        int rowIndex = 0;
        GameObject DishBlock = Instantiate(Resources.Load("Prefab/Core/DishBlockDisplay"), this.introScreenRecipeCurPos.position, Quaternion.identity) as GameObject;
        DishBlock.transform.FindChild("Image").GetComponent<tk2dSprite>().SetSprite(stageDish.spriteName);
        DishBlock.transform.FindChild("Name").GetComponent<tk2dTextMesh>().text = stageDish.name;
        DishBlock.transform.FindChild("Name").GetComponent<tk2dTextMesh>().Commit();
        introScreenDisplay.transform.FindChild("bg").GetComponent<tk2dSprite>().SetSprite("background_" + stageDish.stageCharacter.ToString().ToLower() );
       
        DishBlock.transform.SetParent(introScreenDisplay.transform);

        float screenMiddle = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, 0)).x;
        Vector3 bottomPos = blocksIntroScreenPos.position;
        float spacingBetweenIngredient = 5;
        float spacingBetweenIngredientLines = 15;

        // The prefab's renderer bounds give the width and height used for spacing the rows.
        float ingredientWidth = ingredientBlockDisplayPrefab.GetComponent<Renderer>().bounds.size.x;
        float ingredientHeight = ingredientBlockDisplayPrefab.GetComponent<Renderer>().bounds.size.y;

        // Centers the recipe rows on the anchor vertically; the first row's centre is half the
        // total height above it, less half a block.
        float yFirstPos = bottomPos.y + (((stageDish.recipes.Count * ingredientHeight) + (stageDish.recipes.Count - 1) * spacingBetweenIngredientLines) / 2) - ingredientHeight / 2;

        foreach (Recipe re in stageDish.recipes) {
            // Each row is centred on the anchor x. For 3 blocks 20 wide with spacing 5, the row is
            // 70 wide, so the first centre is at x − 35 + 10 = x − 25, followed by x and x + 25.
            // Each later row is one height plus 15 lower.
            Vector3 firstPos = new Vector3(bottomPos.x - (((re.ingredients.Count * ingredientWidth) + (re.ingredients.Count - 1) * spacingBetweenIngredient) / 2) + ingredientWidth / 2, yFirstPos - (ingredientHeight * rowIndex + spacingBetweenIngredientLines * rowIndex), bottomPos.z);
            foreach (string ingredient in re.ingredients) {
                CreateIngredientBlocksDisplay(DishBlock.transform, ingredient, firstPos);
                // The position moves one block width plus spacing to the right for each
                // ingredient.
                firstPos = new Vector3(firstPos.x + ingredientWidth + spacingBetweenIngredient, firstPos.y, firstPos.z);
            }
            rowIndex++;
        }
    }
    /// <summary>
    /// This undoes ShowIntroRecipesScreen and lets the game run.
    /// </summary>
    public void Close() {
        introScreenDisplay.SetActive(false);
        GameManager.instance.state = GameManager.State.RUNNING;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Leaves the stage by loading the StageSelect scene.
    /// </summary>
    public void Back() {
        Application.LoadLevel("StageSelect");        
    }
}
