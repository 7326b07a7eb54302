/*
 * Drives a character that can take several forms: after startPause a Wanderer walks its
 * NavMeshAgent from node to node picked by the current form's navData, faces each node, speaks a
 * casual speech bubble and moves on. LateUpdate runs the walk, the facing and the speed sent to
 * the current form's Animator. TryInteractWithCharacter stops the agent, turns the character to
 * the player and plays the form's flowchart, item responses included, then sends the agent back to
 * where it was heading. Form switches stash the agent's position and destination the same way, for
 * applyNavigationData to restore.
 */
using Fungus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CharacterBrain : TransformableObject
{
    /// <summary>
    /// Wanderer starts roaming after startPause; HangTheFuckThere is left standing by Start.
    /// </summary>
    public enum characterBehaviour { Wanderer, HangTheFuckThere }
    public List<CharInterestNodes> debugNodes;
    public float vertOffset;
    public bool doDebug;
    public float currentDist;
    public float clampRotation;

    public NavMeshAgent Agent_;
    public bool canInteractWith;       //used by whatever interacts with me
    public float startPause;
    public CharacterBrain.characterBehaviour behaviour;

    bool started;
    public bool observingThing;
    Flowchart refFlowchart;
    /// <summary>
    /// Every brain in the scene, added in Awake and removed in OnDestroy.
    /// </summary>
    public static List<CharacterBrain> interactableList = new List<CharacterBrain>();
    public NavigationDatat.GoDoThing currentThing;
    float timeStarted;
    bool arrivedAtThing;
    bool shouldDoSay;
    float curTime;
    float targetDuration;
    float targetCasualTime;
    public bool beingInteractedWith;
    /// <summary>
    /// Seconds a walk may take before the character gives up and picks another node.
    /// </summary>
    float timer = 15f;
    [SerializeField]
    private float characterLookAtRot = 360f;

    public Transform lookAtTarget;
    Vector3 lastPos;
    Vector3 lastDest;
    float targSpeed;

    Vector3 stachedDir = new Vector3();
    Quaternion stachedRot = new Quaternion();

    private bool casualDialogue;

    private SpeechBubble currentBubble;
    Coroutine casual;

    // A character's forms are CharacterNodes.
    new List<CharacterNode> currentObjects => base.currentObjects.ConvertAll(node => node as CharacterNode);

    public Animator activeAnim()
    {
        return currentObjects[id].refAnim;
    }

    /// <summary>
    /// Registered in a static list until the brain is destroyed.
    /// </summary>
    public override void Awake()
    {
        lastPos = transform.position;
        Agent_ = GetComponent<NavMeshAgent>();
        Agent_.Warp(transform.position);
        lastDest = transform.position;
        interactableList.Add(this);
        base.Awake();
    }

    void OnDestroy()
    {
        interactableList.Remove(this);
    }
    
    /// <summary>
    /// started stays false until the pause and any first walk are set up, so LateUpdate does
    /// nothing before then.
    /// </summary>
    public IEnumerator Start()
    {
        yield return new WaitForSeconds(startPause);

        switch (behaviour)
        {
            case CharacterBrain.characterBehaviour.Wanderer:
                GoObserveItem(currentObjects[id].navData.returnThingy());
                break;
            case CharacterBrain.characterBehaviour.HangTheFuckThere:
                break;
        }

        yield return null;
        started = true;
    }
	
	public void TryInteractWithCharacter()       //called by actual interactor
    {
        // Needs a current form with an interactableDialogue flowchart; otherwise the call does
        // nothing.
        if (currentObjects[id])
        {
            refFlowchart = currentObjects[id].interactableDialogue;
            if (refFlowchart)
            {
                lookAtTarget = WitchController.instance.transform;
                beingInteractedWith = true;

                // The destination is read before ResetPath clears it, so DoDialogue can resume it
                // afterwards; the agent stays disabled for the whole conversation.
                lastDest = Agent_.destination;
                Agent_.Warp(lastPos);
                Agent_.ResetPath();
                Agent_.enabled = false;
                // Resampled after the warp, so the next speed sample sees no jump.
                lastPos = transform.position;


                StartCoroutine(DoDialogue());        //do our thing if we're quest npc
            }
        }
    }

    /// <summary>
    /// Plays a greeting block, picked by whether all items were collected, then reacts to the item
    /// in the player's hand. A known response plays its block, and with AcceptItem it also triggers
    /// Accept and destroys the item. An unknown item plays a disinterested greeting, and an empty
    /// hand plays the Start block. Each block is awaited before the next.
    /// </summary>
    public IEnumerator DoDialogue()
    {
        beingInteractedWith = true;
        WitchInteractor.instance.EnterDialogue(this.transform);

        DialogueData data = currentObjects[id].refData;
        string greeting;

        if (data.collectedAllitems())
        {
            greeting = data.CollectedItemAlready.returnGreeting();
        }
        else
        {
            greeting = data.defaultGreetings.returnGreeting();
        }


        refFlowchart.ExecuteIfHasBlock(greeting);

        // Skips a frame, then polls at each physics step until no block of the flowchart is
        // executing.
        yield return null;

        while (refFlowchart.HasExecutingBlocks())
        {
            yield return new WaitForFixedUpdate();
        }

        if (InventoryUI.instance.Hand.CurrentItem != null)
        {
            WorldItem wItem = InventoryUI.instance.Hand.CurrentItem;

            DialogueData.ItemResponses response = currentObjects[id].refData.response(wItem.refItem);

            if (response != null)
            {
                if (response.AcceptItem)
                {
                    currentObjects[id].refAnim.SetTrigger("Accept");
                    InventoryUI.instance.removeAndDestroyItem(wItem);
                    Debug.Log("Accept Item");
                }
                refFlowchart.ExecuteIfHasBlock(response.BlockName);

                yield return null;

                while (refFlowchart.HasExecutingBlocks())
                {
                    yield return new WaitForFixedUpdate();
                }
            }
            else
            {
                greeting = currentObjects[id].refData.disinterestedDefaults.returnGreeting();
                refFlowchart.ExecuteIfHasBlock(greeting);

                yield return null;

                while (refFlowchart.HasExecutingBlocks())
                {
                    yield return new WaitForFixedUpdate();
                }
            }
        }
        else
        {
            refFlowchart.ExecuteIfHasBlock("Start");
            yield return null;

            while (refFlowchart.HasExecutingBlocks())
            {
                yield return new WaitForFixedUpdate();
            }
        }

        // Re-enabling the agent also lets any trySetDest waiting on it go on.
        Agent_.enabled = true;
        Agent_.SetDestination(lastDest);

        WitchInteractor.instance.ExitDialogue();
        beingInteractedWith = false;
        yield return null;
    }

	public void SetDestination(Vector3 targetPosition)      //called by whatever places the target
    {
        Agent_.SetDestination(targetPosition);
    }

    /// <summary>
    /// Resets the give-up timer, frees the node being left and walks to the new one once the agent
    /// is enabled.
    /// </summary>
    public void GoObserveItem(NavigationDatat.GoDoThing thing)
    {
        timeStarted = 0;

        observingThing = true;
        if (currentThing.Node != null)
        {
            currentThing.Node.SetAvailable();           //reset our node 
        }

        currentThing = thing;

        StartCoroutine(trySetDest(thing.Node.transform.position));
    }

    /// <summary>
    /// Waits while the agent is disabled, as during dialogue or a form switch, since a disabled
    /// agent can't take a destination.
    /// </summary>
    IEnumerator trySetDest(Vector3 pos)
    {
        while (!Agent_.enabled)
        {
            yield return new WaitForFixedUpdate();
        }
        Agent_.SetDestination(pos);
    }

    /// <summary>
    /// While walking, arriving within stoppingDistance of the destination starts a stop; if 15 s
    /// pass first, another node is picked. While stopped, the casual dialogue starts after 2 to 10
    /// s, and the next node is picked 6 to 10 s after that, so a stop lasts about 8 to 20 s.
    /// </summary>
    public void goObserveUpdate(float dtime)
    {
        if (!arrivedAtThing)        //do navigation
        {
            if (Vector3.Distance(Agent_.destination, transform.position) <= Agent_.stoppingDistance)
            {
                arrivedAtThing = true;
                shouldDoSay = false;

                lookAtTarget = currentThing.Node.transform;
                targetDuration = Random.Range(2f, 10f);
                curTime = 0;
            }
            else
            {
                timeStarted += Time.deltaTime;
                if (timeStarted > timer)
                {
                    GoObserveItem(currentObjects[id].navData.returnThingy());
                }
            }
        }
        else               //if we have arrived, do natter
        {
            curTime += dtime;
            LookAtThingDoing(dtime);

            if (!shouldDoSay)
            {
                if(curTime > targetDuration)
                {
                    casual = StartCoroutine(DoCasualDialogue(currentThing.CasualDialogue));
                    shouldDoSay = true;
                    
                    targetCasualTime = Time.time + Random.Range(6f, 10f);

                }
            }
            else if(targetCasualTime < Time.time)
            {
                observingThing = true;
                arrivedAtThing = false;
                GoObserveItem(currentObjects[id].navData.returnThingy()); 
            }
        }
    }

    public void LookAtThingDoing(float Dtime)
    {

        // Turns to the direction the node faces, flattened to the ground, at three quarters of
        // characterLookAtRot: 270 degrees a second with the default 360.
        stachedDir = currentThing.Node.transform.forward;
        stachedDir.y = 0;
        stachedDir.Normalize();
        stachedRot = Quaternion.LookRotation(stachedDir, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, stachedRot, characterLookAtRot * ((Dtime) * 0.75f));

    }

    IEnumerator WaitForEndOfDialogue()
    {
        beingInteractedWith = true;
        WitchInteractor.instance.EnterDialogue(this.transform);

        yield return null;

        while (refFlowchart.HasExecutingBlocks())
        {
            yield return new WaitForFixedUpdate();
        }

        Agent_.enabled = true;
        Agent_.SetDestination(lastDest);

        WitchInteractor.instance.ExitDialogue();
        beingInteractedWith = false;
    }

    /// <summary>
    /// Talking freezes the give-up timer and replaces the walk update with turning to lookAtTarget.
    /// </summary>
    public void LateUpdate()
    {
        if (started)
        {
            SetNavigationAnims(Time.deltaTime);

            if (beingInteractedWith)
            {
                DialogueUpdateLate(Time.deltaTime);
                timeStarted = 0;
            }
            else if (observingThing)
            {
                goObserveUpdate(Time.deltaTime);
            }
        }
    }

    public void DialogueUpdateLate(float Dtime)
    {
        // Faces lookAtTarget at the full characterLookAtRot rate, ignoring height.
        stachedDir = (lookAtTarget.position - transform.position);
        stachedDir.y = 0;
        stachedDir.Normalize();
        stachedRot = Quaternion.LookRotation(stachedDir, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, stachedRot, characterLookAtRot * Dtime);
    }

    /// <summary>
    /// Applies a form's movement values, then restarts the agent from the position and destination
    /// stashed in switcher or TryInteractWithCharacter.
    /// </summary>
    public void applyNavigationData(float turn, float accel, float speed)
    {
        targSpeed = speed;
        Agent_.acceleration = accel;
        Agent_.angularSpeed = turn;
        Agent_.speed = (speed);

        Agent_.enabled = true;
        Agent_.Warp(lastPos);
        Agent_.ResetPath();
        Agent_.SetDestination(lastDest);
    }

    void SetNavigationAnims(float dtime)
    {
        if (currentObjects[id].refAnim != null)
        {
            // Speed normalised to targSpeed: 0.1 units in 0.02 s at targSpeed 5 gives 1.
            currentObjects[id].refAnim.SetFloat("Speed", (lastPos - transform.position).magnitude / dtime / targSpeed);
        }
        lastPos = transform.position;
    }

    /// <summary>
    /// Stashes the destination and stops the agent as TryInteractWithCharacter does before the base
    /// switch; applyNavigationData is what enables the agent again.
    /// </summary>
    public override IEnumerator switcher()
    {
        lastDest = Agent_.destination;
        Agent_.Warp(lastPos);
        Agent_.ResetPath();
        Agent_.enabled = false;
        lastPos = transform.position;
        yield return StartCoroutine(base.switcher());
    }

    /// <summary>
    /// Borrows a free bubble from TextboxController, waits a frame, starts it with FinishTalking as
    /// its callback and keeps it over the current form until that callback fires.
    /// </summary>
    IEnumerator DoCasualDialogue(List<DialogueThingy> thingToSay)
    {
        casualDialogue = true;
        currentBubble = TextboxController.instance.returnInactive();
        currentBubble.transform.gameObject.SetActive(true);
        yield return null;

        currentBubble.SetPos(currentObjects[id].TextBoxOffset + currentObjects[id].transform.position);
        currentBubble.DoInteract(thingToSay, this, FinishTalking);

        while (casualDialogue)
        {
            currentBubble.SetPos(currentObjects[id].TextBoxOffset + currentObjects[id].transform.position);
            yield return null;
        }

        yield return null;
    }

    public void FinishTalking()
    {
        casualDialogue = false;
    }

    public void ReturnBubble()
    {
        currentBubble.gameObject.SetActive(false);
        currentBubble.isActive = false;
        currentBubble = null;
    }
}
