/*
 * Moves this object to follow WitchInteractor's current target, raised by vertOffset and capped at
 * MaxVerticalPosition; with no target it keeps its x and z and moves to height 14. Each time the
 * target changes, it eases from its current spot to the new target over moveDur seconds along
 * moveCurve, then follows the target directly.
 */
using UnityEngine;

public class WorldDongle : MonoBehaviour {
    public float MaxVerticalPosition ;
    private float VertOffset ;
    private Vector3 Target ;


    private Vector3 lastTarg ;
    private Transform lastTransform ;

    private float timeStart ;
    public AnimationCurve moveCurve ;

    public float moveDur = .6f ;

    private float pcent;

    Vector3 currentTarget(Transform targ) {
        var newT = transform.position;
        if (targ) {
            newT = targ.position + (VertOffset * Vector3.up);

            if (newT.y > MaxVerticalPosition) {
                newT.y = MaxVerticalPosition;
            }
        } else {
            newT.y = 14;
        }
        return newT;
    }

    // Update is called once per frame
    void Update () {


        VertOffset = WitchInteractor.instance.vertOffset;
        if (WitchInteractor.instance.currentTarget != lastTransform) {
            timeStart = Time.time;
            lastTarg = transform.position;
            lastTransform = WitchInteractor.instance.currentTarget;
        }

        pcent = Mathf.Clamp01((Time.time - timeStart)/ moveDur);

        if(pcent< 1f){
            // LerpUnclamped lets curve values outside 0 to 1 overshoot or undershoot the path.
            transform.position = Vector3.LerpUnclamped(
                lastTarg,currentTarget(lastTransform),moveCurve.Evaluate(pcent));
        }else{
            transform.position = currentTarget(lastTransform);
        }
    }
}
