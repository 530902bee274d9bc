/*
 * Adds its item stack to the inventory and destroys itself only if the whole quantity fit.
 */
using UnityEngine;

public class PickableItem : MonoBehaviour
{
    public Item item;
    public int quantity = 1;
    
    public void PickUp()
    {
        if (InventoryManager.Instance.AddItem(item, quantity))
        {
            Destroy(gameObject);
        }
    }
}
