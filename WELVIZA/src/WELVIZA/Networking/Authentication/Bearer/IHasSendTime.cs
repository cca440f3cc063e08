/*
 * Interface for payloads that carry a local_datetime string, with a default method that fills it
 * from the current UTC time.
 */
using System;

namespace WELVIZA.Networking.Authentication.Bearer
{
    public interface IHasSendTime
    {
        string local_datetime { get; set; }

        public void SetTime(DateTime time)
        {
            local_datetime = CustomTimeFormats.Rfc3339DateTime.ToString(DateTime.UtcNow);
        }
    }
}
