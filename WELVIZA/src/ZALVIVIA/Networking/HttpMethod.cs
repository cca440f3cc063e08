namespace ZALVIVIA.Networking
{
    /// <summary>
    /// The name of a member is the HTTP verb sent.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
