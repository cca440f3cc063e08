/*
 * Enums for the pipes mini-game: anchor sides, element types and shapes.
 */
namespace WELVIZA.PipesMiniGame
{
	public enum AnchoredPosition
	{
		Left,
		Right,
		Top,
		Bottom
	}
	
	public enum ElementType
	{
		RotatableGarbage,
		RotatablePipe,
		Garbage
	}
	
	public enum Shapes
	{
		TwoSided,
		ThreeSided,
		Curved
	}
}
