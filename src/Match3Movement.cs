/*
 * Lets the player swap two orthogonally adjacent blocks, either by clicking one block and then a
 * neighbour or by swiping while a block is selected, and animates the swap. SwapBlocks only
 * records secondSelected and raises swapBlockAnim. Update then calls MoveBlock each frame until
 * the blocks trade places, and SwapBlockInfo writes the exchange into the board. If the board then
 * holds a match, the selection is cleared at once; otherwise the pair is animated back and Update
 * calls ResetSelection after the second arrival. The selection, positions and animation flags come
 * from BlockMovementManager and are shared by all these methods.
 */
using UnityEngine;

public class Match3Movement : BlockMovementManager {
	/// <summary>
	/// Set once the forward move arrives without producing a match; from then on Update treats
	/// further movement as the swap back.
	/// </summary>
	public bool endedFirstAnim = false;
	/// <summary>
	/// Set when the swap back arrives, which makes Update call ResetSelection.
	/// </summary>
	public bool endedSecondAnim = false;
	private bool swapBack = false;

	void Awake() {
		instance = this;
	}

	void Update() {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;


		// Clicks are ignored while a swap animates, so the selection cannot change under a moving
		// pair. Only Block-layer colliders within 500 units along the camera ray count.
		if(Input.GetKeyDown(KeyCode.Mouse0) && swapBlockAnim == false) {
			if (Physics.Raycast (ray, out hit, 500.0f) && (hit.collider.gameObject.layer == LayerMask.NameToLayer ("Block"))) {
				Block block = hit.collider.gameObject.GetComponent<Block>();
				// Matched or immovable blocks can be neither selected nor used as swap targets.
				if(!block.matched && block.canMove) {
					if(firstSelected != null && firstSelected == block) {
						//Preparar para swapar com outro elemento
						firstSelected.selected = false;
						firstSelected = null;
					}
					else if(firstSelected == null) {
						//Asignar elemento selecionado atual para fazer o swap com o proximo elemento
						firstSelected = block;
						firstSelected.selected = true;
					}
					else if( (block.row == firstSelected.row - 1 || block.row == firstSelected.row + 1) && block.col == firstSelected.col ||
						(block.col == firstSelected.col - 1 || block.col == firstSelected.col + 1) && block.row == firstSelected.row) {
						//swapar o elemento
						if (!Match3Board.instanceSon.WholeColsFilled (firstSelected.row, firstSelected.col, block.row, block.col)) {
							return;
						}
						SwapBlocks(block);

					}
					else {
						//procurar pro proximo elemento
						firstSelected.selected = false;
						firstSelected = block;
						firstSelected.selected = true;
					}
				}
			}
		}

		// This is the forward leg. It runs until SwapBlockInfo either resets the selection or sets
		// endedFirstAnim.
		if(swapBlockAnim == true && endedFirstAnim == false) {
			MoveBlock();
		}

		if(swapBlockAnim == true && endedFirstAnim == true) {
			if(swapBack) {
				MoveBlock();
			}
			if(endedSecondAnim) {
				ResetSelection();
			}
		}

	}

	private void SwapBlocks(Block block) {
		if(!block.canMove) {
			return;
		}
		secondSelected = block;
		SoundManager.instance.PlaySound("trocar", 1f, -1);

		// Only raises the flag; the blocks move in later Update frames.
		swapBlockAnim = true;
	}

	/// <summary>
	/// Each direction swaps the selected block with its neighbour on that side; a swipe with no
	/// selection does nothing.
	/// </summary>
	public  void OnSwipe(SwipeGesture gesture) {
		switch(gesture.Direction)
		{
		case FingerGestures.SwipeDirection.Left:
			// swiped left
			MoveLeft();
			break;

		case FingerGestures.SwipeDirection.Right:
			// swiped right
			MoveRight();
			break;

		case FingerGestures.SwipeDirection.Up:
			// swiped up
			MoveUp();
			break;

		case FingerGestures.SwipeDirection.Down:
			// swiped down
			MoveDown();
			break;
		}
	}

	public void MoveLeft() {
		if(firstSelected != null && swapBlockAnim == false) {
			if (!Match3Board.instanceSon.WholeColsFilled (firstSelected.row, firstSelected.col, firstSelected.row, firstSelected.col - 1)) {
				return;
			}
			if(firstSelected.col > 0) {
				SwapBlocks(Board.instance.board[firstSelected.row,firstSelected.col - 1].GetComponent<Block>());
			}
		}
	}

	public void MoveRight() {
		if(firstSelected != null && swapBlockAnim == false) {
			if (!Match3Board.instanceSon.WholeColsFilled (firstSelected.row, firstSelected.col, firstSelected.row, firstSelected.col + 1)) {
				return;
			}
			if(firstSelected.col < Board.instance.cols - 1) {
				SwapBlocks(Board.instance.board[firstSelected.row,firstSelected.col + 1].GetComponent<Block>());
			}
		}
	}

	public void MoveUp() {
		if(firstSelected != null && swapBlockAnim == false) {
			if (!Match3Board.instanceSon.WholeColsFilled (firstSelected.row, firstSelected.col, firstSelected.row - 1, firstSelected.col)) {
				return;
			}
			if(firstSelected.row > 0) {
				SwapBlocks(Board.instance.board[firstSelected.row - 1,firstSelected.col].GetComponent<Block>());
			}
		}
	}

