using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem;

/// <summary>
/// Plays this NPC's dialogues in list order, one per successful start, after turning the player to
/// face the NPC.
/// </summary>
public class DialogueTrigger : MonoBehaviour
{
    [Header("Dialogue Settings")]
    [Tooltip("Unique ID for this NPC (must be unique across all DialogueTriggers).")]
    public string npcID; // Unique identifier for the NPC
    [Header("Dialogue Settings")]
    [Tooltip("List of dialogues for this NPC")]
    public List<Dialogue> dialogues; // List of dialogues for the NPC
    public int currentDialogueIndex = 0; // Current index of dialogue to start

    [Tooltip("Should interaction require a key press?")]
    public bool requireKeyPress = false;

    [Header("Input Actions (New Input System)")]
    public InputActionProperty interactAction; // Key to start dialogue
    public InputActionProperty advanceDialogueAction; // Key to advance dialogue

    [Header("Trigger Settings")]
    [Tooltip("Should dialogue start automatically on entry?")]
    public bool triggerOnEnter = true;

    [Header("Rotation Settings")]
    [Tooltip("Duration for smooth player rotation before dialogue starts (seconds)")]
    public float rotationDuration = 0.5f; // Duration of the rotation

    private bool playerInRange = false; // Indicates whether the player is in range
    private bool isRotating = false; // Indicates whether the player is being turned to the NPC

    [Header("Collider Toggle")]
    [Tooltip("Collider to disable when a quest isn't completed")]
    public Collider toggleCollider;  // Collider to disable when a quest isn't completed

    private void OnEnable()
    {
        interactAction.action.Enable();
        advanceDialogueAction.action.Enable();
    }

    private void OnDisable()
    {
        interactAction.action.Disable();
        advanceDialogueAction.action.Disable();
        isRotating = false; // Disabling stops the rotation coroutine
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;

        playerInRange = true;  // Player entering the dialogue area
        // With requireKeyPress set, entering never starts a dialogue even when triggerOnEnter is
        // true.
        if (triggerOnEnter && !requireKeyPress)
        {
            TryStartDialogue();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player")) return;

        playerInRange = false;  // Player leaving the dialogue area
    }

    private void Update()
    {
        if (!playerInRange) return;

        if (requireKeyPress && interactAction.action.WasPressedThisFrame())
        {
            TryStartDialogue();
        }

        // Advancing works only while the player stays inside this trigger.
        if (IsDialogueActive() && advanceDialogueAction.action.WasPressedThisFrame())
        {
            DialogueManager.Instance.DisplayNextSentence(); // Move to next sentence
        }
    }

    private void TryStartDialogue()
    {
        // Don't start a dialogue over the one under way (the turn, its lines, options or quest offer)
        DialogueManager manager = DialogueManager.Instance;
        if (isRotating || IsDialogueActive() || (manager != null && (manager.dialogueOptionsPanel.activeSelf || manager.questOfferPanel.activeSelf)))
            return;

        if (dialogues == null || dialogues.Count == 0)
        {
            Debug.LogWarning("No dialogues assigned to this NPC.");
            return;
        }

        // Once the index passes the end, every dialogue has been used and nothing resets it.
        if (currentDialogueIndex >= dialogues.Count)
        {
            Debug.Log("All dialogues have been completed.");
            return;
        }

        Dialogue currentDialogue = dialogues[currentDialogueIndex];

        // Check if the required quest is completed before starting the dialogue
        if (!string.IsNullOrEmpty(currentDialogue.requiredQuestName))
        {
            // QuestManager.Instance must exist whenever requiredQuestName is set.
            if (!QuestManager.Instance.IsQuestCompleted(currentDialogue.requiredQuestName))
            {
                Debug.Log($"Nie można rozpocząć dialogu. Wymagany quest '{currentDialogue.requiredQuestName}' nie został ukończony.");
                return;
            }
        }

        // Sprawdzenie, czy poprzedni dialog wymaga zakończenia questu
        if (currentDialogueIndex > 0)
        {
            // Gate on the previous dialogue's quest, but only if that dialogue was flagged
            // requiresQuestCompletion.
            Dialogue previousDialogue = dialogues[currentDialogueIndex - 1];

            if (previousDialogue.hasQuest && previousDialogue.quest != null && previousDialogue.requiresQuestCompletion)
            {
                if (!QuestManager.Instance.IsQuestCompleted(previousDialogue.quest.questName))
                {
                    Debug.Log($"Nie można rozpocząć dialogu {currentDialogueIndex}. Quest '{previousDialogue.quest.questName}' nie został ukończony.");
                    return;
                }
            }
        }

        // Sprawdzenie questu zawartego w aktualnym dialogu
        if (currentDialogue.hasQuest && currentDialogue.quest != null && currentDialogue.requiresQuestCompletion)
        {
            // A blocked start disables toggleCollider. It is re-enabled only when this same check
            // later passes.
            if (!QuestManager.Instance.IsQuestCompleted(currentDialogue.quest.questName))
            {
                Debug.Log($"Quest '{currentDialogue.quest.questName}' nie jest ukończony. Dialog zablokowany.");
                if (toggleCollider != null)
                    toggleCollider.enabled = false;
                return;
            }
            else
            {
                if (toggleCollider != null)
                    toggleCollider.enabled = true;
            }
        }

        // Rozpocznij dialog
        StartCoroutine(RotatePlayerAndStartDialogue(currentDialogue));
        // The index advances when the turn begins, so the dialogue counts as used even if no
        // player is found and StartDialogue never runs.
        currentDialogueIndex++; // Advance to the next dialogue
    }

    /// <summary>
    /// Turns the player's yaw toward the NPC over rotationDuration, then hands the dialogue to the
    /// manager.
    /// </summary>
    private IEnumerator RotatePlayerAndStartDialogue(Dialogue dialogue)
    {
        Transform player = GameObject.FindGameObjectWithTag("Player")?.transform;
        if (player == null)
        {
            Debug.LogError("Player not found! Ensure the Player has the correct tag.");
            yield break;
        }

        Vector3 directionToNPC = (transform.position - player.position).normalized;
        directionToNPC.y = 0;

        // Zero when the NPC is straight above or below the player. LookRotation needs a non-zero
        // vector.
        if (directionToNPC == Vector3.zero)
        {
            directionToNPC = player.forward; // Default direction
        }

        Quaternion startRotation = player.rotation;
        Quaternion targetRotation = Quaternion.LookRotation(directionToNPC);

        isRotating = true;
        float elapsed = 0f;
        // A rotationDuration of 0 or less skips the loop and snaps the player to the target.
        while (elapsed < rotationDuration)
        {
            player.rotation = Quaternion.Slerp(startRotation, targetRotation, elapsed / rotationDuration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        player.rotation = targetRotation; // Ensure final rotation
        isRotating = false;

        DialogueManager.Instance?.StartDialogue(dialogue);
    }

    /// <summary>
    /// False when there is no manager or no panel.
    /// </summary>
    private bool IsDialogueActive()
    {
        return DialogueManager.Instance?.dialoguePanel != null && DialogueManager.Instance.dialoguePanel.activeSelf;
    }
}
