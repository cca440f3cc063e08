/// <summary>
/// What the pointer did on a find-words letter: pressed, released, or entered it while pressed.
/// </summary>
public enum FindsWordInteract
{
	Up,
	Down,
	Enter
}
