/*
 * Maps the input's x, y and z onto the right, up and forward axes of worldUp before passing it to
 * WitchMover's DoMove.
 */
using UnityEngine;

public class MoverButCapsule : WitchMover {


	public Transform worldUp ;

	public Transform WorldCenter ;

	Quaternion getCapsuleRot () {
		var dir =(transform.position - WorldCenter.position) ;
		dir.x = 0 ;
		return Quaternion.LookRotation (worldUp.forward, dir.normalized);
	}

	public override void DoMove (Vector3 curDir) {
		curDir = worldUp.up * curDir.y +
			worldUp.right * curDir.x +
			worldUp.forward * curDir.z ;
		base.DoMove (curDir);
	}
}
