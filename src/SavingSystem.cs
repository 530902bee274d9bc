/*
 * Plain data classes for a save file. They hold the player pose, each NPC's position, rotation,
 * reputation and dialogue progress, and active and completed quests as lists of names.
 * SerializableQuaternion copies a rotation's four components into plain serializable fields, and
 * ToQuaternion rebuilds it from them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SerializableQuaternion
{
    public float x, y, z, w;

    public SerializableQuaternion(Quaternion quaternion)
    {
        x = quaternion.x;
        y = quaternion.y;
        z = quaternion.z;
        w = quaternion.w;
    }

    public Quaternion ToQuaternion()
    {
        // Components come back exactly as stored, with no normalization, so a normalized rotation
        // that was saved loads normalized.
        return new Quaternion(x, y, z, w);
    }
}

[System.Serializable]
public class NpcReputationData
{
    public string npcName;
    public int reputation;
}

[System.Serializable]
public class NpcDialogueState
{
    public string npcID;
    public int currentDialogueIndex;
}

[System.Serializable]
public class NpcState
{
    public string npcID; // Unique identifier for the NPC
    public SerializableVector3 position; // Current position of the NPC
    public SerializableQuaternion rotation; // Current rotation of the NPC
}

[System.Serializable]
public class SaveData
{
    public SerializableVector3 playerPosition;
    public SerializableQuaternion playerRotation;
    public List<NpcState> npcStates; // List of NPC states
    public List<NpcReputationData> npcReputations;
    public List<string> activeQuests;
    public List<string> completedQuests;
    public List<NpcDialogueState> npcDialogueStates;
}
