using UnityEngine;
using System.Collections;

public class NPCHealth : MonoBehaviour
{
    [Tooltip("Maximum health of the NPC.")]
    public float maxHealth = 100f;
    [Tooltip("Time in seconds the NPC stays stunned when health reaches 0.")]
    public float stunTime = 3f;
    [Tooltip("Animator component for playing animations.")]
    public Animator animator;

    private float currentHealth;
    private bool isStunned = false;

    private void Awake()
    {
        currentHealth = maxHealth;
    }

    /// <summary>
    /// Health can go below zero, so a 120 hit on 100 leaves -20 until recovery resets it.
    /// </summary>
    public void TakeDamage(float damage)
    {
        if (isStunned) return;  // Jeżeli postać jest już ogłuszona, ignorujemy obrażenia
        currentHealth -= damage;

        Debug.Log($"{gameObject.name} took {damage} damage. Current health: {currentHealth}");

        if (currentHealth <= 0 && !isStunned)
        {
            Stun();
        }
    }

    private void Stun()
    {
        Debug.Log($"{gameObject.name} is stunned for {stunTime} seconds!");

        // Symulacja "stuna" poprzez animację
        if (animator != null)
        {
            animator.SetTrigger("Stun"); // Przykładowa animacja
        }

        // Po upływie stun time wracamy do normalnego stanu
        StartCoroutine(StunCoroutine());
    }

    /// <summary>
    /// StartCoroutine runs this first step at once, so later hits in the same frame are already
    /// ignored.
    /// </summary>
    private IEnumerator StunCoroutine()
    {
        isStunned = true;

        // Czekaj przez określony czas, po którym przywrócisz zdrowie
        yield return new WaitForSeconds(stunTime);

        // Health is full again, so it takes another maxHealth of damage to stun.
        isStunned = false;
        currentHealth = maxHealth;  // Przywrócenie zdrowia po stanie ogłuszenia
        Debug.Log($"{gameObject.name} has recovered from stun.");

        if (animator != null)
        {
            animator.SetTrigger("Recover"); // Przykładowa animacja wyjścia ze stuna
        }
    }
}
