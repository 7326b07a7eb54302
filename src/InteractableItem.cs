/*
 * Base for objects the player can inspect. Enabled instances join a shared static list and leave
 * it when disabled. TryinteractWith counts the interaction and starts Bluhh. Bluhh plays an
 * optional sound, enters dialogue around this transform, waits while the say dialog shows one
 * observation, then exits dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fungus;
public class InteractableItem : MonoBehaviour
{
    public float currentDist;

    public float vertOffset;

    private List<string> observationTetris = new List<string>();

    public AudioClip TalkTo;

    public string defaultObserve;

    public List<string> RandomObservations;

    public static List<InteractableItem> interactableList = new List<InteractableItem>();

    public virtual void OnEnable()
    {
        interactableList.Add(this);
    }

    public virtual void OnDisable()
    {
        interactableList.Remove(this);
    }

    int tempInt;

    string tempString;

    public int numberofInteractions;

    public virtual string observeText()
    {
        // With no random observations, defaultObserve is returned every time and the bag is never
        // used.
        if (RandomObservations == null || RandomObservations.Count == 0)
        {
            return defaultObserve;
        }

        // The bag holds each random observation plus defaultObserve and is refilled only when
        // empty. For example, with two observations, each round of three draws shows the default
        // exactly once.
        if (observationTetris == null || observationTetris.Count == 0)
        {

            observationTetris = new List<string>(RandomObservations);
            observationTetris.Add(defaultObserve);
        }

        tempInt = Random.Range(0, observationTetris.Count);
        tempString = observationTetris[tempInt];
        observationTetris.RemoveAt(tempInt);
        return tempString;
    }

    public virtual void TryinteractWith()
    {
        numberofInteractions++;
        Debug.Log("Try interact with this");
        StartCoroutine(Bluhh());

    }

    public virtual IEnumerator Bluhh()
    {
        if(TalkTo)
        {
            SoundEffectController.instance.PlayEffect(TalkTo);
        }
        WitchInteractor.instance.EnterDialogue(transform);
        

        SayDialog.GetSayDialog().SetCharacter(null);
        // ExitDialogue runs only after the DoSay coroutine completes.
        yield return StartCoroutine(SayDialog.GetSayDialog().DoSay(observeText(), true, true, true, false, false, null, null));
        WitchInteractor.instance.ExitDialogue();
    }
}
