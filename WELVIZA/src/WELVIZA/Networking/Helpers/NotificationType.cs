/*
 * Notification kinds: NONE is the zero default, followed by two snake_case kinds.
 */
using UnityEngine;
using WELVIZA.Networking.Authentication;
using WELVIZA.Networking.Authentication.Bearer;

namespace WELVIZA.Networking.Helpers
{
    public enum NotificationType
    {
        NONE,
        new_classmate_joined,
        inventory_item_transfer_request,
    }
}
