/*
 * Places a shadow diagonally down and right of its parent: the local position is zeroed first so
 * the offset never builds up, then shadowDist is added on each axis, e.g. parent (3, 1) with 0.2
 * gives (3.2, 0.8).
 */
using UnityEngine;

public class ShadowController : MonoBehaviour
{
    [SerializeField] private Transform myTransform;
    public bool continuous, stopShadowing;
    public float shadowDist;
    private Vector3 curPos;
    // Start is called before the first frame update
    void Start()
    {
        myTransform.localPosition = new Vector2(0,0);
        myTransform.position = (Vector2)myTransform.position + (Vector2.down + Vector2.right) * shadowDist;        
    }

    // Update is called once per frame
    void Update()
    {
        if(!continuous || stopShadowing)
        {
            return;
        }

        // curPos holds the last position written here, so Update only re-places the shadow after
        // something else, such as the parent, moves it.
        if(myTransform.position == curPos)
        {
            return;
        }

        myTransform.localPosition = new Vector2(0,0);
        curPos = (Vector2)myTransform.position + (Vector2.down + Vector2.right) * shadowDist;        
        myTransform.position = curPos;      
    }
}
