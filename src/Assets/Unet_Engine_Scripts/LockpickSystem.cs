/*
 * Runs a dial lockpicking minigame for a door. StartLockpick opens the panel, freezes the player,
 * picks a random sweet-spot angle and enables input; Update then turns the dial from rotate input
 * each frame and judges Confirm presses against the tolerance. A round ends through StopLockpick
 * in one of three ways: a successful confirm (which unlocks and toggles the door), reaching the
 * allowed number of misses, or exceeding the time limit. StopLockpick restores movement and
 * disables both actions.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;
using UnityEngine.InputSystem;

public class LockpickSystem : MonoBehaviour
{
    [Header("UI Elements")]
    [Tooltip("The UI panel containing the lockpick minigame.")]
    public GameObject lockpickUI;
    [Tooltip("Image of the lock dial that rotates with player input.")]
    public Image lockDial;
    [Tooltip("Image representing the target zone (sweet spot) on the dial.")]
    public Image targetZone;
    [Tooltip("Optional feedback text for the minigame.")]
    public TMP_Text feedbackText;

    [Header("Input Settings")]
    [Tooltip("Input action for rotating the lockpick (e.g., horizontal axis).")]
    public InputActionProperty rotateAction;
    [Tooltip("Input action to confirm the dial's position.")]
    public InputActionProperty confirmAction;

    [Header("Lockpick Settings")]
    [Tooltip("Rotation speed of the lockpick (degrees per second).")]
    public float rotationSpeed = 100f;
    [Tooltip("Allowed tolerance (in degrees) for a successful pick.")]
    public float tolerance = 5f;
    [Tooltip("Maximum time allowed to pick the lock (seconds).")]
    public float pickTimeLimit = 10f;

    [Header("Confirm Attempts")]
    [Tooltip("Maximum number of confirm attempts allowed before failure.")]
    public int maxConfirmAttempts = 3;
    /// <summary>
    /// Counts wrong confirms in the current round and is reset to zero by StartLockpick.
    /// </summary>
    private int confirmAttempts;

    /// <summary>
    /// Sweet-spot angle in degrees, drawn between 0 and 360 at the start of each round.
    /// </summary>
    private float correctAngle;
    private float currentAngle;
    private float elapsedTime;
    private bool isPicking;

    private FPSController player;
    private LockableDoor currentDoor;

    private void Awake()
    {
        Instance = this;
        player = FindObjectOfType<FPSController>();
    }

    private void Start()
    {
        if (lockpickUI != null)
        {
            lockpickUI.SetActive(false);
        }
    }

    public void StartLockpick(LockableDoor door)
    {
        currentDoor = door;

        // Returns after logging, before movement is frozen or inputs are enabled, so nothing needs
        // to be undone.
        if (lockpickUI == null || lockDial == null || targetZone == null)
        {
            Debug.LogError("Lockpick UI elements not assigned!");
            return;
        }

        if (player != null)
        {
            player.SetMovementEnabled(false);
        }

        rotateAction.action.Enable();
        confirmAction.action.Enable();

        lockpickUI.SetActive(true);
        isPicking = true;
        elapsedTime = 0f;
        confirmAttempts = 0;
        currentAngle = 0f;
        // Puts the dial image back to 0 so the rotation from a previous round does not carry over.
        UpdateDial();

        correctAngle = Random.Range(0f, 360f);

        // Both images are rotated by the negated angle about Z, so the dial lines up with the
        // target on screen exactly when currentAngle equals correctAngle.
        targetZone.transform.localEulerAngles = new Vector3(0, 0, -correctAngle);

        if (feedbackText != null)
        {
            feedbackText.text = "Rotate the dial and press Confirm!";
        }
    }

    public void StopLockpick()
    {
        isPicking = false;

        if (lockpickUI != null)
        {
            lockpickUI.SetActive(false);
        }

        if (player != null)
        {
            player.SetMovementEnabled(true);
        }
        rotateAction.action.Disable();
        confirmAction.action.Disable();
    }

    private void Update()
    {
        if (!isPicking) return;

        float rotateInput = rotateAction.action.ReadValue<float>();
        currentAngle += rotateInput * rotationSpeed * Time.deltaTime;
        // Mathf.Repeat wraps the angle into 0 to 360: a dial at 359 turned 3 degrees reaches 362
        // and is stored as 2.
        currentAngle = Mathf.Repeat(currentAngle, 360f);
        UpdateDial();

        // DeltaAngle takes the shortest way around the circle, so the wrap point is handled:
        // current 2 and correct 358 give a delta of 4, not 356, which passes the default 5 degree
        // tolerance.
        float angleDifference = Mathf.Abs(Mathf.DeltaAngle(currentAngle, correctAngle));
        if (feedbackText != null)
        {
            feedbackText.text = $"Angle delta: {angleDifference:F1}°";
        }

        // A confirm is judged on the angle after this frame's rotation has been applied.
        if (confirmAction.action.triggered)
        {
            if (angleDifference <= tolerance)
            {
                if (feedbackText != null)
                {
                    feedbackText.text = "Lock successfully picked!";
                }
                if (currentDoor != null)
                {
                    currentDoor.UnlockDoor();
                    currentDoor.ToggleDoor();
                }
                StopLockpick();
            }
            else
            {
                confirmAttempts++;
                if (feedbackText != null)
                {
                    feedbackText.text = $"Confirm failed ({confirmAttempts}/{maxConfirmAttempts})!";
                }

                // With the default of 3, the third wrong confirm first writes 3/3 and then
                // immediately replaces that text with the failure message.
                if (confirmAttempts >= maxConfirmAttempts)
                {
                    if (feedbackText != null)
                    {
                        feedbackText.text = "Lockpicking failed!";
                    }
                    StopLockpick();
                }
            }
        }

        // Time accumulates only while isPicking is true, because Update returns early otherwise;
        // passing pickTimeLimit (10 seconds by default) ends the round without touching the door.
        elapsedTime += Time.deltaTime;
        if (elapsedTime > pickTimeLimit)
        {
            if (feedbackText != null)
            {
                feedbackText.text = "Lockpicking timed out!";
            }
            StopLockpick();
        }
    }

    private void UpdateDial()
    {
        if (lockDial != null)
        {
            lockDial.transform.localEulerAngles = new Vector3(0, 0, -currentAngle);
        }
    }

    /// <summary>
    /// Awake assigns this with no uniqueness check, so with several instances it refers to
    /// whichever one woke last.
    /// </summary>
    public static LockpickSystem Instance { get; private set; }
}