	public void MoveDown() {
		if(firstSelected != null && swapBlockAnim == false) {
			if (!Match3Board.instanceSon.WholeColsFilled (firstSelected.row, firstSelected.col, firstSelected.row + 1, firstSelected.col)) {
				return;
			}
			if(firstSelected.row < Board.instance.rows) {
				SwapBlocks(Board.instance.board[firstSelected.row + 1,firstSelected.col].GetComponent<Block>());
			}
		}
	}

	/// <summary>
	/// The first call of a swap captures both start positions. canPlayAnim stays true through the
	/// swap back, so these positions are not captured again, and the backward leg still targets the
	/// right spots after the roles are exchanged.
	/// </summary>
	private void MoveBlock() {
		if(canPlayAnim == false) {
			firstPosition = firstSelected.transform.position;
			secondPosition = secondSelected.transform.position;
			canPlayAnim = true;
			firstSelected.GetComponent<BlockMatch3> ().swaping = true;
			secondSelected.GetComponent<BlockMatch3> ().swaping = true;
		}

		if(canPlayAnim == true) {
			// A higher row moves up in world y, so row numbers grow downward on screen. Each frame
			// both blocks move animSpeed * deltaTime in opposite directions; with animSpeed 5 and
			// 0.02 s frames, each moves 0.1 units. Only firstSelected is tested against
			// secondPosition, and SwapBlockInfo snaps any overshoot.
			if(firstSelected.row > secondSelected.row) {
				firstSelected.transform.Translate(0f,animSpeed * Time.deltaTime,0f);
				secondSelected.transform.Translate(0f,-animSpeed * Time.deltaTime,0f);

				if(firstSelected.transform.position.y >= secondPosition.y) {
					SwapBlockInfo();
				}
			}
			else if(firstSelected.row < secondSelected.row) {
				firstSelected.transform.Translate(0f,-animSpeed * Time.deltaTime,0f);
				secondSelected.transform.Translate(0f,animSpeed * Time.deltaTime,0f);

				if(firstSelected.transform.position.y <= secondPosition.y) {
					SwapBlockInfo();
				}
			}
			else if(firstSelected.col > secondSelected.col) {
				firstSelected.transform.Translate(-animSpeed * Time.deltaTime,0f,0f);
				secondSelected.transform.Translate(animSpeed * Time.deltaTime,0f,0f);

				if(firstSelected.transform.position.x <= secondPosition.x) {
					SwapBlockInfo();
				}
			}
			else if(firstSelected.col < secondSelected.col) {
				firstSelected.transform.Translate(animSpeed * Time.deltaTime,0f,0f);
				secondSelected.transform.Translate(-animSpeed * Time.deltaTime,0f,0f);

				if(firstSelected.transform.position.x >= secondPosition.x) {
					SwapBlockInfo();
				}
			}
		}
	}

	private void SwapBlockInfo() {
		canCheckForMatch = false;

		GameObject tempObject = firstSelected.gameObject;
		int tempRow = firstSelected.row;
		int tempCol = firstSelected.col;

		int firstSelectedOldRow = firstSelected.row;
		int firstSelectedNewRow = secondSelected.row;
		int firstSelectedOldCol = firstSelected.col;
		int firstSelectedNewCol = secondSelected.col;

		// Each cell is written using the block's old row and col before those fields are
		// overwritten; doing these steps in the other order would put both objects in the same
		// cell.
		Board.instance.board[firstSelected.row,firstSelected.col] = secondSelected.gameObject;
		firstSelected.transform.position = secondPosition;
		firstSelected.row = secondSelected.row;
		firstSelected.col = secondSelected.col;

		Board.instance.board[secondSelected.row,secondSelected.col] = tempObject;
		secondSelected.transform.position = firstPosition;
		secondSelected.row = tempRow;
		secondSelected.col = tempCol;
		if(endedFirstAnim == false) {
			// Only the forward leg checks for matches; the swap back just ends the animation.
			if(Match3Board.instanceSon.CheckBoardForMatches(Board.instance.board)) {
				swapBack = false;
				ResetSelection();
			}
			else {
				swapBack = true;
				endedFirstAnim = true;
				canCheckForMatch = true;
				// Each old coordinate now holds the other block, so this swaps the roles.
				// firstSelected becomes the former second block, which sits at firstPosition and
				// heads for secondPosition.
				firstSelected = Board.instance.board[firstSelectedOldRow, firstSelectedOldCol].GetComponent<Block>();
				secondSelected = Board.instance.board[firstSelectedNewRow, firstSelectedNewCol].GetComponent<Block>();
			}
		}
		else {
			endedSecondAnim = true;
		}

		if (TutorialController.instance.actualActiveTutorial == 1 || TutorialController.instance.actualActiveTutorial == 16) {
			TutorialController.instance.TutorialDone ();
		}
	}

	/// <summary>
	/// Clears both swap flags so a new selection is accepted, and allows match checks again; both
	/// blocks must still be non-null here.
	/// </summary>
	private void ResetSelection() {
		firstSelected.GetComponent<BlockMatch3> ().swaping = false;
		secondSelected.GetComponent<BlockMatch3> ().swaping = false;
		firstSelected.selected = false;
		firstSelected = null;

		secondSelected.selected = false;
		secondSelected = null;
		canCheckForMatch = true;
		// Clearing canPlayAnim makes the next MoveBlock capture fresh start positions.
		canPlayAnim = false;
		swapBlockAnim = false;
		endedFirstAnim = false;
		endedSecondAnim = false;
	}
}
