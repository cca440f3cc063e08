/// <summary>
/// A quest line's state (a Status value) as the server keeps it.
/// </summary>
public class ServerLineData
{
    public int line_id { get; set; }
    public int line_state { get; set; }
}
