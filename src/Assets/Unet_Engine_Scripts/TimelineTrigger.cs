/*
 * When a Player-tagged collider first enters this trigger, it plays the assigned timeline and
 * completes a named quest. Once the timeline stops, it destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimelineTrigger : MonoBehaviour
{

    [Tooltip("PlayableDirector component that plays the timeline.")]
    public PlayableDirector timeline;

    [Header("Quest Settings")]
    public string questNameToComplete;

    private bool hasPlayed;

    private void OnEnable()
    {
        if (timeline != null)
        {
            timeline.stopped += OnTimelineStopped;
        }
    }

    private void OnDisable()
    {
        if (timeline != null)
        {
            timeline.stopped -= OnTimelineStopped;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // hasPlayed is set only when a timeline is assigned, so without one the quest completion
        // is attempted on every Player entry.
        if (!hasPlayed && other.CompareTag("Player"))
        {
            if (timeline != null)
            {
                timeline.Play();
                hasPlayed = true;
                Debug.Log("Timeline started.");
            }
            else
            {
                Debug.LogError("PlayableDirector (timeline) is not assigned.");
            }

            if (QuestManager.Instance != null)
            {
                // This runs even when no timeline is assigned; it does not wait for the timeline
                // to finish.
                QuestManager.Instance.CompleteQuest(questNameToComplete);
                Debug.Log($"Quest triggered to complete: {questNameToComplete}");
            }
            else
            {
                Debug.LogError("QuestManager instance not found!");
            }
        }
    }

    private void OnTimelineStopped(PlayableDirector director)
    {
        Debug.Log("Timeline finished. Destroying object.");
        // Destroying the GameObject also disables this component, so OnDisable removes the
        // subscription.
        Destroy(gameObject);
    }
}
