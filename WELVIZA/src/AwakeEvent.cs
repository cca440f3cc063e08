/*
 * Invokes the UnityEvent set in the Inspector once, when the component's Awake runs.
 */
using UnityEngine;
using UnityEngine.Events;
using WELVIZA.Architecture;

[AddComponentMenu("Event/Custom/AwakeEvent")]
public class AwakeEvent : BaseMonoBehaviour
{
    [SerializeField] private UnityEvent _action;

    private void Awake()
    {
        _action?.Invoke();
    }
}
