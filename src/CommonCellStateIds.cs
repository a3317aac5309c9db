/*
 * Visual states of a board cell: empty shows the cell, forFlip marks it selected by a drawing or a
 * dragged block, and full marks it taken by a placed block.
 */
public class CommonCellStateIds
{
	public const int empty = 0;
	public const int forFlip = 1;
	public const int full = 2;
}
