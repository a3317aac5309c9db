/*
 * Runs a sizeX by sizeY grid of Cell objects: it builds the cells, turns mouse input into either a
 * bomb drag or a traced shape, and clears full rows and columns. A press marks the first cell
 * forFlip, dragging marks more cells in order, and release either drops the bomb, commits a shape
 * that matches BlockTypes.blockMethod, or restores every cell. A commit disables cells, asks Block
 * for the next block and starts the line-clearing coroutine, which scores and refills lines. Awake
 * must run before generate, and generate before Update, because every pass reads allCells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last Board to wake wins.
    /// </summary>
    public static Board instance;

    public int sizeX = 8;
    public int sizeY = 8;

    public ComboController comboController;

    public GameObject cellPrefab;
    public RectTransform boardRect;

    /// <summary>
    /// Indexed [x, y]; allocated empty in Awake and filled only by generate.
    /// </summary>
    public Cell[,] allCells;

    /// <summary>
    /// True from a press that hit a bomb or a cell until the mouse is released; it gates all drag
    /// and release handling.
    /// </summary>
    private bool selectionStarted;
    private Bomb selectedBomb;

    /// <summary>
    /// Counts cells added during one drag, so the first dragged-over cell gets 1, the next 2, and
    /// so on; reset on every press.
    /// </summary>
    private int orderCounter;

    public void showCombo(int _comboId)
    {
        comboController.gameObject.SetActive(true);
        comboController.show(_comboId);
    }

    private void Awake()
    {
        instance = this;
        allCells = new Cell[sizeX, sizeY];
        // Static fields survive scene loads, so these ratios are zeroed again for each new board.
        BlockTypes.level1Ratio = 0;
        BlockTypes.level2Ratio = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Cell (i, e) is placed at (i * cellRadius, e * cellRadius); with the radius of 125, cell (2,
    /// 3) sits at (250, 375).
    /// </summary>
    public void generate(bool _addRandomItems = true)
    {
        int _i = 0;
        int _e = 0;
        int totalItem = 0;
        for (_i = 0; _i < sizeX; _i++)
        {
            for (_e = 0; _e < sizeY; _e++)
            {
                GameObject _cellObject = Instantiate(cellPrefab);
                _cellObject.transform.SetParent(transform);
                allCells[_i, _e] = _cellObject.GetComponent<Cell>();
                _cellObject.GetComponent<Cell>().setCell(CommonCellTypes.nothing, _i, _e, _i * Common.cellRadius, (_e) * Common.cellRadius, Common.cellRadius);
                if (_addRandomItems)
                {
                    // totalItem counts stars placed so far, so the flag passed is false for the
                    // first three stars and true from then on.
                    if (_cellObject.GetComponent<Cell>().addRandomItem(Common.itemRandomizePercentage, totalItem > 2) == CommonCellTypes.star)
                    {
                        totalItem++;
                    }
                }
                _cellObject.name = "cell_" + _i + "_" + _e;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Returning here also stops gameTime from growing while paused.
        if (PauseMenu.isActive)
        {
            return;
        }

        Common.gameTime += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PauseMenu.show();
        }

        if (Input.GetMouseButtonDown(0))
        {
            // The screen-space mouse position is used directly as the 2D ray origin with zero
            // direction, so only a collider under that point is hit.
            RaycastHit2D hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);

            if (hit.collider != null)
            {
                // Bomb dragging has priority; a cell press starts a trace only when
                // Tutorial2.canDraw allows it.
                if (Tutorial2.checkAction("moveBomb") && hit.collider.tag == "bomb")
                {
                    selectedBomb = hit.collider.GetComponent<Bomb>();
                    selectedBomb.isSelected = true;
                    selectionStarted = true;
                }
                else if (Tutorial2.canDraw() && hit.collider.tag == "cell")
                {
                    if (Block.instance.selectedPoco != null)
                    {
                        Block.instance.selectedPoco.setBlueState(true);
                    }

                    Cell _currentCell = hit.collider.GetComponent<Cell>();

                    _currentCell.setVisual(CommonCellStateIds.forFlip);
                    selectionStarted = true;
                }
            }
            // Reset on every press, even when nothing was hit.
            orderCounter = 0;
        }

        if (selectionStarted)
        {
            if (Input.GetMouseButton(0))
            {
                RaycastHit2D hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);

                if (hit.collider != null)
                {
                    if (hit.collider.tag == "cell")
                    {
                        Cell _currentCell = hit.collider.GetComponent<Cell>();
                        if (selectedBomb != null)
                        {
                            selectedBomb.setFromCell(_currentCell);
                        }
                        else
                        {
                            // Cells already marked or already full are skipped, so re-entering a
                            // cell during a drag does not renumber it.
                            if (_currentCell.getVisual() != CommonCellStateIds.forFlip && _currentCell.getVisual() != CommonCellStateIds.full)
                            {
                                orderCounter++;
                                _currentCell.setVisual(CommonCellStateIds.forFlip, false, true, orderCounter);
                            }
                        }
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (selectedBomb != null)
                {
                    selectedBomb.isSelected = false;
                    selectedBomb = null;
                }
                else if (Block.instance.getCurrentBlockId() != -1 && checkBoardWithBlock())
                {
                    if (Block.instance.selectedPoco != null)
                    {
                        Block.instance.selectedPoco.patlat();
                    }

                    selectedCellsToDisabled();

                    Block.instance.generateNextRandom(false);

                    checkAllLines();
                }
                else
                {
                    if (Block.instance.selectedPoco != null)
                    {
                        Block.instance.selectedPoco.setBlueState(false);
                    }

                    restoreAllCellsToDefault();
                }

                selectionStarted = false;
            }
        }
    }

    /// <summary>
    /// Calls setVisualToDisabled on every cell, not only marked ones; any filtering by state is up
    /// to Cell.
    /// </summary>
    public void selectedCellsToDisabled() {
        int _i = 0;
        int _e = 0;
        for (_i = 0; _i < sizeX; _i++)
        {
            for (_e = 0; _e < sizeY; _e++)
            {
                allCells[_i, _e].setVisualToDisabled();
            }
        }
    }

    /// <summary>
    /// Also clears each cell's drag order, unlike restartAll, which passes true and leaves
    /// orderCounter untouched.
    /// </summary>
    public void restoreAllCellsToDefault()
    {
        int _i = 0;
        int _e = 0;
        for (_i = 0; _i < sizeX; _i++)
        {
            for (_e = 0; _e < sizeY; _e++)
            {
                allCells[_i, _e].setVisual(CommonCellStateIds.empty);
                allCells[_i, _e].orderCounter = 0;
            }
        }
    }

    public void restartAll()
    {
        int _i = 0;
        int _e = 0;
        for (_i = 0; _i < sizeX; _i++)
        {
            for (_e = 0; _e < sizeY; _e++)
            {
                allCells[_i, _e].setVisual(CommonCellStateIds.empty, true);
            }
        }
    }

    /// <summary>
    /// Forces the 3 by 3 square centred on the bombed cell, clipped to the board, so a corner cell
    /// affects 4 cells; it always returns true.
    /// </summary>
    public bool checkBoardWithBomb(Cell BombedCell) { 
        int _i = 0;
        int _e = 0;
        for (_i = BombedCell.posX - 1; _i < BombedCell.posX + 2; _i++)
        {
            for (_e = BombedCell.posY - 1; _e < BombedCell.posY + 2; _e++)
            {
                if (_i >= 0 && _i < sizeX && _e >= 0 && _e < sizeY)
                {
                    allCells[_i, _e].setVisualToDisabledForced();
                }
            }
        }
        checkAllLines();
        return true;
    }

    /// <summary>
    /// Accepts the trace only if the number of marked cells equals the shape length and walking the
    /// shape from the first marked cell lands on marked cells only. Example: with start offset (0,
    /// 0), offsets [(0,0), (1,0), (1,0)] and the first marked cell at (2, 5), it expects (3, 5) and
    /// (4, 5).
    /// </summary>
    public bool checkBoardWithBlock()
    {
        Vector2 _myPos = Vector2.zero;
        int _i = 0;
        int _e = 0;
        int _count = 0;
        for (_i = 0; _i < sizeX; _i++)
        {
            for (_e = 0; _e < sizeY; _e++)
            {
                if (allCells[_i, _e].getVisual() == CommonCellStateIds.forFlip)
                {
                    _count++;
                }
            }
        }

        if (_count != BlockTypes.blockMethod.Length)
        {
            return false;
        }

        for (_i = 0; _i < sizeX; _i++)
        {
            for (_e = 0; _e < sizeY; _e++)
            {
                // Scans x outer and y inner, so the anchor is the marked cell with the lowest x
                // and, within it, the lowest y; setting _i to sizeX with break leaves both loops.
                if (allCells[_i, _e].getVisual() == CommonCellStateIds.forFlip)
                {
                    _myPos = new Vector2(_i + BlockTypes.startPosX, _e + BlockTypes.startPosY);
                    _i = sizeX;
                    break;
                }
            }
        }

        if (Tutorial2.isActive)
        {
            for (_i = 0; _i < sizeX; _i++)
            {
                for (_e = 0; _e < sizeY; _e++)
                {
                    if (allCells[_i, _e].getVisual() == CommonCellStateIds.forFlip)
                    {
                        if (!Tutorial2.checkCell(allCells[_i, _e].name))
                        {
                            return false;
                        }
                    }
                }
            }
        }

        // Offsets accumulate from the previous position, and entry 0 is never added, so it serves
        // only as the anchor.
        for (_i = 1; _i < BlockTypes.blockMethod.Length; _i++) {
            _myPos = new Vector2(_myPos.x + BlockTypes.blockMethod[_i].x, _myPos.y + BlockTypes.blockMethod[_i].y);
            if (_myPos.x >= sizeX || _myPos.y >= sizeY || _myPos.x < 0 || _myPos.y < 0)
                {
                    return false;
                }

            if (allCells[(int)_myPos.x, (int)_myPos.y].getVisual() != CommonCellStateIds.forFlip)
            {
                return false;
            }
        }
        Tutorial2.nextSection();
        return true;
    }

    /// <summary>
    /// Restarting stops any earlier run, so if a call arrives during the 0.8 second wait, the
    /// earlier run never adds its lines or score.
    /// </summary>
    public void checkAllLines()
    {
        if (_checkAllLinesCoroutine != null)
        {
            StopCoroutine(_checkAllLinesCoroutine);
        }
        _checkAllLinesCoroutine = StartCoroutine(checkAllLinesEnum());
    }

    private Coroutine _checkAllLinesCoroutine;
    public bool isLineChecking;
    /// <summary>
    /// Both directions are detected before anything changes, so a cell at a row and column crossing
    /// counts for both lines.
    /// </summary>
    private IEnumerator checkAllLinesEnum() {
        isLineChecking = true;
        // Waiting for the end of the frame lets the cells set this frame show their new state
        // before the lines are read.
        yield return new WaitForEndOfFrame();

        int[] _fullHLines = new int[sizeY];
        int[] _fullVLines = new int[sizeX];

        int _i = 0;
        int _e = 0;
        int _pointX = 0;

        for (_i = 0; _i < sizeY; _i++)
        {
            if (checkLineHorizontal(_i))
            {
                // Lines count only when no objects named "fitil" or "BombExplosion" exist in the
                // scene.
                if (GameObject.Find("fitil") == null)
                {
                    if (GameObject.Find("BombExplosion") == null)
                    {
                        _fullHLines[_i] = 1;
                        _pointX++;
                    }
                }
            }
        }

        for (_i = 0; _i < sizeX; _i++)
        {
            if (checkLineVertical(_i))
            {
                if (GameObject.Find("fitil") == null)
                {
                    if (GameObject.Find("BombExplosion") == null)
                    {
                        _fullVLines[_i] = 1;
                        _pointX++;
                    }
                }
            }
        }

        for (_i = 0; _i < sizeY; _i++)
        {
            if (_fullHLines[_i] == 1)
            {
                prepareHorizontalLine(_i, _pointX);
            }
        }

        for (_i = 0; _i < sizeX; _i++)
        {
            if (_fullVLines[_i] == 1)
            {
                prepareVerticalLine(_i, _pointX);
            }
        }

        if (_pointX > 0)
        {
            showCombo(_pointX);
        }

        // This delay lets the staggered line effects play before the cells are refilled.
        yield return new WaitForSeconds(0.8f);

        for (_i = 0; _i < sizeY; _i++)
        {
            if (_fullHLines[_i] == 1)
            {
                addHorizontalLine(_i);
                // Each line adds 10 times the total line count, so clearing 2 lines at once scores
                // 2 * 20 = 40.
                GameMenu.instance.addScore(10 * _pointX);
            }
        }

        for (_i = 0; _i < sizeX; _i++)
        {
            if (_fullVLines[_i] == 1)
            {
                addVerticalLine(_i);
                GameMenu.instance.addScore(10 * _pointX);
            }
        }

        for (_i = 0; _i < sizeX; _i++)
        {
            for (_e = 0; _e < sizeY; _e++)
            {
                // Cleared only after both refill passes, so the flag set during this run can still
                // steer addVerticalLine.
                allCells[_i, _e].isPreparedForAppear = false;
            }
        }

        isLineChecking = false;
        GameMenu.instance.checkGameEnd();

        // Nothing follows this wait; it only delays completion, for example by 1.15 seconds after
        // 3 lines.
        yield return new WaitForSeconds(1f + _pointX / 20f);
    }



    public bool checkLineHorizontal(int _lineNo)
    {
        int _i = 0;
        for (_i = 0; _i < sizeX; _i++)
        {
            if (allCells[_i, _lineNo].getVisual() != CommonCellStateIds.full)
            {
                return false;
            }
        }

        return true;
    }

    public bool checkLineVertical(int _lineNo)
    {
        int _i = 0;
        for (_i = 0; _i < sizeY; _i++)
        {
            if (allCells[_lineNo, _i].getVisual() != CommonCellStateIds.full)
            {
                return false;
            }
        }

        return true;
    }

    public void prepareHorizontalLine(int _lineNo, int _pointX)
    {
        int _i = 0;
        for (_i = 0; _i < sizeX; _i++)
        {
            // Staggers the effect by 0.05 seconds per cell, so in an 8-wide row the last cell
            // starts 0.35 seconds after the first.
            allCells[_i, _lineNo].prepareLineEffect(_i * 0.05f, _pointX, true);
        }
    }

    public void prepareVerticalLine(int _lineNo, int _pointX)
    {
        int _i = 0;
        for (_i = 0; _i < sizeY; _i++)
        {
            allCells[_lineNo, _i].prepareLineEffect(_i * 0.05f, _pointX, false);
        }
    }

    public void addHorizontalLine(int _lineNo)
    {
        int _i = 0;
        for (_i = 0; _i < sizeX; _i++)
        {
            // Passes 1-based positions along the line.
            allCells[_i, _lineNo].setVisualForAddLine(_i + 1);
            allCells[_i, _lineNo].setRandomColor();
            allCells[_i, _lineNo].addRandomItem(Common.itemRandomizePercentage);
        }
    }

    public void addVerticalLine(int _lineNo)
    {
        int _i = 0;
        for (_i = 0; _i < sizeY; _i++)
        {
            if (!allCells[_lineNo, _i].isPreparedForAppear)
            {
                allCells[_lineNo, _i].setVisualForAddLine(_i + 1);
                allCells[_lineNo, _i].setRandomColor();
                allCells[_lineNo, _i].addRandomItem(Common.itemRandomizePercentage);
            }
        }
    }

    /// <summary>
    /// Returns true when nothing fits. With skips left, block ids 0 to 13 are tried in 4 rotations
    /// each. Otherwise only the current block is tried, with flipCount limiting the rotations.
    /// Rotation and block are restored afterwards because checkBlock changes them.
    /// </summary>
    public bool checkNoWhereToGo()
    {
        int _currentBlockId = Block.instance.getCurrentBlockId();
        int _currentBlockRotate = BlockTypes.getCurrentRotation();
        bool _allChecks = true;
        if (GameMenu.instance.skipCount > 0)
        {
            int _i = 0;
            for (_i = 0; _i < 14; _i++)
            {
                if (!checkBlock(_i, false))
                {
                    _allChecks = false;
                    break;
                }
            }
        }
        else
        {
            _allChecks = checkBlock(_currentBlockId, true);
        }

        BlockTypes.setCurrentRotation(_currentBlockRotate);
        BlockTypes.getBlock(_currentBlockId);

        return _allChecks;
    }

    /// <summary>
    /// Returns false as soon as the shape fits anywhere. For the player's own block, at most
    /// flipCount + 1 rotations are tried, capped at 4, so flipCount 0 tests only the current
    /// rotation.
    /// </summary>
    public bool checkBlock(int _blockType, bool _yours)
    {
        int _i = 0;
        int _e = 0;
        int _current = 0;
        for (_current = 0; _current < (_yours ? Mathf.Min(4, GameMenu.instance.flipCount + 1) : 4); _current++) {
            // Reloads the shape before each board scan; nextRotation then advances to the next
            // rotation.
            BlockTypes.getBlock(_blockType);
            for (_i = 0; _i < sizeX; _i++)
            {
                for (_e = 0; _e < sizeY; _e++)
                {
                    if (checkBlockFromCell(_i, _e))
                    {
                        return false;
                    }
                }
            }
            BlockTypes.nextRotation();
        }
        return true;
    }

    /// <summary>
    /// True when the anchor cell and every accumulated offset stay on the board and none is full.
    /// Unlike checkBoardWithBlock, no start offset is added here.
    /// </summary>
    public bool checkBlockFromCell(int _posX, int _posY)
    {
        if (allCells[_posX, _posY].getVisual() == CommonCellStateIds.full)
        {
            return false;
        }

        int _i = 0;
        Vector2[] _blockPoss = new Vector2[BlockTypes.blockMethod.Length];
        _blockPoss[0] = new Vector2(_posX, _posY);
        for (_i = 1; _i < BlockTypes.blockMethod.Length; _i++) {
            _blockPoss[_i] = new Vector2(_blockPoss[_i - 1].x + BlockTypes.blockMethod[_i].x, _blockPoss[_i - 1].y + BlockTypes.blockMethod[_i].y);
            if (_blockPoss[_i].x >= sizeX || _blockPoss[_i].y >= sizeY)
            {
                return false;
            }

            if (_blockPoss[_i].x < 0 || _blockPoss[_i].y < 0)
            {
                return false;
            }
        }
        for (_i = 1; _i < _blockPoss.Length; _i++)
        {
            if (allCells[(int)_blockPoss[_i].x, (int)_blockPoss[_i].y].getVisual() == CommonCellStateIds.full)
            {
                return false;
            }
        }

        return true;
    }
}
