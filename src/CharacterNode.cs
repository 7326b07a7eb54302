/*
 * Drives a character node that can take over a TransformableObject. Init takes the text box offset
 * from an optional anchor, caches the Animator if none is set, and when active immediately
 * transforms into its parent TransformableObject. When the target is a CharacterBrain, TransformTo
 * sets the brain's interaction distance before the base transform and applies this node's turn,
 * acceleration and speed after it.
 */
using UnityEngine;
using Fungus;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CharacterNode : TransformNode
{
    Animator anim;
    public NavigationDatat navData;
    public float interactDist;
    public Animator refAnim;
    [SerializeField] private float turn, accel, speed;
    public Flowchart interactableDialogue;
    public float timeOffset = 5;

    public Vector3 TextBoxOffset;

    public Transform textBoxAnchor;

    public DialogueData refData;
    public override void Init(bool active)
    {
        base.Init(active);
        if(textBoxAnchor)
        {
            // Overwrites any Inspector value, so when an anchor is assigned its local position
            // always wins.
            TextBoxOffset = textBoxAnchor.localPosition;
        }

        if(!anim)
        {
            anim = GetComponent<Animator>();
        }

        if (active)
        {
          TransformTo(transform.GetComponentInParent<TransformableObject>());
        }
    }

    public override void TransformFrom(TransformableObject parent)
    {
        if(!(parent as CharacterBrain))
        {
            base.TransformFrom(parent);
            return;
        }

        base.TransformFrom(parent);
    }

    public override void TransformTo(TransformableObject parent)
    {
        if (!(parent as CharacterBrain))
        {
            base.TransformTo(parent);
            return;
        }

        CharacterBrain cb = (CharacterBrain)parent;
        cb.currentDist = interactDist;
        base.TransformTo(parent);

        cb.applyNavigationData(turn, accel, speed);
    }
}
