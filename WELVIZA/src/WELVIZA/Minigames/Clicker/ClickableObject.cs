using UnityEngine;
using UnityEngine.EventSystems;
using WELVIZA.Architecture;
using WELVIZA.Messages;

namespace WELVIZA.Minigames.Clicker
{
    /// <summary>
    /// An object of a clicker mini-game; each click on it is reported to the clicker manager.
    /// </summary>
    public class ClickableObject : BaseMonoBehaviour
    {
        public void OnMouseDown()
        {
            // Clicks through UI elements are ignored so buttons over the field don't also count.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            new ClickObjectMessage(this).Publish();
        }
    }
}
