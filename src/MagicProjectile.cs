/*
 * Moves a projectile in a straight line and ends it on the first thing it touches or after one
 * second. initiate resets it, points it along the given direction, shows it and starts the in-air
 * sound after spawnOffset seconds. Each Update while not dying moves it speed × deltaTime and
 * tests for hits in two ways: a sphere swept forward from the last position, and a sphere
 * overlapping the new position. On a hit it calls TryDoTransform on a TransformableObject, or
 * plays CollideSound if there is none, and then starts Death. Death stops the audio, shows the end
 * particles and hides the projectile after DeathTime.
 */
using UnityEngine;
using System.Collections;

public class MagicProjectile : MonoBehaviour {

	public bool active ;

	public enum projectileType
	{
		transform ,
		hover
	} 
	public AudioClip CollideSound ;
	public float speed = 12 ;

	public projectileType pType ;
	private float timeEnd = 1 ;
	private Vector3 curPos ;
	private Vector3 curDir ;

	public float DeathTime ;
	public GameObject EndParticleSystem ;

	//runtime
	private bool dying ;
	private float targetTime ;
	private AudioSource source ;

	public float spawnOffset ;

	private Coroutine inAir ;

	/// <summary>
	/// source is fetched before the first yield, and StartCoroutine runs that part at once, so
	/// Death can read source as soon as initiate has returned.
	/// </summary>
	IEnumerator inairAudio () {
		if (source == null) {
			source = GetComponent<AudioSource>();
		}
			yield return new WaitForSeconds(spawnOffset);

		source.Play ();
	}

	public void initiate (Vector3 direction, Vector3 startPos) {
		// Sets the deadline one second (timeEnd) from launch; fired at t = 5.0, it is set inactive
		// on the first Update after t = 6.0 unless it hits something first.
		targetTime = Time.time + timeEnd ;
		// Hides particles that a previous Death left on, so a reused projectile starts clean.
		EndParticleSystem.SetActive (false);
		dying = false;
		transform.rotation = Quaternion.LookRotation (direction, Vector3.up);
		gameObject.SetActive (true);
		// The handle is kept so that Death can stop this coroutine, which means initiate must run
		// before any hit.
		inAir = StartCoroutine (inairAudio());
		active = true;
		curPos = startPos;
		curDir = direction;
		// Seeding lastpos with the start point makes the first sweep begin at the spawn point
		// rather than at a stale position.
		lastpos = curPos;
		transform.position = curPos;
	}

	public LayerMask collision ;
	public float collisionRadius ;
	RaycastHit hit;
	private Vector3 lastpos ;
	private Collider[] colliders ;
	private bool sphereCast ;
	private TransformableObject temptransform ;
	public float collisionDist ;
	public void Update () {
		
		if(!dying){
			curPos += Time.deltaTime * speed * curDir ;
			hit = new RaycastHit () ;
			
			// Sweeps along transform.forward, the facing set in initiate, for twice the step; at
			// speed 12 and 60 fps the step is 0.2, so the sweep covers 0.4.
			sphereCast = Physics.SphereCast (
				lastpos, collisionRadius, transform.forward, out hit, 2*(Time.deltaTime * speed), collision)	;

			// The overlap test catches colliders already inside the radius at the new position,
			// which a sweep that starts inside them does not report.
			colliders = Physics.OverlapSphere (curPos, collisionRadius, collision);
				temptransform = null;

				if (sphereCast  || colliders.Length > 0) {
					Debug.Log("Cast Sphere: " + sphereCast.ToString() + (hit.collider ? hit.collider.name : "") + "Overlap Sphere: " + (colliders.Length != 0).ToString());
				}
			
			if (sphereCast ) {
				if (colliders.Length == 0) {
					// Only the facing is reflected off the surface normal; the position is snapped
					// to the contact point.
					var normedReflection = -Vector3.Reflect (transform.forward, hit.normal);
					transform.rotation = Quaternion.LookRotation (normedReflection);
					curPos = hit.point ;
					temptransform = null;
					temptransform = hit.collider.GetComponent<TransformableObject>  ();
					if(temptransform){
						temptransform.TryDoTransform ();
					}else{
						SoundEffectController.instance.PlayEffect (CollideSound);
					}
					dying = true;
					StartCoroutine (Death ());
				} else{
					temptransform = null;
					// Picks the first overlapping collider tagged "Transformable"; if there is
					// none, the sweep's own collider is used instead.
					foreach(Collider col in colliders){
						if (col.tag == "Transformable") {
							temptransform = col.GetComponent<TransformableObject>() ;
							break ;
						}
					}
					if (temptransform == null) {
						var normedReflection = -Vector3.Reflect (transform.forward, hit.normal);
						transform.rotation = Quaternion.LookRotation (normedReflection);
						curPos = hit.point ;
						 temptransform = hit.collider.GetComponent<TransformableObject>() ;
					}
					if(temptransform){
						temptransform.TryDoTransform ();
					}else{
						SoundEffectController.instance.PlayEffect (CollideSound);
					}
				}
				dying = true;
				StartCoroutine (Death ());
			} else if (colliders.Length != 0) {
					temptransform = null;
					foreach(Collider col in colliders){
						if (col.tag == "Transformable") {
							temptransform = col.GetComponent<TransformableObject>() ;
							break ;
						}
					}
					if(temptransform){
						temptransform.TryDoTransform ();
					}else{
						SoundEffectController.instance.PlayEffect (CollideSound);
					}
				dying = true;
				StartCoroutine (Death ());
			}
			// This still runs on the frame of a hit, so the snapped hit point reaches the
			// transform.
			lastpos = curPos ;
			transform.position = curPos;
			if (Time.time > targetTime) {
					SetInactive ();
			}
		}
	}

	IEnumerator Death () {
		// Stopping inAir here prevents a delayed Play from starting after impact.
		StopCoroutine (inAir);
		if (source.isPlaying) {
			source.Stop ();
		}
		EndParticleSystem.SetActive (true);
		// The end particles stay visible for DeathTime seconds before the object is deactivated.
		yield return new WaitForSeconds (DeathTime);

		SetInactive ();

	}

	public void SetInactive () {
		gameObject.SetActive (false);
		active = false;
	}
	public void OnDrawGizmos () {
		var col = Color.cyan;
		col.a = .2f;
		Gizmos.color = col;
		Gizmos.DrawSphere (transform.position, collisionRadius);
	}
}
