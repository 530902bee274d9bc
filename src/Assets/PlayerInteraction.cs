/*
 * On each press of the interact action, casts a ray from the main camera along its view against
 * interactableLayer. The hit object goes to the first handler that matches: pickable item, quest
 * item, quest trigger, lockable door, plain door, and finally a generic Interactable event.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInteraction : MonoBehaviour
{
    [Header("Interaction Settings")]
    [Tooltip("Maximum distance for interacting with objects.")]
    public float interactDistance = 3f;

    [Tooltip("Layer mask for interactable objects (e.g., Doors, Quest Items, Lockable Doors).")]
    public LayerMask interactableLayer;

    [Tooltip("Input action for interacting (e.g., 'E' key).")]
    public InputActionProperty interactAction;

    private Camera playerCamera;

    private void Awake()
    {
        // Cached once, so the ray follows whichever camera was Camera.main at Awake.
        playerCamera = Camera.main;
    }

    private void OnEnable()
    {
        interactAction.action.Enable();
    }

    private void OnDisable()
    {
        interactAction.action.Disable();
    }

    private void Update()
    {
        if (interactAction.action.triggered)
        {
            TryInteract();
        }
    }

    private void TryInteract()
    {
        // Components are looked up on the hit collider's own GameObject, and the checks run in a
        // fixed order, so an object with several of these components is handled by the earliest
        // match.
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward,
            out RaycastHit hit, interactDistance, interactableLayer))
        {
            PickableItem pickable = hit.collider.GetComponent<PickableItem>();
            if (pickable != null)
            {
                pickable.PickUp();
                return;
            }

            QuestItem questItem = hit.collider.GetComponent<QuestItem>();
            if (questItem != null)
            {
                questItem.Pickup();
                // The quest item's object is destroyed after its quest completes, so it can be
                // used only once.
                Destroy(hit.collider.gameObject);
                return;
            }

            QuestTriggerComplete questTrigger = hit.collider.GetComponent<QuestTriggerComplete>();
            if (questTrigger != null)
            {
                questTrigger.Pickup();
                return;
            }

            LockableDoor lockableDoor = hit.collider.GetComponent<LockableDoor>();
            if (lockableDoor != null)
            {
                // A locked door goes to the lockpicking system instead of opening; an unlocked one
                // toggles.
                if (lockableDoor.isLocked)
                {
                    LockpickSystem.Instance.StartLockpick(lockableDoor);
                }
                else
                {
                    lockableDoor.ToggleDoor();
                }
                return;
            }

            Door door = hit.collider.GetComponent<Door>();
            if (door != null)
            {
                door.ToggleDoor();
                return;
            }

            Interactable interactable = hit.collider.GetComponent<Interactable>();
            if (interactable != null)
            {
                // Runs whatever listeners have been added to OnInteract.
                interactable.OnInteract.Invoke();
                return;
            }
        }
    }
}
