/*
 * Damaging thrown item: an enemy it touches loses hp through GetHurt, and a gold box gets
 * DishesInteract, each given this item's collider.
 */
using UnityEngine;
 
public class InteractWithDishes : InteractWithItem
{
    public override void InteractWithCharacter(Collider character)
    {
        var enemy = character.gameObject?.GetComponent<FallinObjectTrigger>();
        enemy.GetHurt(this.gameObject.GetComponent<Collider>());
    }
    
    public override void InteractWithGoldBox(Collider goldBox)
    {
        var box = goldBox?.GetComponent<BoxFallingObjectTrigger>();
        box.DishesInteract(this.gameObject.GetComponent<Collider>());
    }
}
