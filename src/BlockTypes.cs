/*
 * Builds the cell grids for falling blocks and picks which block comes next. getRandomBlockId
 * draws a block id from weighted odds, sometimes limits the draw to the seven 20-weight ids, and
 * records each pick in lastDifficulty. getBlock turns an id into a 4x4 grid of 0s and 1s by
 * walking a list of steps kept in the shared blockMethod array. If m_currentRotation is above 0,
 * rotateRight turns those steps first. getBlock also leaves startPosX and startPosY set, so read
 * them only after the matching getBlock call.
 */
using UnityEngine;

public class BlockTypes
{
	/// <summary>
	/// Width and height of the grid getBlock returns; every walked cell must land inside them or
	/// the array write throws.
	/// </summary>
	public static int sizeX = 4;
	public static int sizeY = 4;

	/// <summary>
	/// Outputs of getBlock, not inputs; they are overwritten on every call.
	/// </summary>
	public static int startPosX = 0;
	public static int startPosY = 0;

	/// <summary>
	/// Weights of the rarer block ids; with both at 0, only ids 0 to 6 can be drawn.
	/// </summary>
	public static int level1Ratio = 0;
	public static int level2Ratio = 0;
	
	/// <summary>
	/// Shape of the last block built: element 0 is the start cell, and each later element is a step
	/// added to reach the next cell. getBlock replaces it and rotateRight edits it in place.
	/// </summary>
	public static Vector2[] blockMethod = new Vector2[1];

	//Current block rotation
	private static int m_currentRotation = 0;

	//For increasing difficult
	private static int lastDifficulty = 0;
	/// <summary>
	/// Counts picks made while the easy-block rule applies, so the rule fires only every second or
	/// third pick once blockCounter passes 60.
	/// </summary>
	private static int difficultCounter = 0;

	public static int getCurrentRotation()
	{
		return m_currentRotation;
	}	

	public static void setCurrentRotation(int _value)
	{
		m_currentRotation = _value;
	}

	//Rotate block 90 degrees
	public static void nextRotation()
	{
		// Cycles 0 to 3 and wraps; each value is one quarter turn applied by getBlock.
		m_currentRotation++;
		if(m_currentRotation > 3)
		{
			m_currentRotation = 0;
		}
	}

	//Back to 0 degree rotate
	public static void resetRotation()
	{
		m_currentRotation = 0;
	}

	//Rotate block by random
	public static void randomRotation()
	{
		if(Tutorial2.isActive)
		{
			m_currentRotation = Tutorial2.currentBlockRotateId();
		}
		else
		{
			// Integer Range excludes its upper bound, so this yields 0 to 3.
			m_currentRotation = UnityEngine.Random.Range(0, 4);
		}
	}

	//Get random block
	public static int getRandomBlockId(int _excludeBlockId = -1)
	{
		if(Tutorial2.isActive)
		{
			return Tutorial2.currentBlockId();
		}

		// The index is the block id. Ids 0-6 weigh 20 each (140 in all); ids 7, 13 and 14 use
		// level1Ratio, and ids 8-12 and 15 use level2Ratio. Example: level1Ratio 10 and
		// level2Ratio 5 give 140+30+30=200.
		int [] blockRatio = new int[] {20, 20, 20, 20, 20, 20, 20, level1Ratio, level2Ratio, level2Ratio, level2Ratio, level2Ratio, level2Ratio, level1Ratio, level1Ratio, level2Ratio};

		Debug.Log("blockCounter "+Block.instance.blockCounter+" level1Ratio: "+level1Ratio+" level2Ratio: "+level2Ratio);

		//Exclude last block (duplicate block in row)
		if(_excludeBlockId > -1)
		{
			// A zero weight drops this id from the sum and from the cumulative walk below, so it
			// can't come twice in a row; the id must be under 16.
			blockRatio[_excludeBlockId] = 0;
		}

		int _totalRatio = 0;
		for(int i = 0; i < blockRatio.Length; i++)
		{
			_totalRatio+=blockRatio[i];
		}


		// When the last pick was above 6 and fewer than 120 blocks have come, the total is clamped
		// to 140. The draw then falls in the weight that ids 0-6 fill. This happens on every such
		// call up to 60 blocks, every second call from 61 to 90, and every third call from 91 to
		// 119.
		if(Block.instance.blockCounter < 120 && lastDifficulty > 6)
		{
			difficultCounter++;
			if(Block.instance.blockCounter > 90)
			{
				if(difficultCounter > 2)
				{
					//Add easy block
					_totalRatio = 140;
					difficultCounter = 0;
				}
			}
			else if(Block.instance.blockCounter > 60)
			{
				if(difficultCounter > 1)
				{
					//Add easy block
					_totalRatio = 140;
					difficultCounter = 0;
				}
			}
			else
			{
				//Add easy block
				_totalRatio = 140;
				difficultCounter = 0;
			}

		}


		// Draws from 0 up to _totalRatio; the loop returns the first id whose running weight sum
		// passes the draw. Example: 45 with leading weights 20 gives sums 20, 40, 60, so id 2.
		int _randomValue = UnityEngine.Random.Range(0, _totalRatio);

		Debug.Log("lastDifficulty: "+lastDifficulty+" _totalRatio:"+_totalRatio+" difficultCounter: "+difficultCounter);
		
		int _ratioMargin = 0;
		for(int i = 0; i < blockRatio.Length; i++)
		{
			_ratioMargin += blockRatio[i];
			if(_randomValue < _ratioMargin)
			{
				lastDifficulty = i;
				return i;
			}
		}

		// Reached only when no running sum exceeds the draw; the last id is returned and recorded.
		lastDifficulty = blockRatio.Length-1;
		return blockRatio.Length-1;
	}

