/// <summary>
/// Names the route that sets the room of one epoch.
/// </summary>
public class EpochRoomState
{
}
