/*
 * Keeps a pool of LegoPip objects that only grows, and throws or collects pips from a point. Start
 * creates ten disabled pips. tryGetPip returns the first Disabled pip or instantiates a new one
 * and adds it to the pool. CastPips gives each pip a random flat direction, finds a landing point
 * on the NavMesh, and lets PipMotion arc the pip's targetPos there over pipDur seconds before
 * marking it Colliding. instantCollect instead places pips at one point and calls Collect on each,
 * spacing them offset seconds apart.
 */
using UnityEngine;
using UnityEngine.AI ;
using System.Collections.Generic;
using System.Collections;

public class PipManager : MonoBehaviour {

    public static PipManager instance ;
    [UnityEngine.Header ("Prefabs")]
    public GameObject PipPrefab ;
    [UnityEngine.Header ("Pip Spawns")]
    public float spawnMin ;
    public float spawnMax ;
    [UnityEngine.Header ("Pip Heights")]
    public float HeightMin ;
    public float HeightMax ;
    [SerializeField]
    private List<LegoPip> pips ;
    private RaycastHit mouse ;
    public AnimationCurve pipVert ;

    private NavMeshHit hit ;

    /// <summary>
    /// Initial pool size; tryGetPip adds more pips on demand and none are ever removed.
    /// </summary>
    private int startPips = 10 ;

    private float offset = .1f ;
    [SerializeField]
    private float pipDur = 1f ;
    void Update () {
    }

    void Awake () {
        instance = this ;
    }

    public void Start () {
        pips = new List<LegoPip> ();

        for (int i = 0 ; i < startPips ; i++) {
            var tempPip = Instantiate (PipPrefab).GetComponent<LegoPip> ();
            tempPip.currentState = LegoPip.PipState.Disabled;
            tempPip.gameObject.SetActive (false);
            pips.Add (tempPip);
        }
    }

    public void instantCollect (int num, Vector3 pos) {
        StartCoroutine (offsetCollect (num, pos));
    }
    IEnumerator offsetCollect(int num, Vector3 pos) {
        // Releases one pip per offset interval, so with num 3 the pips start at 0, 0.1 and 0.2
        // seconds.
        for(int i = 0 ; i < num;i++){
        		var tempPip = tryGetPip ();
        		tempPip.transform.SetParent (transform);
        		tempPip.transform.localScale = Vector3.one ;
        		tempPip.transform.position = pos;
        		tempPip.targetPos = pos;
        		tempPip.gameObject.SetActive (true);
        		tempPip.Collect ();
                     
                     yield return new WaitForSeconds(offset) ;
           }
        yield return null ;
    }
    public void CastPips (Vector3 pos, int numberOfPips) {
        for (int i = 0 ; i < numberOfPips ; i++) {
            Vector3 targetPos ;
            Vector3 dir ;
            dir = Random.insideUnitSphere;
            dir.y = 0 ;
            dir = dir.normalized;
            targetPos = getTargetPosition (pos, dir);

            var tempPip = tryGetPip ();
            tempPip.transform.SetParent (transform);
            tempPip.transform.localScale = Vector3.one ;
            // Marking the pip Moving at once removes it from tryGetPip's Disabled search, so the
            // next iteration gets a different pip.
            tempPip.currentState = LegoPip.PipState.Moving;
            StartCoroutine (PipMotion (pos, targetPos, tempPip));
        }
    }

    public void CastPips (Transform obj) {
        // This overload always throws 12 pips, from the object's position at the time of the call.
        for (int i = 0 ; i < 12 ; i++) {
            Vector3 targetPos ;
            Vector3 dir ;
            dir = Random.insideUnitSphere;
            dir.y = 0 ;
            dir = dir.normalized;
            targetPos = getTargetPosition (obj.position, dir);

            var tempPip = tryGetPip ();
            tempPip.transform.SetParent (transform);
            tempPip.transform.localScale = Vector3.one ;
            tempPip.currentState = LegoPip.PipState.Moving;
            StartCoroutine (PipMotion (obj.position, targetPos, tempPip));
        }
    }

    LegoPip tryGetPip () {
        for (int i = 0 ; i < pips.Count ; i++) {
            if (pips[i].currentState == LegoPip.PipState.Disabled) {
                return pips[i];
            }
        }

        // The new pip is added as Disabled, and the caller sets its real state.
        var tempPip = Instantiate (PipPrefab).GetComponent<LegoPip> ();
        tempPip.currentState = LegoPip.PipState.Disabled;
        tempPip.gameObject.SetActive (false);
        pips.Add (tempPip);
        return tempPip ;
    }

    IEnumerator PipMotion (Vector3 origin, Vector3 target, LegoPip pipper) {
        pipper.transform.position = origin ;
        pipper.gameObject.SetActive (true);
        var pipHeight = Random.Range (HeightMin, HeightMax);
        float targetTime = Time.time + pipDur;
        while (Time.time < targetTime) {
            // Goes from 0 to 1 over pipDur; with pipDur 1, half a second in gives 0.5.
            float percent = (1 - ((targetTime - Time.time) / pipDur));
            Vector3 temppos = Vector3.Lerp (origin, target, percent);
            // The curve is sampled from 0 to 2 over the flight and scaled by this pip's random
            // height.
            temppos.y += pipVert.Evaluate (percent * 2) * pipHeight;
            pipper.targetPos = temppos;

            yield return null;
        }
        // Writes the exact target, because the loop can end before percent reaches 1.
        pipper.targetPos = target;
        pipper.currentState = LegoPip.PipState.Colliding;
        yield return null;
    }

    Vector3 getTargetPosition (Vector3 origin, Vector3 dir) {
        // The distance is random between spawnMin and spawnMax; with 2 and 4 it might be 3 units
        // out along dir.
        Vector3 target = origin + (dir * UnityEngine.Random.Range (spawnMin, spawnMax));
        // Snaps to the nearest NavMesh point within 4 units; if none is found, the raw point is
        // used.
        if (NavMesh.SamplePosition (target, out hit, 4f, NavMesh.AllAreas)) {
            return hit.position;
        } else {
            Debug.Log ("REEEEEEEEEEEEEEEEEEEEE");
            return target;
        }
    }

}
