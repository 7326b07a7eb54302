/*
 * Holds one character's dialogue pools and its reactions to items. response looks up the entry for
 * a given item and marks accepted items collected, which collectedAllitems then checks.
 * TetrisDialogue hands out lines from a bag, so each entry in Default is drawn once per round.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogueData : MonoBehaviour
{
    public TetrisDialogue defaultGreetings;

    public TetrisDialogue CollectedItemAlready;

    public TetrisDialogue disinterestedDefaults;

    [System.Serializable]
    public class ItemResponses
    {
        public ItemObject refItem;

        public bool AcceptItem;
        public bool collected;
        public string BlockName;
    }

    public List<ItemResponses> itemResponses;

    /// <summary>
    /// Entries without AcceptItem are ignored, and an empty list gives true.
    /// </summary>
    public bool collectedAllitems()
    {
        foreach(ItemResponses ir  in itemResponses)
        {
            if(ir.AcceptItem && !ir.collected)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Matches by reference and uses the first matching entry. Only accepted items are marked
    /// collected, but the entry is returned either way. Null comes back when nothing matches.
    /// </summary>
    public ItemResponses response(ItemObject objectCheck)
    {
        foreach(ItemResponses ir in itemResponses)
        {
            if(ir.refItem == objectCheck)
            {
                if(ir.AcceptItem)
                {
                    ir.collected = true;
                }

                return ir;
            }
        }

        return null;
    }

    private void Start()
    {
        defaultGreetings.Init();
        disinterestedDefaults.Init();
        CollectedItemAlready.Init();
    }
}

[System.Serializable]
public class TetrisDialogue
{
    public List<string> Default;

    private List<string> tetrisBag;

    private string temp;
    public string returnGreeting()
    {
        // Init must run first. Start does this for the three pools.
        int z = Random.Range(0, tetrisBag.Count);
        temp = tetrisBag[z];
        tetrisBag.RemoveAt(z);
        // Refills from Default as soon as the last line is taken, so the bag is never left empty
        // between calls.
        if (tetrisBag.Count == 0)
        {
            tetrisBag = new List<string>(Default);
        }

        return temp;
    }

    public void Init()
    {
        tetrisBag = new List<string>(Default);
    }

    
}
