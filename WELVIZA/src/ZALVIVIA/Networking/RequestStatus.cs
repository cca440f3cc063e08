/*
 * Marks a request's outcome; NONE, the first member, is the enum's default value.
 */
namespace ZALVIVIA.Networking
{
    public enum RequestStatus
    {
        NONE,
        Success,
        Error
    }
}
