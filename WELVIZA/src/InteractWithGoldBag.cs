/*
 * Helping thrown item: an enemy it touches is healed to full through GetHeal, and a gold box
 * receives it through AddGold.
 */
using UnityEngine;
 
public class InteractWithGoldBag : InteractWithItem
{
    public override void InteractWithCharacter(Collider character)
    {
        var enemy = character.gameObject?.GetComponent<FallinObjectTrigger>();
        enemy.GetHeal(this.gameObject.GetComponent<Collider>());
    }
    
    public override void InteractWithGoldBox(Collider goldBox)
    {
        var box = goldBox?.GetComponent<BoxFallingObjectTrigger>();
        box.AddGold(this.gameObject.GetComponent<Collider>());
    }
}
