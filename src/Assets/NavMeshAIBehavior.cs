/*
 * Drives a NavMeshAgent NPC through an endless loop of Idle, Walk, Sit and Smoke states in a
 * single coroutine. It keeps the Animator parameters Speed, isWalking, isSitting and isSmoking in
 * step with the current state. Each state runs to completion, walking to its destination and then
 * waiting out its duration. After that, ChooseNextState draws the next state at random, weighted
 * by the chance fields and by whether bathroomArea and seatTransform are set. Separately, Update
 * casts a short ray ahead every frame and opens any Door it hits so the agent can pass.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections;

public class NavMeshAIBehavior : MonoBehaviour
{
    // Define possible states including new Smoke state
    public enum AIState { Idle, Walk, Sit, Smoke }
    /// <summary>
    /// Set to Idle in Start; after that only StateRoutine changes it.
    /// </summary>
    private AIState currentState;

    [Header("Wander Settings")]
    [Tooltip("The center of the area in which the AI will wander (if no waypoints are set).")]
    public Transform wanderArea;
    [Tooltip("Radius of the wander area.")]
    public float wanderRadius = 10f;

    [Header("Waypoint Settings")]
    [Tooltip("Optional waypoints for the AI to walk from point to point.")]
    public Transform[] waypoints;
    /// <summary>
    /// Next waypoint to visit; it advances with wrap-around each time the Walk state uses
    /// waypoints.
    /// </summary>
    private int currentWaypointIndex = 0;

    [Header("Additional Walk Settings")]
    [Tooltip("Optional target destination for the AI to walk to instead of wandering randomly.")]
    public Transform targetDestination;
    [Tooltip("Chance (0 to 1) that the AI will walk to the targetDestination when in Walk state.")]
    public float targetWalkChance = 0.5f;

    [Header("Seat Settings")]
    [Tooltip("Optional seat position where the AI can sit.")]
    public Transform seatTransform;
    [Tooltip("Duration the AI stays seated.")]
    public float sitDuration = 5f;

    [Header("Bathroom Settings")]
    [Tooltip("Optional bathroom location where the student goes to smoke.")]
    public Transform bathroomArea;
    [Tooltip("Layer mask for doors.")]
    public LayerMask doorLayer;
    [Tooltip("Duration the AI spends smoking in the bathroom.")]
    public float smokeDuration = 5f;
    [Tooltip("Chance to choose Smoke state (0 to 1) when a bathroom is available.")]
    public float smokeChance = 0.3f;

    [Header("Timing Settings")]
    [Tooltip("Minimum idle time (in seconds).")]
    public float minIdleTime = 2f;
    [Tooltip("Maximum idle time (in seconds).")]
    public float maxIdleTime = 5f;
    [Tooltip("Minimum time to reach a walk destination (in seconds).")]
    public float minWalkTime = 5f;
    [Tooltip("Maximum time to reach a walk destination (in seconds).")]
    public float maxWalkTime = 10f;

    [Header("State Probabilities (if optional states are available)")]
    [Tooltip("Chance to choose Idle state (0 to 1).")]
    public float idleChance = 0.4f;
    [Tooltip("Chance to choose Walk state (0 to 1).")]
    public float walkChance = 0.3f;
    [Tooltip("Chance to choose Sit state (0 to 1).")]
    public float sitChance = 0.1f;

    [Header("Door Interaction Settings")]
    [Tooltip("Maximum distance for the AI to interact with doors.")]
    public float doorInteractionDistance = 2f;

    private NavMeshAgent agent;
    public Animator animator;

    // Speed above which the AI is considered to be moving
    private float movingThreshold = 0.1f;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    private void Start()
    {
        currentState = AIState.Idle;
        StartCoroutine(StateRoutine());
    }

    private void Update()
    {
        CheckForDoors();  // Interakcja z drzwiami
    }

    // The continuous state loop
    private IEnumerator StateRoutine()
    {
        while (true)
        {
            switch (currentState)
            {
                case AIState.Idle:
                    // Clears any leftover destination so the agent stands still for the idle wait.
                    agent.ResetPath();
                    animator.SetFloat("Speed", 0f);
                    animator.SetBool("isWalking", false);
                    animator.SetBool("isSitting", false);
                    animator.SetBool("isSmoking", false);
                    // Float Random.Range, so the defaults give a wait anywhere from 2 to 5
                    // seconds.
                    float idleTime = UnityEngine.Random.Range(minIdleTime, maxIdleTime);
                    yield return new WaitForSeconds(idleTime);
                    break;

                case AIState.Walk:
                    // Reset smoking flag so we don't remain in a stale state
                    animator.SetBool("isSitting", false);
                    animator.SetBool("isSmoking", false);

                    Vector3 destination;
                    if (targetDestination != null && UnityEngine.Random.value < targetWalkChance)
                    {
                        destination = targetDestination.position;
                    }
                    else if (waypoints != null && waypoints.Length > 0)
                    {
                        destination = waypoints[currentWaypointIndex].position;
                        // With three waypoints the visiting order is 0, 1, 2, 0, and so on.
                        currentWaypointIndex = (currentWaypointIndex + 1) % waypoints.Length;
                    }
                    else
                    {
                        destination = RandomPointInWanderArea();
                    }

                    // The wait below checks pathPending first because remainingDistance is not
                    // meaningful while the path is still being computed. The wait ends once the
                    // agent is within stoppingDistance.
                    agent.SetDestination(destination);
                    // Wait until agent reaches destination
                    while (agent.pathPending || agent.remainingDistance > agent.stoppingDistance)
                    {
                        float speed = agent.velocity.magnitude;
                        animator.SetFloat("Speed", speed);
                        animator.SetBool("isWalking", speed > movingThreshold);
                        yield return null;
                    }
                    animator.SetBool("isWalking", false);
                    // One-second pause at the destination before the next state is drawn.
                    yield return new WaitForSeconds(1f);
                    break;

                case AIState.Sit:
                    animator.SetBool("isSmoking", false);
                    // Without a seat the NPC still waits sitDuration where it stands, and
                    // isSitting is not set.
                    if (seatTransform != null)
                    {
                        agent.SetDestination(seatTransform.position);
                        while (agent.pathPending || agent.remainingDistance > agent.stoppingDistance)
                        {
                            float speed = agent.velocity.magnitude;
                            animator.SetFloat("Speed", speed);
                            animator.SetBool("isWalking", speed > movingThreshold);
                            yield return null;
                        }
                        // Set only after arrival, so the sitting animation does not play while the
                        // agent is moving.
                        animator.SetBool("isSitting", true);
                        animator.SetBool("isWalking", false);
                    }
                    yield return new WaitForSeconds(sitDuration);
                    // Ensure sit flag is reset
                    animator.SetBool("isSitting", false);
                    break;

                case AIState.Smoke:
                    // Without a bathroom this state only waits smokeDuration in place, and
                    // isSmoking is not set.
                    if (bathroomArea != null)
                    {
                        agent.SetDestination(bathroomArea.position);
                        while (agent.pathPending || agent.remainingDistance > agent.stoppingDistance)
                        {
                            float speed = agent.velocity.magnitude;
                            animator.SetFloat("Speed", speed);
                            animator.SetBool("isWalking", speed > movingThreshold);
                            yield return null;
                        }
                        // Set the smoke flag and try to avoid leaving the walk flag on.
                        animator.SetBool("isSmoking", true);
                        animator.SetBool("isWalking", false);
                    }
                    yield return new WaitForSeconds(smokeDuration);
                    animator.SetBool("isSmoking", false);
                    break;
            }

            // Choose next state randomly
            currentState = ChooseNextState();
        }
    }

    private AIState ChooseNextState()
    {
        // One draw is compared against running sums of the chances.
        float rand = UnityEngine.Random.value;
        if (bathroomArea != null)
        {
            // Cumulative thresholds: the defaults 0.4, 0.3 and 0.3 give Idle below 0.4, Walk below
            // 0.7 and Smoke below 1.0. The final branch gets only what lies above the three summed
            // chances, which with these defaults is a value of exactly 1.
            if (rand < idleChance)
                return AIState.Idle;
            else if (rand < idleChance + walkChance)
                return AIState.Walk;
            else if (rand < idleChance + walkChance + smokeChance)
                return AIState.Smoke;
            else
                return seatTransform != null ? AIState.Sit : AIState.Walk;
        }
        else
        {
            // Sit takes the share left over after idleChance and walkChance, 30% with the
            // defaults.
            if (seatTransform != null)
            {
                if (rand < idleChance)
                    return AIState.Idle;
                else if (rand < idleChance + walkChance)
                    return AIState.Walk;
                else
                    return AIState.Sit;
            }
            else
            {
                // A fresh random draw that splits evenly between Idle and Walk, whatever the
                // chance fields hold.
                return UnityEngine.Random.value < 0.5f ? AIState.Idle : AIState.Walk;
            }
        }
    }

    private Vector3 RandomPointInWanderArea()
    {
        NavMeshHit hit;
        // A point up to wanderRadius from the centre in any direction, height included; with the
        // default that is within 10 m.
        Vector3 randomPos = wanderArea.position + UnityEngine.Random.insideUnitSphere * wanderRadius;
        // Snaps to the nearest NavMesh point within wanderRadius; if none is found, the agent
        // heads back to the centre.
        if (NavMesh.SamplePosition(randomPos, out hit, wanderRadius, NavMesh.AllAreas))
        {
            return hit.position;
        }
        return wanderArea.position;
    }

    private void CheckForDoors()
    {
        // Starts 1 m above the NPC's pivot and points along its facing.
        Vector3 rayOrigin = transform.position + Vector3.up * 1f;

        // Only colliders on doorLayer within doorInteractionDistance count, and a hit whose object
        // has no Door component is passed over.
        if (Physics.Raycast(rayOrigin, transform.forward, out RaycastHit hit, doorInteractionDistance, doorLayer))
        {
            Door door = hit.collider.GetComponent<Door>();
            if (door != null)
            {
                door.OpenDoor(); // Hit every frame while ahead, so open it rather than toggle it
            }
        }
    }
}
