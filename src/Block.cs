/*
 * Runs the draggable piece the player drops onto the board. init builds a sizeX by sizeY grid of
 * cell objects once, generate fills them from BlockTypes layouts, and generateNextRandom swaps in
 * the piece previewed by NextBlock with DOTween shrink and grow animations. isAnimating makes
 * generateNextRandom and rotateCurrent refuse to start while another of their tweens is running;
 * both end by clearing it and calling GameMenu.checkGameEnd. Update handles dragging: release
 * either places the piece through Board, drops a bomb on a cell Tutorial2 accepts, or tweens the
 * piece back to startPosition. Awake must run before init, because init fills the array Awake
 * allocates.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Block : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; onDisappearBlock and the drag code reach the piece through it.
	/// </summary>
	public static Block instance;

	public int sizeX = 4;
	public int sizeY = 4;

	public GameObject cellPrefab;

	public Poco pocoPrefab;	 
	public RectTransform pocoBase;
	public Poco selectedPoco;

	/// <summary>
	/// Static, so it is shared by every Block; Update ignores input while false, and init sets it
	/// back to true.
	/// </summary>
	public static bool interactable = true;
	/// <summary>
	/// Allocated in Awake from sizeX and sizeY, so those values must be set before Awake runs.
	/// </summary>
	private Cell[,] blockCells;

	/// <summary>
	/// Layout id currently shown; -1 is the bomb and -2 the Poco piece.
	/// </summary>
	private int m_current;

	public bool isAnimating = false;

	public RectTransform rect;

	public bool dragMode = false;
	public Vector2 startPosition;
	public Vector2 posToGo;

	/// <summary>
	/// Carried from generateNextRandom to its tween callback, where true passes m_current to
	/// getRandomBlockId; cleared after each use.
	/// </summary>
	private bool getNewRandomBlock = false;

	void Awake()
	{
		instance = this;
		blockCells = new Cell[sizeX, sizeY];


	}

	/// <summary>
	/// Counts generated pieces and drives the level ratios below.
	/// </summary>
	public int blockCounter = 0;
	public void init()
	{
		interactable = true;
		
		blockCounter = 0;

		// Captured once here; every rejected drop tweens back to this position.
		startPosition = rect.anchoredPosition;
		posToGo = startPosition;

		int i, j;
		
		for(i = 0; i < sizeX; ++i)
		{
			for(j =0; j < sizeY; ++j)
			{
				GameObject newcell = Instantiate(cellPrefab);
				newcell.tag = "block";

				newcell.transform.SetParent(this.transform);

				newcell.transform.localScale = new Vector3(1, 1, 1);
				blockCells[i, j] = newcell.GetComponent<Cell>();

				newcell.name = "cell_i" + i + "_"+j;
				newcell.layer = LayerMask.NameToLayer("UI");
				// Kinematic, so gravity and forces never move the cell away from its layout
				// position.
				Rigidbody2D rb = newcell.AddComponent<Rigidbody2D>();
				rb.isKinematic = true;
			}
		}

		NextBlock.instance.init();
	}

	public int getCurrentBlockId()
	{
		return m_current;
	}

	/// <summary>
	/// Returns false and does nothing while a tween runs, so callers can tell whether the request
	/// was taken.
	/// </summary>
	public bool generateNextRandom(bool _getNewRandomBlock = false)
	{
		if(isAnimating){
			return false;
		}

		isAnimating = true;

		transform.DOScale(0f,0.25f).SetEase(Ease.InBack).OnComplete(generateRandomNextTweenComplete);
		getNewRandomBlock = _getNewRandomBlock;
		return true;
	}

	public void generateRandomNextTweenComplete()
	{
		NextBlock.instance.disappear();

		// The new piece starts small at (400,466) and the tweens at the end grow it into (0,350).
		transform.localScale = new Vector3(0.25f,0.25f,0.25f);
		rect.anchoredPosition = new Vector2(400,466);

		//first time
		if(NextBlock.instance.currentId == -100){
			BlockTypes.resetRotation();
			BlockTypes.randomRotation();
			NextBlock.instance.generate(BlockTypes.getRandomBlockId());

			BlockTypes.resetRotation();
			BlockTypes.randomRotation();
			generate(BlockTypes.getRandomBlockId());
		}
		else{


			// A pocoScore other than -1 makes the current piece the -2 Poco layout and leaves the
			// preview untouched.
			if(GameMenu.instance.pocoScore != -1){
				generate(-2);
			}
			else{

				// The preview's id and rotation are saved before NextBlock.generate replaces them,
				// and the rotation is restored so the piece appears as the player saw it.
				int currentId = NextBlock.instance.currentId;
				int currentRotation = NextBlock.instance.currentRotation;
				BlockTypes.randomRotation();

				if(getNewRandomBlock){
					NextBlock.instance.generate(BlockTypes.getRandomBlockId(m_current));
				}
				else{
					NextBlock.instance.generate(BlockTypes.getRandomBlockId());
				}

				BlockTypes.setCurrentRotation(currentRotation);

				generate(currentId);
			}
			
		}

		getNewRandomBlock = false;

		blockCounter ++;

		// Example: at 20 pieces level1Ratio is 4 and level2Ratio 2; at 40 the second block
		// overrides them with 20 and 10. Ten or fewer pieces leave them unchanged.
		if(blockCounter > 10){
			BlockTypes.level1Ratio = Mathf.FloorToInt(blockCounter/5f);
			BlockTypes.level2Ratio = Mathf.FloorToInt(blockCounter/10f);
		}
		if(blockCounter > 30){
			BlockTypes.level1Ratio = Mathf.FloorToInt(blockCounter/2f);
			BlockTypes.level2Ratio = Mathf.FloorToInt(blockCounter/4f);
		}


		// The Poco piece starts at its target position, tiny, and forces the preview to show.
		if(m_current == -2){
			this.transform.localScale = new Vector3(0.05f,0.05f,0.05f);
			rect.anchoredPosition = new Vector2(0,350);
			NextBlock.instance.forcedAppear();	
		}
		
		rect.DOAnchorPos(new Vector2(0,350), 0.25f).SetEase(Ease.Linear).OnComplete(animationComplete);
		this.transform.DOScale(1,0.25f).SetEase(Ease.Linear);
	}

	public void animationComplete()
	{
		isAnimating = false;
		GameMenu.instance.checkGameEnd();
	}

	/// <summary>
	/// Only the view turns 90 degrees; the completion handler advances the layout rotation and
	/// resets the angle to zero.
	/// </summary>
	public bool rotateCurrent()
	{
		if(isAnimating){
			return false;
		}

		isAnimating = true;
		
		transform.DOLocalRotate(new Vector3(0,0,-90),0.25f, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(rotateCurrentTweenComplete);
		
		return true;
	}

	public void rotateCurrentTweenComplete()
	{
		BlockTypes.nextRotation();

		generate(m_current);

		transform.localEulerAngles = Vector3.zero;

		isAnimating = false;
		GameMenu.instance.checkGameEnd();
	}

	public void generateBombAsBlock()
	{
		generate(-1);

		SavedGame.save();
	}

	/// <summary>
	/// Clears every cell, sets it from the layout, hides cells whose value is 0, and takes the
	/// bounding rect of the visible cells' positions. A second pass then shifts all cells so that
	/// rect's center lands on the center of GameMenu.blockRect.
	/// </summary>
	public void generate(int _blockType)
	{
		m_current = _blockType;

		int i, j;
		// Local variable hiding the rect field; it stays zero-sized if the layout has no visible
		// cell.
		Rect rect = new Rect();
		bool firstSet = false;
		for(i = 0; i < sizeX; ++ i){
			for(j= 0; j < sizeY; ++ j){
				blockCells[i, j].setItemType(CommonCellTypes.nothing);
				blockCells[i, j].setCell(BlockTypes.getBlock(_blockType)[i, j], i, j, i * Common.cellBlockRadius, j * Common.cellBlockRadius, Common.cellBlockRadius, false);
				blockCells[i, j].orderCounter = 0;
				blockCells[i, j].setVisual(blockCells[i,j].getVisual(), true, false, 0);
				if(BlockTypes.getBlock(_blockType)[i,j] == 0){	
					blockCells[i, j].gameObject.SetActive(false);
				}
				else{
					blockCells[i, j].gameObject.SetActive(true);
					
					//setup rect base
					if(!firstSet){
						rect = new Rect();
						rect.xMin = blockCells[i, j].rect.anchoredPosition.x;
						rect.yMin = blockCells[i, j].rect.anchoredPosition.y;
						rect.xMax = blockCells[i, j].rect.anchoredPosition.x;
						rect.yMax = blockCells[i, j].rect.anchoredPosition.y;
						firstSet = true;
					}
					else{
						rect.xMin = Mathf.Min(blockCells[i, j].rect.anchoredPosition.x, rect.xMin) ;
						rect.yMin = Mathf.Min(blockCells[i, j].rect.anchoredPosition.y , rect.yMin);
						rect.xMax = Mathf.Max(blockCells[i, j].rect.anchoredPosition.x  , rect.xMax);
						rect.yMax = Mathf.Max(blockCells[i, j].rect.anchoredPosition.y  , rect.yMax);
					}

					if(_blockType == -1){
						blockCells[i, j].setItemType(3);
					}

					// One Poco is instantiated for each non-zero cell of the layout.
					if(m_current == -2){
						selectedPoco = Instantiate(pocoPrefab);
						selectedPoco.name = "Poco";
						selectedPoco.transform.SetParent(pocoBase);
						selectedPoco.init();
					}

				}
			}

		}

		for(i = 0; i < sizeX; ++ i){
			for(j= 0; j < sizeY; ++ j){
				blockCells[i, j].rect.anchoredPosition = new Vector2(blockCells[i, j].rect.anchoredPosition.x - (Common.cellBlockRadius/2f) + (GameMenu.instance.blockRect.sizeDelta.x/2 - rect.center.x), blockCells[i, j].rect.anchoredPosition.y - (Common.cellBlockRadius/2f) + (GameMenu.instance.blockRect.sizeDelta.y/2 - rect.center.y)) ;
			}

		}


	}

	void Update()
	{
		if(!Tutorial2.canDrag()){
			return;
		}

		if(!interactable){
			return;
		}

		if(PauseMenu.isActive){
			return;
		}


		if(Input.GetMouseButtonDown(0))
		{
			// Treats the mouse's screen position as a point and looks for a collider on blockLayer
			// there.
			RaycastHit2D raycastHit2D = Physics2D.Raycast(Input.mousePosition, Vector2.zero, 1000f, LayerMask.GetMask("blockLayer"));
			if(raycastHit2D.collider != null &&  raycastHit2D.collider.tag == "blockBase"){
					dragMode = true;
					rect.DOAnchorPos(getMousePos(),0.1f,false);
					
					// Scales from block cell size to board cell size while dragging.
					rect.DOScale((Common.cellRadius / Common.cellBlockRadius), 0.3f);
					
					colorAllCells(true);
					if(instance.selectedPoco != null){
						instance.selectedPoco.setBlueState(true);
					}
				
			}
		}


		if(dragMode){
			if(Input.GetMouseButton(0)){
				rect.DOAnchorPos(getMousePos(),0.1f,false);
			}
			
			if (Input.GetMouseButtonUp(0)) 
			{
				
				// A bomb is placed only on a cell Tutorial2.checkCell approves; any other release
				// returns it to startPosition.
				if(m_current == -1){
					RaycastHit2D raycastHit2D = Physics2D.Raycast(Input.mousePosition, Vector2.zero, 1000f, LayerMask.GetMask("cellLayer"));
					if(raycastHit2D.collider != null)
					{
						if(raycastHit2D.collider.tag == "cell")
						{
							Cell cell = raycastHit2D.collider.GetComponent<Cell>();

							if(Tutorial2.checkCell(cell.name)){
								cell.setVisualToBomb();
								rect.DOScale(0, 0.2f).OnComplete(onDisappearBlock);
								Tutorial2.nextSection();
							}else{
								if(instance.selectedPoco != null){
									instance.selectedPoco.setBlueState(false);
								}

								rect.DOScale(1f,0.3f);
								rect.DOAnchorPos(startPosition,0.3f,false);
							}
						}
						else{
							if(instance.selectedPoco != null){
								instance.selectedPoco.setBlueState(false);
							}

							rect.DOScale(1f,0.3f);
							rect.DOAnchorPos(startPosition,0.3f,false);

						}
					
					}
					else
					{
						if(instance.selectedPoco != null){
							instance.selectedPoco.setBlueState(false);
						}

						rect.DOScale(1f,0.3f);
						rect.DOAnchorPos(startPosition,0.3f,false);

					}
				}
				else if(Board.instance.checkBoardWithBlock()){

					
					// Board accepted the placement: the Poco reacts, the covered cells are
					// disabled, full lines are checked, and the shrink tween asks for the next
					// piece.
					if(selectedPoco != null){
						selectedPoco.patlat();
					}
					Board.instance.selectedCellsToDisabled();
					Board.instance.checkAllLines();
					
					rect.DOScale(0,0.2f).OnComplete(onDisappearBlock);

				
				}
				else{

					if(instance.selectedPoco != null){
						instance.selectedPoco.setBlueState(false);
					}
					
					rect.DOScale(1f,0.3f);
					rect.DOAnchorPos(startPosition,0.3f,false);

				}

				// Drag ends after every release outcome, and cells return to full size and
				// opacity.
				dragMode = false;
				colorAllCells(false);
			}

		}

		
	}

	/// <summary>
	/// Runs when the shrink tween ends.
	/// </summary>
	public void onDisappearBlock()
	{
		instance.generateNextRandom(false);
	}

	public void colorAllCells(bool _transparent)
	{
		for(int i = 0; i < sizeX; i ++){
			for(int j = 0; j < sizeY;j ++){
				// Colliders shrink to radius 5 while dragging; background and base fade, except
				// for the bomb layout.
				blockCells[i, j].cellCollider.radius = _transparent == false ? Common.cellBlockRadius : 5f;
				//set bg trans
				if(m_current != -1)
				blockCells[i,j].transform.GetChild(0).GetComponent<Image>().DOColor(new Color(0,0,0, _transparent == false ? 1 :0), 0.3f);
				//set base trans
				if(m_current != -1)
				blockCells[i,j].transform.GetChild(1).GetComponent<Image>().DOColor(new Color(1,1,1, _transparent == false ? 1 :0.5f), 0.3f);

			}
		}	
	}



	/// <summary>
	/// Maps screen pixels to coordinates centered on the screen, in a 1080 by 1920 reference space.
	/// Example: on 1080x2400 the ratio is 0.45, scale_h is 2400, and a touch at (540,1200) gives
	/// (0,0). On 1536x2048, scale_x is 1440 and the top-right corner gives (720,960).
	/// </summary>
	public Vector2 getMousePos()
	{
		// get the ratio of screen.
		float ratio = ((float) Screen.width / (float) Screen.height);

		if(ratio < 0.5625f){
			float scale_h = Screen.height * 1080f / Screen.width;
			return new Vector2((Input.mousePosition.x * 1080) / Screen.width - 1080/2, ((Input.mousePosition.y * (scale_h)) / Screen.height - (scale_h/2)));
		}
		else{
			float scale_x = Screen.width * 1920f / Screen.height;
			return new Vector2((Input.mousePosition.x * (scale_x)) / Screen.width - (scale_x/2), ((Input.mousePosition.y * 1920) / Screen.height - 1920/2));
		}
	}
}
