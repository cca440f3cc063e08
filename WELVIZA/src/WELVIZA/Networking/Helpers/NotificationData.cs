/*
 * Serializable notification summary: a type string and a count.
 */
using UnityEngine;

namespace WELVIZA.Networking.Helpers
{
    [System.Serializable]
    public class NotificationData
    {
        public string type { get; set;}
        public int count { get; set;}
    }
}
