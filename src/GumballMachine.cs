using System.Collections;
using UnityEngine;
using Fungus;
public class GumballMachine : InteractableItem
{
    public Flowchart gumballFlochart;

    [SerializeField]
    private Transform[] gumballs;

    /// <summary>
    /// After the remark, the machine's flowchart runs its "Start" block.
    /// </summary>
    public override IEnumerator Bluhh()
    {
        yield return StartCoroutine(base.Bluhh());
        gumballFlochart.ExecuteIfHasBlock("Start");
    }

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
