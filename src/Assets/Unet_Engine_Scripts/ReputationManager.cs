/*
 * Holds a table of reputation per NPC name in a singleton that survives scene loads; names not yet
 * seen start at defaultReputation. The dictionary is the real store. npcList supplies names at
 * Awake and is then refreshed by UpdateNpcListDisplay after each change, so it mirrors the values
 * of the names it lists but never gains new names.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public class NpcReputation
{
    public string npcName;
    public int reputation;
}

public class ReputationManager : MonoBehaviour
{
    [Header("NPC Reputation System")]
    public List<NpcReputation> npcList = new List<NpcReputation>();
    public Dictionary<string, int> npcReputation = new Dictionary<string, int>();

    public static ReputationManager Instance { get; private set; }

    public int defaultReputation;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        InitializeReputation();
    }

    private void InitializeReputation()
    {
        foreach (var npc in npcList)
        {
            // Only missing names are seeded, so a name repeated in npcList still has one entry.
            if (!npcReputation.ContainsKey(npc.npcName))
            {
                npcReputation[npc.npcName] = defaultReputation;
            }
        }
        UpdateNpcListDisplay();
    }

    public int GetReputation(string npcName)
    {
        // Reading an unknown name inserts it with the default, so lookups also grow the table.
        if (!npcReputation.ContainsKey(npcName))
        {
            npcReputation[npcName] = defaultReputation;
            UpdateNpcListDisplay();
        }
        return npcReputation[npcName];
    }

    public void AddReputation(string npcName, int points)
    {
        if (npcReputation.ContainsKey(npcName))
        {
            npcReputation[npcName] += points;
        }
        else
        {
            // An unknown name starts from the default: with a default of 0 and 10 points, the
            // stored value is 10.
            npcReputation[npcName] = defaultReputation + points;
        }
        Debug.Log($"Reputation for {npcName} updated to {npcReputation[npcName]}");
        UpdateNpcListDisplay();
    }
    public void UpdateNpcListDisplay()
    {
        foreach (var npc in npcList)
        {
            if (npcReputation.ContainsKey(npc.npcName))
            {
                npc.reputation = npcReputation[npc.npcName];
            }
        }
    }

    public void SubtractReputation(string npcName, int points)
    {
        // Negates the points and reuses AddReputation, so a value can drop below zero.
        AddReputation(npcName, -points);
    }
}
