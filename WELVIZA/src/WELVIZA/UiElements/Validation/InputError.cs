/*
 * Input validation errors spaced by tens, with NONE as zero.
 */
namespace WELVIZA.UiElements.Validation
{
	public enum InputError
	{
		NONE,
		LessMinLength=10,
		ReachedMaxLength=20,
		ContainWrongSymbol=30
	}
}
