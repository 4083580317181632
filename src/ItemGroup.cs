/*
 * One group of same-type items. It holds its members, shows their count in a Text coloured by
 * type, and sits at their average position every frame. Its type comes from the first item added.
 * Awake creates the list so GainItem works before Start, and Start puts the group under
 * GroupManager and registers it as in use. LoseItem returns the group to the pool when it empties.
 * LoseItem always re-ranks all groups, and GainItem does so when rank is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemGroup : MonoBehaviour
{

    [SerializeField]
    private Transform myTransform;
    public Text myText;
    public Color color_Square;
    public Color color_Triangle;
    public Color color_Circle;
    private List<ItemDetails> myItems;
    private string myItemType;
    

    private void Awake()
    {
        myItems = new List<ItemDetails>();
    }

    // Start is called before the first frame update
    void Start()
    {
        myTransform.parent = GroupManager.groupManager.myTranform;
        GroupManager.groupManager.totalGroups.Add(this);
        GroupManager.groupManager.unavailableGroups.Add(this);

    }

    private void Update()
    {
        // Skipped for an empty group, where dividing by a count of zero would give a non-finite
        // position.
        if(myItems.Count > 0)
        {
            FindCenter();
        }
    }

    public string GetItemType()
    {
        return myItemType;
    }

    public int GetItemCount()
    {
        return myItems.Count;
    }

    public void GainItem(ItemDetails newItem, bool rank)
    {
        if (myItems.Contains(newItem))
        {
            return;
        }
        // The type is set only while the group is empty; a type other than these three leaves the
        // text colour unchanged.
        if(myItems.Count == 0)
        {
            myItemType = newItem.GetItemType();
            if(myItemType == "Square")
            {
                myText.color = color_Square;
            }
            else if(myItemType == "Circle")
            {
                myText.color = color_Circle;
            }
            else if(myItemType == "Triangle")
            {
                myText.color = color_Triangle;
            }
        }
        myItems.Add(newItem);
        // A count is shown only for two or more items; one item shows empty text.
        if (myItems.Count > 1)
        {
            myText.text = myItems.Count.ToString();
        }
        else
        {
            myText.text = string.Empty;
        }
        if(rank == true)
        {
            GroupManager.groupManager.RankGroups();
        }
    }

    public void LoseItem(ItemDetails lostItem)
    {
        if (!myItems.Contains(lostItem))
        {
            return;
        }
        myItems.Remove(lostItem);
        if (myItems.Count > 1)
        {
            myText.text = myItems.Count.ToString();
        }
        else
        {
            myText.text = string.Empty;
        }
        if (myItems.Count == 0)
        {
            // The group is returned to the pool before re-ranking, and it keeps its old type with
            // a count of 0.
            GroupManager.groupManager.ReturnGroup(this);
        }
        GroupManager.groupManager.RankGroups();
    }

    private void FindCenter()
    {
        Vector2 totalPos = new Vector2(0f, 0f);
        foreach (ItemDetails item in myItems)
        {
            totalPos += item.GetPosition();
        }
        // Average of member positions. For example, items at (0,0), (2,0) and (1,3) place the
        // group at (1,1).
        Vector2 newPos = totalPos / myItems.Count;
        myTransform.position = newPos;
    }

    public ItemDetails GetItem(int itemNum)
    {
        return myItems[itemNum];
    }

}
