/*
 * Shows a preview of the next block on a fixed grid of reusable cells. init creates the cells, and
 * it must run before generate. generate copies a block shape from BlockTypes into the grid and
 * hides the empty cells. It then centres the filled cells inside GameMenu.blockRect and tweens the
 * preview up to its display scale. disappear and forcedAppear set that scale directly.
 */
using UnityEngine;
using DG.Tweening;

public class NextBlock : MonoBehaviour
{

    public static NextBlock instance;

    public GameObject cellPrefab;

    /// <summary>
    /// Grid size; Awake reads it to size blockCells, so changes after Awake do not resize the grid.
    /// </summary>
    public int sizeX = 4, sizeY = 4;
    private Cell[,] blockCells;

    /// <summary>
    /// Reset to -100 by init and replaced with the block type by each generate.
    /// </summary>
    public int currentId = -100;
    public int currentRotation;

    public bool isAnimating;

    public RectTransform rect;

    void Awake()
    {
        instance = this;

        blockCells = new Cell[sizeX,sizeY];

    }

    /// <summary>
    /// Creates sizeX*sizeY cells parented to this object, tagged block, on the UI layer and each
    /// with a kinematic Rigidbody2D; each call creates a new set and stores it in blockCells.
    /// </summary>
    public void init()
    {
        currentId = -100;

        int i = 0, i2 = 0;

        for (i = 0; i < sizeX; i++)
        {
            for (i2 = 0; i2 < sizeY; i2++)
            {
                GameObject _obj = Instantiate(cellPrefab);
                _obj.tag = "block";
                _obj.transform.SetParent(transform);
                _obj.transform.localScale = new Vector3(1, 1, 1);
                blockCells[i, i2] = _obj.GetComponent<Cell>();
                _obj.name = "cell_i" + i + "_" + i2;
                _obj.layer = LayerMask.NameToLayer("UI");

                Rigidbody2D _rb = _obj.AddComponent<Rigidbody2D>();
                _rb.isKinematic = true;

            }

        }


    }

    public void disappear()
    {
        // Shrinks the preview; the next generate tweens it back to 0.35.
        transform.localScale = new Vector3(0.1f,0.1f,0.1f);
    }

    public void forcedAppear()
    {
        transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
    }


    /// <summary>
    /// Cells whose shape value is 0 are hidden and the rest shown. The bounding box of the shown
    /// cells' anchored positions starts from the first shown cell, so with none shown it stays all
    /// zero.
    /// </summary>
    public void generate(int _blockType)
    {

        currentId = _blockType;
        currentRotation = BlockTypes.getCurrentRotation();
        int i = 0, i2 = 0;


        Rect _rect = new Rect();
        bool isFirst = false;

        for (i = 0; i < sizeX; i++)
        {
            for (i2 = 0; i2 < sizeY; i2++)
            {
                blockCells[i, i2].setCell(BlockTypes.getBlock(_blockType)[i, i2], i, i2, i * Common.cellBlockRadius, i2 * Common.cellBlockRadius, Common.cellBlockRadius, false);
                blockCells[i, i2].orderCounter = 0;
                blockCells[i, i2].setVisual(blockCells[i, i2].getVisual(),true,false);

                if (BlockTypes.getBlock(_blockType)[i, i2] == 0)
                {
                    blockCells[i, i2].gameObject.SetActive(false);
                }
                else
                {
                    blockCells[i, i2].gameObject.SetActive(true);

                    if (isFirst == false)
                    {
                        _rect = new Rect();
                        _rect.xMin = blockCells[i, i2].rect.anchoredPosition.x;
                        _rect.yMin = blockCells[i, i2].rect.anchoredPosition.y;
                        _rect.xMax = blockCells[i, i2].rect.anchoredPosition.x;
                        _rect.yMax = blockCells[i, i2].rect.anchoredPosition.y;

                        isFirst = true;
                    }
                    else
                    {
                        _rect.xMin = Mathf.Min(blockCells[i, i2].rect.anchoredPosition.x, _rect.xMin);
                        _rect.yMin = Mathf.Min(blockCells[i, i2].rect.anchoredPosition.y, _rect.yMin);
                        _rect.xMax = Mathf.Max(blockCells[i, i2].rect.anchoredPosition.x, _rect.xMax);
                        _rect.yMax = Mathf.Max(blockCells[i, i2].rect.anchoredPosition.y, _rect.yMax);
                    }

                }

            }

        }

        // Every cell, shown or hidden, moves by the same offset: back half a cell, plus the gap
        // between the centre of blockRect and the shape's centre. For example, shown cells
        // spanning x 0 to 60 with a 200-wide blockRect and a radius of 40 move by 100 - 30 - 20 =
        // 50.
        for (i = 0; i < sizeX; i++)
        {
            for (i2 = 0; i2 < sizeY; i2++)
            {
                blockCells[i, i2].rect.anchoredPosition = new Vector2(blockCells[i, i2].rect.anchoredPosition.x - Common.cellBlockRadius / 2f + (GameMenu.instance.blockRect.sizeDelta.x / 2 - _rect.center.x), blockCells[i, i2].rect.anchoredPosition.y - Common.cellBlockRadius / 2f + (GameMenu.instance.blockRect.sizeDelta.y / 2 - _rect.center.y));

            }

        }

        // Grows to the 0.35 preview scale over 0.5 s, with an overshoot.
        transform.DOScale (0.35f,0.5f).SetEase (Ease.OutBack);

    }





}
