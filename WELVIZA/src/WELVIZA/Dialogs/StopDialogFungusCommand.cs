using Fungus;
using UnityEngine;
using WELVIZA.Messages;

namespace WELVIZA.Dialogs
{
    /// <summary>
    /// Ends a dialogue and tells its listeners with EndDialogMessage.
    /// </summary>
    [CommandInfo("Character", "Stop Dialog", "Ends the dialogue")]
    [AddComponentMenu("")]
    public class StopDialogFungusCommand : BaseStopDialogFungusCommand
    {
        public override void OnEnter()
        {
            base.OnEnter();
            new EndDialogMessage().Publish();
        }
    }
}
