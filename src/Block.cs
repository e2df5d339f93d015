/*
 * Builds a domino-style piece as a grid of Tile objects, either at random (one row of two or two
 * rows of one), copied from another block's grid, or from fixed tutorial layouts. Each path sizes
 * the block, places every tile centred inside it and scales it to the board's tile width, and
 * GetTileObject picks each tile's prefab, sprites and colour from its dot count. Static counters
 * shared by all blocks track the index of the latest random block and how many random or tutorial
 * blocks held a zero-dot tile. The remaining methods walk the grid and forward the same call to
 * each tile's Tile component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour
{

    /// <summary>
    /// Tiles indexed [row, column]; row 0 is the bottom row because tile Y grows with r.
    /// </summary>
    public GameObject[,] matrix;

    public float blockWidth;

    public float blockHeight;

    /// <summary>
    /// Shared by all blocks; incremented only when a random block is built, then stamped on each
    /// new tile as blockIndex.
    /// </summary>
    public static int currentBlockIndex = -1;

    /// <summary>
    /// Shared count of random and tutorial blocks that contain at least one zero-dot tile; clones
    /// do not add to it.
    /// </summary>
    public static int currentWhiteNum = 0;

    /// <summary>
    /// Indexed by dot count, so valid counts are 0 to 6.
    /// </summary>
    public static Color[] colors = {Color.white,
        Utilities.hexToColor ("ff7800"),
        Utilities.hexToColor ("ebd412"),
        Utilities.hexToColor ("49df00"),
        Utilities.hexToColor ("0064c1"),
        Utilities.hexToColor ("d30e0e"),

        Utilities.hexToColor ("343434"),
    };

    public List<int[,]> tutorialBlocksData;

    /// <summary>
    /// Cleared by InitBlock when any later tile repeats the first tile's dot count; it is never set
    /// back to true.
    /// </summary>
    public bool differentDots = true;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Makes a new block from the Block prefab with the same shape and dot counts as this one; if
    /// this block's matrix is still null, the clone is built at random instead.
    /// </summary>
    public GameObject GetCloneBlock()
    {
        GameObject pref = Resources.Load<GameObject>("Prefabs/Block");
        GameObject block = Instantiate(pref) as GameObject;
        Block b = block.GetComponent<Block>();

        b.InitBlock(this.matrix);

        return block;
    }

    public void InitBlock(GameObject[,] cloneMatrix)
    {
        int nRow = 0, nCol = 0;

        if (cloneMatrix != null)
        {
            nRow = cloneMatrix.GetLength(0);
            nCol = cloneMatrix.GetLength(1);
        }
        else
        {
            // Only random blocks advance the shared index, so a clone's tiles carry the current
            // index rather than the source's.
            currentBlockIndex++;
            // Random.Range with ints excludes the upper bound, so nRow is 1 or 2 and nCol is 2 or
            // 1: always two tiles.
            nRow = Random.Range(1, 3);
            nCol = 3 - nRow;
        }

        matrix = new GameObject[nRow, nCol];

        blockWidth = nCol * Board.tileWidth;
        blockHeight = nRow * Board.tileHeight;

        Vector3 blockPos = transform.position;
        RectTransform thisRectTrans = GetComponent<RectTransform>();
        // Sizes the rect to blockWidth by blockHeight around the block's position.
        thisRectTrans.offsetMax = new Vector2(blockPos.x + blockWidth / 2, blockPos.y + blockHeight / 2);
        thisRectTrans.offsetMin = new Vector2(blockPos.x - blockWidth / 2, blockPos.y - blockHeight / 2);

        // Tiles are laid from the bottom-left corner; for a 1x2 block with tile width w, centres
        // land at -w/2 and +w/2.
        float tileBottomY = -blockHeight / 2;
        string folderName = GetFolderName(nRow);
        int firstNum = -1;
        bool hasWhite = false;

        for (int r = 0; r < nRow; r++)
        {
            float tileLeftX = -blockWidth / 2;

            for (int c = 0; c < nCol; c++)
            {
                int randNumDot = 0;
                if (cloneMatrix != null)
                {
                    //clone tile from matrix
                    GameObject tileInfo = cloneMatrix[r, c];
                    randNumDot = tileInfo.GetComponent<Tile>().numDots;
                }
                else
                {
                    //random
                    int maxRandRange = (GameController.gameMode == GameController.GameMode.Following) ? 8 : 7;
                    // The upper bound is exclusive, giving 0 to 6, or 0 to 7 in Following mode; 7
                    // is folded into 0 there, so zero comes up 2 times in 8.
                    randNumDot = Random.Range(0, maxRandRange);
                    if (randNumDot == 7)
                    {
                        randNumDot = 0;
                    }
                }
                if (r == 0 && c == 0)
                {
                    firstNum = randNumDot;
                }
                else
                {
                    if (firstNum == randNumDot)
                    {
                        differentDots = false;
                    }
                }

                if (randNumDot == 0)
                {
                    hasWhite = true;
                }

                GameObject tile = GetTileObject(folderName, randNumDot, nRow, r, c);
                tile.transform.SetParent(gameObject.transform, false);
                tile.transform.localPosition = new Vector3(tileLeftX + Board.tileWidth / 2, tileBottomY + Board.tileHeight / 2);

                // Scales the prefab so it fills 99% of a board tile.
                float scaleNum = (Board.tileWidth * 0.99f) / tile.GetComponent<RectTransform>().rect.size.x;

                tile.transform.localScale = Vector3.one * scaleNum;

                matrix[r, c] = tile;

                tileLeftX += Board.tileWidth;
            }
            tileBottomY += Board.tileHeight;
        }

        // Clones are left out so copying a block does not count its zero-dot tile twice.
        if (hasWhite && cloneMatrix == null)
        {
            currentWhiteNum++;
        }
        // The collider is 1.5 times the block in each direction; the Vector2 converts with z set
        // to 0.
        GetComponent<BoxCollider>().size = new Vector2(blockWidth * 1.5f, blockHeight * 1.5f);
    }

    /// <summary>
    /// Builds the block from the tutorial layout chosen by GameController.iBlockTutorial, which
    /// must be 0 to 4. Unlike InitBlock, it leaves currentBlockIndex and differentDots alone.
    /// </summary>
    public void InitBlockTutorial()
    {
        if(tutorialBlocksData == null)
        {
            // Built once per block; each entry is a [row, column] grid of dot counts.
            tutorialBlocksData = new List<int[,]>() {
                                                        new int[,]{{1, 4}},    
                                                        new int[,]{{1}, {5}},
                                                        new int[,]{{0, 1}},  
                                                        new int[,]{{0, 0}},   
                                                        new int[,]{{0}, {3}},
                                                    };
        }

        GameController gameController = GameController.sharedInstance;

        int initIndex = gameController.iBlockTutorial;

        int[,] tutorialInfo = tutorialBlocksData[initIndex];

        int nRow = tutorialInfo.GetLength(0);
        int nCol = tutorialInfo.GetLength(1);

        matrix = new GameObject[nRow, nCol];

        blockWidth = nCol * Board.tileWidth;
        blockHeight = nRow * Board.tileHeight;

        Vector3 blockPos = transform.position;
        RectTransform thisRectTrans = GetComponent<RectTransform>();
        thisRectTrans.offsetMax = new Vector2(blockPos.x + blockWidth / 2, blockPos.y + blockHeight / 2);
        thisRectTrans.offsetMin = new Vector2(blockPos.x - blockWidth / 2, blockPos.y - blockHeight / 2);

        float tileBottomY = -blockHeight / 2;
        string folderName = GetFolderName(nRow);

        bool hasWhite = false;
        for (int r = 0; r < nRow; r++)
        {
            float tileLeftX = -blockWidth / 2;

            for (int c = 0; c < nCol; c++)
            {
                int randNumDot = tutorialInfo[r, c];
                if(randNumDot == 0)
                {
                    hasWhite = true;
                }

                GameObject tile = GetTileObject(folderName, randNumDot, nRow, r, c);

                tile.transform.SetParent(gameObject.transform, false);
                tile.transform.localPosition = new Vector3(tileLeftX + Board.tileWidth / 2, tileBottomY + Board.tileHeight / 2);

                float scaleNum = (Board.tileWidth * 0.99f) / tile.GetComponent<RectTransform>().rect.size.x;

                tile.transform.localScale = Vector3.one * scaleNum;

                matrix[r, c] = tile;

                tileLeftX += Board.tileWidth;
            }
            tileBottomY += Board.tileHeight;
        }
        // Counts zero-dot tutorial blocks the same way as random ones.
        if (hasWhite)
        {
            currentWhiteNum++;
        }
        GetComponent<BoxCollider>().size = new Vector2(blockWidth * 1.5f, blockHeight * 1.5f);
    }

    /// <summary>
    /// One-row blocks use horizontal domino art; any other row count uses vertical art.
    /// </summary>
    public string GetFolderName(int nRow)
    {
        string folderName = string.Empty;
        if (nRow == 1)
        {
            folderName = "Dominos/Horizontal";
        }
        else
        {
            folderName = "Dominos/Vertical";
        }
        return folderName;
    }

    /// <summary>
    /// Creates one tile with the right prefab, dot count and half-domino sprites. In Following mode
    /// zero-dot tiles use the white tile prefab.
    /// </summary>
    public GameObject GetTileObject(string folderName, int randNumDot, int nRow, int i, int j)
    {
        GameObject pref = null;
        if (GameController.gameMode == GameController.GameMode.Following && randNumDot == 0)
        {
            pref = Resources.Load<GameObject>("Prefabs/Tile White");
        }
        else
        {
            pref = Resources.Load<GameObject>("Prefabs/Tile");
        }

        GameObject tile = Instantiate(pref) as GameObject;
        // Named by its row and column, such as "0 - 1".
        tile.name = i + " - " + j;
        Tile tileObj = tile.GetComponent<Tile>();
        tileObj.blockIndex = currentBlockIndex;
        // numDots and numDotsTemp are only written for counts above zero; zero-dot tiles keep the
        // prefab's values.
        if (randNumDot > 0)
        {
            tileObj.numDots = randNumDot;
            tileObj.numDotsTemp = randNumDot;
        }

        // Selects which half of the domino art to use: column plus one for horizontal blocks, row
        // plus one for vertical, so 1 or 2 for two-tile blocks.
        int imageOrder = -1;
        if (nRow == 1) //horizontal
        {
            imageOrder = j + 1;
        }
        else //vertical
        {
            imageOrder = i + 1;
        }


        // A missing sprite leaves the prefab's sprite on that layer unchanged.
        Sprite sprBg = Resources.Load<Sprite>(folderName + "/bg_" + imageOrder);
        if (sprBg != null)
        {
            tileObj.layerRendererColor.sprite = sprBg;
        }

        Sprite sprTran = Resources.Load<Sprite>(folderName + "/transparent_" + imageOrder);
        if (sprTran != null)
        {
            tileObj.layerRendererTransparent.sprite = sprTran;
        }

        Sprite sprShadow = Resources.Load<Sprite>(folderName + "/shadow_" + imageOrder);
        if (sprShadow != null)
        {
            tileObj.layerRendererShadow.sprite = sprShadow;
        }

        // Throws if randNumDot is outside 0 to 6.
        tileObj.layerRendererColor.color = colors[randNumDot];
        tileObj.layerRendererNumDots.sprite = Resources.Load<Sprite>("Dominos/dot_" + randNumDot);
        return tile;
    }

    /// <summary>
    /// matrix[0, 0] is the bottom-left tile, so its local coordinates are at most zero.
    /// </summary>
    public Vector3 GetFirstTileLocalPosition()
    {
        GameObject tile = matrix[0, 0];
        return tile.transform.localPosition;
    }


    public Vector3 GetFirstTileWorldPosition()
    {
        GameObject tile = matrix[0, 0];
        return tile.transform.position;
    }

    /// <summary>
    /// Turns a first-tile position into the block centre; with tile width w, a 1x2 block's first
    /// tile sits at (-w/2, 0), so the result is firstTilePos plus (w/2, 0).
    /// </summary>
    public Vector3 GetBlockPosition(Vector3 firstTilePos)
    {
        Vector3 localPos = GetFirstTileLocalPosition(); 
        return new Vector3(firstTilePos.x + Mathf.Abs(localPos.x), firstTilePos.y + Mathf.Abs(localPos.y));
    }

    /// <summary>
    /// Inverse of GetBlockPosition: offsets a centre by the first tile's local position.
    /// </summary>
    public Vector3 GetFirsTilePositionFromCenter(Vector3 pos)
    {
        Vector3 localPos = GetFirstTileLocalPosition();
        return new Vector3(pos.x + localPos.x, pos.y + localPos.y);
    }

    /// <summary>
    /// Each of the following loops visits every tile in row then column order.
    /// </summary>
    public void SetAlpha()
    {
        int rowNum = matrix.GetLength(0);
        int colNum = matrix.GetLength(1);
        for (int i = 0; i < rowNum; i++)
        {
            for (int j = 0; j < colNum; j++)
            {
                GameObject tile = matrix[i, j];
                tile.GetComponent<Tile>().SetAlpha();
            }
        }
    }

    public void RemoveAlpha()
    {
        int rowNum = matrix.GetLength(0);
        int colNum = matrix.GetLength(1);
        for (int i = 0; i < rowNum; i++)
        {
            for (int j = 0; j < colNum; j++)
            {
                GameObject tile = matrix[i, j];
                tile.GetComponent<Tile>().RemoveAlpha();
            }
        }
    }

    /// <summary>
    /// Resets the sorting order of the SpriteRenderer on each tile's root object to 0.
    /// </summary>
    public void SetOrderClone()
    {
        int rowNum = matrix.GetLength(0);
        int colNum = matrix.GetLength(1);
        for (int i = 0; i < rowNum; i++)
        {
            for (int j = 0; j < colNum; j++)
            {
                GameObject tile = matrix[i, j];
                tile.GetComponent<SpriteRenderer>().sortingOrder = 0;
            }
        }
    }

    /// <summary>
    /// Each tile is given row plus its own row index, so a two-row block placed at row 3 sorts its
    /// tiles as 3 and 4.
    /// </summary>
    public void UpdateSortingOrder(int row)
    {
        int rowNum = matrix.GetLength(0);
        int colNum = matrix.GetLength(1);
        for (int i = 0; i < rowNum; i++)
        {
            for (int j = 0; j < colNum; j++)
            {
                GameObject tile = matrix[i, j];
                tile.GetComponent<Tile>().UpdateSortingOrder(row + i);
            }
        }
    }

    public void SetToQuestionStatus()
    {
        int rowNum = matrix.GetLength(0);
        int colNum = matrix.GetLength(1);
        for (int i = 0; i < rowNum; i++)
        {
            for (int j = 0; j < colNum; j++)
            {
                GameObject tile = matrix[i, j];
                tile.GetComponent<Tile>().SetToQuestionStatus();
            }
        }
    }

    public void SetToNormalStatus()
    {
        int rowNum = matrix.GetLength(0);
        int colNum = matrix.GetLength(1);
        for (int i = 0; i < rowNum; i++)
        {
            for (int j = 0; j < colNum; j++)
            {
                GameObject tile = matrix[i, j];
                tile.GetComponent<Tile>().SetToNormalStatus();
            }
        }
    }

    public void UpdateTextNumWhite()
    {
        int rowNum = matrix.GetLength(0);
        int colNum = matrix.GetLength(1);
        for (int i = 0; i < rowNum; i++)
        {
            for (int j = 0; j < colNum; j++)
            {
                GameObject tile = matrix[i, j];
                tile.GetComponent<Tile>().UpdateTextNumWhite();
            }
        }
    }
}
