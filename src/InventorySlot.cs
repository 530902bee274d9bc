/*
 * A single stack: an item reference and a count, with its weight derived as unit weight times
 * quantity.
 */
using System;
using UnityEngine;

[Serializable]
public class InventorySlot
{
    public Item item;
    public int quantity;

    public bool CanAddItem(Item newItem)
    {
        return item == null || (item == newItem && quantity < newItem.maxStack);
    }

    public float slotWeight => item != null ? item.weight * quantity : 0;
}
