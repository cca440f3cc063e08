using UnityEngine;
using WELVIZA.Networking.Helpers;
using SolroLix.Helpers;

namespace WELVIZA.Notifications
{
    /// <summary>
    /// Tells the server which kind of the player's notifications has been seen.
    /// </summary>
    public class NotificationManager : SingletonMonoBehaviour<NotificationManager>
    {
        private readonly NotificationRequestHelper _helper = new NotificationRequestHelper();

        public void MarkAsReadNotification(NotificationType type)
        {
            _helper.MarkAsReadNotification(type.ToString(), null, error => Debug.LogError($"{error?.error_code}:{error?.message}"));
        }
    }
}
