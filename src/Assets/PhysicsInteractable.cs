using UnityEngine;

public class PhysicsInteractable : Interactable
{
    public Rigidbody Rigidbody { get; private set; }

    private void Awake()
    {
        Rigidbody = GetComponent<Rigidbody>();
        // Overwrites any interactionName set in the Inspector.
        interactionName = gameObject.name; // Default name is the GameObject's name
    }

    public override string GetInteractionName()
    {
        // Needs a Rigidbody on the same object.
        return $"{interactionName} ({Rigidbody.mass}kg)"; // Display name with mass
    }
}
