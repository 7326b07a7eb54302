using Fungus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CharacterMoveData : MonoBehaviour
{
    public float turnSpeed;
    public float accel;
    public float maxSpeed;
}


public class CharacterMover : MonoBehaviour
{
    List<CharacterMoveData> data;
    CharacterBrain character;
    NavMeshAgent agent;
    public List<CharInterestNodes> PlacesToCheckOut;
    List<CharInterestNodes> tetrisBagLocations = new List<CharInterestNodes>();      //list of landmarks left to go 

    Vector3 cachedDest;

    bool activated = true;
    float target;

    float randomTime = 5f;
    bool regular = false;

    CharInterestNodes curTarget;
    Vector3 lastPos;

    
    [SerializeField] bool atDestination;
    [SerializeField] bool isWaiting;

    int id;
        
    /// <summary>
    /// Remembers where the agent was heading so Reactivate can head there again.
    /// </summary>
    public void Deactivate()
    {
        lastPos = transform.position;
        cachedDest = agent.destination;
        agent.enabled = false;

        activated = false;
        if (character.activeAnim())
        {
            character.activeAnim().SetFloat("Speed", 0);
        }
    }

    public void Reactivate()
    {
        agent.enabled = true;
        agent.ResetPath();
        agent.SetDestination(cachedDest);
        activated = true;
    }

    void OnEnable()
    {
        regular = false;

        character = GetComponent<CharacterBrain>();
        agent = GetComponent<NavMeshAgent>();
        agent.Warp(transform.position);

        lastPos = transform.position;
        tetrisBagLocations = new List<CharInterestNodes>(PlacesToCheckOut);      //make new go to checklist
        // One CharacterMoveData for each form, in the order of the forms.
        data = new List<CharacterMoveData>(GetComponents<CharacterMoveData>());
        Debug.Log(data);
        id = 0;

        StartCoroutine(randomStart());
    }

    IEnumerator randomStart()
    {
        yield return new WaitForSeconds(Random.Range(2f, randomTime));

        // The first destination waits until the mover is activated, after a random delay of 2 to 5
        // seconds that staggers the characters.
        while (!activated)
        {
            yield return null;
        }

        SetNewDestination();
        regular = true;
    }

    /// <summary>
    /// Releases the previous node, then draws from a shuffled bag of nodes, skipping any that
    /// another walker has already claimed. If every node is claimed, it takes the last one drawn. An
    /// empty PlacesToCheckOut makes the index throw.
    /// </summary>
    public void SetNewDestination()
    {

        if (curTarget)
        {
            curTarget.SetAvailable();
        }
        curTarget = tetrisBagLocations[Random.Range(0, tetrisBagLocations.Count)];
        tetrisBagLocations.Remove(curTarget);

        // The bag is refilled as soon as it empties, so the next draw never reads an empty list.
        if (tetrisBagLocations.Count == 0)
        {
            tetrisBagLocations = new List<CharInterestNodes>(PlacesToCheckOut);
        }

        // Two rounds of the bag draw every node at least once.
        int draws = 0;
        while (curTarget.isBeingWalkedTowards && draws++ < 2 * PlacesToCheckOut.Count)
        {
            curTarget = tetrisBagLocations[Random.Range(0, tetrisBagLocations.Count)];
            tetrisBagLocations.Remove(curTarget);

            if (tetrisBagLocations.Count == 0)
            {
                tetrisBagLocations = new List<CharInterestNodes>(PlacesToCheckOut);
            }
        }

        // Claims the node so other movers will skip it until SetAvailable is called.
        curTarget.isBeingWalkedTowards = true;
        agent.SetDestination(curTarget.transform.position);
    }

    IEnumerator DoWait()
    {
        yield return new WaitForSeconds(curTarget.retunDur());
        isWaiting = false;
        atDestination = false;
        SetNewDestination();
    }

    public void setAgentData()
    {
        id = character.id;
        agent.acceleration = data[id].accel;
        agent.angularSpeed = data[id].turnSpeed;
        agent.speed = data[id].maxSpeed;
        Debug.Log("Wtf");

        agent.ResetPath();
        if(activated)
        StartCoroutine(restartPath());
    }

    IEnumerator restartPath()
    {
        agent.Warp(transform.position);
        agent.SetDestination(curTarget.transform.position);
        yield return null;
    }

    void Update()
    {
        // Reapplies the speed settings whenever the character's id changes.
        if (id != character.id)
        {
            setAgentData();
        }
        if (activated && regular)
        {
            // Counts as arrived only when within 1 unit of the destination and the agent has
            // stopped moving since last frame.
            atDestination = Vector3.Distance(agent.nextPosition, agent.destination) <= 1.0f && (Mathf.Approximately(Vector3.Distance(lastPos, agent.nextPosition), 0.0f));

            // isWaiting makes sure only one DoWait runs per arrival.
            if (atDestination && !isWaiting)
            {
                isWaiting = true;
                StartCoroutine(DoWait());
            }

            // Speed normalised to agent.speed: moving 0.1 units in 0.02 s at speed 5 gives 1. A
            // frame with no time passing leaves it as it was.
            float speed = (transform.position - lastPos).magnitude / Time.deltaTime / agent.speed;
            if (character.activeAnim() && Time.deltaTime > 0)
            {
                character.activeAnim().SetFloat("Speed", speed);
            }

            lastPos = transform.position;
        }
    }
}
