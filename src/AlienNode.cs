/*
 * Recolours a transformable parent for an alien form: TransformTo paints each SkinnedMeshRenderer
 * under the parent with Pallet and shows the trinket, TransformFrom hides the trinket before the
 * base handling, and Init picks one path from whether the form starts active.
 */
using UnityEngine;

public class AlienNode : CharacterNode
{
    public Material Pallet;
    public GameObject Trinket;
    public override void Init(bool active)
    {
        if (textBoxAnchor) TextBoxOffset = textBoxAnchor.localPosition;

        if (active == false)
        {
            setTrinket(false);
        }
        else
        {
            setTrinket(true);
            TransformTo(GetComponentInParent<TransformableObject>());
        }
    }

    void setTrinket(bool active)
    {
        if (Trinket)
        {
            Trinket.SetActive(active);
        }
    }

    public override void TransformFrom(TransformableObject parent)
    {
        setTrinket(false);
        base.TransformFrom(parent);
    }

    public override void TransformTo(TransformableObject parent)
    {
        foreach (SkinnedMeshRenderer item in parent.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            item.material = Pallet;
        }
        if (Trinket)
        {
            // The trinket gets the same material; it must carry its own SkinnedMeshRenderer or
            // this line throws.
            Trinket.GetComponent<SkinnedMeshRenderer>().material = Pallet;
            setTrinket(true);
        }

        base.TransformTo(parent);
    }
}
