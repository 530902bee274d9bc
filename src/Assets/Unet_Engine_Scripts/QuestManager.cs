/*
 * Keeps quest state in a singleton that survives scene loads: active quests keyed by name, the
 * names of completed quests, and one spawned UI entry per active quest. AddQuest rejects names
 * that are already active or completed, stores the quest, raises OnQuestAdded and builds its UI
 * entry. CompleteQuest moves a quest from active to completed, rewards the quest's NPC through
 * ReputationManager, plays a sound, raises OnQuestCompleted, removes the UI entry and asks
 * SaveLoadManager to save. The quest name is the shared key for all of these collections.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using System.Linq;

[Serializable]
public class Quest
{
    public string questName;
    [TextArea(3, 10)]
    public string description;
    public bool isCompleted;
    public string npcName;
    /// <summary>
    /// Passed to ReputationManager for npcName on completion, but only when npcName is non-empty.
    /// </summary>
    public int reputationPoints = 10;
}
public class QuestManager : MonoBehaviour
{
    [Header("Audio Settings")]
    [Tooltip("Sound to play when a quest is completed.")]
    public AudioClip questCompleteSound;
    private AudioSource audioSource;

    [Header("Active Quests")]
    public Dictionary<string, Quest> activeQuests = new Dictionary<string, Quest>();

    [Header("Completed Quests")]
    public HashSet<string> completedQuestNames = new HashSet<string>();

    /// <summary>
    /// Maps a quest name to its spawned UI object so that completion can find and destroy it.
    /// </summary>
    private Dictionary<string, GameObject> questUIElements = new Dictionary<string, GameObject>();

    [Header("UI Elements")]
    [SerializeField] private GameObject questUIPrefab;
    [SerializeField] private Transform questUIParent;

    public static QuestManager Instance { get; private set; }

    public event Action<Quest> OnQuestAdded;
    public event Action<Quest> OnQuestCompleted;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A duplicate manager destroys its own object and returns before any AudioSource is
            // looked up or added.
            Destroy(gameObject);
            return;
        }
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null) // Unity's == null, which ?? skips
            audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void AddQuest(Quest quest)
    {
        if (quest == null)
        {
            Debug.LogWarning("Attempted to add a null quest!");
            return;
        }

        // The quest name is used as a dictionary and set key, so questName must not be null.
        if (activeQuests.ContainsKey(quest.questName) || completedQuestNames.Contains(quest.questName))
        {
            Debug.LogWarning($"Quest '{quest.questName}' is already active or completed.");
            return;
        }

        activeQuests[quest.questName] = quest;
        Debug.Log($"Quest added: {quest.questName}");
        OnQuestAdded?.Invoke(quest);
        UpdateQuestUI(quest);
    }

    public void CompleteQuest(string questName)
    {
        if (!activeQuests.TryGetValue(questName, out Quest quest))
        {
            Debug.LogWarning($"Quest '{questName}' not found in active quests!");
            return;
        }

        quest.isCompleted = true;
        activeQuests.Remove(questName);
        completedQuestNames.Add(questName);

        Debug.Log($"Quest completed: {quest.questName}");

        if (!string.IsNullOrEmpty(quest.npcName))
        {
            ReputationManager.Instance?.AddReputation(quest.npcName, quest.reputationPoints);
        }

        if (questCompleteSound != null)
        {
            audioSource.PlayOneShot(questCompleteSound);
        }

        OnQuestCompleted?.Invoke(quest);
        UpdateQuestUI(quest);

        // Saving happens after the name has been added to completedQuestNames, so the written file
        // already includes this completion.
        SaveLoadManager.Instance?.SaveGame();

    }

    private void UpdateQuestUI(Quest quest)
    {
        if (questUIPrefab == null || questUIParent == null)
        {
            Debug.LogWarning("Quest UI Prefab or Parent is not assigned!");
            return;
        }

        // A completed quest only loses its UI entry; an active quest gets a new one.
        if (quest.isCompleted)
        {
            if (questUIElements.TryGetValue(quest.questName, out GameObject uiElement))
            {
                Destroy(uiElement);
                questUIElements.Remove(quest.questName);
            }
            return;
        }

        GameObject uiInstance = Instantiate(questUIPrefab, questUIParent);

        uiInstance.transform.localScale = Vector3.one;
        TextMeshProUGUI[] texts = uiInstance.GetComponentsInChildren<TextMeshProUGUI>();
        // Text is filled only when the prefab has at least two TextMeshProUGUI children, in
        // hierarchy order: the first gets the name and the second the description.
        if (texts.Length >= 2)
        {
            texts[0].text = quest.questName;
            texts[1].text = quest.description;
        }

        questUIElements[quest.questName] = uiInstance;
    }

    public Quest GetQuestByName(string questName)
    {
        // Returns null for completed or unknown names, because only active quests are searched.
        return activeQuests.TryGetValue(questName, out Quest quest) ? quest : null;
    }

    public bool IsQuestCompleted(string questName)
    {
        return completedQuestNames.Contains(questName);
    }
}
