/*
 * A shared tooltip panel reached through the static Instance. Awake registers the panel and hides
 * it, ShowTooltip shows it and fills its three text fields, and HideTooltip deactivates it again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TooltipDisplay : MonoBehaviour
{
    public static TooltipDisplay Instance { get; private set; }

    [Header("UI References")]
    public GameObject tooltipPanel;
    public TMP_Text headerText;
    public TMP_Text descriptionText;
    public TMP_Text statsText;

    void Awake()
    {
        Instance = this;
        HideTooltip();
    }

    public void ShowTooltip(string header, string description, string stats)
    {
        tooltipPanel.SetActive(true);
        headerText.text = header;
        descriptionText.text = description;
        statsText.text = stats;
    }

    public void HideTooltip()
    {
        tooltipPanel.SetActive(false);
    }
}
