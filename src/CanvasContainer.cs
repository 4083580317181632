using UnityEngine;

/// <summary>
/// Singleton set in Awake; holds the canvas that floating labels hang under.
/// </summary>
public class CanvasContainer : MonoBehaviour
{
    public static CanvasContainer canvasContainer;

    public Transform myTransform;

    private void Awake()
    {
        canvasContainer = this;
    }
}
