/*
 * Invokes the UnityEvent set in the Inspector each time the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using WELVIZA.Architecture;

[AddComponentMenu("Event/Custom/OnEnableEvent")]
public class OnEnableEvent : BaseMonoBehaviour
{
    [SerializeField] private UnityEvent _action;

    private void OnEnable()
    {
        _action?.Invoke();
    }
}
