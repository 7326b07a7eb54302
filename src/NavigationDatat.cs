/*
 * Chooses where a character goes next from thingsToDo. returnThingy clears the walking flag on the
 * previous target, then draws entries from a bag that is refilled from thingsToDo whenever it
 * empties. It keeps redrawing while the drawn node is unavailable. The chosen node is marked as
 * walked towards and unavailable, and it is remembered for the next call. OnDrawGizmos copies each
 * node's name into EditorString for display in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigationDatat : MonoBehaviour
{
    [System.Serializable]
    public class GoDoThing
    {
        public string EditorString;
        public CharInterestNodes Node;
        public List<DialogueThingy> CasualDialogue;
    }

    public List<GoDoThing> thingsToDo;

    private List<GoDoThing> TetrisBag;

    private GoDoThing lastThingIDid;

    public GoDoThing returnThingy()
    {

        // Released before drawing, so the previous target can be picked again if its node reports
        // available.
        if(lastThingIDid != null)
        {
            lastThingIDid.Node.isBeingWalkedTowards = false;
        }

        if (TetrisBag == null)
        {
            TetrisBag = new List<GoDoThing>(thingsToDo);

        }
       
        GoDoThing daThing = TetrisBag[Random.Range(0, TetrisBag.Count)];
        TetrisBag.Remove(daThing);
        if(TetrisBag.Count == 0)
        {
            TetrisBag = new List<GoDoThing>(thingsToDo);

        }

        // i counts bag refills made while redrawing. Once it reaches 2, every entry has been drawn
        // at least once since redrawing began, so the search gives up.
        int i = 0;
        while(!daThing.Node.isAvailable)
        {
            daThing = TetrisBag[Random.Range(0, TetrisBag.Count)];
            TetrisBag.Remove(daThing);
            if (TetrisBag.Count == 0)
            {
                TetrisBag = new List<GoDoThing>(thingsToDo);
                i++;
            }

            if(i == 2)
            {
                Debug.Log("None of the nodes are currently available");
                // Falls back to the previous target, or on a first call to the last one drawn.
                if (lastThingIDid == null) lastThingIDid = daThing;
                // The fallback node is marked unavailable again but not as walked towards, since
                // its flag was cleared at the start of the call.
                lastThingIDid.Node.SetUnavailable();
                return lastThingIDid;
            }
        }

        daThing.Node.isBeingWalkedTowards = true;
        daThing.Node.SetUnavailable(); 
        lastThingIDid = daThing;
        return daThing;
    }


    List<GoDoThing> templist;

    public void OnDrawGizmos()
    {
        if (templist == null ||templist.ToArray() != thingsToDo.ToArray())
        {

            foreach (GoDoThing er in thingsToDo)
            {
                er.EditorString = er.Node.name;
            }

            templist = new List<GoDoThing>(thingsToDo);
        }
    }
}
