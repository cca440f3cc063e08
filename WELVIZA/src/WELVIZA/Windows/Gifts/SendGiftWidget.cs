/*
 * A gift-tab widget that adds nothing to BaseGiftWidget.
 */
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;

namespace WELVIZA.Windows.Gifts
{
    public class SendGiftWidget : BaseGiftWidget
    {
    }
}
