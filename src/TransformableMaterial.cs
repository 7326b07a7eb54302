/*
 * A transformable object that cycles the material on its target renderers instead of switching
 * node objects. It uses the same poof and delay as the base switcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransformableMaterial : TransformableObject {

    public List<Material> PalletSwaps;
    public MeshRenderer[] TargetRenderers;

  
    /// <summary>
    /// Replaces the base Awake without calling it, so startID is not wrapped and must be a valid
    /// PalletSwaps index.
    /// </summary>
    public override void Awake()
    {
        SetMaterial(PalletSwaps[startID]);
        id = startID;
        gameObject.tag = "Transformable";
    }

    public override IEnumerator switcher()
    {
        //Prevent double interaction
        caninteractWith = false;

        //Create Poof
        PoofPooler.instance.DoPoofVoid(poofType, transform);



        //Switch visibility
        yield return new WaitForSeconds(transformOffset);

        // With three swaps, id 2 wraps to 0.
        id++;
        id %= PalletSwaps.Count;

        SetMaterial(PalletSwaps[id]);


        caninteractWith = true;
    }

    public void SetMaterial(Material mat)
    {
        foreach(MeshRenderer m in TargetRenderers)
        {
            m.material = mat;
        }
    }
}
