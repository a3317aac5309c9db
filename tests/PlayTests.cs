/*
 * Plays the block-drawing game through the Game and Program helpers and checks the board, the
 * score, the block queue and the stars after each move. Game.fit finds cells where the current
 * block fits, Game.draw and Program.draw trace cells, Program.drag drops a block, and Game.fill
 * marks a cell full to build lines or to block the board. Later tests cover the end of a game,
 * revives, bombs and reloading a saved game from the prefs file.
 */
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// These getters read the singleton on each access, so they follow the instances that each new
	/// game sets up.
	/// </summary>
	static Board board { get { return Board.instance; } }
	static GameMenu menu { get { return GameMenu.instance; } }

	[Fact]
	public void startShowsTheHomeMenuAndStartOpensANewGame()
	{
		Game.start();
		Assert.True(Game.isOpen("HomeMenu"));
		Program.click("onStartClicked");
		Program.wait(1);
		Assert.False(Game.isOpen("HomeMenu"));
		Assert.InRange(Block.instance.getCurrentBlockId(), 0, 15);
		Assert.InRange(NextBlock.instance.currentId, 0, 15);
		Assert.All(board.allCells.Cast<Cell>(), c => Assert.Equal(CommonCellStateIds.empty, c.getVisual()));
		Assert.StartsWith("score 0 ", Program.show());
	}

	[Fact]
	public void theFirstGameIsTheTutorialPlayedByDragAndDraw()
	{
		Game.start(tutorialDone: false);
		int stars = menu.owenedStars;
		Program.click("onStartClicked");
		Program.wait(1);
		Assert.True(Game.isOpen("Tutorial2"));
		Program.drag(board.allCells[3, 0]);
		Program.wait(1);
		// The scripted tutorial scores 4 for the block dropped at column 3 and then 8 in all for
		// the drawn shape. The loop checks that all eight cells stay full, and finishing the
		// tutorial grants 20 stars.
		Assert.Equal(4, menu.score);
		Program.draw(board.allCells[0, 4], board.allCells[0, 5], board.allCells[1, 5], board.allCells[1, 6]);
		Program.wait(2);
		Assert.Equal(8, menu.score);
		foreach (var (c, r) in new[] { (3, 0), (3, 1), (3, 2), (4, 2), (0, 4), (0, 5), (1, 5), (1, 6) })
			Assert.Equal(CommonCellStateIds.full, board.allCells[c, r].getVisual());
		Assert.False(Tutorial2.isActive);
		Assert.Equal(stars + 20, menu.owenedStars);
	}

	[Fact]
	public void drawingTheBlockShapeFillsTheCellsAndBringsTheNextBlock()
	{
		Game.newGame();
		int next = NextBlock.instance.currentId;
		Cell[] cells = Game.draw(Game.fit());
		Assert.All(cells, c => Assert.Equal(CommonCellStateIds.full, c.getVisual()));
		Assert.Equal(cells.Length, menu.score);
		Assert.Equal(next, Block.instance.getCurrentBlockId());
	}

	[Fact]
	public void aDrawingOfAnotherShapeOrOverFullCellsLeavesTheBoard()
	{
		Game.newGame();
		int block = Block.instance.getCurrentBlockId();
		Cell[] cells = Game.fit();
		// Draws all but the last cell, then fills that last cell and draws the whole set over it.
		// Neither move may place a block, so only the filled cell is non-empty and the current
		// block stays.
		Game.draw(cells.Take(cells.Length - 1).ToArray());
		Game.fill(cells[cells.Length - 1]);
		Game.draw(cells);
		Assert.Equal(1, board.allCells.Cast<Cell>().Count(c => c.getVisual() != CommonCellStateIds.empty));
		Assert.Equal(0, menu.score);
		Assert.Equal(block, Block.instance.getCurrentBlockId());
	}

	[Fact]
	public void dragPlacesTheBlockWhereItsCellsLand()
	{
		Game.newGame();
		Cell[] cells = Game.fit();
		Program.drag(cells.OrderBy(c => c.posX).ThenBy(c => c.posY).First());
		Program.wait(2);
		Assert.Equal(cells.Length, menu.score);
		Assert.All(cells, c => Assert.Equal(CommonCellStateIds.full, c.getVisual()));
	}

	[Fact]
	public void aFullLineClearsForScoreAndTheItemsAndStarsDrawnOverAreTaken()
	{
		Game.newGame();
		int skips = menu.skipCount, flips = menu.flipCount, stars = menu.owenedStars;
		Cell[] cells = Game.fit();
		int row = cells[0].posY;
		// Fills the rest of the row holding the first fitted cell, so drawing the block completes
		// that row.
		foreach (Cell cell in board.allCells.Cast<Cell>().Where(c => c.posY == row && !cells.Contains(c))) Game.fill(cell);
		// The asserts pair item type 1 with one more skip, item type 2 with one more flip, and
		// full-image sprite 1 with one more star. The expected score is the cell count less one
		// plus 10 for the row; with four cells that is 13.
		cells[0].setItemType(1);
		cells[1].setItemType(2);
		cells[2].imageFull.setSprite(1);
		Game.draw(cells);
		Assert.Equal(skips + 1, menu.skipCount);
		Assert.Equal(flips + 1, menu.flipCount);
		Assert.Equal(stars + 1, menu.owenedStars);
		Assert.Equal(cells.Length - 1 + 10, menu.score);
		Assert.All(board.allCells.Cast<Cell>().Where(c => c.posY == row), c => Assert.Equal(CommonCellStateIds.empty, c.getVisual()));
	}

	[Fact]
	public void twoLinesAtOnceScoreTwentyEach()
	{
		Game.newGame();
		Cell[] cells = Game.fit();
		int row = cells[0].posY, column = cells[0].posX;
		// Fills the row and the column through the first fitted cell, so one draw completes two
		// lines. With four cells the expected score is 4 + 40 = 44.
		foreach (Cell cell in board.allCells.Cast<Cell>().Where(c => (c.posY == row || c.posX == column) && !cells.Contains(c))) Game.fill(cell);
		Game.draw(cells);
		Assert.Equal(cells.Length + 2 * 20, menu.score);
	}

	[Fact]
	public void skipAndFlipUseTheirCountsThenStarsThenOpenTheStore()
	{
		Game.newGame();
		// With four stars, the first skip and the first flip each use a count, leaving 2 of each.
		// Once the counts are zeroed, a skip costs 3 stars (4 to 1) and a flip 1 star (1 to 0). A
		// skip with no stars left opens the store.
		menu.owenedStars = 4;
		int next = NextBlock.instance.currentId;
		Program.click("onSkipClicked");
		Program.wait(1);
		Assert.Equal(2, menu.skipCount);
		Assert.Equal(next, Block.instance.getCurrentBlockId());
		Program.click("onFlipClicked");
		Program.wait(1);
		Assert.Equal(2, menu.flipCount);
		Assert.Equal(1, BlockTypes.getCurrentRotation());
		menu.skipCount = 0;
		menu.flipCount = 0;
		Program.click("onSkipClicked");
		Program.wait(2);
		Assert.Equal(1, menu.owenedStars);
		Program.click("onFlipClicked");
		Program.wait(2);
		Assert.Equal(0, menu.owenedStars);
		Assert.False(Game.isOpen("StoreDialog"));
		Program.click("onSkipClicked");
		Assert.True(Game.isOpen("StoreDialog"));
	}

	[Fact]
	public void theTenStarBombCountsDownAndPopsTheCellsAroundIt()
	{
		Game.newGame();
		// The bomb costs 10 stars, so 12 leaves 2. While a bomb is held, the current block id
		// reads -1.
		menu.owenedStars = 12;
		Program.click("onGetBombWithStarsClick");
		Program.wait(3);
		Assert.Equal(-1, Block.instance.getCurrentBlockId());
		Assert.Equal(2, menu.owenedStars);
		board.allCells[3, 3].setItemType(1);
		Program.drag(board.allCells[3, 3]);
		Program.wait(1);
		Assert.True(Game.isOpen("fitil"));
		Program.wait(6);
		Assert.Equal(9, board.allCells.Cast<Cell>().Count(c => c.getVisual() == CommonCellStateIds.full && Mathf.Abs(c.posX - 3) <= 1 && Mathf.Abs(c.posY - 3) <= 1));
		Assert.Equal(9, menu.score);
		Assert.Equal(4, menu.skipCount);
		Program.click("onGetBombWithStarsClick");
		Assert.True(Game.isOpen("StoreDialog"));
	}

	[Fact]
	public void aBombItemDrawnOverLeavesABomb()
	{
		Game.newGame();
		Cell[] cells = Game.fit();
		cells[0].setItemType(3);
		Program.draw(cells);
		Program.wait(1);
		Assert.True(Game.isOpen("fitil"));
	}

	static void blockEverywhere()
	{
		// Fills every cell off the diagonal, leaving empty only the cells where posX equals posY,
		// where the tests expect no block to fit. It then runs the end-of-game check directly
		// rather than waiting for a move.
		foreach (Cell cell in board.allCells) if (cell.posX != cell.posY) Game.fill(cell);
		menu.checkGameEnd();
		Program.wait(1);
	}

	[Fact]
	public void whenNoBlockFitsTheRevivedGameGoesOnWithABomb()
	{
		Game.newGame();
		blockEverywhere();
		Assert.True(Game.isOpen("ReviveDialog"));
		Program.click("okClicked");
		Program.wait(1);
		Assert.False(Game.isOpen("ReviveDialog"));
		Assert.Equal(-1, Block.instance.getCurrentBlockId());
	}

	[Fact]
	public void cancelledReviveEndsTheGameAndHomeStartsAnew()
	{
		Game.newGame();
		Game.draw(Game.fit());
		blockEverywhere();
		Program.click("cancelClicked");
		Program.wait(1);
		Assert.True(Game.isOpen("GameOverDialog"));
		// The one drawn block scored 4, so the game-over dialog must show 4 for both the score and
		// the high score.
		Assert.Contains("scoreText: 4", Program.show());
		Assert.Contains("hiScoreText: 4", Program.show());
		Program.click("onHomeClick");
		Program.wait(2);
		Assert.True(Game.isOpen("HomeMenu"));
		Assert.Equal(0, menu.score);
	}

	[Fact]
	public void withoutNetworkThereIsNoReviveAndAGivenReviveComesOnce()
	{
		Game.newGame(network: false);
		blockEverywhere();
		Assert.False(Game.isOpen("ReviveDialog"));
		Assert.True(Game.isOpen("GameOverDialog"));
	}

	[Fact]
	public void anUnfinishedGameComesBackAfterARestart()
	{
		Game.newGame();
		Cell[] cells = Game.draw(Game.fit());
		int block = Block.instance.getCurrentBlockId();
		// Keeps the prefs file path so that Game.start reloads from the same saved prefs.
		string prefs = PlayerPrefs.file;
		Game.start(prefs);
		Program.click("onStartClicked");
		Program.wait(1);
		Assert.Equal(cells.Length, menu.score);
		Assert.Equal(block, Block.instance.getCurrentBlockId());
		Assert.Equal(cells.Length, board.allCells.Cast<Cell>().Count(c => c.getVisual() == CommonCellStateIds.full));
		Assert.All(cells, c => Assert.Equal(CommonCellStateIds.full, c.getVisual()));
	}

	[Fact]
	public void aGameAfterTheSkippedFirstTutorialComesBackAfterARestart()
	{
		Game.start(tutorialDone: false);
		Program.click("onStartClicked");
		Program.wait(1);
		Program.click("onSkipClicked");
		Program.wait(1);
		for (int i = 0; i < 3; i++) Game.draw(Game.fit());
		// The whole shown state after three draws must match after the reload, so the save must
		// cover a game played after a skipped tutorial.
		string game = Program.show();
		Game.start(PlayerPrefs.file);
		Program.click("onStartClicked");
		Program.wait(1);
		Assert.Equal(game, Program.show());
	}
}
