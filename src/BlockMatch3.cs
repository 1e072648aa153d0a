/*
 * Moves one tile of the grid Board.instance.board, a 2D array of GameObjects indexed [row, col] in
 * which a higher row is lower down, since falling adds to row. Each frame, Update first finishes
 * any drop of a loose block to the shelf and returns. Otherwise an unmatchable block resting on
 * row Board.instance.rows leaves the grid and turns loose, a movable block falls into free cells
 * below it, and a matched block plays a scale-and-fade effect on a copy of itself and then
 * destroys itself.
 */
using System;
using UnityEngine;

public class BlockMatch3 : Block
{
    private bool initialPosSet = false;
    private Vector3 setInitialPos;
    private float currentDescendTime = 0;
    public bool unmatchableBlock = false;
    public bool falling = false;
    private float descendTime = 0.2f;
    public bool swaping;
    private bool looseBlock = false;
    public bool hasPhosphorus;
    public GameObject fireObject;
    public GameObject fireTileObject;
    public float timeToWaitFire = 2;

    static bool canPlayBurnSound = true;
    void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
        spriteName = sprite.GetCurrentSpriteDef().name;    
    }

    /// <summary>
    /// Builds the match effect from two copies of this object. objectEffect has its Block component
    /// disabled, so it runs no Update. blockFadeWhiteEffect uses GUI/Text Shader, which paints the
    /// sprite's shape in flat vertex color, here white and starting fully transparent. It is
    /// parented to objectEffect, so it follows its scale and motion and is destroyed with it. The
    /// block's own sprite is then made transparent, so only the copies show.
    /// </summary>
    void CreateEffect()
    {        
        objectEffect = Instantiate(gameObject);
        objectEffect.GetComponent<Block>().enabled = false;

        initialEffectPosition = transform.position;

        blockFadeWhiteEffect = (GameObject)Instantiate(gameObject, objectEffect.transform.position, Quaternion.identity);
        blockFadeWhiteEffect.GetComponent<tk2dSprite>().color = new Color(1,1,1,0);
        blockFadeWhiteEffect.GetComponent<Block>().enabled = false;
        blockFadeWhiteEffect.GetComponent<Renderer>().material.shader = Shader.Find("GUI/Text Shader");
        blockFadeWhiteEffect.transform.Translate(0,0,-1);
        blockFadeWhiteEffect.transform.SetParent(objectEffect.transform);

        sprite.color = new Color(1, 1, 1, 0);

        if(hasPhosphorus)
        {
            FireTile();
        }
    }

    /// <summary>
    /// Schedules ClearMatchedReceipts after the block prefab's fadeTime, the same length as the
    /// matched-block effect in Update.
    /// </summary>
    public void SetOrder(int total)
    {       
        Invoke("ClearMatchedReceipts", Board.instance.blockPrefabForBounds.GetComponentInChildren<Block>().fadeTime);
    }

    /// <summary>
    /// Hides this block's mesh and shows fireObject for one second; HidePhosphorusEffect then
    /// restores both.
    /// </summary>
    public void ShowPhosphorusEffect()
    {
        SoundManager.instance.PlaySound("sfx_fogo_hunf_1", .5f);
        (gameObject.GetComponent<MeshRenderer>()).enabled = false;
        fireObject.SetActive(true);
        Invoke("HidePhosphorusEffect", 1);
    }

    void HidePhosphorusEffect()
    {
            (gameObject.GetComponent<MeshRenderer>()).enabled = true;

            fireObject.SetActive(false);
    }

    /// <summary>
    /// The activeSelf guard keeps a repeat call from replaying the sound while the fire shows; the
    /// fire object is destroyed two seconds after it appears.
    /// </summary>
    void FireTile()
    {
        if (fireTileObject.activeSelf) return; // se ja esta ativo da o return

        SoundManager.instance.PlaySound("sfx_fogo_burn", 1, 1);

        fireTileObject.SetActive(true);

        Destroy(fireTileObject, 2);

    }	

    void Update()
    {
        // A loose block eases from setInitialPos to 1.5 units above the shelf over descendTime,
        // then settles once and stops updating.
        if(looseBlock)
        {
            currentDescendTime += Time.deltaTime;
            if (currentDescendTime < descendTime)
            {
                transform.position = Vector3.Lerp(setInitialPos, new Vector3(setInitialPos.x, Match3Board.instanceSon.shelf.transform.position.y + 1.5f, setInitialPos.z), currentDescendTime / descendTime);
            }
            else
            {
                // On landing, the bonus text rises from six units lower on z and the bonus is
                // scored. Lerp with t = 1 snaps the block to the end point, and the block joins
                // usellesIngredients. Setting enabled to false ends all later Update calls.
                Vector3 pos = new Vector3(transform.position.x, transform.position.y, transform.position.z - 6);


                EffectsManager.instance.CreateAscendTextEffect(pos, new Color(1, 0.8117647f, 0.34509805f, 1), "+" + Orders.instance.usellesIncredientBonus);
                Orders.instance.UpdateScore(Orders.instance.usellesIncredientBonus);
                transform.position = Vector3.Lerp(setInitialPos, new Vector3(setInitialPos.x, Match3Board.instanceSon.shelf.transform.position.y + 1.5f, setInitialPos.z), 1);
                Match3Board.instanceSon.usellesIngredients.Add(this);
                GetComponent<Collider>().enabled = false;
                enabled = false;
                sprite.color = Color.white;
                SoundManager.instance.PlaySound("ingrediente_inutil");
            }

            return;
        }


        // A non-swapping unmatchable block on the bottom row leaves the grid here. descendTime is
        // scaled by the distance to the shelf in block heights: 0.2 with a shelf 3 block heights
        // away gives 0.6 seconds. Setting looseBlock also skips the movement code below for this
        // frame.
        if (unmatchableBlock && row == Board.instance.rows && !swaping)
        {
            setInitialPos = transform.position;
            Board.instance.board[row,col] = null;
            
            Match3Board.instanceSon.currentUnmatchableElements -= 1;
            descendTime = descendTime * (Math.Abs(Match3Board.instanceSon.shelf.transform.position.y - transform.position.y) / Board.instance.blockHeight);
            sprite.SetSprite("usellessIngredientResting");
            looseBlock = true;
        }


        //movement
       if(Board.instance.board != null && canMove && !looseBlock)
        {
        
            // Row indices run from 0 to Board.instance.rows, so row + 1 is read only above the
            // bottom row. Unity's bool test on a GameObject counts an empty or destroyed cell as
            // free.
            if (row < Board.instance.rows)
            {
              
                int step = 1;
                if (!Board.instance.board[row + 1, col] || gameObject == Board.instance.board[row + 1, col])
                {
                    falling = true;
                }
                else if(row >= Board.instance.rows-1){
					falling = false;
                }
                else
                {
                    // Searches past blocks that cannot move. A movable block ends the search with
                    // step 1, which means no fall. The first empty cell below sets step to its
                    // distance. Example: at row 2, with a fixed block on row 3 and row 4 empty,
                    // searchStep 1 finds row 4 empty, so step becomes 2.
                    int searchStep;
                    for (searchStep = 1; row + searchStep <= Board.instance.rows && row + searchStep + 1 <= Board.instance.rows; searchStep ++)
                    {
                        if (Board.instance.board[row + searchStep, col].GetComponent<Block>().canMove)
                        {
                            break;
                        }
                        else if (Board.instance.board[row + searchStep + 1, col])
                        {
                            if (Board.instance.board[row + searchStep + 1, col].GetComponent<Block>().canMove)
                            {
                                break;
                            }
                        }
                        else
                        {
                            step = searchStep + 1;
                            break;
                        }
                    }

                    falling = step > 1;
                }

                if (falling)
                {
                    // On the first frame of a hop, the start position is stored and the old cell
                    // is freed; row 0 is freed only on landing.
                    if (!initialPosSet)
                    {
                        if(row > 0) Board.instance.board[row, col] = null;

                        setInitialPos = transform.position;
                        initialPosSet = true;
                    }
                    currentDescendTime += Time.deltaTime;
                    
                    // Vector3.Lerp clamps t to 1, so passing step as t puts the block exactly on
                    // the target cell. Each hop takes descendTime, however many cells step spans.
                    if (currentDescendTime >= descendTime)
                    {
                        if (row == 0) Board.instance.board[row, col] = null;
                        transform.position = Vector3.Lerp(setInitialPos, Board.instance.blockPositions[row + step, col], step);
                        Board.instance.board[row + step, col] = gameObject;

                        currentDescendTime = 0;
                        row = row + step;
                        initialPosSet = false;
                  
                    }
                    else transform.position = Vector3.Lerp(setInitialPos, Board.instance.blockPositions[row + step, col], currentDescendTime / descendTime);
                }

            }
            else
            {
                falling = false;
            }

            if(!matched)
            {
                if(selected)
                {
                    sprite.color = Color.gray;
                }
                else
                {
                    sprite.color = Color.white;
                }
            }
            spriteName = sprite.GetCurrentSpriteDef().name;
		
            if (matched)// se o bagulho estiver matched
            {

                

                if (!objectEffect) CreateEffect();

                currentTime += Time.deltaTime;
                // Destroy takes effect only at the end of the frame, so the lines after it still
                // run.
                if (currentTime >= fadeTime)
                {
                    Destroy(gameObject);
                    sprite.color = new Color(1, 1, 1, 1);
                    currentTime = 0;
                    Destroy(objectEffect);
                }
                else
                {
                  
                 
                    // During the first half of fadeTime, the copy grows from 1 to 1.4 while the
                    // white overlay fades in. During the second half, it shrinks back with the
                    // overlay opaque. With fadeTime 0.4, t = 0.1 gives scale 1.2 and alpha 0.5,
                    // and t = 0.3 gives scale 1.2 again.
                    if (currentTime < fadeTime / 2)
                    {

                        float objScale = Mathf.Lerp(1.0f, 1.4f, currentTime / (fadeTime / 2));
                        objectEffect.transform.localScale = new Vector3(objScale, objScale, 1);
                        
                        blockFadeWhiteEffect.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, Mathf.Lerp(0, 1, currentTime / (fadeTime / 2)));

                    }
                    else
                    {
                        float objScale = Mathf.Lerp(1.4f, 1.0f, (currentTime - (fadeTime / 2)) / (fadeTime / 2));
                        objectEffect.transform.localScale = new Vector3(objScale, objScale, 1);
                        
                        blockFadeWhiteEffect.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);

                    }


                    // Over the whole fadeTime, the copy slides toward currentMatchedCenter,
                    // keeping its own z, and fades from opaque to clear.
                    objectEffect.transform.position = Vector3.Lerp(initialEffectPosition, new Vector3(currentMatchedCenter.x, currentMatchedCenter.y, initialEffectPosition.z), currentTime / fadeTime);
                    objectEffect.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, Mathf.Lerp(1, 0, currentTime / fadeTime));
                }
            }
        }
    }
}
