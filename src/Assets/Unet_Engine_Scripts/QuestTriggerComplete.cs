/*
 * Completes a named quest when Pickup is called, then removes a chosen object. The removal happens
 * right away, or, if a timeline is assigned and has not yet played, after that timeline stops.
 */
using UnityEngine;
using UnityEngine.Playables;

public class QuestTriggerComplete : MonoBehaviour
{
    [Header("Quest Settings")]
    public string questNameToComplete;

    [Header("Timeline Settings")]
    [Tooltip("Timeline to play after completing the quest.")]
    public PlayableDirector timelineDirector;
    [Tooltip("The GameObject to remove after the timeline finishes.")]
    public GameObject objectToRemove;

    private bool hasPlayedTimeline;

    public void Pickup()
    {
        if (QuestManager.Instance != null)
        {
            QuestManager.Instance.CompleteQuest(questNameToComplete);
            Debug.Log($"Quest triggered to complete: {questNameToComplete}");

            // Once the timeline has played, later Pickup calls skip it and remove the object
            // immediately.
            if (timelineDirector != null && !hasPlayedTimeline)
            {
                timelineDirector.Play();
                hasPlayedTimeline = true;
                timelineDirector.stopped += OnTimelineStopped;
            }
            else
            {
                RemoveObject();
            }
        }
        else
        {
            Debug.LogError("QuestManager instance not found!");
        }
    }

    private void OnTimelineStopped(PlayableDirector director)
    {
        // Unsubscribes first so that the handler runs once for each subscription made in Pickup.
        timelineDirector.stopped -= OnTimelineStopped;
        RemoveObject();
    }

    private void RemoveObject()
    {
        if (objectToRemove != null)
        {
            Destroy(objectToRemove);
        }
    }
}
