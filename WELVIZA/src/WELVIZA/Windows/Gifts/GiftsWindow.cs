using UnityEngine;

namespace WELVIZA.Windows.Gifts
{
    /// <summary>
    /// The gifts window: its tab lists the classmates when the window is opened.
    /// </summary>
    public class GiftsWindow : BlockWindow
    {
        [SerializeField] private SendGiftTab _sendGiftTab;

        public override void Initialize()
        {
            base.Initialize();
            _sendGiftTab.Initialize();
        }
    }
}
