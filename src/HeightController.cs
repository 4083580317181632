/*
 * Tracks which furniture an object stands on and turns that into heightMod. When autoGrow is on,
 * heightMod drives ChangeSize, which eases the scale toward normalHeight plus heightMod.
 * FurnitureController calls StepOnFurniture and StepOffFurniture, and ItemDetails.TurnStuffOff
 * calls RemoveFurniture. Update drops destroyed furniture and keeps dependent transforms on the
 * object while it is raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeightController : MonoBehaviour
{
    [SerializeField]
    private Transform myTransform;
    /// <summary>
    /// Kept in the order stepped on, so the last entry is the newest piece.
    /// </summary>
    public List<FurnitureController> myFurniture;
    public float heightMod;
    public float weightMod;
    public bool autoGrow;
    public Transform[] myDependencies;
    public Vector3 normalHeight;

    private void Start()
    {
        myFurniture = new List<FurnitureController>();
    }

    private void Update()
    {
        // Dependents follow this object's position only while it is raised.
        if(heightMod > 0f)
        {
            foreach (var dependent in myDependencies)
            {
                dependent.position = myTransform.position;
            }
        }

        if(myFurniture.Count > 0)
        {
            // A destroyed furniture piece compares equal to null and sends no exit event; it is
            // forgotten, and the object takes the latest remaining piece's height or the ground.
            if (myFurniture[0] == null)
            {
                // Only index 0 is checked, so at most one destroyed piece is removed per frame.
                myFurniture.RemoveAt(0);
                heightMod = myFurniture.Count > 0 ? myFurniture[myFurniture.Count - 1].myHeightMod : 0f;
                if (autoGrow == true)
                {
                    StopCoroutine("ChangeSize");
                    StartCoroutine("ChangeSize");
                }
            }
        }
    }

    /// <summary>
    /// Undoes this object's weight on every piece it is registered with and restarts each piece's
    /// Squish, then clears the list and returns to ground height.
    /// </summary>
    public void RemoveFurniture()
    {
        foreach(var furniture in myFurniture)
        {

            if (furniture.objectsOnMe.Contains(this))
            {

                furniture.objectsOnMe.Remove(this);
                furniture.squishMod -= weightMod;
                if(furniture != null)
                {
                    furniture.StopCoroutine("Squish");
                }
                if(furniture != null)
                {
                    furniture.StartCoroutine("Squish");
                }
            }
        }
        myFurniture = new List<FurnitureController>();
        heightMod = 0f;
        if (autoGrow == true)
        {
            StopCoroutine("ChangeSize");
            StartCoroutine("ChangeSize");
        }
    }

    public void StepOnFurniture(FurnitureController newFurniture, float newHeight)
    {
        if (myFurniture.Contains(newFurniture))
        {
            return;
        }
        myFurniture.Add(newFurniture);
        // The newest piece's height replaces the current one, even when it is lower.
        if(newHeight != heightMod)
        {
            heightMod = newHeight;
            if(autoGrow == true)
            {
                StopCoroutine("ChangeSize");
                StartCoroutine("ChangeSize");
            }
        }
    }

    public void StepOffFurniture(FurnitureController newFurniture)
    {
        if (!myFurniture.Contains(newFurniture))
        {
            return;
        }
        myFurniture.Remove(newFurniture);
        // heightMod is reset only when the last piece is left. Stepping off one of two pieces
        // keeps the current height.
        if(myFurniture.Count == 0)
        {
            heightMod = 0f;
            if (autoGrow == true)
            {
                StopCoroutine("ChangeSize");
                StartCoroutine("ChangeSize");
            }
        }
    }

    

    private IEnumerator ChangeSize()
    {
        // For example, normalHeight (1,1,1) with heightMod 0.5 aims for (1.5,1.5,1.5). Each frame
        // closes 25% of the gap, then the scale snaps to the target.
        Vector3 newSize = normalHeight;
        if (heightMod != 0f)
        {
            newSize = new Vector3(normalHeight.x + heightMod, normalHeight.y + heightMod, normalHeight.z + heightMod);
        }
        while (myTransform.localScale != newSize)
        {
            myTransform.localScale = Vector3.Lerp(myTransform.localScale, newSize, 0.25f);
            yield return null;
        }
        myTransform.localScale = newSize;
    }


}
