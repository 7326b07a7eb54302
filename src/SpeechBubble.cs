/*
 * Drives one dialogue bubble built on the Fungus Writer. DoInteract stores the lines, the owner
 * and the exit callback, then starts OpenText, which scales and fades the bubble in along
 * EnterCurve and calls DoSay. Each DoSay fires the current line's event and writes its text. It
 * then chains itself for the next line, or FinishSay after the last one. FinishSay runs the exit
 * callback and fades the bubble out; after that the bubble is marked free and handed back to its
 * owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fungus;

using System;
using UnityEngine.Events;

public class SpeechBubble: Writer
{
    [SerializeField]
    float startDur, exitDur;
    [SerializeField]
    AnimationCurve EnterCurve;

    UIBase UI;
    public bool isActive = false;

    int curID;

    float tempWait;
    
    bool isOpen = false;

    List<DialogueThingy> CurrentDialogue;
    CharacterBrain currentOwner;
    Action currentExit;

    //Can the script interact with new things, defaulted to true but it will do the job anyway.
    public bool canInteractNew = true;
    public override void Start()
    {
        base.Start();
    }

    void OnEnable()
    {
        UI = GetComponent<UIBase>();
        canInteractNew = true;
    }

    public void SetPos(Vector3 pos)
    {
        UI.SetPosition(pos);
    }

    public void DoInteract(List<DialogueThingy> dialogue, CharacterBrain owner, Action exitFunction)
    {
        currentOwner = owner;
        curID = 0;
        currentExit = exitFunction;
        CurrentDialogue = dialogue;

        canInteractNew = false;

        StartCoroutine(OpenText());
    }

    public void DoSay()
    {
        Action toDo = null;
        // The pause is stored before writing, so the overridden wait coroutine uses this line's
        // textPause. The list must hold at least one line, or index 0 is out of range.
        tempWait = CurrentDialogue[curID].textPause;
        CurrentDialogue[curID].animEvent.Invoke();

        string S = CurrentDialogue[curID].Script;

        //Iterate Line
        curID++;
        // With three lines, curID becomes 1 and then 2 after the first two lines, which chains
        // DoSay. After the last line it becomes 3, which chains FinishSay.
        if (curID < CurrentDialogue.Count)
        {
            toDo = () => DoSay();
        }
        else
        {
            toDo = () => FinishSay();
        }

        StartCoroutine(Write(S, true, true, false, false, null, toDo));
    }

    public override IEnumerator dumbBullshit()
    {
        yield return StartCoroutine(waitFor(tempWait));
    }

    /// <summary>
    /// After dur seconds, every IDialogInputListener under this object receives OnNextLineEvent.
    /// </summary>
    public IEnumerator waitFor(float dur)
    {
        yield return new WaitForSeconds(dur);
        foreach(IDialogInputListener b in gameObject.GetComponentsInChildren<IDialogInputListener>())
        {
            b.OnNextLineEvent();
        }
        yield return null;
    }


    public void FinishSay()
    {
        // The exit callback runs right after the fade-out starts, not after it ends.
        StartCoroutine(CloseText());
        if(currentExit != null)
        {
            currentExit();
        }
    }
    IEnumerator OpenText()
    {

        float target = Time.time + startDur;
        CanvasGroup group = GetComponent<CanvasGroup>();

        while (Time.time < target)
        {
            // With startDur 0.5 and 0.25 s left, the curve is evaluated at 0.5. The values after
            // the loop snap to full size and opacity in case the last frame fell short.
            float percent = EnterCurve.Evaluate(1-((target - Time.time) / startDur));
            transform.localScale = Vector3.one * percent;
            group.alpha = percent;
            yield return null;
        }
        transform.localScale = Vector3.one;
        group.alpha = 1;

        yield return null;

        curID = 0;
        DoSay();
    }

    IEnumerator CloseText()
    {
        float target = Time.time + exitDur;
        CanvasGroup group = GetComponent<CanvasGroup>();

        while (Time.time < target)
        {
            float percent = EnterCurve.Evaluate(1 - ((target - Time.time) / exitDur));

            // Closing reuses EnterCurve for opacity only; the scale stays as it was.
            group.alpha = 1 - percent;
            yield return null;
        }

        Text = string.Empty;

        canInteractNew = true;
        isActive = false;
        if (currentOwner)
        {
            currentOwner.ReturnBubble();
        }
    }
    
}

/// <summary>
/// One dialogue line: the text to write, an event fired when the line starts, and the pause in
/// seconds before moving on.
/// </summary>
[Serializable]
public class DialogueThingy
{
    public string Script;
    public UnityEvent animEvent;
    public float textPause = 1.2f;
}
