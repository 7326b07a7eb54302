/*
 * Moves a character with a CharacterController. Each MoveWithDirection call turns toward the input
 * direction and gets a forward speed from DoAccel's walk ramp and then run ramp. It adds vertical
 * velocity from gravity or a pending jump, then moves by that velocity times dtime. DoJump only
 * sets the vertical velocity, which the next MoveWithDirection call uses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WitchMover : MonoBehaviour
{
    //Graivty
    [SerializeField] float Gravity;
    public float jumpForce;
    bool run;
    public List<AudioClip> footsteps;
    public float footstepPause;
    public AudioSource source;
    public float walkSpeed;
    public float runSpeed;
    public float playerMass;
    public float lookRotSpeed;
    public float inairRot;

    [HideInInspector]
    public float animPercent;
    [HideInInspector]
    public Vector3 curDir;
    [HideInInspector]
    public CharacterController control;

    //Moving hopefully
    [HideInInspector]
    public bool _isMoving;
    [HideInInspector]
    public float _curSpeed;
    [HideInInspector]
    public float _curVert;

    Vector3 inputDirections;

    bool doingJump = false;
    int footstepSound;
    float lastFootstep;

    [HideInInspector]
    public float walkPercent, runPercent;
    [SerializeField] float walkDuration, runDuration;
    [SerializeField] AnimationCurve walkCurve, runCurve;
    public Vector3 gravityDirection = Vector3.down;

    public bool isGrounded()
    {
        return control.isGrounded;
    }

    private void OnEnable()
    {
        control = GetComponent<CharacterController>();
    }

    //-------------------------Jump Function------------------
    public void DoJump()
    {
        Debug.Log("Do Jump");
        doingJump = true;
        // doingJump stops the next move from resetting _curVert to the grounded value, and that
        // move then clears it.
        _curVert = jumpForce;
    }

    //-------------------MOVEMENT FUNCTION------------------
    public virtual void MoveWithDirection(Vector3 targetDir, float dirMag, float dtime, bool run)
    {
        dirMag = Mathf.Clamp(dirMag, -1, 1);
        // Only whether dirMag is zero matters below; the speed does not scale with it.
        _isMoving = !Mathf.Approximately(dirMag, 0);

        if (_isMoving)
        {
            //If they're moving then look towards it
            RotateTowards(targetDir, dtime);
        }

        // DoAccel sets its magnitude to 1 itself, so the last argument does not change the speed.
        _curSpeed = DoAccel(run, _isMoving, dtime, _isMoving ? 1 : 0);
      
        // Ranges 0..2: a finished walk ramp plus a half-finished run ramp gives 1.5.
        animPercent = walkPercent + Mathf.Clamp01(runPercent);
        // Horizontal motion follows the current facing, not targetDir, so the character curves
        // while it turns.
        curDir = transform.forward * _curSpeed * (_isMoving ? 1f : 0f);

        if (!doingJump && control.isGrounded)
        {
            // On the ground, the vertical velocity is reset each frame to one frame of gravity:
            // -9.81 × 2 × 0.02 ≈ -0.39 for playerMass 2. This keeps Move touching the floor so
            // isGrounded stays set.
            _curVert = Physics.gravity.y * playerMass * dtime;
        }
        else //else in air prehaps
        {
            _curVert += Physics.gravity.y * playerMass * dtime;
        }
        curDir.y += _curVert;

        doingJump = false;
        DoMove(curDir*  dtime);
    }

    public virtual void DoMove(Vector3 curDir)
    {
        control.Move(curDir);
    }

    //-----------------------Look FUNCTION------------------
    //Player rotaation
    public void RotateTowards(Vector3 direction, float deltaTime)
    {
        if (direction != Vector3.zero)
        {
            // Slerp by deltaTime × speed eases toward the target: lookRotSpeed 10 at 0.02 s covers
            // 20% of the remaining turn per frame. In the air, inairRot sets the rate instead.
            if (isGrounded())
            {
                //find the rotation coefficent
                transform.rotation = Quaternion.Slerp(Quaternion.LookRotation(transform.forward), Quaternion.LookRotation(direction), deltaTime * lookRotSpeed);
            }
            else
            {
                transform.rotation = Quaternion.Slerp(Quaternion.LookRotation(transform.forward), Quaternion.LookRotation(direction), deltaTime * inairRot);
            }
        }
    }

    //-----------------------MOVEMENT ACCCEL------------ ---------
    float DoAccel(bool isRunning, bool isMoving, float delta, float magnitude)
    {
        float speed = 0;
        magnitude = 1;


        //Player isn't moving
        if (!isMoving)
        {
            // Stopping resets both ramps, so the next move starts from the bottom of the walk
            // curve.
            walkPercent = 0;
            runPercent = 0;
            return speed;
        }
        //if player not running
        if (!isRunning)
        {
            // Releasing run drops the run ramp at once, while the walk ramp carries on.
            runPercent = 0;
        }

        // The walk ramps over walkDuration; a zero duration divides by zero.
        walkPercent = Mathf.Clamp01(walkPercent + (delta * (1 / walkDuration)));
        //has the walk finished
        if (walkPercent >= 1)
        {
            speed = walkSpeed;

            if (isRunning)
            {
                // runDuration 0.5 at 0.02 s per frame adds 0.04 per frame, reaching full run after
                // 25 frames.
                runPercent = Mathf.Clamp01(runPercent + (delta * magnitude * (1 / runDuration)));

                if (runPercent >= 1)
                {
                    speed += (runSpeed - walkSpeed);
                }
                else
                {
                    // walkSpeed 3, runSpeed 6 and a curve value of 0.5 give a speed of 4.5.
                    speed += runCurve.Evaluate(runPercent) * magnitude * (runSpeed - walkSpeed);
                }
            }
        }
        else
        {
            // Running only begins after the walk ramp is full; walkDuration 0.25 gives walkPercent
            // 0.4 after 0.1 s.
            speed = walkCurve.Evaluate(walkPercent) * walkSpeed;
        }

        return speed;
    }
}
