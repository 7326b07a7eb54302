/*
 * Activates NPC objects by name. Start enables each entry flagged SpawnAtStart, and SpawnNPC
 * enables the entry whose RefName matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCSpawner : MonoBehaviour
{
    [System.Serializable]
    public class NPCS
    {
        public string RefName;
        public bool SpawnAtStart;
        public GameObject NPC;
    }

    public List<NPCS> AllNPCS;

    private void Start()
    {
        foreach(NPCS npc in AllNPCS)
        {
            if(npc.SpawnAtStart)
            {
                npc.NPC.gameObject.SetActive(true);
            }
        }
    }

    public void SpawnNPC(string NPC_Name)
    {
        getRefNPC(NPC_Name).NPC.SetActive(true);
    }

    /// <summary>
    /// Compares names case-insensitively and returns the first match. If nothing matches, it logs
    /// an error and returns null.
    /// </summary>
    NPCS getRefNPC(string refstring)
    {
        foreach(NPCS npc in AllNPCS)
        {
            if(npc.RefName.ToLower() == refstring.ToLower())
            {
                return npc;
            }
        }

        Debug.LogError("reeeeeeeeeeeeeeeeeeeee");
        return null;
    }
}
