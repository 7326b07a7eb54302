/*
 * After movement runs, copies the mover's animPercent into the Animator's Speed; a nonzero value
 * passes straight through, while zero eases Speed down by moveAnimGrav per second.
 */
using UnityEngine;

public class WitchAnimator : MonoBehaviour {
	private WitchMover mover ;
	public Animator Anim ;

	private float animFloat ;


	private float lastFloat ;

	public float moveAnimGrav ;
	// Use this for initialization
	void Start () {
		mover = GetComponent<WitchMover> ();
		if (Anim == null) {
			Anim = GetComponentInChildren<Animator> ();
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		animFloat = mover.animPercent ;

		if (animFloat == 0) {
			lastFloat = Mathf.MoveTowards (lastFloat, 0, Time.deltaTime * moveAnimGrav);
		} else {
			lastFloat = animFloat ;
		}

		Anim.SetFloat ("Speed", lastFloat);
	}
}
