/*
 * Saved progress of one tutorial: its id and the index of its last completed step.
 */
namespace WELVIZA.Tutorial
{
	public class TutorialData
	{
		public int Id;
		public int CountComplete;
	}
}
