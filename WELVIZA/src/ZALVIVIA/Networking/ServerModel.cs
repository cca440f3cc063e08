/*
 * JSON reply shapes; ServerError is parsed from any answer whose status is not Success.
 */
namespace ZALVIVIA.Networking
{
    public class ServerError
    {
        public string status { get; set; }
        public string error_code { get; set; }
        public string message { get; set; }
    }

    public class PutMethodAnswer
    {
        public string status { get; set; }
        public bool updated { get; set; }
    }
}
