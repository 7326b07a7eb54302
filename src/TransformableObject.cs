using System.Collections;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Cycles which TransformNode is shown, with a puff effect.
/// </summary>
public class TransformableObject : MonoBehaviour {

    //Objects that are able to be transformed towards
    public List<TransformNode> currentObjects;
    public int startID;
    [HideInInspector]
    public int id;

    //Can Interact with other players or whaterver
    [HideInInspector]
    public bool caninteractWith = true;

    [SerializeField]
    public float transformOffset = 0.2f;

    public PoofPooler.PoofType poofType = PoofPooler.PoofType.Humanoid;

    public virtual void Awake()
    {
        //If that index is outside then only, it will work.
        if(currentObjects.Count != 0)
        {
            // Wraps an out-of-range startID; example: 5 with 3 objects gives 2.
            startID %= currentObjects.Count;
        }
        //Render the object
        for (int i = 0; i < currentObjects.Count; i++)
        {
            if (i != startID)
            {
                currentObjects[i].Init(false);
            }
        }
        if (currentObjects.Count != 0)
        {
            // The start node is activated after the others are hidden.
            currentObjects[startID].Init(true);
        }
        id = startID;

        gameObject.tag = "Transformable";
    }

    public virtual void TryDoTransform()
    {
        if (caninteractWith)
        {
            StartCoroutine(switcher());
        }
    }

    public virtual IEnumerator switcher()
    {
        //Prevent Double Interact
        caninteractWith = false;

        //Create Poof
        PoofPooler.instance.DoPoofVoid(poofType, transform);

        yield return new WaitForSeconds(transformOffset);

        currentObjects[id].TransformFrom(this);

        id++;
        // With an empty list this is modulo by zero; the indexing on the line above fails first.
        id %= currentObjects.Count;
        currentObjects[id].TransformTo(this);

        caninteractWith = true;
    }
}
