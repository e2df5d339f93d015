/*
 * Runs a falling-block grid of nRow by nCol cells, row 0 at the bottom, with matrixFill holding
 * each landed tile. MoveBlockToBoard parks an incoming block at the top and a translucent clone at
 * its landing cell. Touches in Update drag both through SetCurrentBlockPos, and a release tweens
 * the block down via InsertCurrentBlockToBoard into DidMoveBlockToBoard. Landed tiles are
 * flood-filled into groups with equal dots and cleared with score and debris, then CheckCollapse
 * and CheckAllBoardScoreTiles alternate through Invoke until nothing scores. isFalling blocks
 * input from the release until that chain ends and GameController supplies the next block.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Board : MonoBehaviour
{
	/// <summary>
	/// Counts boards played; starts at 1 and each Reset raises it.
	/// </summary>
	public static int gameCount = 1;
	/// <summary>
	/// Static so other classes can read it; MoveBlockToBoard uses column 2 instead of 1 as the
	/// preferred column when this is 6.
	/// </summary>
	public static int nCol = 4;
	/// <summary>
	/// Rows stack upward from row 0, which GridToPixel places at the bottom edge of the board.
	/// </summary>
	private int nRow = 12;
	public AnimationCurve touchPadInputCurve = AnimationCurve.Linear (0, 0, 1, 1);
	private GameObject[,] matrixBgr;
	/// <summary>
	/// Landed tiles indexed [row, col], with null for an empty cell. Fit checks, scoring and
	/// collapse all read this grid, so any tile move must update it together with the tile object.
	/// </summary>
	private GameObject[,] matrixFill;
	private float boardWidth;
	private float boardHeight;
	/// <summary>
	/// Tile size in board-local units, set by InitBoard from the board width; tileHeight copies
	/// tileWidth, so tiles are square.
	/// </summary>
	public static float tileWidth;
	public static float tileHeight;

	public GameObject debugPanel;

	public GameObject currentBlock;
	/// <summary>
	/// Translucent copy of currentBlock, shown at the cell where the block would land if released
	/// now.
	/// </summary>
	public GameObject currentBlockClone;
	/// <summary>
	/// Landing cell of currentBlock, with x holding the row and y the column.
	/// </summary>
	public Vector2 currentGridPos;

	public GameObject scoreLabelPrefab;

	public GameObject brokenPiece1;
	public GameObject brokenPiece2;

	/// <summary>
	/// Group size a white tile (numDots 0) needs to score. Reset returns it to 4, and in Following
	/// mode each white clear raises it by one.
	/// </summary>
	public static int numWhiteTiles = 4;

	private bool isSelecting = false;
	private bool isMoving = false;
	private bool isInside = false;
	/// <summary>
	/// True from a release until the drop and its scoring chain finish; Update ignores touches
	/// meanwhile.
	/// </summary>
	private bool isFalling = false;
	public ArrayList tilesToCollapse;	// ArrayList of vector2 (hold row & col of tile to collapse)

	private RaycastHit hit;		// just a variable to hold ray info

	void Start ()
	{
		
	}

	void Update ()
	{

		// Input runs only while GameController reports Playing; with no GameController instance
		// this check is skipped.
		if (GameController.sharedInstance) {
			if (GameController.sharedInstance.gameState != GameController.GameState.Playing) {
				return;
			}
		}

		if (isFalling) {
			return;
		}

		// Multi-touch frames are ignored, so only single-finger gestures drive the block.
		if (Input.touches.Length > 1) {
			return;
		}

		Touch[] touches = Input.touches;
		foreach (Touch touch in touches) {

			if (currentBlock) {
				GameController.GameControlMode gameControlMode = GameController.sharedInstance.gameData.controlMode;
				Vector3 worldPosition = Camera.main.ScreenToWorldPoint (touch.position);
				Block currentBlockController = currentBlock.GetComponent<Block> ();
				RectTransform boardRectTransform = GetComponent<RectTransform> ();

				switch (touch.phase) {
				case TouchPhase.Began:
					Debug.Log ("==== TOUCH BEGAN ====");
					// A touch that starts outside the board rect is skipped, leaving isSelecting
					// false for this gesture.
					if (!boardRectTransform.rect.Contains (new Vector2 (worldPosition.x, worldPosition.y))) {
						continue;
					}

					touchDelta = Vector3.zero;

					RectTransform rectTransform = currentBlock.GetComponent<RectTransform>();

					// In Finger mode the grab offset is kept only when the touch lies within the
					// block's horizontal extent. Either way selection starts and
					// SetCurrentBlockPos runs, so a touch beside the block makes it jump to that
					// column.
					if (gameControlMode == GameController.GameControlMode.Finger) {
						
						float blockW = rectTransform.rect.width * 0.5f;

						if (worldPosition.x >= currentBlock.transform.position.x - blockW && worldPosition.x <= currentBlock.transform.position.x + blockW) {
							Debug.Log ("======= Inside");
							touchDelta = currentBlockController.GetFirstTileWorldPosition () - worldPosition;
							isInside = true;
						}
						isSelecting = true;
						SetCurrentBlockPos (worldPosition);
					} else {
						// Domino mode always keeps the grab offset and leaves the block where it
						// is until the finger moves.
						Debug.Log ("======= Inside");
						touchDelta = currentBlockController.GetFirstTileWorldPosition () - worldPosition;
						isInside = true;
						isSelecting = true;
					}

					break;
				case TouchPhase.Moved:
					Debug.Log ("==== TOUCH MOVE ====");
					isMoving = true;
					if (isSelecting) {
						SetCurrentBlockPos (worldPosition);
					} else {
						// In Domino mode a drag that began outside the board starts selecting
						// here, taking the offset from the finger's current position.
						if (gameControlMode == GameController.GameControlMode.Domino) {
							Debug.Log ("======= Inside");
							touchDelta = currentBlockController.GetFirstTileWorldPosition () - worldPosition;
							isInside = true;
							isSelecting = true;
						}
					}
					break;
				case TouchPhase.Ended:
					Debug.Log ("==== TOUCH END ====");
					// A drop happens after any selected gesture. In Domino mode a tap without
					// movement also drops, even when nothing was selected.
					if (isSelecting || (!isSelecting && !isMoving && gameControlMode == GameController.GameControlMode.Domino)) {
						Debug.Log ("DROP");
						ConfirmSelectedPos ();
						touchDelta = Vector3.zero;
					}

					// All gesture flags are cleared on release so the next touch starts fresh.
					isSelecting = false;
					isMoving = false;
					isInside = false;
					break;
				}
			}

		}
	}

	/// <summary>
	/// Maps the finger plus the grab offset to a column, keeps the dragged block in the top rows of
	/// that column and moves the clone to where it would land. When that column has no landing row,
	/// neither object moves and currentGridPos keeps its previous value.
	/// </summary>
	private void SetCurrentBlockPos (Vector3 worldPos)
	{
		Block currentBlockController = currentBlock.GetComponent<Block> ();
		Vector2 gridPos = PixelToGridFromBlock (currentBlock, worldPos + touchDelta);

		// The row is forced to the highest row the block fits in, for example 12 - 1 = 11 for a
		// one-row block, so the dragged block stays at the top.
		gridPos.x = nRow - currentBlockController.matrix.GetLength (0);

		Vector3 localPos = GridToPixel ((int)gridPos.x, (int)gridPos.y);
		// gridPos becomes the landing cell in the chosen column; its x is -1 when the block cannot
		// be placed there.
		gridPos = GetPossibleGridPosOfBlockInColumn (currentBlock, (int)gridPos.y);

		Debug.Log ("---- Grid pos: " + gridPos.x + " - " + gridPos.y);

		if (gridPos.x >= 0) {
			// The drag sound plays only when the landing cell actually changes.
			if (gridPos.x != currentGridPos.x || gridPos.y != currentGridPos.y) {
				AudioManager.PlaySound (AudioManager.Instance ().dragBlock);
			}

			currentGridPos = gridPos;

			Vector3 clonedPose = GridToPixel ((int)gridPos.x, (int)gridPos.y);
			// The clone's sorting order follows its landing row.
			currentBlockClone.GetComponent<Block> ().UpdateSortingOrder ((int)gridPos.x);
			currentBlockClone.transform.localPosition = currentBlockController.GetBlockPosition (clonedPose);

			currentBlock.transform.localPosition = currentBlockController.GetBlockPosition (localPos);
		}
	}


	/// <summary>
	/// Must run before the other board methods, because it sizes the tiles and allocates the grids.
	/// A 400-wide board with 4 columns gives 100-unit square tiles.
	/// </summary>
	public void InitBoard (float expectedBoardWidth)
	{

		tilesToCollapse = new ArrayList ();

		RectTransform boardRectTransform = GetComponent<RectTransform> ();

		boardWidth = boardRectTransform.rect.width;
		boardHeight = boardRectTransform.rect.height;
		tileWidth = boardWidth / nCol;
		tileHeight = tileWidth;

		matrixBgr = new GameObject[nRow, nCol];
		matrixFill = new GameObject[nRow, nCol];

		// The tutorial overlay takes the board background's scale and is parented to the board.
		if (GameController.tutorialMode) {
			GameObject tutorialObject = Resources.Load<GameObject> ("Prefabs/Tutorial");
			GameObject tutorial = Instantiate (tutorialObject) as GameObject;
			tutorial.transform.localScale = GameController.sharedInstance.boardBgr.transform.localScale;
			tutorial.transform.SetParent (gameObject.transform);
		}

	}

	/// <summary>
	/// Clears the active block, its clone and every landed tile, and restores isFalling and
	/// numWhiteTiles for a new game.
	/// </summary>
	public void Reset ()
	{
		if (currentBlockClone) {
			Destroy (currentBlockClone);
			currentBlockClone = null;
		}
		if (currentBlock) {
			Destroy (currentBlock);
			currentBlock = null;
		}
		isFalling = false;
		numWhiteTiles = 4;

		gameCount++;

		for (int r = 0; r < nRow; r++) {
			for (int c = 0; c < nCol; c++) {
				GameObject tileFill = matrixFill [r, c];
				if (tileFill) {
					Destroy (tileFill);
				}
				matrixFill [r, c] = null;
			}
		}


	}

	// Convert pixels to grid position
	public Vector2 PixelToGrid (Vector3 worldPos)
	{
		// Shifts the board-local point so the origin is the bottom-left corner, then rounds to the
		// nearest cell centre and clamps. With 100-unit tiles on a 400x1200 board, local (30,
		// -560) becomes (230, 40), which gives column round(1.8) = 2 and row round(-0.1) = 0.
		Vector3 boardPos = transform.InverseTransformPoint (worldPos) + new Vector3 (boardWidth / 2, boardHeight / 2);
		int row = Mathf.Min (nRow - 1, Mathf.Max (Mathf.RoundToInt ((boardPos.y - tileHeight / 2) / tileHeight), 0));
		int col = Mathf.Min (nCol - 1, Mathf.Max (Mathf.RoundToInt ((boardPos.x - tileWidth / 2) / tileWidth), 0));
		return new Vector2 (row, col);
	}

	public Vector2 PixelToGridFromBlock (GameObject block, Vector3 worldPos)
	{
		Block blockController = block.GetComponent<Block> ();
		Vector3 boardPos = transform.InverseTransformPoint (worldPos) + new Vector3 (boardWidth / 2, boardHeight / 2); 

		// Same mapping as PixelToGrid, but the clamp leaves room for the block's own size. A
		// two-column block on four columns is limited to columns 0 to 2.
		int row = Mathf.Min (nRow - blockController.matrix.GetLength (0), Mathf.Max (Mathf.RoundToInt ((boardPos.y - tileHeight / 2) / tileHeight), 0));
		int col = Mathf.Min (nCol - blockController.matrix.GetLength (1), Mathf.Max (Mathf.RoundToInt ((boardPos.x - tileWidth / 2) / tileWidth), 0));
		return new Vector2 (row, col);
	}

	// Convert Grid position to pixels
	public Vector3 GridToPixel (int r, int c)
	{
		// Returns the cell centre in board-local coordinates, with the origin at the board centre.
		// Cell (0, 0) on a 400-wide board with 100-unit tiles gives x = 50 - 200 = -150.
		float x = (c + 0.5f) * tileWidth - boardWidth / 2;
		float y = (r + 0.5f) * tileHeight - boardHeight / 2;

		return new Vector3 (x, y, 0);
	}

	#region TOUCH HANDLER

	/// <summary>
	/// Offset from the touch point to the block's first tile, added to each drag position so the
	/// block keeps its grab point. It is zeroed when a touch begins and after a drop.
	/// </summary>
	private Vector3 touchDelta;
	public bool didRestartGame;

	/// <summary>
	/// Number of score labels spawned since the last placement; label sorting orders are derived
	/// from it so later labels draw above earlier ones.
	/// </summary>
	private int nScoreLabel = 0;


	#endregion

	#region Input Move Block

	/// <summary>
	/// Seconds per row for falling tweens; drops and collapses multiply it by the rows travelled.
	/// </summary>
	private float oneRowMoveTime = 0.02f;

	/// <summary>
	/// Brings an incoming block onto the board. It picks a column where the block can land and
	/// returns false (game over) when none exists; otherwise it makes the block current, tweens it
	/// to the top rows and places its clone at the landing cell.
	/// </summary>
	public bool MoveBlockToBoard (GameObject block)
	{

		// The previous block's tiles were reparented to the board when it landed, so destroying
		// its object here leaves them in matrixFill.
		Debug.Log ("==== MoveBlockToBoard");

		// Remove current block
		Destroy (currentBlock);
		currentBlock = null;

		// Stops any tween still running on the incoming block before new moves are started on it.
		iTween.Stop (block);

		Block blockController = block.GetComponent<Block> ();

		if (GameController.gameMode == GameController.GameMode.Master || GameController.tutorialMode) {
			blockController.SetToNormalStatus ();
		}
		// A high sorting order keeps the waiting block drawn above the board tiles.
		blockController.UpdateSortingOrder (1000);

		int toCol = -1;
		bool isGameOver = true;

		Vector2 gridPos;

		int firstTileCol = 1;

		if (nCol == 6) {	// only master mode has 6 cols, and this has different rule (fist tile always at index 2)
			firstTileCol = 2;
		}

		// Tries the preferred column first, then every other column from the left in which the
		// block's width fits; the first column with a landing row is used.
		gridPos = GetPossibleGridPosOfBlockInColumn (block, firstTileCol);
		if (gridPos.x < 0) {
			// Check position's left & right all cols
			for (int c = 0; c <= nCol - blockController.matrix.GetLength (1); c++) {
				if (c == firstTileCol) {
					continue;
				}
				gridPos = GetPossibleGridPosOfBlockInColumn (block, c);
				if (gridPos.x >= 0) {
					break;
				}
			}
		}

		if (gridPos.x >= 0) {
			toCol = (int)gridPos.y;
			isGameOver = false;
		}

		if (isGameOver) {
			Debug.Log ("xxxxx GAME OVER xxxxx");
			return false;
		}

		Vector3 posInPixel;


		// A block with more rows than columns is anchored at row nRow - 2 instead of nRow - 1.
		if (blockController.matrix.GetLength (0) > blockController.matrix.GetLength (1)) {
			posInPixel = GridToPixel (nRow - 2, toCol);
		} else {
			posInPixel = GridToPixel (nRow - 1, toCol);
		}

		currentBlock = block;

		// The clone stays hidden until ShowBlockClone runs 0.5 s later, after the 0.2 s move-in
		// tween.
		currentBlockClone = blockController.GetCloneBlock ();
		currentBlockClone.SetActive (false);
		currentBlockClone.transform.SetParent (transform, false);

		// The landing cell is computed here, and the clone is placed at it.
		currentGridPos = GetPossibleGridPosOfBlockInColumn (currentBlock, toCol);
		Vector3 clonedPos = GridToPixel ((int)currentGridPos.x, (int)currentGridPos.y);

		currentBlockClone.transform.localScale = Vector3.one;
		currentBlockClone.transform.localPosition = blockController.GetBlockPosition (clonedPos);
		currentBlockClone.GetComponent<Block> ().UpdateSortingOrder ((int)currentGridPos.x);
		currentBlockClone.GetComponent<Block> ().SetAlpha ();

		// Set parent for block
		block.transform.SetParent (transform, true);

		iTween.MoveTo (block, iTween.Hash (
			"position", transform.TransformPoint (blockController.GetBlockPosition (posInPixel)), 
			"time", 0.2f, "easeType", iTween.EaseType.linear));

		iTween.ScaleTo (block, Vector3.one, 1);
		block.transform.localScale = Vector3.one;

		Invoke ("ShowBlockClone", 0.5f);
		return true;
	}

	/// <summary>
	/// Runs after a delay, so the check covers a clone that a drop or Reset has already destroyed
	/// in the meantime.
	/// </summary>
	private void ShowBlockClone ()
	{
		if (currentBlockClone) {
			currentBlockClone.SetActive (true);
		}

		Debug.Log ("Num White " + Block.currentWhiteNum + "/" + Block.currentBlockIndex);
	}

	/// <summary>
	/// Returns true when every cell of the block's matrix, offset by (row, col), lies below the top
	/// and left of the right edge and is empty. A one-row, two-column block at column 3 on four
	/// columns would reach column 4 and fail.
	/// </summary>
	public bool CheckBlockCanFillInBoard (GameObject block, int row, int col)
	{
		Block blockController = block.GetComponent<Block> ();

		for (int r = 0; r < blockController.matrix.GetLength (0); r++) {
			for (int c = 0; c < blockController.matrix.GetLength (1); c++) {
				int posRow = r + row;
				int posCol = c + col;
				if (posRow > matrixFill.GetLength (0) - 1 || posCol > matrixFill.GetLength(1) - 1) {
					return false;
				}
				if (matrixFill [r + row, c + col] != null) {
					return false;
				}
			}
		}

		return true;
	}

	// Return grid position can move block fully (one block max height)
	public Vector2 GetPossibleGridPosOfBlockInColumn (GameObject block, int firstTileCol)
	{
		// Simulates a drop in the given column. The block must first fit at its highest row; then
		// the scan goes down to the first row r where the row below holds a tile under any block
		// column, or r is 0. The block lands at r if it fits there, otherwise x stays -1. Example:
		// a one-row, two-column block at column 1, with column 2 filled in rows 0 to 2, stops at r
		// = 3.
		Block blockController = block.GetComponent<Block> ();

		float x = -1;

		int maxPosForBlock = matrixFill.GetLength (0) - blockController.matrix.GetLength (0);

		if (CheckBlockCanFillInBoard (block, maxPosForBlock, firstTileCol)) {

			for (int r = maxPosForBlock; r >= 0; r--) {
				
				int posRow = r;
				bool isPosFound = false;

				for (int i = 0; i < blockController.matrix.GetLength (1); i++) {
					int col = firstTileCol + i;
					int row = posRow - 1;
					// A column past either edge ends the check for this row.
					if (col < 0 || col > nCol - 1) {
						break;
					}
					if ((row >= 0 && matrixFill [row, col] != null) || row < 0) {
						isPosFound = true;
					}
				}

				if (isPosFound == true) {
					if (CheckBlockCanFillInBoard (block, posRow, firstTileCol)) {
						x = posRow;
					}
					break;
				}
			}
		}

		return new Vector2 (x, firstTileCol);
	}


	#endregion


	#region Move Block To Board

	private void ConfirmSelectedPos ()
	{
		InsertCurrentBlockToBoard ();
	}

	/// <summary>
	/// Spawns a floating "+N" label and returns N, the points for one tile of a cleared group: (2 *
	/// numTiles - 3) * 100, times the chain count, plus 500 once the chain count exceeds 1. A
	/// two-tile clear on the first pass gives 100 per tile; a three-tile clear on the second pass
	/// gives 3 * 100 * 2 + 500 = 1100.
	/// </summary>
	private int RandomScoreLabel (Vector3 pos, int numTiles)
	{
		GameObject scoreLabelObj = Instantiate (scoreLabelPrefab, pos, transform.rotation) as GameObject;

		int num = 2 * numTiles - 3;
		num *= 100;

		num = num * nCollapseCount;
		num += nCollapseCount > 1 ? 500 : 0;

		ScoreLabel scoreLabel = scoreLabelObj.GetComponent<ScoreLabel> ();



		SpriteRenderer sprite = scoreLabelObj.GetComponent<SpriteRenderer> ();
		// The sprite and the text canvas take consecutive orders, 2n and 2n + 1, so each label's
		// text draws over its own sprite.
		sprite.sortingOrder = nScoreLabel * 2;

		scoreLabel.canvas.sortingOrder = nScoreLabel * 2 + 1;

		Text txt = scoreLabel.textNumScore;
		txt.text = "+" + num;

		// Text colour marks the chain pass: black for the first, green for the second, red after
		// that.
		if (nCollapseCount == 1) {
			txt.color = Color.black;
		} else if (nCollapseCount == 2) {
			txt.color = Utilities.getColorFromRGB (6, 111, 80);
		} else {
			txt.color = Utilities.getColorFromRGB (189, 21, 21);
		}

		// Integer Random.Range(0, 2) returns 0 or 1, so this yields -1 or 1, and the label drifts
		// 20 units left or right while being pushed up.
		float vx = Random.Range (0, 2) * 2 - 1;
		vx *= 20;

		scoreLabelObj.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (vx, 270));
		scoreLabelObj.GetComponent<Rigidbody2D> ().AddTorque ((Random.Range (0, 2) * 2 - 1) * 50);

		return num;
	}

	/// <summary>
	/// Plays a break sound chosen by chain count, then throws 20 debris pieces tinted by
	/// Block.colors[numDots] from pos, each with a random size, sideways force, upward force and
	/// spin.
	/// </summary>
	public void RandomExplosion (Vector3 pos, int numDots)
	{
		if (nCollapseCount == 1) {
			AudioManager.PlaySound (AudioManager.Instance ().dominoBroken1);
		} else {
			AudioManager.PlaySound (AudioManager.Instance ().dominoBroken2);
		}
		AudioManager.PlaySound2 (AudioManager.Instance ().dominoBroken3);

		for (int i = 0; i < 20; i++) {
			GameObject obj = Random.Range (0, 2) == 0 ? brokenPiece1 : brokenPiece2;
			GameObject brokenPiece = Instantiate (obj, pos, transform.rotation) as GameObject;
			brokenPiece.GetComponent<SpriteRenderer> ().color = Block.colors [numDots];
			brokenPiece.transform.localScale = Vector3.one * Random.Range (0.2f, 0.5f);

			float vx = Random.Range (0, 2) * 2 - 1;
			vx *= Random.Range (50, 200);

			float vy = Random.Range (0f, 375f);

			brokenPiece.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (vx, vy));
			brokenPiece.GetComponent<Rigidbody2D> ().AddTorque ((Random.Range (0, 2) * 2 - 1) * Random.Range (20f, 50f));
		}
	}

	/// Move current block to fill dot tiles
	private void InsertCurrentBlockToBoard ()
	{
		// isFalling is set first, so Update ignores touches until the chain started by
		// DidMoveBlockToBoard completes.
		isFalling = true;

		GameObject block = currentBlock;
		Block blockController = block.GetComponent<Block> ();
		int oldRowInBoard = nRow - blockController.matrix.GetLength(0);
		// Fall time scales with the rows crossed: a one-row block dropping from row 11 to row 3
		// moves 8 rows in 8 * 0.02 = 0.16 s.
		int numStep = Mathf.Abs ((int)currentGridPos.x - oldRowInBoard);

		Debug.Log ("=== InsertCurrentBlockToBoard - UpdateSortingOrder");
		blockController.UpdateSortingOrder ((int)currentGridPos.x);

		// The tween targets the clone's position and calls DidMoveBlockToBoard on this object when
		// it finishes.
		iTween.MoveTo (block, iTween.Hash (
			"position", currentBlockClone.transform.position, 
			"time", oneRowMoveTime * numStep, "easeType", iTween.EaseType.easeInQuad, "oncompletetarget", gameObject, "onComplete", "DidMoveBlockToBoard"));
	}

	// Called when block moved to current grid & fill the board
	private void DidMoveBlockToBoard ()
	{
		AudioManager.PlaySound (AudioManager.Instance ().dominoDrop);

		Destroy (currentBlockClone);
		currentBlockClone = null;

		Block blockController = currentBlock.GetComponent<Block> ();

		int row = (int)currentGridPos.x;
		int col = (int)currentGridPos.y;

		// Each block tile is reparented to the board and stored in matrixFill, with block matrix
		// row r going to board row row + r. From here on the tiles are handled one by one.
		for (int r = 0; r < blockController.matrix.GetLength (0); r++) {
			for (int c = 0; c < blockController.matrix.GetLength (1); c++) {
				GameObject tile = blockController.matrix [r, c];
				tile.transform.SetParent (transform, false);
				tile.transform.localPosition = GridToPixel (row + r, col + c);
				matrixFill [row + r, col + c] = tile;
			}
		}

		CheckScoredPoints (currentBlock, currentGridPos);

	}

	#endregion


	#region Check score points and animation

	// Search score tiles on and around the placed block and destroy them
	private void CheckScoredPoints (GameObject block, Vector2 gridPos)
	{
		// Label numbering restarts for each placed block.
		nScoreLabel = 0;

		int row = (int)gridPos.x;
		int col = (int)gridPos.y;

		Block blockController = block.GetComponent<Block> ();

		int numTilesScored = 0;

		// A block with differentDots gets a search from each of its cells. Otherwise only the
		// origin cell is searched, and the flood fill reaches connected cells with equal dots. A
		// cell cleared by an earlier search in the loop is null and yields no group.
		if (blockController.differentDots) {
			for (int r = 0; r < blockController.matrix.GetLength (0); r++) {
				for (int c = 0; c < blockController.matrix.GetLength (1); c++) {
					int rIdx = row + r;
					int cIdx = col + c;
					ArrayList scoreTiles = GetScoreTiles (rIdx, cIdx);
					if (scoreTiles != null) {
						numTilesScored += scoreTiles.Count;
					}
					RunAnimationDestroyScoreTile (scoreTiles);
				}
			}
		} else {
			ArrayList scoreTiles = GetScoreTiles (row, col);
			if (scoreTiles != null) {
				numTilesScored += scoreTiles.Count;
			}
			RunAnimationDestroyScoreTile (scoreTiles);
		}

		// When nothing scored, the tutorial or the next block takes over and input unlocks.
		// Otherwise the collapse chain starts after 0.4 s.
		if (numTilesScored == 0) {

			if (GameController.tutorialMode) {
				Tutorial tutorial = Tutorial.shareInstance;
				// A non-scoring drop advances tutorial step 0. Step 1 shows a retry and clears the
				// placed block's cells through the same destroy path. Step 2 resets the board and
				// sets iBlockTutorial back to 2 once it reaches 4, and otherwise feeds the next
				// block.
				if (tutorial.iStep == 0) {
					GameController.sharedInstance.iBlockTutorial++;
					tutorial.ToNextStep ();

					GameController.sharedInstance.MoveBlockToBoard ();
				} else if (tutorial.iStep == 1){
					tutorial.ShowTryAgain ();

					ArrayList scoreTiles = new ArrayList ();
					for (int r = 0; r < blockController.matrix.GetLength (0); r++) {
						for (int c = 0; c < blockController.matrix.GetLength (1); c++) {
							scoreTiles.Add (new Vector2 (row + r, col + c));
						}
					}
					RunAnimationDestroyScoreTile (scoreTiles);
				} else if (tutorial.iStep == 2) {
					if (GameController.sharedInstance.iBlockTutorial == 4)
					{
						tutorial.ShowTryAgain ();
						Reset ();
						GameController.sharedInstance.iBlockTutorial = 2;
					}
					else
					{
						GameController.sharedInstance.iBlockTutorial++;
						GameController.sharedInstance.MoveBlockToBoard ();
					}
					
				}
			} else {
				GameController.sharedInstance.MoveBlockToBoard ();
			}
			isFalling = false;
		} else {
			Invoke ("CheckCollapse", 0.4f);
		}
	}

	// Return connected tiles with same dots if enough to score, otherwise null
	private ArrayList GetScoreTiles (int row, int col)
	{
		// Get current tile
		GameObject currentTile = matrixFill [row, col];
		if (currentTile == null) {
			return null;
		}
		Tile tileController = currentTile.GetComponent<Tile> ();
		// Dotted tiles score in connected groups of 2 or more; white tiles need numWhiteTiles of
		// them.
		int scoreLevel = 2;
		if (tileController.numDots == 0) {
			scoreLevel = numWhiteTiles;
		}

		ArrayList listIndex = FindScoreTiles (row, col, tileController.numDots);

		// No found tile to score
		if (listIndex.Count < scoreLevel) {
			// FindScoreTiles marked visited tiles by setting numDotsTemp to -1. For a group too
			// small to score, numDotsTemp is restored to numDots so later searches can visit those
			// tiles again. Scoring groups are destroyed, so their marks are never restored.
			foreach (Vector2 index in listIndex) {
				int r = (int)index.x;
				int c = (int)index.y;

				GameObject tile = matrixFill [r, c];
				if (tile != null) {
					Tile tileCtrler = tile.GetComponent<Tile> ();
					tileCtrler.numDotsTemp = tileCtrler.numDots;
				}
			}
			return null;
		}

		return listIndex;
	}

	/// <summary>
	/// Recursive flood fill over the four neighbours, collecting cells whose numDotsTemp equals
	/// value. Each visited tile's numDotsTemp becomes -1, which stops revisits; tiles not yet
	/// visited are expected to hold numDotsTemp equal to numDots.
	/// </summary>
	private ArrayList FindScoreTiles (int row, int col, int value)
	{
		ArrayList indexes = new ArrayList ();

		// Validate index, return empty array list if index out of bound
		if (row < 0 || row >= nRow || col < 0 || col >= nCol) {
			return indexes;
		}

		GameObject current = matrixFill [row, col];
		if (current == null) {
			return indexes;
		}
		Tile ctrler = current.GetComponent<Tile> ();
		if (ctrler.numDotsTemp != value) {
			return indexes;
		}
		ctrler.numDotsTemp = -1;
		indexes.Add (new Vector2 (row, col));

		// Up
		ArrayList indexedTemp = FindScoreTiles (row + 1, col, value);
		if (indexedTemp.Count > 0) {
			indexes.AddRange (indexedTemp);
		}
		// Down
		indexedTemp = FindScoreTiles (row - 1, col, value);
		if (indexedTemp.Count > 0) {
			indexes.AddRange (indexedTemp);
		}
		// Right
		indexedTemp = FindScoreTiles (row, col + 1, value);
		if (indexedTemp.Count > 0) {
			indexes.AddRange (indexedTemp);
		}
		// Left
		indexedTemp = FindScoreTiles (row, col - 1, value);
		if (indexedTemp.Count > 0) {
			indexes.AddRange (indexedTemp);
		}

		return indexes;
	}

	/// <summary>
	/// Clears a scoring group: adds a score label per tile, updates the total, spawns one explosion
	/// at the group's centre and records the cells in tilesToCollapse. A null list does nothing.
	/// </summary>
	private void RunAnimationDestroyScoreTile (ArrayList scoreTiles)
	{
		if (scoreTiles == null) {
			return;
		}
		Vector2 index0 = (Vector2)scoreTiles [0];
		GameObject tile0 = matrixFill [(int)index0.x, (int)index0.y];

		// In Following mode a white group clears every white tile on the board and raises the
		// white threshold by one.
		if (GameController.gameMode == GameController.GameMode.Following && tile0.GetComponent<Tile> ().numDots == 0) {
			scoreTiles = FindAllWhiteTiles ();

			numWhiteTiles++;
			GameController.sharedInstance.UpdateCurrentNumWhite (numWhiteTiles);
		}

		tilesToCollapse = scoreTiles;

		int totalScore = 0;
		int numDot = -1;

		// minX and minY end as the largest coordinates, and maxX and maxY as the smallest. The
		// explosion point maxX + |minX - maxX| / 2 is therefore the midpoint of the group's
		// extent.
		float minX = float.MinValue;
		float minY = float.MinValue;
		float maxX = float.MaxValue;
		float maxY = float.MaxValue;

		foreach (Vector2 index in scoreTiles) {
			int r = (int)index.x;
			int c = (int)index.y;

			GameObject tile = matrixFill [r, c];
			if (tile == null) {
				continue;
			}

			Vector3 pos = tile.transform.position;

			if (pos.x > minX) {
				minX = pos.x;
			}
			if (pos.x < maxX) {
				maxX = pos.x;
			}
			if (pos.y > minY) {
				minY = pos.y;
			}
			if (pos.y < maxY) {
				maxY = pos.y;
			}

			tile.GetComponent<Tile>().UpdateSpriteToOneTile ();
			numDot = tile.GetComponent<Tile> ().numDots;


			// The tile's adjacent partner from the same block, if any, is redrawn as a single
			// tile.
			Vector2 sameTileDirIndex = FindSameTileAtIndex (r, c);
			if (sameTileDirIndex.x >= 0 && sameTileDirIndex.y >= 0) {
				GameObject sameTileObj = matrixFill [(int)sameTileDirIndex.x, (int)sameTileDirIndex.y];
				sameTileObj.GetComponent<Tile>().UpdateSpriteToOneTile ();
			}

			// Every tile's points are computed with the whole group's size.
			totalScore += RandomScoreLabel (tile.transform.position, scoreTiles.Count);
			nScoreLabel++;
			Destroy (tile);
			matrixFill [r, c] = null;
		}
		GameController.sharedInstance.UpdateScore (totalScore);

		RandomExplosion (new Vector3(maxX + Mathf.Abs (minX - maxX) / 2, maxY + Mathf.Abs (minY - maxY) / 2, 0), numDot);
	}

	private ArrayList FindAllWhiteTiles ()
	{
		ArrayList indexes = new ArrayList ();
		for (int r = 0; r < matrixFill.GetLength (0); r++) {
			for (int c = 0; c < matrixFill.GetLength (1); c++) {
				GameObject tileObj = matrixFill [r, c];
				if (tileObj) {
					Tile tileCtrler = tileObj.GetComponent<Tile> ();
					if (tileCtrler.numDots == 0) {
						indexes.Add (new Vector2 (r, c));
					}
				}
			}
		}

		return indexes;
	}
	/// <summary>
	/// Returns the first neighbour, checked right, left, up, then down, whose blockIndex matches
	/// this tile's. It returns (-1, -1) when there is none or the cell is empty.
	/// </summary>
	private Vector2 FindSameTileAtIndex (int r, int c)
	{
		GameObject cTileObj = matrixFill [r, c];
		if (cTileObj) {
			Tile cTileCtrler = cTileObj.GetComponent<Tile> ();

			int[] rDir = { 0, 0, 1, -1 };
			int[] cDir = { 1, -1, 0, 0 };

			for (int dir = 0; dir < rDir.Length; dir++) {
				int _r = r + rDir [dir];
				int _c = c + cDir [dir];
				if (_r >= 0 && _r < nRow && _c >= 0 && _c < nCol) {
					GameObject _rTileObj = matrixFill [_r, _c];
					if (_rTileObj) {
						Tile _rTileCtrler = _rTileObj.GetComponent<Tile> ();
						if (_rTileCtrler.blockIndex == cTileCtrler.blockIndex) {
							return new Vector2 (_r, _c);
						}
					}
				}
			}
		}
		return new Vector2 (-1, -1);
	}

	/// <summary>
	/// Checks only right then left, so it finds a same-block partner lying in the same row.
	/// </summary>
	private Vector2 FindSameTileHorizontalAtIndex (int r, int c)
	{
		GameObject cTileObj = matrixFill [r, c];
		if (cTileObj) {
			Tile cTileCtrler = cTileObj.GetComponent<Tile> ();

			int[] rDir = { 0, 0};
			int[] cDir = { 1, -1 };

			for (int dir = 0; dir < rDir.Length; dir++) {
				int _r = r + rDir [dir];
				int _c = c + cDir [dir];
				if (_r >= 0 && _r < nRow && _c >= 0 && _c < nCol) {
					GameObject _rTileObj = matrixFill [_r, _c];
					if (_rTileObj) {
						Tile _rTileCtrler = _rTileObj.GetComponent<Tile> ();
						if (_rTileCtrler.blockIndex == cTileCtrler.blockIndex) {
							return new Vector2 (_r, _c);
						}
					}
				}
			}
		}
		return new Vector2 (-1, -1);
	}

	private void DestroyTile (Hashtable param)
	{
		Destroy ((GameObject)param ["Tile"]);
	}

	#endregion

	#region Check Collapse & Move To Grid

	// Return row index of tile can collapse down
	private int GetRowToCollapseFromIndex (int row, int col)
	{
		// Walks down from the row below while the column's cells are empty and returns the lowest
		// one reached. It returns row itself when the cell below is filled or row is 0. A tile at
		// row 5 with rows 4 and 3 empty and row 2 filled gives 3.
		int _row = row;

		for (int r = row - 1; r >= 0; r--) {
			if (matrixFill [r, col] != null) {
				break;
			} else {
				_row = r;
			}
		}

		return _row;
	}

	/// <summary>
	/// Chain pass counter for score and effects: 1 for a placement's own clears, raised at each
	/// CheckCollapse, and back to 1 when a full scan scores nothing.
	/// </summary>
	private int nCollapseCount = 1;	// Collapse more than 1 time

	// Recursive method

	private void CheckCollapse ()
	{
		// Drops every floating tile to its resting row. Rows are scanned bottom-up so lower tiles
		// have settled before those above move; afterwards CheckAllBoardScoreTiles is scheduled
		// for the longest fall plus 0.1 s.
		Debug.Log ("====== CHECK COLLAPSE ======");

		nCollapseCount++;

		int startNotEmptyRow = 0;

		float delayAfterCollapse = 0f;

		for (int r = startNotEmptyRow; r < nRow; r++) {

			// Marks columns already handled in this row, so a partner that has already moved is
			// not processed again.
			bool[] isCollapsed = new bool[nCol];

			for (int c = 0; c < nCol; c++) {

				if (matrixFill [r, c] == null) {
					isCollapsed [c] = true;
					continue;
				} else if (isCollapsed [c] == true) {
					continue;
				}

				// A horizontal partner from the same block makes the pair fall together to the
				// higher of their two resting rows, which keeps the pair level. Tiles stacked
				// vertically fall separately, the lower one first.
				Vector2 sameTileDirIndex = FindSameTileHorizontalAtIndex (r, c);
				int sameR = (int)sameTileDirIndex.x;
				int sameC = (int)sameTileDirIndex.y;
				if (sameR >= 0 && sameC >= 0) {
					int rCollapse = GetRowToCollapseFromIndex (r, c);
					int rCollapse2 = GetRowToCollapseFromIndex (sameR, sameC);

					int toR = Mathf.Max (rCollapse, rCollapse2);

					if (toR != r) {
						
						delayAfterCollapse = Mathf.Max (
							delayAfterCollapse, 
							MoveTileToGridPos (r, c, toR, c),
							MoveTileToGridPos (sameR, sameC, toR, sameC)
						);
						
					}

					isCollapsed [c] = true;
					isCollapsed [sameC] = true;
				} else {
					int rCollapse = GetRowToCollapseFromIndex (r, c);
					if (rCollapse != r) {
						delayAfterCollapse = Mathf.Max (delayAfterCollapse, MoveTileToGridPos (r, c, rCollapse, c));
					}
					isCollapsed [c] = true;
				}
			}

		}
		Invoke ("CheckAllBoardScoreTiles", delayAfterCollapse + 0.1f);
	}

	// Return Time needed for move
	private float MoveTileToGridPos (int currentR, int currentC, int newR, int newC)
	{
		// The grid entry moves before the tween starts, so later resting-row checks in the same
		// scan see the new layout. Returns the tween time of 0.02 s per row, or 0 for an empty
		// cell.
		GameObject tile = matrixFill [currentR, currentC];
		if (tile == null) {
			return 0;
		}
		matrixFill [newR, newC] = tile;
		matrixFill [currentR, currentC] = null;

		Vector3 pos = GridToPixel (newR, newC);

		float moveTime = oneRowMoveTime * Mathf.Abs (currentR - newR);

		tile.GetComponent<Tile> ().UpdateSortingOrder (newR);
		iTween.MoveTo (tile, iTween.Hash (
			"position", transform.TransformPoint (pos), "time", moveTime, "easeType", iTween.EaseType.easeInQuad));

		return moveTime;
	}

	private void TileDidMoveToGridPos ()
	{
		AudioManager.PlaySound (AudioManager.Instance ().dominoDrop);
	}

	/// <summary>
	/// Rescans every cell after a collapse; clearing a group nulls its cells, so each group is
	/// counted once. If nothing scored, the chain ends: tutorial progress is applied,
	/// nCollapseCount resets, the next block is requested unless the tutorial's last step shows
	/// congratulations, and input unlocks. Otherwise another collapse runs after 0.4 s.
	/// </summary>
	private void CheckAllBoardScoreTiles ()
	{
		int totalTileScored = 0;
		for (int r = 0; r < nRow; r++) {
			for (int c = 0; c < nCol; c++) {
				ArrayList scoreTiles;
				scoreTiles = GetScoreTiles (r, c);
				if (scoreTiles != null) {
					totalTileScored += scoreTiles.Count;
				}
				RunAnimationDestroyScoreTile (scoreTiles);
			}
		}

		if (totalTileScored == 0) {

			bool showMenu = true;

			if (GameController.tutorialMode) {
				Tutorial tutorial = Tutorial.shareInstance;
				if (tutorial.iStep == 1) {
					GameController.sharedInstance.iBlockTutorial++;
					tutorial.ToNextStep ();
				}
				else if (tutorial.iStep == 2) {
					tutorial.ShowCongratulations ();
					showMenu = false;
				}
			}

			nCollapseCount = 1;
			if (showMenu) {
				GameController.sharedInstance.MoveBlockToBoard ();
			}
			isFalling = false;
		} else {
			Invoke ("CheckCollapse", 0.4f);
		}
		Debug.Log ("======= N collapse " + nCollapseCount + " ======== ");
	}

	#endregion
}
