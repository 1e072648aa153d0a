using UnityEngine;

/// <summary>
/// Selection and swap state shared by the board movement scripts. The subclass sets instance in
/// its Awake; match checks are off while a swap rewrites the grid.
/// </summary>
public class BlockMovementManager : MonoBehaviour {
	public static BlockMovementManager instance;

	public bool canCheckForMatch = true;
	public Block firstSelected;
	public Block secondSelected;
	public bool swapBlockAnim;
	public bool canPlayAnim;
	public Vector3 firstPosition;
	public Vector3 secondPosition;
	// World units per second while two blocks trade places.
	public float animSpeed = 300f;
}
