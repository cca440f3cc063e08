/*
 * Publishes the configured default epoch in an EpochChangedMessage each time the component is
 * enabled.
 */
using UnityEngine;
using WELVIZA.Messages;

public class DefaultEpochSender : MonoBehaviour
{
    private void OnEnable()
    {
        new EpochChangedMessage(_defaultEpoch).Publish();
    }

    [SerializeField] private int _defaultEpoch;
}
