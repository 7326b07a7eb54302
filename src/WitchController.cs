/*
 * Routes the player's input each frame and is reached through a static instance. Start caches
 * sibling components and starts a coroutine that calls doInteractWyatt after the end of the frame
 * plus one more frame. Update gives priority to an open inventory, then to shooter or interactor
 * overrides, then to the pause, inventory, shoot and interact buttons. Movement input becomes a
 * camera-relative direction that is passed to the mover every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class WitchController : MonoBehaviour {

	public static WitchController instance ;
	private bool isGrounded = false;

	private bool run = false;

	private WitchMover mover ;
	private WitchShooter shooter ;
	private WitchInteractor interactor ;
	private Vector2 moveInp ;

	private Vector3 inputDirections ;

	public int currentScore ;

	private bool Active = true;

	public bool paused ;

	void Awake () {
		instance = this ;
	}

	private Vector2 lastInp ;
	private Vector3 targetMoveDirection ;

	// Use this for initialization
	void Start () {
		mover = GetComponent<WitchMover> ();
		shooter = GetComponent<WitchShooter> ();
		interactor = GetComponent<WitchInteractor> ();
		Active = false;
		StartCoroutine (interact ());
	}
	IEnumerator interact () {
		yield return new WaitForEndOfFrame ();	

		yield return null;

		interactor.doInteractWyatt ();
		Active = true;

	}

	public bool CanInteract () {
		return !shooter.Override;
	}

	public void RemoveKonpeito(int num){
		PipCanvas.instance.updateScore (num);
		// Removes num from the score and pushes the new total to the canvas.
		currentScore -= num;
		PipCanvas.instance.score = currentScore ;
	}
	
	// Update is called once per frame
	public void Update () {

		interactor.interactUpdate ();
		if (!paused) {
			if (InventoryUI.instance.inventoryOverrride ) {
				InventoryUI.instance.inventoryUpdate (Time.deltaTime);
				moveInp = Vector2.zero;
			} else if (!shooter.Override && !interactor.interactionOverride ) {

				if (Input.GetButtonDown ("Start")) {
					paused = true ;
					PauseMenu.instance.OpenMenu ();
					// Returning here skips the mover call for this frame.
					return;
				}
				if (Input.GetButton ("D Button") ) {
					StartCoroutine (InventoryUI.instance.OpenInventory ());
					moveInp = Vector2.zero;
				} else {
					if (Input.GetButtonDown ("B Button") ) {
						shooter.Shoot (transform.forward);
					} else if (Input.GetButtonDown ("A Button") && CanInteract() ) {
						interactor.TryInteract ();
					}
					moveInp = new Vector2 (Input.GetAxisRaw ("Horizontal"), Input.GetAxisRaw ("Vertical"));
				}
			} else {
				moveInp = Vector2.zero;
			}
		}

			inputDirections = retainMoveDir (moveInp);
			// The direction's length is passed as the amount, so a partly pushed stick moves more
			// slowly.
			mover.MoveWithDirection (inputDirections, (inputDirections).magnitude, Time.deltaTime, run);
	
	}
	public void FixedUpdate () {
		if(interactor.interactionOverride){
			interactor.ActiveUpdate (Time.fixedDeltaTime);
		}
	}

	public virtual Vector3 retainMoveDir (Vector2 curInp) {
		// The direction is recomputed only when input changes or is zero, so holding a steady
		// stick keeps the heading from the moment it was pressed even if the camera turns.
		if (lastInp != curInp || lastInp == Vector2.zero) {
			targetMoveDirection =  RelativeCam_Inp (curInp);
		} 
		lastInp = curInp;
		return targetMoveDirection;
	}

	// vector transform
	public virtual Vector3 RelativeCam_Inp (Vector3 inputs) {
		inputs = Camera.main.transform.right * inputs.x +
			Camera.main.transform.forward * inputs.y;
		// Flattening y shortens the vector when the camera is pitched, which also lowers the
		// amount passed to the mover.
		inputs.y = 0 ;
		return inputs;
	}

}
