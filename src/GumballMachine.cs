using UnityEngine;
using Fungus;
public class GumballMachine : InteractableItem
{
    public Flowchart gumballFlochart;

    [SerializeField]
    private Transform[] gumballs;

    /// <summary>
    /// Casts two pips while interactions stay at or below the number of gumball slots.
    /// </summary>
    public void SpawnGumball()
    {
        if(numberofInteractions <= gumballs.Length)
        {

            PipManager.instance.CastPips(transform.position, 2);
        }
    }
}
