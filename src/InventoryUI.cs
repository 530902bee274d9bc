/*
 * Builds one UISlot per backpack slot plus one for the special slot, each under its own panel. It
 * redraws all of them, along with the weight label, whenever the inventory raises
 * onInventoryUpdated. It relies on InventoryManager.Instance already being set in Awake when this
 * Start runs. It also creates a tooltip from the prefab when no TooltipDisplay exists yet.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryUI : MonoBehaviour
{
    [Header("UI References")]
    public GameObject slotPrefab;
    public Transform backpackPanel;
    public Transform specialSlotPanel;
    public TMPro.TMP_Text weightText;
    
    [Header("Tooltip Settings")]
    public GameObject tooltipPrefab;
    
    private InventoryManager inventory;
    private List<UISlot> uiSlots = new List<UISlot>();

    void Start()
    {
        inventory = InventoryManager.Instance;
        InitializeUI();
        InitializeTooltip();
        // Initialize draws each slot once, and this subscription refreshes them on every later
        // change.
        inventory.onInventoryUpdated += UpdateUI;
    }

    void InitializeUI()
    {
        // Create backpack slots
        foreach (InventorySlot slot in inventory.backpackSlots)
        {
            GameObject slotObj = Instantiate(slotPrefab, backpackPanel);
            UISlot uiSlot = slotObj.GetComponent<UISlot>();
            uiSlot.Initialize(slot);
            uiSlots.Add(uiSlot);
        }

        // Create special slot
        GameObject specialObj = Instantiate(slotPrefab, specialSlotPanel);
        UISlot specialUISlot = specialObj.GetComponent<UISlot>();
        specialUISlot.Initialize(inventory.specialSlot);
        specialUISlot.isSpecialSlot = true;
        uiSlots.Add(specialUISlot);
    }

    void InitializeTooltip()
    {
        // Create tooltip prefab if needed
        if (TooltipDisplay.Instance == null)
        {
            Instantiate(tooltipPrefab, transform.root);
        }
    }

    void UpdateUI()
    {
        foreach (UISlot uiSlot in uiSlots)
        {
            uiSlot.UpdateSlot();
        }
        
        // Example: a current weight of 12.34 with maxWeight 50 shows "12.3/50kg".
        weightText.text = $"{inventory.CurrentWeight:0.0}/{inventory.maxWeight}kg";
    }
}
