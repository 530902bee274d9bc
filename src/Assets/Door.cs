/*
 * Swings an object about the vertical axis between the rotation it had at Start and that rotation
 * plus openAngle, easing toward the target in a coroutine. Each open or close stops any swing in
 * progress before starting its own.
 */
using UnityEngine;
using System.Collections;

public class Door : MonoBehaviour
{
    [Header("Door Settings")]
    [Tooltip("Angle (in degrees) to open the door relative to its closed rotation.")]
    public float openAngle = 90f;
    [Tooltip("Speed of the door opening/closing.")]
    public float openSpeed = 2f;

    private bool isOpen = false;
    private Quaternion closedRotation;  // Zamknięta rotacja
    private Quaternion openRotation;    // Rotacja drzwi

    private void Start()
    {
        // Ustaw zamkniętą rotację i oblicz rotację otwarcia
        closedRotation = transform.rotation;
        // Adds openAngle to the world Euler yaw: a door closed at 30° with openAngle 90 opens to
        // 120°.
        openRotation = Quaternion.Euler(transform.eulerAngles + new Vector3(0, openAngle, 0));
    }

    public void ToggleDoor()   // Włącz/wyłącz stan otwarcia
    {
        if (isOpen)
            CloseDoor();
        else
            OpenDoor();
    }

    public void OpenDoor()
    {
        StopAllCoroutines();
        StartCoroutine(RotateDoor(openRotation));
        // isOpen flips as soon as the swing starts, so a toggle during a swing reverses its
        // direction.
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
            // Each frame covers a share of the remaining angle equal to Time.deltaTime *
            // openSpeed, about 3% at 60 fps with speed 2. The swing therefore slows near the end,
            // and the loop snaps to the target once within 0.1°.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * openSpeed);
            yield return null;
        }
        transform.rotation = targetRotation; // Dokładne ustawienie
    }
}
