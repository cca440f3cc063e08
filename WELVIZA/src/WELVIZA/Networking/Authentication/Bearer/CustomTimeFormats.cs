using System;
using System.Globalization;

namespace WELVIZA.Networking.Authentication.Bearer
{
    /// <summary>
    /// Time formats the server expects.
    /// </summary>
    public static class CustomTimeFormats
    {
        /// <summary>
        /// RFC 3339, e.g. 2024-05-01T10:20:30.000Z for a UTC time.
        /// </summary>
        public static readonly TimeFormat Rfc3339DateTime = new TimeFormat("yyyy-MM-dd'T'HH:mm:ss.fffK");

        public sealed class TimeFormat
        {
            private readonly string _format;

            public TimeFormat(string format)
            {
                _format = format;
            }

            public string ToString(DateTime time)
            {
                return time.ToString(_format, CultureInfo.InvariantCulture);
            }
        }
    }
}
