/*
 * Lets a character borrow a speech bubble from TextboxController: TryOpenDialogue takes one only
 * if none is held, FinishTalking clears the open flag, and ReturnBubble deactivates the bubble,
 * clears its isActive flag and releases it so the next open takes a fresh one.
 */
using Fungus;
using System.Collections.Generic;
using UnityEngine;

public class CharacterDialogue : MonoBehaviour
{
    public Vector3 DialogueOffset;
    public List<DialogueThingy> dialogueRefs;


    private CharacterBrain character;
    private SpeechBubble currentBubble;

    private Quaternion stachedRot;
    private Vector3 stachedDir;

    private bool rotating;
    private bool open;
    private float characterLookAtRot = 360f;


    void Start()
    {
        character = GetComponent<CharacterBrain>();
        dialogueRefs = new List<DialogueThingy>();
    }

    public void TryOpenDialogue()
    {
        // rotating is set on every call, even when a bubble is already held.
        rotating = true;
        if (currentBubble == null)
        {
            open = true;
            currentBubble = TextboxController.instance.returnInactive();
            currentBubble.transform.gameObject.SetActive(true);
            Debug.Log(transform.gameObject.activeInHierarchy);
        }
    }

    public void FinishTalking()
    {
        open = false;
    }

    public void ReturnBubble()
    {
        currentBubble.gameObject.SetActive(false);
        currentBubble.isActive = false;
        currentBubble = null;
    }
}
