/*
 * A grid piece that turns grey while selected. Once flagged as matched, it plays a timed effect: a
 * clone grows, flashes white, drifts toward currentMatchedCenter and fades while the real sprite
 * stays transparent. After fadeTime the clone is destroyed and the block shows again.
 */
using UnityEngine;
public class Block : MonoBehaviour {
    public bool canMove = true;
    public int row;
    public int col;
    public bool selected;
    public tk2dSprite sprite;
    public bool sorted;
    public bool powerUp;
    public bool matched;
    public float fadeTime;
    public string spriteName;
    internal bool fadeOut;
    internal float currentTime;
    public Vector3 initialEffectPosition;
    public Vector2 currentMatchedCenter;
    public GameObject objectEffect;
    internal GameObject blockFadeWhiteEffect;
	// Use this for initialization
	void Start () {
        sprite = GetComponent<tk2dSprite>();
        spriteName = sprite.GetCurrentSpriteDef().name;
	}

    void CreateEffect()
    {
        // Clones have Block disabled, so they neither run this Update nor spawn effects of their
        // own.
        objectEffect = Instantiate(gameObject) as GameObject;
        objectEffect.GetComponent<Block>().enabled = false;
        initialEffectPosition = transform.position;
        blockFadeWhiteEffect = Instantiate(gameObject, objectEffect.transform.position, Quaternion.identity) as GameObject;
        blockFadeWhiteEffect.GetComponent<tk2dSprite>().color = new Color(1, 1, 1,0f);
        blockFadeWhiteEffect.GetComponent<Block>().enabled = false;
        // The GUI/Text Shader draws the sprite's shape in its tint colour, making this clone a
        // white silhouette. It sits one unit lower on z and, as a child, follows the first clone
        // and is destroyed with it.
        blockFadeWhiteEffect.GetComponent<Renderer>().material.shader = Shader.Find("GUI/Text Shader");
        blockFadeWhiteEffect.transform.Translate(0, 0, -1);
        blockFadeWhiteEffect.transform.SetParent(objectEffect.transform);
        sprite.color = new Color(1, 1, 1, 0f);
    }
	// Update is called once per frame
	void Update () {
        if (!matched)
        {
            if (selected)
            {
                sprite.color = Color.gray;
            }
            else
            {
                sprite.color = Color.white;
            }
        }

        spriteName = sprite.GetCurrentSpriteDef().name;
        if (matched)
        {
            // The effect is created only on the first matched frame; objectEffect stays set until
            // it is destroyed.
            if (!objectEffect)
            {
                CreateEffect();
            }
            currentTime += Time.deltaTime;
            if (currentTime >= fadeTime)
            {
                matched = false;
                sprite.color = new Color(1, 1, 1, 1);
                currentTime = 0;
                Destroy(objectEffect);
            }
            else
            {
                // With fadeTime 0.4, at 0.1 s the clone's scale is 1.2 and the overlay alpha is
                // 0.5; from 0.2 s the scale falls back toward 1 while the overlay stays opaque.
                if (currentTime < fadeTime / 2)
                {
                    float scale = Mathf.Lerp(1, 1.4f, currentTime / (fadeTime / 2));
                    objectEffect.transform.localScale = new Vector3(scale,scale,1);
                    blockFadeWhiteEffect.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, Mathf.Lerp(0f, 1, currentTime / (fadeTime / 2)));
                    
                }
                else
                {
                    float scale = Mathf.Lerp(1.4f, 1.0f, (currentTime - (fadeTime / 2)) / (fadeTime / 2));
                    objectEffect.transform.localScale = new Vector3(scale, scale, 1);
                    blockFadeWhiteEffect.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                }
                // Position and clone alpha run over the whole fadeTime, reaching the match centre
                // (at the clone's own z) and alpha 0 together.
                objectEffect.transform.position = Vector3.Lerp(initialEffectPosition, 
                    new Vector3(currentMatchedCenter.x,currentMatchedCenter.y,initialEffectPosition.z), currentTime / fadeTime);
                objectEffect.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, Mathf.Lerp(1f, 0f, currentTime / fadeTime));
            }
        }
	}
}
