/*
 * Invokes the UnityEvent set in the Inspector each time the component is disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using WELVIZA.Architecture;

[AddComponentMenu("Event/Custom/OnDisableEvent")]
public class OnDisableEvent : BaseMonoBehaviour
{
    [SerializeField] private UnityEvent _action;

    private void OnDisable()
    {
        _action?.Invoke();
    }
}
