using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// First-person player using the CharacterController on this object and Input System actions that
/// must all be assigned. Each frame checks the ground first, then handles input unless movement is
/// locked.
/// </summary>
public class FPSController : MonoBehaviour
{
    [Header("Attack Settings")]
    [Tooltip("Cooldown time between attacks in seconds.")]
    public float attackCooldown = 1f;
    private float nextAttackTime = 0f;

    [Header("Movement Settings")]
    public float walkSpeed = 6f;
    public float sprintSpeed = 9f;
    public float crouchSpeed = 3f;
    public float gravity = -9.81f;
    public float jumpForce = 8f;

    [Header("Crouch Settings")]
    public float standHeight = 2f;
    public float crouchHeight = 1f;
    public float crouchTransitionSpeed = 8f;
    public Vector3 standCameraLocalPos = new Vector3(0f, 0.9f, 0f);
    public Vector3 crouchCameraLocalPos = new Vector3(0f, 0.5f, 0f);
    public float cameraTransitionSpeed = 8f;

    [Header("Mouse Look Settings")]
    public float mouseSensitivity = 2f;
    public float minPitch = -85f;
    public float maxPitch = 85f;

    [Header("Free Look Settings")]
    public float freeLookLimitX = 45f;
    public float freeLookLimitY = 30f;

    [Header("Input Actions")]
    [Tooltip("Movement input as a Vector2 (e.g., WASD/Arrow Keys)")]
    public InputActionProperty moveAction;
    [Tooltip("Look input as a Vector2 (e.g., Mouse Delta)")]
    public InputActionProperty lookAction;
    [Tooltip("Sprint input (button)")]
    public InputActionProperty sprintAction;
    [Tooltip("Crouch input (button)")]
    public InputActionProperty crouchAction;
    [Tooltip("Jump input (button)")]
    public InputActionProperty jumpAction;

    [Header("Additional Actions")]
    [Tooltip("Input action to trigger smoking (hold key, e.g., press 'C')")]
    public InputActionProperty smokeAction;
    [Tooltip("Input action to trigger fighting (button, e.g., press 'F')")]
    public InputActionProperty fightAction;
    [Header("Camera Bob Settings")]
    [Tooltip("Amount to bob the camera upward when jumping")]
    public float jumpBobAmount = 0.1f;          // How much to bob up when jumping
    [Tooltip("Amount to bob the camera downward when landing")]
    public float landBobAmount = 0.1f;          // How much to bob down when landing
    [Tooltip("Total duration of the bob effect")]
    public float bobDuration = 0.3f;           // Duration of the bob effect

    // Current bob offset that gets added to crouch camera position
    private Vector3 bobOffset = Vector3.zero;
    private float currentSpeed;
    private bool isGrounded, wasGrounded;
    private float verticalVelocity;
    private bool isWalking = false;
    [Header("References")]
    public Camera playerCamera;
    public Transform groundCheck;
    public LayerMask groundMask;
    public Animator animator;
    public float groundDistance = 0.4f;
    [Header("Audio Settings")]
    public AudioSource footstepAudioSource;
    public AudioClip[] footstepSounds; // Array of footstep sounds
    public AudioClip jumpSound; // Sound played when jumping
    public AudioClip landSound; // Sound played when landing
    public AudioClip punchSound; // Sound played when punching

    private CharacterController controller;
    private float pitch;
    private bool movementLocked = false;
    private bool isSmoking;
    public static FPSController Instance { get; private set; } // Singleton instance
    private void Awake()
    {
        // Singleton pattern
        if (Instance == null)
        {
            // Only the first instance becomes Instance; later ones still run.
            Instance = this;
        }

        controller = GetComponent<CharacterController>();
        currentSpeed = walkSpeed;
    }

    private void OnEnable()
    {
        // Enable input actions
        moveAction.action.Enable();
        lookAction.action.Enable();
        sprintAction.action.Enable();
        crouchAction.action.Enable();
        jumpAction.action.Enable();
        smokeAction.action.Enable();
        fightAction.action.Enable();
    }

    private void OnDisable()
    {
        // Disable input actions
        moveAction.action.Disable();
        lookAction.action.Disable();
        sprintAction.action.Disable();
        crouchAction.action.Disable();
        jumpAction.action.Disable();
        smokeAction.action.Disable();
        fightAction.action.Disable();
    }

