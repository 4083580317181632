/*
 * Moves the player from touch drags. A three-element array reaches DetermineControls: start and
 * current screen points, plus a third entry whose z holds the touch phase. FollowFinger_Hold turns
 * the drag into a facing, a target speed and a start or stop of movement. FixedUpdate then applies
 * the drag direction and a speed from GetSpeed to the Rigidbody2D. GetSpeed ramps speed up, holds
 * it, then ramps it down, tracked by the attacking, decayed, sustaining and releasing flags.
 * Update scales the animator by speed and keeps the jelly sprite on the transform.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    public static Movement movement;

    [SerializeField] private Rigidbody2D myRigidbody;

    [SerializeField] private Transform myTransform;
    [SerializeField] private Transform moveDirTransform;
    [SerializeField] private Transform bodyPartsMoveTransform;
    [SerializeField] private Transform bodyPartsAimTransform;
    [SerializeField] private AudioSource myAudioSource;
    [SerializeField] private SpriteRenderer arrowSprite;
    [SerializeField] private SpriteRenderer dirSpaceSprite;
    [SerializeField] private PlayerInventoryManager myInventoryManager;
    [SerializeField] private Animator myAnimator;
    [SerializeField] private UnityJellySprite myJellySprite;

    [SerializeField] private Color normalCol;
    [SerializeField] private Color slowCol;

    public AudioClip stepClip;
    public AudioClip stopClip;

    public float actualSpeed;
    public float sSpeed;
    public float aSpeed;
    public float attack;
    public float release;
    public float decay;

    public float stepSoundCounter;
    public float stepSoundGate;
    public float slowSpeed;
    public float normalSpeed;
    public float targetSpeed;

    public bool moving;
    public bool attacking;
    public bool decayed;
    public bool sustaining;
    public bool releasing;

    private float lastTimeMoved;
    private float totalMoveTime;

    private Vector2 moveDir;
    private Vector2 dirArrowMaxPos;

    private bool isMoving;
    private bool wasMoving;
    private bool tryingToMove;

    /// <summary>
    /// Both switch branches in DetermineControls call FollowFinger_Hold whatever this holds.
    /// </summary>
    private string controlType = "FollowFinger_Hold";

    private void Awake()
    {
        movement = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        dirArrowMaxPos = moveDirTransform.localPosition;
        myAnimator.speed = 0;
    }

    private void FixedUpdate()
    {
        ActualMove();
    }

    // Update is called once per frame
    void Update()
    {
        if(moving)
        {
            lastTimeMoved = Time.time;
            totalMoveTime += Time.deltaTime;
            // Animation rate follows speed: at half of normalSpeed the animator runs at 0.5.
            myAnimator.speed = actualSpeed / normalSpeed;
        }
        else
        {
            stepSoundCounter = 0;
        }
        myJellySprite.SetPosition(myTransform.position, false);

        // Before the game starts the idle timer is held at the current time.
        if(!StartScreen.gameStarted)
        {
            lastTimeMoved = Time.time;
        }
    }

    void KeyboardMove()
    {
        Vector2 newDir = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        moving = newDir.sqrMagnitude > 0;
        moveDir = newDir;
    }

    public void DetermineControls(Vector3[] touchPos)
    {
        // z values 0 and 1 both mark a live drag. A z of 2 clears tryingToMove and ends the touch,
        // unless movement control is "Swipe" and x is not 2.
        if (touchPos[2].z == 0)
        {
            tryingToMove = true;
        }
        else if (touchPos[2].z == 1)
        {
            tryingToMove = true;
        }
        else if (touchPos[2].z == 2)
        {
            tryingToMove = false;
            if(TouchController.touchController.ControlType_Movement != "Swipe" || touchPos[2].x == 2 )
            {
                EndTouch();
            }
        }
        switch (controlType)
        {
            case ("FollowFinger_Hold"):
                FollowFinger_Hold(touchPos);
                break;
            default:
                FollowFinger_Hold(touchPos);
                break;
        }
    }



    private void FollowFinger_Hold(Vector3[] touchPos)
    {
        Vector2 firstTouch = Camera.main.ScreenToWorldPoint(touchPos[0]);
        Vector2 currTouch = Camera.main.ScreenToWorldPoint(touchPos[1]);
        Vector2 dir = currTouch - firstTouch;
        dir = dir.normalized;

        if(moving)
        {
            moveDirTransform.up = dir;

            bodyPartsMoveTransform.up = Vector2.Lerp(bodyPartsMoveTransform.up, dir, 0.3f);
            // Keeps the z angle within 0 to 359 degrees.
            bodyPartsMoveTransform.eulerAngles = new Vector3(0, 0, Mathf.Clamp(bodyPartsMoveTransform.eulerAngles.z, 0, 359));
            if (!myInventoryManager.aiming)
            {
                bodyPartsAimTransform.up = Vector2.Lerp(bodyPartsAimTransform.up, dir, 0.4f);
                bodyPartsAimTransform.eulerAngles = new Vector3(0, 0, Mathf.Clamp(bodyPartsAimTransform.eulerAngles.z, 0, 359));
            }
        }

        // Half the world-space drag length, capped at 1: a 1.2 unit drag gives 0.6, so targetSpeed
        // becomes 0.6 * normalSpeed, and drags of 2 units or more give full speed. Drags shorter
        // than 0.35 leave targetSpeed as it was.
        float clippedDistance = Mathf.Clamp(Vector2.Distance(firstTouch, currTouch) / 2, 0, 1);
        if(Vector2.Distance(firstTouch, currTouch) >= 0.35)
        {
            if (TouchController.touchController.ControlType_Movement != "Swipe") 
            {
                targetSpeed = clippedDistance * normalSpeed;
            }
            else
            {
                targetSpeed = normalSpeed;
            }
            
        }

        // Movement starts at a 0.41 drag but stops only below 0.4. A drag resting between the two
        // keeps the current state instead of toggling every frame.
        if (Vector2.Distance(firstTouch, currTouch) >= 0.41f && !moving && tryingToMove)
        {
            moving = true;
            if(!dirSpaceSprite.enabled)
            {
                dirSpaceSprite.enabled = true;
            }
        }
        else if (Vector2.Distance(firstTouch, currTouch) < 0.4f && moving && tryingToMove)
        {
            moving = false;
            myAudioSource.pitch = 1;
            myAudioSource.clip = stopClip;
            myAudioSource.Play();
            myAnimator.speed = 0;
        }

        // Stores the raw drag vector; ActualMove normalizes it, so only its direction matters.
        Vector2 newDir = currTouch - firstTouch;
        moveDir = newDir;
        
    }

    private void ActualMove()
    {
        actualSpeed = GetSpeed();
        // moveDir is overwritten with the scaled velocity, but the next step normalizes it again,
        // so magnitudes don't build up. A zero drag gives zero velocity.
        moveDir = moveDir.normalized * actualSpeed;
        myRigidbody.velocity = moveDir;
    }

    public void EndTouch()
    {
        moving = false;
        myAudioSource.pitch = 1;
        myAudioSource.clip = stopClip;
        myAudioSource.Play();
    }


    float GetSpeed()
    {
        float calculatedSpeed = 0;
        if (moving)
        {
            // Speeds are compared squared, with a 0.1 margin. Once velocity reaches the target,
            // decayed stays true until StopMoving, so later steps use the decay rate only.
            if (myRigidbody.velocity.sqrMagnitude < targetSpeed * targetSpeed - 0.1f && !decayed)
            {
                attacking = true;
            }
            else
            {
                decayed = true;
                attacking = false;
            }
            if (attacking)
            {
                // Moves a fixed fraction of the gap each physics step: from 0 toward 5 with attack
                // 0.2 gives 1, then 1.8, and so on.
                calculatedSpeed = Mathf.Lerp(actualSpeed, targetSpeed, attack);
            }
            if (decayed)
            {
                sustaining = true;
            }
            if (sustaining)
            {
                calculatedSpeed = Mathf.Lerp(actualSpeed, targetSpeed, decay);
            }


            // Returning here while moving means the release branch below only runs after moving is
            // cleared.
            return calculatedSpeed;
        }
        else if(myRigidbody.velocity.sqrMagnitude > 0.1f)
        {
            releasing = true;
            attacking = false;
            sustaining = false;
        }

        if(releasing)
        {
            calculatedSpeed = Mathf.Lerp(actualSpeed, 0, release);
            if (calculatedSpeed <= 0.1f)
            {
                // At 0.1 or below, all phase flags are reset, so the next move starts with the
                // attack ramp again.
                StopMoving();
            }
        }

        return calculatedSpeed;
    }

    void StopMoving()
    {
        attacking = false;
        decayed = false;
        sustaining = false;
        releasing = false;
        actualSpeed = 0;
        myAnimator.speed = 0;

        if(arrowSprite.enabled)
        {
            arrowSprite.enabled = false;
        }
        if(dirSpaceSprite.enabled)
        {
            dirSpaceSprite.enabled = false;
        }
    }

    public Vector2 GetPosition()
    {
        return myTransform.position;
    }
    public Transform GetTransform()
    {
        return myTransform;
    }
}
