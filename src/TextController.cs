/*
 * Shows a count label for an ItemGroup on the shared canvas and keeps it over the group's screen
 * position. CheckNum redraws only when the group's count changes, and FollowGroup then moves the
 * label, destroying it once the group's position can no longer be read.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextController : MonoBehaviour
{
    [SerializeField] private ItemGroup myGroup;
    [SerializeField] private Transform myGroupTransform;
    [SerializeField] private RectTransform myTransform;
    [SerializeField] private Text myText;
    [SerializeField] private GameObject myGameObject;
    private int myNum;

    void Start()
    {
        // myNum is still 0 here, so the label starts with zero height until CheckNum sets it.
        myTransform.sizeDelta = new Vector2(160, myNum * 11);
        myTransform.SetParent(CanvasContainer.canvasContainer.myTransform);
        myTransform.SetAsFirstSibling();
        myTransform.localScale = new Vector2(1,1);
    }

    // Update is called once per frame
    void Update()
    {
        CheckNum();
        FollowGroup();
    }

    private void CheckNum()
    {
        if(myNum == myGroup.GetItemCount())
        {
            return;
        }
        
        myNum = myGroup.GetItemCount();
        // Counts of 0 or 1 show no text, and an empty text also makes FollowGroup stop moving the
        // label; height grows 20 per item, e.g. 4 items give 80.
        if(myNum > 1)
        {
            myText.text = myNum.ToString();
        }
        else
        {
            myText.text = string.Empty;
        }

        myTransform.sizeDelta = new Vector2(160, myNum * 20);
    }

    private void FollowGroup()
    {
        if(myText.text == string.Empty)
        {
            return;
        }

        try
        {
            Vector2 screenPos = Camera.main.WorldToScreenPoint(myGroupTransform.position);
            myTransform.position = screenPos;
        }

        catch
        {
            Destroy(myGameObject);
        }
    }
}
