using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base for usable objects. PlayerInteraction invokes OnInteract only after every more specific
/// check fails.
/// </summary>
public abstract class Interactable : MonoBehaviour
{
    public string interactionName = "Object";
    public UnityEvent OnInteract; // Event triggered upon interaction

    public virtual string GetInteractionName()
    {
        return interactionName;
    }

    public virtual string GetInteractionText()   // Domyślna nazwa interakcji wyświetlana na ekranie
    {
        return $"[E] {interactionName}";
    }
}