    private void Start()
    {
        // Lock the cursor to the center of the screen
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false; // Hide the cursor
    }

    private void Update()
    {
        HandleGroundCheck();
        if (!movementLocked) // Only allow controls if movement is not locked
        {
            HandleMouseLook();
            // Jump runs before movement so its launch velocity goes into this frame's Move.
            // HandleMovement resets vertical velocity only when it is zero or below.
            HandleJump();
            HandleMovement();
            HandleCrouchAndSprint();
            // Check for a punch action (one-time trigger on key press)
            if (fightAction.action.triggered)
            {
                HandleFighting();
            }

            // Check for smoking (hold key down to smoke 'C')
            if (smokeAction.action.IsPressed())  // Check if the key is being held down
            {
                if (!isSmoking)
                {
                    isSmoking = true;
                    StartSmoking();
                }
            }
            else
            {
                if (isSmoking)
                {
                    isSmoking = false;
                    StopSmoking();
                }
            }
        }
        else
        {
            // While locked, look, gravity, movement, crouch easing, punching and smoking all pause
            // and the cursor is freed; the next unlocked frame locks it again.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            return; // Skip input handling if movement is locked
        }
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void SetMovementEnabled(bool enabled)
    {
        movementLocked = !enabled;
    }

    private void HandleGroundCheck()
    {
        // Perform ground check
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);

        // Only a descending contact counts as landing. verticalVelocity starts at 0, so starting
        // on the ground plays no landing sound.
        if (isGrounded && verticalVelocity < 0)
        {
            verticalVelocity = -2f; // Keep grounded

            // Play landing sound only when transitioning from airborne to grounded
            if (!wasGrounded)
            {
                footstepAudioSource.PlayOneShot(landSound);
                StartCoroutine(CameraBob(-landBobAmount));
            }
        }

        // Update wasGrounded to the current state for the next frame
        wasGrounded = isGrounded;
    }

    private void HandleMovement()
    {
        // Read movement input
        Vector2 moveInput = moveAction.action.ReadValue<Vector2>();
        // Input is not normalized, so speed follows input magnitude: full input at walkSpeed 6
        // moves 6 units per second.
        Vector3 move = (transform.right * moveInput.x + transform.forward * moveInput.y) * currentSpeed;

        // Ground check
        if (isGrounded && verticalVelocity <= 0f)
        {
            verticalVelocity = -0.5f;
        }
        else
        {
            verticalVelocity += gravity * Time.deltaTime;
        }

        // Combine gravity and jump physics
        move.y = verticalVelocity;

        // Apply movement
        controller.Move(move * Time.deltaTime);

        // Set walking animation
        isWalking = moveInput.magnitude > 0;
        animator.SetBool("isWalking", isWalking);
        PlayFootstepSound();
    }

    private void HandleMouseLook()
    {
        // Not scaled by deltaTime; each input unit is mouseSensitivity degrees, so a delta of 5
        // turns 10 degrees.
        Vector2 lookInput = lookAction.action.ReadValue<Vector2>() * mouseSensitivity;

        // Rotate the player horizontally
        transform.Rotate(Vector3.up * lookInput.x);

        // Adjust camera pitch for vertical look
        pitch -= lookInput.y;
        // Pitch lives in its own field because localEulerAngles reads back in 0..360, where a
        // negative clamp range cannot apply.
        pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

        // Apply vertical rotation to the camera
        Vector3 localRotation = playerCamera.transform.localEulerAngles;
        localRotation.x = pitch;
        localRotation.y = 0;
        localRotation.z = 0;
        playerCamera.transform.localEulerAngles = localRotation;
    }

    private void HandleJump()
    {
        if (isGrounded && jumpAction.action.WasPressedThisFrame())
        {
            // v = sqrt(2 * jumpForce * -gravity), so jumpForce is the apex height: 8 with gravity
            // -9.81 gives about 12.5 units per second. Gravity must be negative or the root is
            // NaN.
            verticalVelocity = Mathf.Sqrt(jumpForce * -2f * gravity);
            animator.SetBool("isJumping", true);
            footstepAudioSource.PlayOneShot(jumpSound);
            StartCoroutine(CameraBob(jumpBobAmount));
        }
        else
        {
            animator.SetBool("isJumping", false);
        }
    }

