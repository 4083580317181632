/*
 * Drives a thrown item. GetThrown places it at the player's hand at double scale, plays a throw
 * sound and starts CalculateSpeed. CalculateSpeed eases currentSpeed up to totalSpeed, holds it
 * for airTime, then eases it down while shrinking back to height scale, and finally calls
 * GetDropped. While currentSpeed is above zero, Fly sets the rigidbody velocity along mDir every
 * frame. Hitting a Wall reflects mDir, and hitting an Item drops it at once. GetDropped stops all
 * motion, re-enables autoGrow and hands over to ItemDetails.LandOnGround for grouping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemMovement : MonoBehaviour
{
    [SerializeField]
    private Transform myTransform;
    [SerializeField]
    private Transform mySpriteTransform;
    [SerializeField]
    private Rigidbody2D myRigidBody;
    [SerializeField]
    private GameObject myGameObject;
    [SerializeField]
    private ItemDetails myItemDetails;
    [SerializeField]
    private AudioSource myAudioSource;
    [SerializeField]
    private TrailRenderer myTrailRenderer;
    [SerializeField]
    private ShadowController myShadowController;
    [SerializeField]
    private HeightController myHeightController;
    public AudioClip[] throwClips;
    public AudioClip ricochetClip;
    public AudioClip itemCollideClip;
    public float totalSpeed; //how fast the item moves total
    public float currentSpeed; //how fast the item is going right now
    public float airTime; //how long it stays in the air and keeps moving before gravity takes over
    public float attack; //how fast the item speeds up
    public float release; //how fast the item slows down
    public bool canStretch; //checks if the item can stretch
    private Vector2 mDir;//direction the item is going

    // Start is called before the first frame update
    void Start()
    {
        myShadowController.stopShadowing = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(currentSpeed > 0)
        {
            Fly();
        }
    }

    public void GetThrown(Vector2 dir)
    {
        if(myTransform == null)
        {
            print("can't throw what doesn't exist");
            return;
        }
        myTransform.position = PlayerInventoryManager.playerInventoryManager.handTransform.position;
        // Double scale during flight; CalculateSpeed eases it back down as the item slows.
        myTransform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
        myItemDetails.TurnStuffOn();
        mDir = dir;
        canStretch = true;
        // With autoGrow off, HeightController does not start ChangeSize while the throw controls
        // the scale.
        myHeightController.autoGrow = false;
        myAudioSource.pitch = Random.Range(0.9f, 1.1f);
        myAudioSource.clip = throwClips[Random.Range(0, throwClips.Length)];
        myAudioSource.Play();
        myTrailRenderer.enabled = true;
        myShadowController.stopShadowing = false;
        StartCoroutine("CalculateSpeed");
    }

    public void GetDropped()
    {
        // Stopping by name ends the flight sequence when an item collision drops the item early.
        StopCoroutine("CalculateSpeed");
        currentSpeed = 0f;
        canStretch = false;
        myRigidBody.velocity = new Vector3(0f, 0f, 0f);
        // Snaps to 1 plus heightMod, the same scale the slowdown loop eases toward.
        myTransform.localScale = new Vector3(1.0f + myHeightController.heightMod, 1.0f + myHeightController.heightMod, 1.0f + myHeightController.heightMod);
        myHeightController.autoGrow = true;
        // Lets ItemDetails return the item to layer 8 once the player is no longer on it.
        myItemDetails.canGetGrounded = true;
        myItemDetails.LandOnGround();
        myTrailRenderer.enabled = false;
        myShadowController.stopShadowing = true;
    }

    private void Ricochet(Vector2 normal)
    {
        // Reflection flips the part of mDir along the normal; (1,0) hitting a wall with normal
        // (-1,0) becomes (-1,0).
        mDir = Vector2.Reflect(mDir, normal);
        myAudioSource.pitch = Random.Range(0.9f, 1.1f);
        myAudioSource.clip = ricochetClip;
        myAudioSource.Play();
    }

    private void Fly()
    {
        myRigidBody.velocity = mDir * currentSpeed;
    }

    private IEnumerator CalculateSpeed()
    {
        while(currentSpeed < totalSpeed)
        {
            // The target is totalSpeed plus 0.1 because a lerp never passes its target; aiming
            // just above lets the loop end. With attack 0.5 and totalSpeed 10, speed goes 0, 5.05,
            // 7.58, and so on until it exceeds 10.
            currentSpeed = Mathf.Lerp(currentSpeed, totalSpeed + 0.1f, attack);
            yield return null;
        }
        yield return new WaitForSeconds(airTime);
        canStretch = false;
        // Stops at 0.1 because lerping toward 0 never reaches 0.
        while (currentSpeed > 0.1f)
        {
            Vector3 height = new Vector3(1.0f + myHeightController.heightMod, 1.0f + myHeightController.heightMod, 1.0f + myHeightController.heightMod);
            currentSpeed = Mathf.Lerp(currentSpeed, 0f, release);
            myTransform.localScale = Vector3.Lerp(myTransform.localScale, height, release);
            yield return null;
        }
        GetDropped();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        string tagged = collision.collider.tag;
        if(tagged == "Item")
        {
            GetDropped();
            myAudioSource.pitch = Random.Range(0.9f, 1.1f);
            myAudioSource.clip = itemCollideClip;
            myAudioSource.Play();
            return;
        }
        if(tagged == "Wall")
        {
            // Only the first contact's normal is used for the bounce.
            Ricochet(collision.contacts[0].normal);
            return;
        }
    }


}
