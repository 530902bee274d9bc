/*
 * Swings an object about its vertical axis between the rotation it had at Start and that rotation
 * plus openAngle degrees of yaw. ToggleDoor does nothing while the door is locked; otherwise it
 * starts a coroutine toward the other pose. OpenDoor and CloseDoor ignore the lock themselves.
 * Each new move stops the running one first, so a door that is reversed turns back from wherever
 * it is.
 */
using System.Collections;
using UnityEngine;

public class LockableDoor : MonoBehaviour
{
    [Header("Door Settings")]
    [Tooltip("Angle (in degrees) to open the door relative to its closed rotation.")]
    public float openAngle = 90f;
    [Tooltip("Speed of the door opening/closing.")]
    public float openSpeed = 2f;
    [Tooltip("Is the door locked?")]
    public bool isLocked = true;

    private bool isOpen = false;
    private Quaternion closedRotation;
    private Quaternion openRotation;

    void Start()
    {
        // Store the initial rotation as the closed rotation
        closedRotation = transform.rotation;

        // Calculate the open rotation by adding the desired angle
        openRotation = Quaternion.Euler(transform.eulerAngles + new Vector3(0, openAngle, 0));
    }

    // Trigger the door to open or close
    public void ToggleDoor()
    {
        if (isLocked)
        {
            Debug.Log("Door is locked! It must be unlocked first.");
            return;
        }

        if (isOpen)
        {
            CloseDoor();
        }
        else
        {
            OpenDoor();
        }
    }

    public void OpenDoor()
    {
        StopAllCoroutines();
        StartCoroutine(RotateDoor(openRotation));
        isOpen = true;
    }

    public void CloseDoor()
    {
        StopAllCoroutines();
        StartCoroutine(RotateDoor(closedRotation));
        isOpen = false;
    }

    private IEnumerator RotateDoor(Quaternion targetRotation)
    {
        while (Quaternion.Angle(transform.rotation, targetRotation) > 0.1f)
        {
            // Each frame moves a fixed fraction of the remaining angle, so the motion slows near
            // the target; the loop ends within 0.1 degrees and then snaps to the target.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * openSpeed);
            yield return null;
        }

        // Ensure the final rotation is exact
        transform.rotation = targetRotation;
    }

    public void UnlockDoor()
    {
        isLocked = false;
        Debug.Log("Door unlocked!");
    }
}
