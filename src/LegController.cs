using UnityEngine;

/// <summary>
/// Draws a leg as a line from the foot to the body.
/// </summary>
public class LegController : MonoBehaviour
{
    [SerializeField] private Transform footTransform;
    [SerializeField] private Transform bodyTransform;
    [SerializeField] private LineRenderer myLineRenderer;
    // Start is called before the first frame update
    void Start()
    {
        myLineRenderer.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Redrawn every frame so the line follows both transforms; the renderer needs at least two
        // positions.
        myLineRenderer.SetPosition(0, footTransform.position);
        myLineRenderer.SetPosition(1, bodyTransform.position);
    }
}
