/*
 * Lists classmates as send-gift widgets and opens the gift selection window for the one clicked.
 * Initialize fetches the class, and each widget except the player's own stores its classmate in
 * _classMate and requests the window. Because the window is opened through a message, the tab
 * subscribes to WindowOpenedMessage first. On the first SelectGiftWindow that opens, it
 * unsubscribes and passes in the target and the player's own display info.
 */
using System;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.Windows.StudentSeating;
using SolroLix.Extensions;

namespace WELVIZA.Windows.Gifts
{
    public class SendGiftTab : BaseGiftTab<SendGiftWidget>
    {
        [SerializeField] private WindowPrototype _selectGiftWindow;

        protected ClassMatesRequestHelper _matesHelper = new ClassMatesRequestHelper();

        private IDisposable _disposable;


        private ClassMate _classMate;

        public override void Initialize()
        {
            _matesHelper.GetClassmates(InitializeWidgets, null);
        }

        private void InitializeWidgets(ClassMates classMates)
        {
            int selfId = PlayerProfile.Instance.PlayerId;
            foreach (ClassMate classmate in classMates.players)
            {
                // The local player is skipped, so no widget targets the player themself.
                if (classmate.player_id == selfId)
                    continue;

                // Each foreach iteration has its own classmate variable, so each widget's lambda
                // keeps its own classmate.
                CreateWidget().Initialize(() =>
                {
                    _classMate = classmate;
                    OpenSelectGiftWindow();
                }, classmate.avatar, classmate.nickname);
            }
        }

        private void OpenSelectGiftWindow()
        {
            // Subscribes before publishing the open command, so a window announcing itself during
            // the open call is still caught.
            _disposable = MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage);
            new CallOpenWindowCommandMessage(_selectGiftWindow).Publish();
        }

        private void OnMessage(WindowOpenedMessage message)
        {
            // Other windows opening meanwhile are ignored and the subscription stays active.
            if (message.Window is not SelectGiftWindow selectGiftWindow)
                return;

            _disposable?.Dispose();
            _disposable = null;
            selectGiftWindow.SetTargetPlayer(_classMate);
            selectGiftWindow.SetSelfPlayer(GetMyInfo());
            _classMate = null;
        }

        /// <summary>
        /// Builds display info for the local player from the profile nickname, with player_id 0 and
        /// an empty avatar.
        /// </summary>
        private static ClassMate GetMyInfo()
        {
            return new ClassMate
            {
                nickname = PlayerProfile.Instance.Nickname, avatar = string.Empty, player_id = 0
            };
        }
    }
}
