using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Title screen walker: goes to a target, idles 7 to 15 seconds, then asks TitleControl for a new
/// target.
/// </summary>
public class MoverAnimations : MonoBehaviour
{
    Animator anim;
    NavMeshAgent agent;
    Vector3 lastPos;

    public float targSpeed;

    bool arrived;
    UnityEngine.Events.UnityAction onCompleteAction;

    TitleControl control;
    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        targSpeed = agent.speed;
        // The Animator must sit on the first child.
        anim = transform.GetChild(0).GetComponent<Animator>();
    }
    float targetDuration;
    public void Initiate(Vector3 targetPos, TitleControl onComplete)
    {
        control = onComplete;
        agent.SetDestination(targetPos);
        arrived = false;
    }

    void Update()
    {
        if (!arrived)
        {
            // Compares straight-line distance, not the remaining path length.
            if (Vector3.Distance(agent.destination, transform.position) <= agent.stoppingDistance)
            {
                //They have arrived
                Debug.Log("arrived");
                arrived = true;
                targetDuration = Random.Range(7f, 15f) + Time.time;
            }
        }
        else
        {
            if(targetDuration < Time.time)
            {
                // Initiate clears arrived, so this runs once for each wait.
                control.setPos(this);
            }
        }
    }

    private void LateUpdate()
    {
        SetNavigationAnims(Time.deltaTime);
    }

    private void SetNavigationAnims(float dtime)
    {
        //Just for the animation blending with speed and to do turning
        if (anim != null)
        {
            //Get the speed from the direction the object is moving in from the last frame
            anim.SetFloat("Speed", ((lastPos - transform.position).magnitude / dtime) / targSpeed);
        }
        //Update object direction
        lastPos = transform.position;
    }
}
