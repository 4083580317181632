/*
 * Furniture that, during its first second, removes itself if it overlaps a wall or a same-tagged
 * piece with a different rotation, and after that acts as a platform with a fixed collider. Any
 * object with a HeightController that enters or stays in its trigger is told to step on at
 * myHeightMod and is added to objectsOnMe. Its weightMod is added to squishMod, and the Squish
 * coroutine is restarted to ease the scale toward normalSize plus squishMod. Leaving the trigger
 * undoes all of this. Start creates objectsOnMe and opens the one-second canDestroy window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FurnitureController : MonoBehaviour
{
    [SerializeField]
    private Transform myTransform;
    [SerializeField]
    private GameObject myGameObject;
    [SerializeField]
    private BoxCollider2D myBoxCollider;
    [SerializeField]
    private AudioSource myAudioSource;
    /// <summary>
    /// Played only for objects tagged Player.
    /// </summary>
    public AudioClip mountClip;
    public AudioClip dismountClip;

    public Vector3 normalSize;
    public float myHeightMod;
    /// <summary>
    /// Running sum of the weightMod of every registered rider; Squish treats a negative value as
    /// zero.
    /// </summary>
    public float squishMod;
    /// <summary>
    /// Guards against counting a rider twice, because the stay handler runs every physics step.
    /// </summary>
    public List<HeightController> objectsOnMe;
    /// <summary>
    /// True only between Start and the end of WaitForDestroy's one-second wait.
    /// </summary>
    private bool canDestroy;


    void Start()
    {
        objectsOnMe = new List<HeightController>();
        StartCoroutine("WaitForDestroy");
    }

    private void AdjustColliders()
    {
        // Applied once the destroy window closes, so early overlap tests use the collider as
        // authored.
        myBoxCollider.offset = new Vector2(0.5f, -0.25f);
        myBoxCollider.size = new Vector2(1.75f, 1.25f);
    }

    /// <summary>
    /// Only this piece can be removed here, and only when the rotations differ and its own z angle
    /// is exactly 90 or 180. For example, with this piece at z=90 and the other at z=0, this one is
    /// destroyed; the other one runs its own check and survives, because its z is 0.
    /// </summary>
    private void CompareRotations(FurnitureController newFurniture)
    {
        if (newFurniture.GetRotation() != myTransform.eulerAngles)
        {
            if (myTransform.eulerAngles.z == 90f || myTransform.eulerAngles.z == 180f)
            {
                DestroySelf();
            }
        }
    }

    private void DestroySelf()
    {
        Destroy(myGameObject);
    }

    public Vector3 GetRotation()
    {
        return myTransform.eulerAngles;
    }

    private IEnumerator Squish()
    {
        // Clamping keeps the scale from dropping below normalSize if more weight is removed than
        // was added.
        if(squishMod < 0f)
        {
            squishMod = 0f;
        }
        Vector3 newSize = normalSize;
        // For example, normalSize (1,1,1) and squishMod 0.2 give a target of (1.2,1.2,1.2).
        if (squishMod != 0f)
        {
            newSize = new Vector3(normalSize.x + squishMod, normalSize.y + squishMod, normalSize.z + squishMod);
        }
        // Each frame closes 25% of the remaining gap, and Unity's approximate Vector3 equality
        // ends the loop; the final assignment then snaps to the exact target.
        while(myTransform.localScale != newSize)
        {
            myTransform.localScale = Vector3.Lerp(myTransform.localScale, newSize, 0.25f);
            yield return null;
        }
        myTransform.localScale = newSize;
    }

    private IEnumerator WaitForDestroy()
    {
        canDestroy = true;
        yield return new WaitForSeconds(1f);
        AdjustColliders();
        canDestroy = false;
    }

    private void PlaySound(AudioClip clip)
    {
        // Random pitch between 0.8 and 1.1, so repeated mounts sound different.
        myAudioSource.pitch = Random.Range(0.8f, 1.1f);
        myAudioSource.clip = clip;
        myAudioSource.Play();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // During the destroy window, same-tag and Wall contacts are handled and the method returns
        // before any rider is registered.
        if(canDestroy == true)
        {
            if (collision.tag == this.tag)
            {
                FurnitureController newFurniture = collision.GetComponent<FurnitureController>();
                CompareRotations(newFurniture);
                return;
            }
            if(collision.tag == "Wall")
            {
                DestroySelf();
                return;
            }
        }

        if (collision.GetComponent<HeightController>())
        {
            HeightController newHeight = collision.GetComponent<HeightController>();
            if (!objectsOnMe.Contains(newHeight))
            {
                newHeight.StepOnFurniture(this, myHeightMod);
                squishMod+= newHeight.weightMod;
                // Stopping first means only one Squish runs, and it always aims at the newest
                // squishMod.
                StopCoroutine("Squish");
                StartCoroutine("Squish");
                objectsOnMe.Add(newHeight);
                if (collision.tag == "Player")
                {
                    PlaySound(mountClip);
                }
            }
        }
    }

    /// <summary>
    /// Same logic as the enter handler, repeated each step, so an overlap that began while
    /// canDestroy returned early still gets registered.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (canDestroy == true)
        {
            if (collision.tag == this.tag)
            {
                FurnitureController newFurniture = collision.GetComponent<FurnitureController>();
                CompareRotations(newFurniture);
                return;
            }
            if (collision.tag == "Wall")
            {
                DestroySelf();
                return;
            }
        }

        if (collision.GetComponent<HeightController>())
        {
            HeightController newHeight = collision.GetComponent<HeightController>();
            if (!objectsOnMe.Contains(newHeight))
            {
                newHeight.StepOnFurniture(this, myHeightMod);
                squishMod += newHeight.weightMod;
                StopCoroutine("Squish");
                StartCoroutine("Squish");
                objectsOnMe.Add(newHeight);
                if (collision.tag == "Player")
                {
                    PlaySound(mountClip);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Runs for any HeightController, registered or not. When the object is registered, the
        // later StepOffFurniture call then returns at once, because this call already removed the
        // piece.
        if (collision.GetComponent<HeightController>())
        {
            collision.GetComponent<HeightController>().StepOffFurniture(this);
        }

        if (collision.GetComponent<HeightController>())
        {
            HeightController newHeight = collision.GetComponent<HeightController>();
            // Only registered riders have their weight subtracted, which keeps squishMod matched
            // to objectsOnMe.
            if (objectsOnMe.Contains(newHeight))
            {
                newHeight.StepOffFurniture(this);                
                squishMod -= newHeight.weightMod;
                StopCoroutine("Squish");
                StartCoroutine("Squish");
                objectsOnMe.Remove(newHeight);
                if(collision.tag == "Player")
                {
                    PlaySound(dismountClip);
                }
            }
        }
    }
}
