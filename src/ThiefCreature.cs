/*
 * Drives a creature that, after a random decision, walks to an item from the largest item group,
 * carries it off and drops it when it touches another item or a wall. Update moves through three
 * states: choosing a target, walking to it, and carrying it while on screen; DropItem clears the
 * decision so the cycle can begin again. A picked-up item is first placed at lastOutOfWallPos, the
 * last position outside a wall, then parented to the hands.
 */
using UnityEngine;

public class ThiefCreature : GeneralCreature
{
    [SerializeField] private Transform myHandsTransform;
    [SerializeField] private LayerMask myLayerMask;
    private ItemDetails targetDetails = null;
    private ItemDetails detailsInHand = null;
    private bool searching;
    private bool decidedToThieve;
    private bool inWall;
    private Vector2 lookPos;
    private Vector2 lastOutOfWallPos;

    private void Update()
    {
        if(!inWall)
        {
            lastOutOfWallPos = myTransform.position;
        }

        if(!decidedToThieve)
        {
            // Range excludes 1500, so each frame has a 1 in 1500 chance; at 60 frames per second
            // that averages about 25 seconds.
            int rand = Random.Range(0, 1500);
            if(rand == 10)
            {
                decidedToThieve = true;
            }
        }

        if(targetDetails == null && detailsInHand == null && decidedToThieve && onMyBullshit)
        {
           FindNewItem();
        }

        else if(targetDetails != null && onMyBullshit)
        {
            if(Vector2.Distance(myTransform.position, targetDetails.GetPosition()) > 0.1f)
            {
                // A target whose stuffOn has turned false is abandoned and a new one is chosen.
                if(targetDetails.stuffOn)
                {
                    // Moves at 5 units per second and turns the body so its up axis faces the
                    // item.
                    myTransform.position = Vector2.MoveTowards(myTransform.position, targetDetails.GetPosition(), Time.deltaTime * 5);

                    Vector2 lookPos = targetDetails.GetPosition() - (Vector2)myTransform.position;
                    bodyPartsTransform.up = lookPos;
                }
                
                else
                {
                    FindNewItem();
                }

            }

            else
            {
                PickUpItem();
            }
        }

        else if(detailsInHand != null && CheckOnScreen(0.1f))
        {
            Scurry();
        }
    }

    private void FindNewItem()
    {
        targetDetails = null;

        ItemDetails itemFound = GroupManager.groupManager.GetItemFromLargestGroup();
        // Only groups holding more than 3 items are raided; otherwise targetDetails stays null and
        // FindNewItem runs again on a later frame.
        if(itemFound.myGroup.GetItemCount() > 3)
        {
            targetDetails = itemFound;
        }

        if(targetDetails != null)
        {
            myAnimator.ResetTrigger("Run");
            myAnimator.SetTrigger("Run");
        }
    }

    private void PickUpItem()
    {
        detailsInHand = targetDetails;
        targetDetails = null;
        detailsInHand.TurnStuffOff(false);
        detailsInHand.SetPosition(lastOutOfWallPos);
        detailsInHand.SetParent(myHandsTransform);
    }

    private void DropItem()
    {
        if(detailsInHand == null)
        {
            return;
        }

        detailsInHand.SetPosition(myTransform.position);
        detailsInHand.SetParent(null);
        decidedToThieve = false;

        detailsInHand.TurnStuffOn();
        detailsInHand.myMovement.GetDropped();
        detailsInHand = null;
    }

    public override void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Item")
        {
            DropItem();
            Scurry();
        }

        else if(collision.tag == "Wall")
        {
            DropItem();
            Hide();
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Wall")
        {
            // inWall is set while overlapping rather than on enter, and OnTriggerExit2D clears it,
            // so lastOutOfWallPos stops updating only during the overlap.
            inWall = true;
            DropItem();
            Hide();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "Wall")
        {
            inWall = false;
        }
    }
}
