/*
 * Draws one InventorySlot as an icon and a count, and turns pointer events into inventory actions.
 * Dragging spawns a floating copy of the icon that follows the pointer until the drag ends.
 * Dropping on another UISlot asks InventoryManager.MoveItem to move the whole stack, or half
 * rounded up when left Shift is held at drop time. Hovering an occupied slot starts a delayed
 * coroutine that shows the item's tooltip only if the pointer is still over the slot.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.InputSystem;

public class UISlot : MonoBehaviour, IBeginDragHandler, IDragHandler, 
    IEndDragHandler, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Image icon;
    public TMP_Text quantityText;
    public bool isSpecialSlot;
    
    [Header("Tooltip Settings")]
    [Tooltip("Delay before showing tooltip in seconds")]
    public float tooltipDelay = 0.5f;
    
    private InventorySlot inventorySlot;
    private GameObject dragIcon;
    private bool isPointerOver;
    private float pointerEnterTime;
    private int splitQuantity;

    public void Initialize(InventorySlot slot)
    {
        inventorySlot = slot;
        UpdateSlot();
    }

    public void UpdateSlot()
    {
        icon.sprite = inventorySlot.item?.icon;
        icon.enabled = inventorySlot.item != null;
        // Counts of 0 and 1 show no number.
        quantityText.text = inventorySlot.quantity > 1 ? inventorySlot.quantity.ToString() : "";
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (inventorySlot.item == null) return;

        // Check if shift is held
        if (Keyboard.current.leftShiftKey.isPressed && inventorySlot.quantity > 1)
        {
            // Split half the items
            splitQuantity = Mathf.CeilToInt(inventorySlot.quantity / 2.0f);
        }
        else
        {
            // Drag the whole stack
            splitQuantity = inventorySlot.quantity;
        }

        // Create drag icon
        dragIcon = new GameObject("Drag Icon");
        dragIcon.transform.SetParent(transform.root);
        Image dragImage = dragIcon.AddComponent<Image>();
        dragImage.sprite = inventorySlot.item.icon;
        // With raycasts off, the pointer reaches the slot underneath, so OnDrop fires on the
        // target slot rather than on the icon.
        dragImage.raycastTarget = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragIcon != null)
        {
            dragIcon.transform.position = eventData.position;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Destroy(dragIcon);
    }

    public void OnDrop(PointerEventData eventData)
    {
        // pointerDrag is the object that received OnBeginDrag, so this is the slot the drag began
        // on; drops from anything without a UISlot are ignored.
        UISlot fromSlot = eventData.pointerDrag?.GetComponent<UISlot>();
        if (fromSlot == null) return;

        // Check if shift is pressed during drop
        if (Keyboard.current.leftShiftKey.isPressed && fromSlot.inventorySlot.quantity > 1)
        {
            // Move half the items
            int moveAmount = Mathf.CeilToInt(fromSlot.inventorySlot.quantity / 2.0f);
            // Example: 7 items with Shift held gives CeilToInt(3.5) = 4 moved and 3 left behind.
            InventoryManager.Instance.MoveItem(
                fromSlot.inventorySlot, inventorySlot, moveAmount);
        }
        else
        {
            // Move entire stack
            InventoryManager.Instance.MoveItem(
                fromSlot.inventorySlot, inventorySlot);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (inventorySlot.item == null) return;
        
        // Empty slots never set this flag, so no tooltip is scheduled for them.
        isPointerOver = true;
        pointerEnterTime = Time.time;
        StartCoroutine(ShowTooltipDelayed());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerOver = false;
        // Clearing the flag also cancels any pending delayed show, because that coroutine checks
        // it on waking.
        TooltipDisplay.Instance.HideTooltip();
    }

    IEnumerator ShowTooltipDelayed()
    {
        // A quick exit and re-entry starts a second coroutine; both read the same flag, so the
        // tooltip appears only if the pointer is still over the slot when one of them wakes.
        yield return new WaitForSeconds(tooltipDelay);
        
        if (isPointerOver && inventorySlot.item != null)
        {
            // Example: weight 0.5 and quantity 3 give "Weight: 0.50 kg" and "Quantity: 3" on two
            // lines.
            string stats = $"Weight: {inventorySlot.item.weight:0.00} kg\n" +
                          $"Quantity: {inventorySlot.quantity}";
            
            TooltipDisplay.Instance.ShowTooltip(
                inventorySlot.item.itemName,
                inventorySlot.item.description,
                stats
            );
        }
    }
}
