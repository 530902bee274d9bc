using UnityEngine;

/// <summary>
/// One end-of-dialogue choice. Reputation changes only when modifyReputation is set and npcName is
/// not empty.
/// </summary>
[System.Serializable]
public class DialogueOption
{
    [Tooltip("Text displayed on the dialogue option button.")]
    public string optionText;

    [Tooltip("Next dialogue to start if this option is chosen.")]
    public Dialogue nextDialogue;

    [Header("Reputation Change")]
    [Tooltip("Does this choice affect reputation?")]
    public bool modifyReputation; // Whether to modify reputation

    [Tooltip("Amount of reputation change (positive or negative).")]
    public int reputationChange; // Reputation change value

    [Tooltip("NPC whose reputation should be modified.")]
    public string npcName; // The NPC to modify reputation for
}
