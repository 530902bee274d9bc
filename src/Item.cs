/*
 * An asset describing one kind of inventory item: icon, category, name, description, per-unit
 * weight and stack limit. It is created from the editor menu, and slots compare it by reference
 * when stacking.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Item", menuName = "Inventory/Item")]
public class Item : ScriptableObject
{
    [Header("UI Properties")]
    public Sprite icon;

    public enum ItemType
    {
        General,
        KeyItem,
        Weapon,
        Consumable
    }

    [Header("Item Type")]
    [Tooltip("Determines where items can be placed")]
    public ItemType type;

    [Header("Basic Settings")]
    public string itemName = "New Item";
    [TextArea(3, 10)] public string description = "Item description";

    [Header("Inventory Properties")]
    public float weight = 0.1f;
    [Tooltip("Maximum stack size (1 for non-stackable items)")]
    public int maxStack = 1;
}
