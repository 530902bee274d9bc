/*
 * When Pickup is called, asks QuestManager to complete the quest named in questNameToComplete, and
 * logs an error if no QuestManager instance exists.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour
{
    [Header("Quest Settings")]
    public string questNameToComplete;  // Nazwa questu, który zostanie zaktualizowany

    public void Pickup()
    {
        if (QuestManager.Instance != null)
        {
            QuestManager.Instance.CompleteQuest(questNameToComplete);
            Debug.Log($"Quest triggered to complete: {questNameToComplete}");
        }
        else
        {
            Debug.LogError("QuestManager instance not found!");
        }
    }
}
