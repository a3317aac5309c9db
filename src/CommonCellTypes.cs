/*
 * Item types a cell can hold that Board names: nothing, and the bomb (item 3) that it counts as star.
 */
public class CommonCellTypes
{
	public const int nothing = 0;
	public const int star = 3;
}