	//Get specific block
	public static int[,] getBlock(int _type)
	{
		// A new array each call, so callers each get their own grid.
		int [,] _block = new int[sizeX, sizeY];

		for(int x = 0; x < sizeX; x++)
		{
			for(int y = 0; y < sizeY; y++)
			{
				_block[x, y] = 0;
			}
		}

		//For rotate we need to start from [0,0]
		int _posX = 0;
		int _posY = 0;
		// Each branch sets the walk for one id; -2 and -1 are a single cell at (1,0). Example, id
		// 3: (1,0), (2,0), (3,0), (3,1), (2,1).
		if(_type == -2)
		{
			blockMethod = new Vector2[1];
			blockMethod[0] = new Vector2(1, 0);
		}
		else if(_type == -1)
		{
			blockMethod = new Vector2[1];
			blockMethod[0] = new Vector2(1, 0);
		}

		else if(_type == 0) 
		{
			blockMethod = new Vector2[4];
			blockMethod[0] = new Vector2(1, 0);
			blockMethod[1] = new Vector2(0, 1);
			blockMethod[2] = new Vector2(0, 1);
			blockMethod[3] = new Vector2(1, 0);
		}		
		else if(_type == 1) 
		{
			blockMethod = new Vector2[4];
			blockMethod[0] = new Vector2(1, 0);
			blockMethod[1] = new Vector2(0, 1);
			blockMethod[2] = new Vector2(1, 0);
			blockMethod[3] = new Vector2(0, 1);
		}
		else if(_type == 2) 
		{
			blockMethod = new Vector2[4];
			blockMethod[0] = new Vector2(1, 0);
			blockMethod[1] = new Vector2(0, 1);
			blockMethod[2] = new Vector2(0, 1);
			blockMethod[3] = new Vector2(1, -1);
		}	
		else if(_type == 3) 
		{
			blockMethod = new Vector2[4];
			blockMethod[0] = new Vector2(1, 0);
			blockMethod[1] = new Vector2(1, 0);
			blockMethod[2] = new Vector2(0, 1);
			blockMethod[3] = new Vector2(-1, 0);
		}
		else if(_type == 4) 
		{
			blockMethod = new Vector2[4];
			blockMethod[0] = new Vector2(0, 1);
			blockMethod[1] = new Vector2(1, 0);
			blockMethod[2] = new Vector2(1, 0);
			blockMethod[3] = new Vector2(1, 0);
			
		}
		else if(_type == 5) 
		{
			blockMethod = new Vector2[4];
			blockMethod[0] = new Vector2(1, 0);
			blockMethod[1] = new Vector2(0, 1);
			blockMethod[2] = new Vector2(-1, 0);
			blockMethod[3] = new Vector2(0, 1);			
		}
		else if(_type == 6) 
		{
			blockMethod = new Vector2[4];
			blockMethod[0] = new Vector2(1, 0);
			blockMethod[1] = new Vector2(0, 1);
			blockMethod[2] = new Vector2(0, 1);
			blockMethod[3] = new Vector2(-1, 0);
		}
		else if(_type == 7) 
		{
			blockMethod = new Vector2[6];
			blockMethod[0] = new Vector2(0, 0);
			blockMethod[1] = new Vector2(1, 0);
			blockMethod[2] = new Vector2(1, 0);
			blockMethod[3] = new Vector2(0, 1);
			blockMethod[4] = new Vector2(-1, 0);			
			blockMethod[5] = new Vector2(-1, 0);					
		}
		else if(_type == 8) 
		{
			blockMethod = new Vector2[5];
			blockMethod[0] = new Vector2(0, 0);
			blockMethod[1] = new Vector2(1, 0);
			blockMethod[2] = new Vector2(1, 0);
			blockMethod[3] = new Vector2(-1, 1);
			blockMethod[4] = new Vector2(0, 1);
		}
		else if(_type == 9) 
		{
			blockMethod = new Vector2[7];
			blockMethod[0] = new Vector2(0, 0);
			
			blockMethod[1] = new Vector2(0, 1);
			blockMethod[2] = new Vector2(0, 1);
			
			blockMethod[3] = new Vector2(1, 0);
			blockMethod[4] = new Vector2(1, 0);
			
			blockMethod[5] = new Vector2(0, -1);
			blockMethod[6] = new Vector2(0, -1);
		}
		else if(_type == 10) 
		{
			blockMethod = new Vector2[5];
			blockMethod[0] = new Vector2(1, 0);
			blockMethod[1] = new Vector2(1, 1);
			
			blockMethod[2] = new Vector2(-1, 0);
			blockMethod[3] = new Vector2(-1, 0);
			blockMethod[4] = new Vector2(1, 1);
		}

		else if(_type == 11) 
		{
			blockMethod = new Vector2[8];
			blockMethod[0] = new Vector2(1, 0);
			blockMethod[1] = new Vector2(1, 0);
			blockMethod[2] = new Vector2(1, 0);
			
			blockMethod[3] = new Vector2(0, 1);
			blockMethod[4] = new Vector2(0, 1);
			
			blockMethod[5] = new Vector2(-1, 0);
			blockMethod[6] = new Vector2(-1, 0);
			
			blockMethod[7] = new Vector2(0, -1);
		}		
		else if(_type == 12) 
		{
			blockMethod = new Vector2[9];
			blockMethod[0] = new Vector2(0, 0);
			
			blockMethod[1] = new Vector2(1, 0);
			blockMethod[2] = new Vector2(1, 0);
			
			blockMethod[3] = new Vector2(0, 1);
			blockMethod[4] = new Vector2(0, 1);
			
			blockMethod[5] = new Vector2(-1, 0);
			blockMethod[6] = new Vector2(-1, 0);
			
			blockMethod[7] = new Vector2(0, -1);
			
			blockMethod[8] = new Vector2(1, 0);
		}		
		else if(_type == 13) 
		{
			blockMethod = new Vector2[5];
			blockMethod[0] = new Vector2(0, 0);
			blockMethod[1] = new Vector2(1, 0);
			blockMethod[2] = new Vector2(-1, 1);
			blockMethod[3] = new Vector2(0, 1);
			blockMethod[4] = new Vector2(1, 0);		
		}
		else if(_type == 14) 
		{
			blockMethod = new Vector2[5];
			blockMethod[0] = new Vector2(0, 0);
			blockMethod[1] = new Vector2(1, 0);
			blockMethod[2] = new Vector2(0, 1);
			blockMethod[3] = new Vector2(1, 0);
			blockMethod[4] = new Vector2(0, 1);
			
		}
		else if(_type == 15) 
		{
			blockMethod = new Vector2[7];
			blockMethod[0] = new Vector2(0, 0);
			blockMethod[1] = new Vector2(0, 1);
			blockMethod[2] = new Vector2(0, 1);
			blockMethod[3] = new Vector2(1, -1);
			blockMethod[4] = new Vector2(1, -1);
			blockMethod[5] = new Vector2(0, 1);
			blockMethod[6] = new Vector2(0, 1);
			
		}
		
		
		//Rotate method
		if(m_currentRotation > 0)
		{
			// Rotation runs before the walk so the grid and start offsets reflect the turned
			// shape.
			rotateRight(m_currentRotation);
		}

		_posX = (int)blockMethod[0].x;
		_posY = (int)blockMethod[0].y;
		_block[_posX, _posY] = 1;

		// Each step moves from the previous cell and marks it; a cell visited again is simply set
		// to 1 again.
		for(int i = 1; i < blockMethod.Length; i++)
		{
			_posX += (int)blockMethod[i].x;
			_posY += (int)blockMethod[i].y;
			_block[_posX, _posY] = 1;
		}



		//Find block start pos
		for(int x = 0; x < sizeX; x++)
		{
			// Scans x outer and y inner, so the cell found has the smallest x and, within that
			// column, the smallest y.
			for(int y = 0; y < sizeY; y++)
			{
				if(_block[x, y] == 1)
				{
					startPosX = x;
					startPosY = y;
					// Setting x to sizeX before the break also ends the outer loop.
					x = sizeX;
					break;
				}
			}
		}

		//Convert to local id
		startPosX = (int)blockMethod[0].x-startPosX;
		// Turns the found cell into an offset from it to the walk's start. Example, id 0
		// unrotated: cells (1,0),(1,1),(1,2),(2,2); the first cell is (1,0), so both offsets are
		// 0.
		startPosY = (int)blockMethod[0].y-startPosY;



		return _block;
	}

