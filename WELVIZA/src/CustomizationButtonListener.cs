/*
 * Forwards a Button click as a UnityEvent that carries the slot set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class CustomizationButtonListener : MonoBehaviour
{
    [SerializeField] CustomizationManager.SlotName slotName;

    [SerializeField] private SlotNameEvent onClick;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(()=>
        {
            onClick.Invoke(slotName);
        });
    }
}

/// <summary>
/// A concrete serializable subclass, so an event with a slot parameter can be edited in the
/// inspector.
/// </summary>
[System.Serializable]
public class SlotNameEvent:UnityEvent<CustomizationManager.SlotName>
{
    
}
