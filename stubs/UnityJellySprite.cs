// Stand-in for UnityJellySprite, a third-party Unity asset that no registry serves: the jelly body
// is only its transform, moved to where the player is.
using UnityEngine;

public class UnityJellySprite : MonoBehaviour
{
    public void SetPosition(Vector3 position, bool resetVelocity)
    {
        transform.position = position;
    }
}
