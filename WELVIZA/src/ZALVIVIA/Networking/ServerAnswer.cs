/*
 * Holds a request's status and its response body or serialized error.
 */
namespace ZALVIVIA.Networking
{
    public class ServerAnswer
    {
        public RequestStatus Status;

        public string Text;
    }
}
