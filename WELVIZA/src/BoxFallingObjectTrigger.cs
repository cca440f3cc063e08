/*
 * Reacts to collectable objects entering this trigger by handing this trigger's collider to the
 * object's InteractWithItem component, which calls back AddGold or DishesInteract. Both paths play
 * a short explosion at the item, publish a hit message and destroy the item, and AddGold also
 * shows the next hidden gold bag.
 */
using UnityEngine;
using WELVIZA.Messages;

public class BoxFallingObjectTrigger : MonoBehaviour
{

    [SerializeField] private GameObject[] _goldBags = new GameObject[3];

    [SerializeField] private ParticleSystem _explosion;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Collectable") { return; }

        
        other.gameObject?.GetComponent<InteractWithItem>().InteractWithGoldBox(gameObject.GetComponent<Collider>());
    }

    public void AddGold(Collider collider)
    {
        InteractableDestroyItem(collider);
        
        ActivateGoldenBag();
    }

    private void ActivateGoldenBag()
    {
        // Shows the first inactive bag in array order and stops there; once every bag is active, a
        // call changes nothing.
        foreach (var bag in _goldBags)
        {
            if (!bag.active)
            {
                bag.SetActive(true);
                return;
            }
        }
    }
    
    public void DishesInteract(Collider collider)
    {
        InteractableDestroyItem(collider);
    }

    private void InteractableDestroyItem(Collider item)
    {
        Destroy(Instantiate(_explosion, item.gameObject.transform.position, Quaternion.identity).gameObject, 1.5f);
        ThrowableObjectHitMessage message = default;
        message.Publish();
        Destroy(item.gameObject);

    }
}
