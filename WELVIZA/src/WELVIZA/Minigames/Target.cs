/*
 * Reports a click on a shooting target to the gallery through ClickOnTargetMessage and then
 * invokes OnClick; the reward and optional hit-sound key are set in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVIZA.Architecture;
using WELVIZA.Messages;

namespace WELVIZA.Minigames
{
    public class Target : BaseMonoBehaviour
    {
        [SerializeField] protected int _reward;
        [SerializeField] private string _hitAudioKey;
        
        public Action OnClick;

        public void OnMouseDown()
        {
            // Clicks that land on UI in front of the target are ignored.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            ClickOnTarget();
        }

        private void ClickOnTarget()
        {
            new ClickOnTargetMessage(this).Publish();
            OnClick?.Invoke();
        }

        public int GetReward()
        {
            return _reward;
        }

        public string GetHitAudioKey()
        {
            return _hitAudioKey;
        }
    }
}
