/*
 * A collectible item that picks a random type and sprite at Start, joins its assigned group, and
 * keeps its group membership in step with nearby items of the same type. When it lands,
 * LandOnGround finds items on itemLayer within 1.25 units. It moves itself and same-type
 * neighbours into the largest neighbouring group, or starts a new group from GroupManager if it
 * has none. TurnStuffOff hides or disables the item, clears its furniture and leaves its group.
 * TurnStuffOn shows it again but blocks pickup until WaitToBePickedUp finishes. playerSensor and
 * canGetGrounded hold back the return to layer 8 until the player is off the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemDetails : MonoBehaviour
{
    [SerializeField]
    private Transform myTranform;
    [SerializeField]
    private GameObject myGameObject;
    [SerializeField]
    private SpriteRenderer mySpriteRenderer;
    [SerializeField]
    private SpriteRenderer shadowSpriteRenderer;
    [SerializeField]
    private BoxCollider2D myBoxCollider;
    [SerializeField]
    private HeightController myHeightController;
    private string myType;
    private Sprite mySprite;
    public LayerMask itemLayer;
    public ItemGroup myGroup;
    public ItemMovement myMovement;
    public bool stuffOn; //check to see if it can be interacted with
    public bool canBePickedUp; //check to see if it can be picked up
    public bool playerSensor; //knows when the player is on it
    public bool canGetGrounded;
    public bool canCircleCast;

    private void Start()
    {
        stuffOn = true;
        canBePickedUp = true;
        PickItemType();
        try
        {
            // If myGroup is unassigned this throws, and the item removes itself through Die.
            // Passing false skips ranking at spawn.
            myGroup.GainItem(this, false);
        }
        catch
        {
            print("DYING");
            Die();
        }
    }

    private void Update()
    {
        // Runs once after a drop: the layer goes back to 8 only after the player has stopped
        // touching the item.
        if(canGetGrounded == true && playerSensor == false)
        {
            canGetGrounded = false;
            myGameObject.layer = 8;
        }
    }

    private void Die()
    {
        ItemTypes.itemTypes.RemoveItem(myType);
        PlayerInventoryManager.playerInventoryManager.RemoveItem(this);
        Destroy(myGameObject);
    }

    private void PickItemType()
    {
        // The integer Random.Range excludes the upper bound; types and sprites are parallel arrays
        // read at the same index.
        int num = Random.Range(0, ItemTypes.itemTypes.types.Length);
        myType = ItemTypes.itemTypes.types[num];
        mySprite = ItemTypes.itemTypes.sprites[num];
        mySpriteRenderer.sprite = mySprite;
        shadowSpriteRenderer.sprite = mySprite;
        ItemTypes.itemTypes.AddNewItem(myType);
    }

    public void SetParent(Transform newParent)
    {
        // A null parent detaches the item and leaves its position unchanged.
        myTranform.parent = newParent;
        if (newParent != null)
        {
            myTranform.localPosition = new Vector2(0, 0);
        }
    }

    public Vector2 GetPosition()
    {
        return myTranform.position;
    }

    public void SetPosition(Vector2 newPos)
    {
        myTranform.position = newPos;
    }

    public string GetItemType()
    {
        return myType;
    }

    public Sprite GetSprite()
    {
        return mySprite;
    }

    public void TurnStuffOff(bool includingSprite)
    {
        stuffOn = false;
        // Layer 9 is undone only by the grounding step in Update, not by TurnStuffOn.
        myGameObject.layer = 9;
        if (includingSprite == true)
        {
            mySpriteRenderer.enabled = false;
            shadowSpriteRenderer.enabled = false;
        }
        myBoxCollider.enabled = false;
        myHeightController.RemoveFurniture();
        LeaveGroup();
    }

    public void TurnStuffOn()
    {
        // Pickup stays blocked until WaitToBePickedUp runs after landing.
        canBePickedUp = false;
        stuffOn = true;
        mySpriteRenderer.enabled = true;
        shadowSpriteRenderer.enabled = true;
        myBoxCollider.enabled = true;
    }

    /// <summary>
    /// Cases: with both groups set, the item switches only to a different group that is not
    /// smaller. An ungrouped item joins any offered group. An ungrouped item offered null starts a
    /// group. A grouped item offered null keeps its group.
    /// </summary>
    public void GetNotifiedAboutBiggerGroup(ItemGroup newGroup)
    {
        if(myGroup != null && newGroup != null)
        {
            if(newGroup == myGroup)
            {
                return;
            }
            // Ties move the item. For example, own group 3 and offered group 3 means it leaves and
            // joins.
            if (newGroup.GetItemCount() < myGroup.GetItemCount())
            {
                return;
            }
            LeaveGroup();
            JoinGroup(newGroup);
        }
        else if (myGroup == null && newGroup != null)
        {
            JoinGroup(newGroup);
        }
        else if (myGroup == null && newGroup == null)
        {
            StartGroup();
        }
    }

    private void JoinGroup(ItemGroup newGroup)
    {
        newGroup.GainItem(this, true);
        myGroup = newGroup;
    }

    private void LeaveGroup()
    {
        if(myGroup == null)
        {
            return;
        }
        myGroup.LoseItem(this);
        myGroup = null;
    }

    private void StartGroup()
    {
        // Joining goes through the ungrouped branch of GetNotifiedAboutBiggerGroup.
        ItemGroup newGroup = GroupManager.groupManager.GetGroup();
        GetNotifiedAboutBiggerGroup(newGroup);
    }

    public void LandOnGround()
    {
        StartCoroutine("WaitToBePickedUp");
        Collider2D[] cast = Cast();
        List<ItemDetails> withinReach = new List<ItemDetails>();
        
        foreach(Collider2D item in cast)
        {
            ItemDetails itemDetails = item.GetComponent<ItemDetails>();
            withinReach.Add(itemDetails);
        }
        // The item's own collider can be on itemLayer, so the cast may return the item itself.
        if (withinReach.Contains(this))
        {
            withinReach.Remove(this);
        }
        if(withinReach.Count == 0)
        {
            // A grouped item keeps its group; an ungrouped one starts a new group.
            GetNotifiedAboutBiggerGroup(null);
        }
        else
        {
            ItemGroup group = null;
            int num = 0;
            foreach(ItemDetails item in withinReach)
            {
                // Chooses the largest group among same-type neighbours. For example, neighbours in
                // groups of 2 and 4 give the group of 4.
                if(myType == item.GetItemType() && item.myGroup != null && item.myGroup.GetItemCount() > num)
                {
                    num = item.myGroup.GetItemCount();
                    group = item.myGroup;
                }
            }
            GetNotifiedAboutBiggerGroup(group);
            if(group == null)
            {
                return;
            }
            // Each other same-type neighbour is offered the chosen group, and it moves only if its
            // own group is not larger.
            foreach(ItemDetails item in withinReach)
            {
                if(item.myGroup != group && myType == item.GetItemType())
                {
                    item.GetNotifiedAboutBiggerGroup(group);
                }
            }
        }
    }

    private IEnumerator WaitToBePickedUp()
    {
        yield return new WaitForSeconds(0.7f);
        canBePickedUp = true;
    }

    private Collider2D[] Cast()
    {
        // Radius 1.25 units, filtered by itemLayer.
        return Physics2D.OverlapCircleAll(myTranform.position, 1.25f, itemLayer);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            playerSensor = true;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag != "Player")
        {
            return;
        }
        // Covers a stay without a matching enter, so the sensor is set again while the player
        // remains inside.
        if(playerSensor == false)
        {
            playerSensor = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            playerSensor = false;
        }
    }
}
