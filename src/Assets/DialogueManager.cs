/*
 * Runs one dialogue at a time as a persistent singleton. StartDialogue freezes the player, queues
 * the dialogue's lines and types each one out letter by letter. DisplayNextSentence either
 * finishes the line being typed at once or moves on to the next line. When the queue empties,
 * EndDialogue shows the first two options, or else an uncompleted quest offer, or else gives
 * movement back. Movement stays off until SelectOption, AcceptQuest or DeclineQuest ends the flow,
 * and an option with a next dialogue restarts the cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One spoken line: speaker fills the name label and sentence is typed into the dialogue text.
/// </summary>
[System.Serializable]
public class DialogueLine
{
    [Tooltip("Imię rozmówcy (np. NPC lub Gracz)")]
    public string speaker;

    [TextArea(3, 10), Tooltip("Treść wypowiedzi")]
    public string sentence;
}

[System.Serializable]
public class Dialogue
{
    [Tooltip("Czy ten dialog oferuje zadanie?")]
    public bool hasQuest;

    [Tooltip("Opcjonalne zadanie oferowane w tym dialogu.")]
    public Quest quest;

    [Tooltip("Czy gracz musi ukończyć ten quest, aby rozpocząć dialog?")]
    public bool requiresQuestCompletion;

    [Tooltip("Quest that must be completed before any dialogue can be started")]
    public string requiredQuestName; // Name of the quest that must be completed

    [Tooltip("Lista linii dialogowych w kolejności")]
    public List<DialogueLine> lines;

    /// <summary>
    /// EndDialogue shows options only when there are at least two, and only the first two reach the
    /// buttons. A single option is passed over, and the quest offer check runs instead.
    /// </summary>
    [Tooltip("Dialogue options to choose from at the end of the dialogue. Must contain at least 2 options if used.")]
    public List<DialogueOption> options;
}

public class DialogueManager : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject dialoguePanel;    // Główny panel dialogowy
    public TMP_Text speakerNameText;    // UI: Wyświetanie nazwy rozmówcy
    public TMP_Text dialogueText;       // UI: Wyświetanie dialogu
    public GameObject dialogueOptionsPanel; // Panel z opcjami dialogowymi
    public Button optionButton1;        // Przycisk dla opcji 1
    public Button optionButton2;        // Przycisk dla opcji 2
    public TMP_Text optionButton1Text;  // UI: Tekst dla opcji 1
    public TMP_Text optionButton2Text;  // UI: Tekst dla opcji 2
    public GameObject questOfferPanel; // Panel dla zadań
    public TMP_Text questOfferText; // UI: Treść zadania

    [Header("Typing Settings")]
    public float typingSpeed = 0.05f;   // Prędkość pisania
    public float waitTimeAfterSentence = 0.5f; // Czas oczekiwania przed przejściem do kolejnej wypowiedzi

    [Header("Audio Settings")]
    public AudioSource audioSource;    // Odtwarzanie dźwięku
    public AudioClip letterSound;      // Dźwięk litery
    public float letterSoundVolume = 1f; // Głośność dźwięku dla poszczególnych liter

    /// <summary>
    /// Refilled on each StartDialogue and consumed front to back, one line per advance.
    /// </summary>
    private Queue<DialogueLine> linesQueue;   // Kolejka linii dialogowych
    private Coroutine typingCoroutine;        // Korutyna pisania tekstu
    private bool isTyping;                    // Flaga informująca o trwającym pisaniu tekstu
    /// <summary>
    /// Kept so that StopTypingAnimation can show the whole line at once.
    /// </summary>
    private string currentSentence = "";      // Aktualna wypowiedź
    private Quest currentOptionalQuest;       // Aktualne zadanie do zaoferowania
    private Dialogue currentDialogue;         // Aktualny dialog
    private FPSController player;

    public static DialogueManager Instance { get; private set; }

    private void Awake()
    {
        // A second manager destroys itself and returns before wiring its buttons, so only the
        // first instance has listeners.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        linesQueue = new Queue<DialogueLine>();
        player = FindObjectOfType<FPSController>();

        // Indices 0 and 1 match the two option entries that ShowDialogueOptions writes onto the
        // buttons.
        optionButton1.onClick.AddListener(() => SelectOption(0));
        optionButton2.onClick.AddListener(() => SelectOption(1));
    }

    public void StartDialogue(Dialogue dialogue)
    {
        currentDialogue = dialogue;
        dialoguePanel.SetActive(true);
        dialogueOptionsPanel.SetActive(false);
        questOfferPanel.SetActive(false);
        if (player != null)
        {
            player.SetMovementEnabled(false);
        }


        // Czyścimy kolejkę i dodajemy nowe linie dialogowe
        linesQueue.Clear();
        foreach (DialogueLine line in dialogue.lines)
        {
            linesQueue.Enqueue(line);
        }

        // The quest is offered only when hasQuest is set; a quest assigned while hasQuest is false
        // is not offered.
        currentOptionalQuest = dialogue.hasQuest ? dialogue.quest : null;
        DisplayNextSentence();
    }

    public void DisplayNextSentence()
    {
        // A press while typing only completes the current line and the next press advances, so one
        // input both skips and continues.
        if (isTyping)
        {
            StopTypingAnimation();
            return;
        }

        if (linesQueue.Count == 0)
        {
            EndDialogue();
            return;
        }

        DialogueLine line = linesQueue.Dequeue();
        speakerNameText.text = line.speaker;
        currentSentence = line.sentence;

        typingCoroutine = StartCoroutine(TypeSentence(currentSentence));
    }

    private IEnumerator TypeSentence(string sentence)
    {
        isTyping = true;
        dialogueText.text = "";   // Czyścimy tekst przed rozpoczęciem animacji

        foreach (char letter in sentence)   // Litera po literze
        {
            dialogueText.text += letter;
            PlayLetterSound();
            // Delay per letter: at 0.05 a 40-character line takes about 2 seconds to appear.
            yield return new WaitForSeconds(typingSpeed);
        }

        isTyping = false;
    }

    private void PlayLetterSound()
    {
        if (audioSource && letterSound)
        {
            // Each letter gets its own pitch between 0.8 and 1.2, and that pitch stays set on the
            // shared AudioSource afterwards.
            audioSource.pitch = Random.Range(0.8f, 1.2f);  // Dynamiczny pitch na drobne różnice w dźwięku
            audioSource.PlayOneShot(letterSound, letterSoundVolume);
        }
    }

    private void StopTypingAnimation()
    {
        if (typingCoroutine != null)
        {
            StopCoroutine(typingCoroutine);
            dialogueText.text = currentSentence;   // Natychmiast wyświetl tekst
            isTyping = false;
            typingCoroutine = null;
        }
    }

    public void EndDialogue()
    {
        dialoguePanel.SetActive(false);

        // Options take priority over the quest offer, so a dialogue with both shows only the
        // options.
        if (currentDialogue.options != null && currentDialogue.options.Count >= 2)
        {
            ShowDialogueOptions();
        }
        else if (currentOptionalQuest != null && !currentOptionalQuest.isCompleted)
        {
            ShowQuestOffer();
        }
        else
        {
            ResumePlayerMovement();
        }
    }

    private void ShowDialogueOptions()
    {
        dialogueOptionsPanel.SetActive(true);
        optionButton1Text.text = currentDialogue.options[0].optionText;
        optionButton2Text.text = currentDialogue.options[1].optionText;
    }


    private void ShowQuestOffer()
    {
        questOfferText.text = $"Akceptujesz zadanie?\n{currentOptionalQuest.questName}\n{currentOptionalQuest.description}";
        questOfferPanel.SetActive(true);
    }

    public void SelectOption(int optionIndex)
    {
        // Reputation is applied before any follow-up dialogue starts, and is skipped when no
        // ReputationManager instance exists.
        dialogueOptionsPanel.SetActive(false);

        // Pobierz wybraną opcję
        DialogueOption selectedOption = currentDialogue.options[optionIndex];

        // Modyfikacja reputacji
        if (selectedOption.modifyReputation && !string.IsNullOrEmpty(selectedOption.npcName))
        {
            ReputationManager.Instance?.AddReputation(selectedOption.npcName, selectedOption.reputationChange);
            Debug.Log($"Reputation of {selectedOption.npcName} changed by {selectedOption.reputationChange} points.");
        }

        // Chaining keeps the player frozen, since StartDialogue disables movement again.
        if (selectedOption.nextDialogue != null)
        {
            StartDialogue(selectedOption.nextDialogue);
        }
        else
        {
            ResumePlayerMovement();
        }
    }

    public void AcceptQuest()
    {
        QuestManager.Instance?.AddQuest(currentOptionalQuest);
        // Cleared so that a later EndDialogue cannot offer the same quest again.
        currentOptionalQuest = null;
        questOfferPanel.SetActive(false);
        ResumePlayerMovement();
    }

    public void DeclineQuest()
    {
        currentOptionalQuest = null;
        questOfferPanel.SetActive(false);
        ResumePlayerMovement();
    }

    private void ResumePlayerMovement()
    {
        if (player != null)
        {
            player.SetMovementEnabled(true);
        }
    }
}
