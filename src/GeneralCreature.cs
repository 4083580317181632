/*
 * A creature that idles until an Item-tagged trigger startles it. It then runs in a straight line
 * along its body's facing, shrinks away when it reaches a Wall, waits nine seconds, moves back to
 * its spawn point, and resets once that point is well off screen. The flags onMyBullshit,
 * scurrying and hidden hold its state. Scurry clears onMyBullshit, and Hide needs it cleared, so a
 * wall only hides a creature that is already running. Start needs Movement.movement to exist so it
 * can find the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneralCreature : MonoBehaviour
{
    public Transform myTransform;
    public Transform playerTransform;
    public Transform bodyPartsTransform;
    public Transform myHeadTransform;
    public GameObject myBodyPartsObj;
    public SpriteRenderer mySpriteRenderer;
    public BoxCollider2D myCollider;
    public float mSpeed;
    public bool onMyBullshit;
    public bool hidden;
    public bool scurrying;
    public Vector2 spawnPos;
    public Animator myAnimator;
    public HeightController myHeightController;
    public AudioSource myAudioSource;
    public AudioClip myStartleClip;
    public virtual void Start()
    {
        playerTransform = Movement.movement.GetTransform();
        onMyBullshit = true;
        spawnPos = myTransform.position;
    }

    public void RotateHead(Vector3 pos)
    {
        // The head's up axis points away from pos, because the direction is head minus pos.
        Vector2 dir = myHeadTransform.position - pos;
        myHeadTransform.up = dir;
    }

    public void SetBodyRotation(Quaternion bodyRot)
    {
        bodyPartsTransform.rotation = bodyRot;
    }

    public void Scurry()
    {
        // Stops a second item contact from restarting the sound, the animation and a second
        // RunAway.
        if(scurrying == true)
        {
            return;
        }
        myAudioSource.clip = myStartleClip;
        myAudioSource.Play();
        scurrying = true;
        onMyBullshit = false;
        // The direction is read once, so the creature keeps running that way even if the body
        // turns.
        Vector3 dir = bodyPartsTransform.up;
        StartCoroutine("RunAway", dir);
        myAnimator.ResetTrigger("Startle");
        myAnimator.SetTrigger("Startle");
    }

    public IEnumerator RunAway(Vector3 dir)
    {
        
        // Ends when Shrink sets hidden, or when scurrying is cleared.
        while (scurrying==true && hidden == false)
        {
            myTransform.Translate(dir * (mSpeed * Time.deltaTime));
            bodyPartsTransform.up = dir;
            yield return null;
        }
    }

    public void Hide()
    {
        if(onMyBullshit == true)
        {
            return;
        }
        StartCoroutine("Shrink");
        myCollider.enabled = false;
    }

    public IEnumerator Shrink()
    {
        // Removes 0.05 per frame, so a creature at scale 1 takes about 15 frames to reach 0.25.
        while(myTransform.localScale.x > 0.25f)
        {
            myTransform.localScale-= new Vector3(0.05f, 0.05f, 0.05f);
            yield return null;
        }
        myBodyPartsObj.SetActive(false);
        hidden = true;
        scurrying = false;
        StartCoroutine("WaitToReturn");
    }

    public IEnumerator WaitToReturn()
    {
        // The collider was disabled in Hide, so nothing can retrigger the creature during this
        // wait.
        yield return new WaitForSeconds(9f);
        myTransform.position = spawnPos;
        StopCoroutine("Shrink");
        StopCoroutine("RunAway");
        myAnimator.ResetTrigger("Return");
        myAnimator.SetTrigger("Return");
        // A negative buffer widens the tested area. On a screen 1920 wide, -0.25 tests -480 < x <
        // 2400, so the creature waits until the spawn point is more than a quarter screen beyond
        // an edge.
        while (CheckOnScreen(-0.25f))
        {
            yield return null;
        }
        Restart();
    }

    public void Restart()
    {
        onMyBullshit = true;
        hidden = false;
        // Scale is 1 plus the HeightController's heightMod, the same rule ItemMovement uses.
        myTransform.localScale = new Vector3(1.0f + myHeightController.heightMod, 1.0f + myHeightController.heightMod, 1.0f + myHeightController.heightMod);
        myBodyPartsObj.SetActive(true);
        myCollider.enabled = true;
        scurrying = false;
    }

    public bool CheckOnScreen(float buffer)
    {
        Vector2 screenPos = Camera.main.WorldToScreenPoint(myTransform.position);
        // The buffer is a fraction of the screen size taken off each side; positive values shrink
        // the area and negative values grow it.
        if (screenPos.x > Screen.width*buffer && screenPos.x < Screen.width - Screen.width * buffer && screenPos.y > Screen.height * buffer && screenPos.y < Screen.height - Screen.height * buffer)
        {
            return true;
        }
        return false;
    }

    public virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Item")
        {
            Scurry();
            return;
        }
        else if(collision.tag == "Wall")
        {
            Hide();
            return;
        }
    }
}