	/// <summary>
	/// Turns every step a quarter turn clockwise per count, then moves the start cell so the walk
	/// fits the grid. Element 0 is a position, not a step, so the turn loop starts at index 1.
	/// </summary>
	private static void rotateRight(int _rotateCount)
	{
		int _posX = 0;
		int _posY = 0;


		for(int i = 0; i < _rotateCount; i++)
		{


			for(int j = 1; j < blockMethod.Length; j++)
			{
				// Maps each unit step to the next one clockwise: up to right, right to down, down
				// to left, left to up, and the diagonals likewise. A (0,0) step matches no case
				// and stays.
				if(blockMethod[j].x == 0 && blockMethod[j].y == 1)
				{
					blockMethod[j] = new Vector2(1, 0);

				}
				else if(blockMethod[j].x == 1 && blockMethod[j].y == 0)
				{
					blockMethod[j] = new Vector2(0, -1);
				}
				else if(blockMethod[j].x == 0 && blockMethod[j].y == -1)
				{
					blockMethod[j] = new Vector2(-1, 0);				
				}
				else if(blockMethod[j].x == -1 && blockMethod[j].y == 0)
				{
					blockMethod[j] = new Vector2(0, 1);				
				}
				else if(blockMethod[j].x == 1 && blockMethod[j].y == 1)
				{
					blockMethod[j] = new Vector2(1, -1);				
				}
				else if(blockMethod[j].x == 1 && blockMethod[j].y == -1)
				{
					blockMethod[j] = new Vector2(-1, -1);				
				}
				else if(blockMethod[j].x == -1 && blockMethod[j].y == -1)
				{
					blockMethod[j] = new Vector2(-1, 1);				
				}
				else if(blockMethod[j].x == -1 && blockMethod[j].y == 1)
				{
					blockMethod[j] = new Vector2(1, 1);				
				}
			}
		}


		 
		_posX = (int)blockMethod[0].x;
		_posY = (int)blockMethod[0].y;

		// Bounds start at the grid edges, not at the walked cells, so only a walk that leaves
		// 0..sizeX-1 or 0..sizeY-1 causes a shift.
		int minX = 0;
		int minY = 0;

		int maxX = sizeX-1;
		int maxY = sizeY-1;
		
		for(int i = 1; i < blockMethod.Length; i++)
		{
			_posX += (int)blockMethod[i].x;
			_posY += (int)blockMethod[i].y;
			
			minX = Mathf.Min(_posX, minX);
			minY = Mathf.Min(_posY, minY);

			maxX = Mathf.Max(_posX, maxX);
			maxY = Mathf.Max(_posY, maxY);
		}


		// Shifting the start by the overflow moves the whole walk back inside. Example, id 4
		// turned once: start (0,1) with three (0,-1) steps reaches y=-2, so the start moves to
		// (0,3).
		if(minX < 0)
		{
			blockMethod[0] = new Vector2(blockMethod[0].x - minX, blockMethod[0].y);
		}
				
		if(minY < 0)
		{
			blockMethod[0] = new Vector2(blockMethod[0].x, blockMethod[0].y - minY);
		}
				


		// Same for the upper edges: the start moves back by how far the walk passes sizeX-1 or
		// sizeY-1.
		if(maxX > sizeX-1)
		{
			blockMethod[0] = new Vector2(blockMethod[0].x - (maxX - (sizeX-1)), blockMethod[0].y);
		}
				
		if(maxY > sizeY-1)
		{
			blockMethod[0] = new Vector2(blockMethod[0].x, blockMethod[0].y - (maxY - (sizeY-1)));
		}
	}
}
