/*
 * Shows or hides a target object whenever a bound input action fires, and keeps the cursor and
 * player control in step with it. Showing the object frees and reveals the cursor and stops player
 * movement; hiding it locks and hides the cursor and restores movement.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;
using TMPro;
using System;

public class ToggleOnEsc : MonoBehaviour
{
    [Tooltip("The GameObject to toggle on/off when ESC is pressed.")]
    public GameObject targetObject;

    [Tooltip("Input Action for toggling (bind it to the ESC key).")]
    public InputActionProperty toggleAction;

    private FPSController playerController;

    private void OnEnable()
    {
        toggleAction.action.Enable();
        // The controller is looked up each time the component is enabled; if none is found, only
        // the cursor changes when toggling.
        playerController = FindObjectOfType<FPSController>();
    }

    private void OnDisable()
    {
        toggleAction.action.Disable();
    }

    void Update()
    {
        if (toggleAction.action.triggered && targetObject != null)
        {
            bool isActive = targetObject.activeSelf;
            targetObject.SetActive(!isActive);

            // isActive is the state before the flip, so false here means the object has just been
            // shown.
            if (!isActive)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;

                if (playerController != null)
                {
                    playerController.SetMovementEnabled(false);
                }
            }
            else
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;

                if (playerController != null)
                {
                    playerController.SetMovementEnabled(true);
                }
            }
        }
    }
}