    private void HandleCrouchAndSprint()
    {
        // Above 0.5 counts as held. Crouch also overrides sprint on the next line.
        bool isCrouching = crouchAction.action.ReadValue<float>() > 0.5f; // Adjust depending on how you bind it
        bool isSprinting = sprintAction.action.ReadValue<float>() > 0.5f && !isCrouching;

        // Adjust speed based on state
        currentSpeed = isSprinting ? sprintSpeed : (isCrouching ? crouchSpeed : walkSpeed);

        // Adjust height based on crouching
        float targetHeight = isCrouching ? crouchHeight : standHeight;
        // Exponential ease covering deltaTime * speed of the gap per frame, about 13% at 60 fps
        // with speed 8. Lerp clamps, so frames longer than 1/8 s snap to the target.
        controller.height = Mathf.Lerp(controller.height, targetHeight, Time.deltaTime * crouchTransitionSpeed);

        // Adjust the center of the CharacterController based on the height
        Vector3 center = controller.center;
        // Center at half height keeps the capsule bottom at the transform origin, so crouching
        // lowers the top, not the feet; height 1 gives center 0.5.
        center.y = controller.height / 2f; // Keep the center dynamic based on the height
        controller.center = center;

        // Adjust camera position based on crouching state
        Vector3 targetCameraPos = isCrouching ? crouchCameraLocalPos : standCameraLocalPos;
        // bobOffset joins the target, so the bob is eased by this lerp rather than applied
        // directly.
        playerCamera.transform.localPosition = Vector3.Lerp(playerCamera.transform.localPosition, targetCameraPos + bobOffset, Time.deltaTime * cameraTransitionSpeed);

        // Set animator parameters based on whether the player is crouching or sprinting
        animator.SetBool("isCrouching", isCrouching);
        animator.SetBool("isSprinting", isSprinting);
    }

    private void StartSmoking()
    {
        animator.SetBool("isSmoking", true);
        Debug.Log("Started smoking.");
    }

    private void StopSmoking()
    {
        animator.SetBool("isSmoking", false);
        Debug.Log("Stopped smoking, now idle.");
    }
    private void HandleFighting()
    {
        // Check for fight input (e.g., "F" key press)
        if (fightAction.action.triggered)
        {
            // Start punch sequence if not already in cooldown
            if (Time.time >= nextAttackTime)
            {
                // Presses during cooldown are dropped: cooldown 1 and a punch at 3.2 s allow the
                // next at 4.2 s.
                nextAttackTime = Time.time + attackCooldown; // Set next allowed attack time

                // Trigger Fight animation
                animator.SetTrigger("Fight");
                footstepAudioSource.PlayOneShot(punchSound);

                // Create a raycast from the camera
                Ray fightRay = new Ray(playerCamera.transform.position, playerCamera.transform.forward);
                RaycastHit hit;
                // The first collider along the ray takes the hit, so anything in front shields an
                // NPC; only that collider's own object is searched for NPCHealth.
                float fightRange = 1.8f;

                // Perform the raycast
                if (Physics.Raycast(fightRay, out hit, fightRange))
                {
                    // Check if the object hit has an NPCHealth component
                    NPCHealth npcHealth = hit.collider.GetComponent<NPCHealth>();

                    if (npcHealth != null)
                    {
                        // Apply damage to the object
                        npcHealth.TakeDamage(15f);
                    }
                }
            }
        }
    }

    // Bob the camera by amount and back to no offset over bobDuration
    private IEnumerator CameraBob(float amount)
    {
        // Triangle ramp: 0 to amount at half duration, then back to 0. With duration 0.3, elapsed
        // 0.075 gives half the amount. Overlapping bobs each write bobOffset every frame.
        for (float elapsed = 0f; elapsed < bobDuration; elapsed += Time.deltaTime)
        {
            bobOffset = Vector3.up * amount * (1f - Mathf.Abs(2f * elapsed / bobDuration - 1f));
            yield return null;
        }
        bobOffset = Vector3.zero;
    }

    private void PlayFootstepSound()
    {
        // Play footstep sound only if the player is grounded and moving
        if (isWalking && isGrounded && !footstepAudioSource.isPlaying)
        {
            // Integer Random.Range excludes the upper bound, so every clip can be picked; an empty
            // array fails at the index.
            footstepAudioSource.PlayOneShot(footstepSounds[Random.Range(0, footstepSounds.Length)]);
        }
    }
}
