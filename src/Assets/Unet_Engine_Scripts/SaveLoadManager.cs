/*
 * Stores game state as indented JSON in one file under Application.persistentDataPath. SaveGame
 * collects the transform of the Player-tagged object, the transform of every NavMeshAIBehavior
 * keyed by object name, the ReputationManager table, QuestManager's active and completed quest
 * names, and each DialogueTrigger's dialogue index. It runs when called (QuestManager calls it on
 * quest completion) and when the application quits. LoadGame reads the file in a coroutine that
 * waits one frame and then writes each part back into the same objects and singletons.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class SaveLoadManager : MonoBehaviour
{
    public static SaveLoadManager Instance { get; private set; }

    private string saveFilePath;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            saveFilePath = Application.persistentDataPath + "/savegame.json";
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// The file is loaded automatically at startup whenever it exists.
    /// </summary>
    private void Start()
    {
        if (File.Exists(saveFilePath))
        {
            LoadGame();
        }
    }

    private void OnApplicationQuit()
    {
        SaveGame();
    }

    public void SaveGame()
    {
        SaveData saveData = new SaveData();

        // Игрок
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            saveData.playerPosition = new SerializableVector3(player.transform.position);
            saveData.playerRotation = new SerializableQuaternion(player.transform.rotation);
            Debug.Log($"Saving player position: {saveData.playerPosition.x}, {saveData.playerPosition.y}, {saveData.playerPosition.z}");
        }
        else
        {
            Debug.LogError("Player not found! Ensure the Player has the correct tag.");
        }

        // NPC
        saveData.npcStates = new List<NpcState>();
        var npcs = FindObjectsOfType<NavMeshAIBehavior>();
        foreach (var npc in npcs)
        {
            NpcState npcState = new NpcState
            {
                npcID = npc.name,
                position = new SerializableVector3(npc.transform.position),
                rotation = new SerializableQuaternion(npc.transform.rotation)
            };
            saveData.npcStates.Add(npcState);
        }

        // Reputation
        saveData.npcReputations = new List<NpcReputationData>();
        // Copies the dictionary, not npcList, so names created by GetReputation or AddReputation
        // are saved too.
        if (ReputationManager.Instance != null)
        {
            foreach (var rep in ReputationManager.Instance.npcReputation)
            {
                saveData.npcReputations.Add(new NpcReputationData
                {
                    npcName = rep.Key,
                    reputation = rep.Value
                });
            }
        }

        // Quest
        saveData.activeQuests = QuestManager.Instance?.activeQuests.Keys.ToList() ?? new List<string>();
        // Without a QuestManager, both quest lists are saved as empty lists rather than null.
        saveData.completedQuests = QuestManager.Instance?.completedQuestNames.ToList() ?? new List<string>();

        // Диалоги
        saveData.npcDialogueStates = new List<NpcDialogueState>();
        foreach (var trigger in FindObjectsOfType<DialogueTrigger>())
        {
            // Triggers with an empty npcID are skipped, because the ID is how loading matches
            // states back to triggers.
            if (!string.IsNullOrEmpty(trigger.npcID))
            {
                saveData.npcDialogueStates.Add(new NpcDialogueState
                {
                    npcID = trigger.npcID,
                    currentDialogueIndex = trigger.currentDialogueIndex
                });
            }
        }

        // Запись в файл
        string jsonString = JsonUtility.ToJson(saveData, true);
        // WriteAllText replaces the whole file on every save.
        File.WriteAllText(saveFilePath, jsonString);
        Debug.Log($"Game saved to: {saveFilePath}");
    }


    public void LoadGame()
    {
        StartCoroutine(LoadGameCoroutine());
    }

    private IEnumerator LoadGameCoroutine()
    {
        if (!File.Exists(saveFilePath))
        {
            Debug.LogError($"Save file not found: {saveFilePath}");
            yield break;
        }

        string jsonString = File.ReadAllText(saveFilePath);
        SaveData data = JsonUtility.FromJson<SaveData>(jsonString);

        // Defers every change to scene objects until the next frame.
        yield return null;

        // Загрузка позиции игрока
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // Position and rotation are applied only together, and only when the player exists.
        if (player != null && data.playerPosition != null && data.playerRotation != null)
        {
            player.transform.position = data.playerPosition.ToVector3();
            player.transform.rotation = data.playerRotation.ToQuaternion();
            Debug.Log($"Loaded player position: {player.transform.position.x}, {player.transform.position.y}, {player.transform.position.z}");
        }
        else
        {
            Debug.LogError("Player not found or position data is null.");
        }

        // Загрузка состояния NPC
        foreach (var npcState in data.npcStates)
        {
            // Each saved state searches all NPCs again by name, and the first object with a
            // matching name receives that state.
            NavMeshAIBehavior npc = FindObjectsOfType<NavMeshAIBehavior>().FirstOrDefault(n => n.name == npcState.npcID);
            if (npc != null)
            {
                npc.transform.position = npcState.position.ToVector3();
                npc.transform.rotation = npcState.rotation.ToQuaternion();
            }
        }

        // Загрузка репутации
        if (ReputationManager.Instance != null && data.npcReputations != null)
        {
            foreach (var repData in data.npcReputations)
            {
                // Saved values overwrite or add entries; names absent from the save keep their
                // current values.
                ReputationManager.Instance.npcReputation[repData.npcName] = repData.reputation;
            }
            ReputationManager.Instance.UpdateNpcListDisplay();
        }

        // Загрузка квестов
        if (QuestManager.Instance != null)
        {
            // Quests are rebuilt from names alone. A restored active quest has only questName set,
            // so reputationPoints is its field default of 10, npcName is empty, and no UI entry or
            // OnQuestAdded event is created.
            QuestManager.Instance.activeQuests.Clear();
            QuestManager.Instance.completedQuestNames.Clear();

            foreach (var questName in data.activeQuests)
            {
                QuestManager.Instance.activeQuests[questName] = new Quest { questName = questName };
            }

            foreach (var questName in data.completedQuests)
            {
                QuestManager.Instance.completedQuestNames.Add(questName);
            }
        }

        // Загрузка диалогов
        var dialogueTriggers = FindObjectsOfType<DialogueTrigger>();
        foreach (var trigger in dialogueTriggers)
        {
            // Find takes the first saved state with this trigger's ID; triggers with no match keep
            // their current index.
            var state = data.npcDialogueStates.Find(s => s.npcID == trigger.npcID);
            if (state != null)
            {
                trigger.currentDialogueIndex = state.currentDialogueIndex;
            }
        }

        Debug.Log($"Game loaded from: {saveFilePath}");
    }



}
