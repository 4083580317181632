/*
 * Grows a rug each frame, stretching it by random amounts and turning it a fixed random amount,
 * until it touches something not tagged "Rug". At that point a rug under 4 tall is destroyed, and
 * a larger one may spawn one random furniture prefab before stopping. Rugs it touches are kept as
 * neighbors. Furniture only spawns from a rug taller than 5 that no neighbor exceeds on either
 * axis and whose neighbors have not already spawned furniture.
 */
using System.Collections.Generic;
using UnityEngine;

public class RugScaler : MonoBehaviour
{
    [SerializeField] private Transform myTransform;
    [SerializeField] private GameObject myGameObject;

    public bool collided;
    public bool done;

    public bool createdFurniture;

    public GameObject[] livingRoomObjs;

    private float randRot;

    public List<RugScaler> rugNeighbors;

    // Start is called before the first frame update
    void Start()
    {
        rugNeighbors = new List<RugScaler>();
        // Degrees added to the z rotation every frame while growing, between -3 and 3.
        randRot = Random.Range(-3f, 3f);
    }

    // Update is called once per frame
    void Update()
    {
        if (done)
        {
            return;
        }

        if(!collided)
        {
            Scale();
        }

        if(collided)
        {

            if(myTransform.localScale.y < 4)
            {
                Destroy(myGameObject);
            }
            else
            {
                CreateLivingRoom();
                done = true;
            }
        }
    }

    void Scale()
    {
        // Width grows 0.2 to 0.6 per frame and height 0.1 to 0.5.
        myTransform.localScale = new Vector2(myTransform.localScale.x + Random.Range(0.2f, 0.6f), myTransform.localScale.y + Random.Range(0.1f, 0.5f));
        myTransform.localEulerAngles = new Vector3(myTransform.localEulerAngles.x, myTransform.localEulerAngles.y, myTransform.localEulerAngles.z + randRot);
    }

    void CreateLivingRoom()
    {

        // A rug between 4 and 5 tall is kept but spawns nothing.
        if (myTransform.localScale.y > 5)
        {
            foreach (var nei in rugNeighbors)
            {
                if(nei != null)
                {
                    var neiScale = nei.GetScale();
                    if (nei.createdFurniture)
                    {
                        // already created from there so skip to prevent overlaps
                        return;
                    }
                    // Only a strictly larger neighbor blocks; equal sizes do not.
                    if (neiScale.y > myTransform.localScale.y)
                    {
                        // neighbor is larger so skip
                        return;
                    }
                    if (neiScale.x > myTransform.localScale.x)
                    {
                        // same as above
                        return;
                    }
                }
            }

            createdFurniture = true;      
            var obj = livingRoomObjs[Random.Range(0, livingRoomObjs.Length)];
            Instantiate(obj, myTransform.position, myTransform.rotation);
        }
    }

    public Vector2 GetScale()
    {
        return myTransform.localScale;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Rug")
        {
            RugScaler neighbor = collision.GetComponent<RugScaler>();
            if(!rugNeighbors.Contains(neighbor))
            {
                rugNeighbors.Add(neighbor);
            }
        }
        else
        {
            // Any contact not tagged "Rug" stops growth on the next Update.
            collided = true;
        }
    }
}
