/*
 * Holds a fixed list of backpack slots plus one special slot, and keeps a cached total weight that
 * is recomputed after every change, just before listeners are told through onInventoryUpdated.
 * AddItem checks weight and total free capacity before touching anything, then tops up matching
 * stacks before filling empty slots. A call that passes those checks places the whole quantity;
 * one that fails them changes nothing. MoveItem shifts all or part of a stack between two slots,
 * merging into a matching stack up to its limit. Other components reach the manager through the
 * static Instance that Awake assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public static InventoryManager Instance { get; private set; }
    
    [Header("Inventory Settings")]
    public int backpackSize = 20;
    public float maxWeight = 50f;
    
    [SerializeField]
    public List<InventorySlot> backpackSlots = new List<InventorySlot>();
    public InventorySlot specialSlot;
    
    public float CurrentWeight { get; private set; }
    public Action onInventoryUpdated;

    void Awake()
    {
        // Each Awake overwrites Instance, so the most recently awakened manager is the one others
        // reach.
        Instance = this;
        // Slots are appended to whatever the list already holds, after any serialized entries.
        InitializeSlots();
        CalculateTotalWeight();
    }

    void InitializeSlots()
    {
        // Create backpack slots
        for (int i = 0; i < backpackSize; i++)
        {
            backpackSlots.Add(new InventorySlot());
        }
    }

    public bool AddItem(Item item, int quantity = 1)
    {
        // Example: maxWeight 50, CurrentWeight 48, adding three items of weight 1 gives 51 > 50,
        // so nothing is added.
        if (CurrentWeight + (item.weight * quantity) > maxWeight)
            return false;

        // All or nothing: a stack that doesn't fit stays whole where it was
        if (backpackSlots.Sum(s => s.CanAddItem(item) ? item.maxStack - s.quantity : 0) < quantity)
            return false;

        // Try to stack existing items
        foreach (InventorySlot slot in backpackSlots)
        {
            // CanAddItem is also true for empty slots, so the item comparison limits this pass to
            // existing stacks of the same item.
            if (slot.CanAddItem(item) && slot.item == item)
            {
                int addAmount = Mathf.Min(item.maxStack - slot.quantity, quantity);
                slot.quantity += addAmount;
                quantity -= addAmount;
                if (quantity <= 0) break;
            }
        }

        // Add new items to empty slots
        while (quantity > 0)
        {
            // Example: 25 items with maxStack 10 fill three empty slots with 10, 10 and 5.
            InventorySlot emptySlot = backpackSlots.Find(s => s.item == null);
            if (emptySlot == null) return false;

            int addAmount = Mathf.Min(item.maxStack, quantity);
            emptySlot.item = item;
            emptySlot.quantity = addAmount;
            quantity -= addAmount;
        }

        CalculateTotalWeight();
        onInventoryUpdated?.Invoke();
        return true;
    }

    public void MoveItem(InventorySlot fromSlot, InventorySlot toSlot, int quantity = -1)
    {
        // A quantity of -1 means the whole stack, and zero does nothing.
        if (fromSlot.item == null || quantity == 0) return;

        if (quantity == -1) quantity = fromSlot.quantity;
        quantity = Mathf.Min(quantity, fromSlot.quantity);

        // Handle placement rules
        if ((toSlot.item == null || toSlot.item == fromSlot.item && 
            toSlot.quantity + quantity <= toSlot.item.maxStack))
        {
            // Reached when the target is empty or, since && binds tighter than ||, holds the same
            // item with room for the whole amount.
            Item tempItem = fromSlot.item;
            
            fromSlot.quantity -= quantity;
            if (fromSlot.quantity <= 0) fromSlot.item = null;

            if (toSlot.item == null)
            {
                toSlot.item = tempItem;
                toSlot.quantity = quantity;
            }
            else
            {
                toSlot.quantity += quantity;
            }
        }
        else if (toSlot.item == fromSlot.item)
        {
            // Stack overflow handling
            int remainingSpace = toSlot.item.maxStack - toSlot.quantity;
            // Same item but too little room, so only the free space moves: maxStack 10, target
            // holding 7, moving 5 sends 3 and leaves 2.
            int toAdd = Mathf.Min(remainingSpace, quantity);
            
            toSlot.quantity += toAdd;
            fromSlot.quantity -= toAdd;
            if (fromSlot.quantity <= 0) fromSlot.item = null;
        }

        // Runs even when the slots hold different items and nothing moved, so listeners still
        // refresh.
        CalculateTotalWeight();
        onInventoryUpdated?.Invoke();
    }

    void CalculateTotalWeight()
    {
        // specialSlot is read directly, so it must already be assigned when Awake calls this.
        CurrentWeight = specialSlot.slotWeight + 
            backpackSlots.Sum(slot => slot.slotWeight);
    }
}
