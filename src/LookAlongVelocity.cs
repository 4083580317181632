/*
 * Turns the object each frame so its up axis points along its Rigidbody2D velocity. It does this
 * only while myMovement.canStretch is true, a rigidbody is assigned and speed is at least
 * minVelocity, so it keeps its last heading when nearly still.
 */
using UnityEngine;

public class LookAlongVelocity : MonoBehaviour
{
    public Rigidbody2D rigidbody;
    [SerializeField] private ItemMovement myMovement;

    public float minVelocity = 0.01f;

    // Update is called once per frame
    void Update()
    {
        if(!myMovement.canStretch)
        {
            return;
        }
        if(rigidbody == null)
        {
            return;
        }

        if(rigidbody.velocity.magnitude < minVelocity)
        {
            return;
        }
        Vector3 euler = transform.eulerAngles;
        var angle = Vector2.SignedAngle(Vector2.up, rigidbody.velocity);
        euler.z = angle;

        transform.eulerAngles = euler;
    }
}
