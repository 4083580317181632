/*
 * Holds up to four picked-up items and throws them. Items come in through trigger contact with
 * objects tagged "Item". Touch data from DetermineControls_Aim points throwObj along the drag and
 * turns aiming on or off. A touch with z of 2 throws the oldest item along throwObj.right. Every
 * change to the list rebuilds a four-slot sprite array for PlayerInventoryVisual. Start subscribes
 * End to EndGame.gameEnded and OnDestroy unsubscribes it, after which pickups are refused.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInventoryManager : MonoBehaviour
{
    public static PlayerInventoryManager playerInventoryManager;

    [SerializeField] private Transform throwObj;
    [SerializeField] private Transform bodyPartsAimTransform;
    [SerializeField] private Transform aimDirTransform;

    [SerializeField] private PlayerInventoryVisual myVisualInvetory;
    [SerializeField] private SpriteRenderer sightLineImage;

    [SerializeField] private GameObject throwArmSprite;
    [SerializeField] private GameObject holdArmSprite;

    [SerializeField] private AudioSource myAudioSource;

    [SerializeField] private Animator myAnimator;

    public Transform handTransform;

    public AudioClip pickUpClip;

    public bool aiming;
    public bool throwing;
    public bool gameEnded;

    private List<ItemDetails> myItems;

    private bool startTutTiming;

    private Vector2 aimDir;

    private Vector2 mouseStart;
    private Vector2 mouseEnd;

    private float lastTimeThrown;

    private int throwCounter;

    private bool isAiming;
    private bool wasAiming;
    private bool tryingToThrow;

    private string controlType = "AimAtFinger";

    private void Awake()
    {
        playerInventoryManager = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        myItems = new List<ItemDetails>();
        EndGame.gameEnded += End;
    }

    private void OnDestroy()
    {
        EndGame.gameEnded -= End;
    }

    // Update is called once per frame
    void Update()
    {
        // throwing stays true only until the next Update after a throw.
        if(throwing)
        {
            throwing = false;
        }
    }

    public void DetermineControls_Aim(Vector3[] touchPos)
    {
        if (touchPos[2].z == 0)
        {
            tryingToThrow = true;
        }
        else if (touchPos[2].z == 1)
        {
            tryingToThrow = true;
        }
        else if (touchPos[2].z == 2)
        {
            tryingToThrow = false;
            // The throw happens before AimAtFinger runs in this call, so it uses the direction set
            // by earlier input.
            ThrowItem();
        }
        switch (controlType)
        {
            case ("AimAtFinger"):
                AimAtFinger(touchPos);
                break;
            default:
                AimAtFinger(touchPos);
                break;
        }
    }

    private void AimAtFinger(Vector3 [] touchPos)
    {
        Vector2 firstTouch = Camera.main.ScreenToWorldPoint(touchPos[0]);
        Vector2 currTouch = Camera.main.ScreenToWorldPoint(touchPos[1]);
        Vector2 dir = currTouch - firstTouch;
        dir = dir.normalized;

        throwObj.right = dir;
        aimDirTransform.up = dir;
        if(aiming)
        {
            bodyPartsAimTransform.up = Vector2.Lerp(bodyPartsAimTransform.up, dir, 0.4f);
            bodyPartsAimTransform.eulerAngles = new Vector3(0, 0, Mathf.Clamp(bodyPartsAimTransform.eulerAngles.z, 0, 359));
        }
        // Aiming starts at a 0.4 drag, and only with an item held. It ends below 0.395, so a drag
        // resting in between does not toggle it.
        if (Vector2.Distance(firstTouch, currTouch) >= 0.4f && !aiming && myItems.Count > 0 && tryingToThrow)
        {
            StartAim();
        }
        else if (Vector2.Distance(firstTouch, currTouch) < 0.395f && aiming && tryingToThrow)
        {
            EndAim();
        }
    }

    private void StartAim()
    {
        aiming = true;
        sightLineImage.enabled = true;
    }

    public void EndAim()
    {
        aiming = false;
        sightLineImage.enabled = false;
    }

    private void ThrowItem()
    {
        // Letting go without aiming, or with nothing held, throws nothing.
        if (myItems.Count <= 0 || !aiming)
        {
            return;
        }

        throwing = true;
        aiming = false;
        throwCounter++;
        //tut
        if (startTutTiming)
        {
            lastTimeThrown = Time.time;
        }
        // Items leave in the order they were picked up.
        ItemDetails incomingItem = myItems[0];
        incomingItem.myMovement.GetThrown(throwObj.right);
        myItems.Remove(incomingItem);

        // No items hides the throwing arm. One item left shows the throwing arm and hides the
        // holding arm.
        if(myItems.Count == 0)
        {
            throwArmSprite.SetActive(false);
        }
        else if (myItems.Count == 1)
        {
            throwArmSprite.SetActive(true);
            holdArmSprite.SetActive(false);
        }

        PrepareVisualUpdate();
        sightLineImage.enabled = false;
        myAnimator.ResetTrigger("throwTrigger");
        myAnimator.SetTrigger("throwTrigger");
    }

    private void PickUpItem(ItemDetails newItem)
    {
        if (myItems.Contains(newItem))
        {
            return;
        }
        if(gameEnded)
        {
            return;
        }
        else if (myItems.Count >= 4)
        {
            return;
        }
        else if (!newItem.canBePickedUp)
        {
            return;
        }

        myItems.Add(newItem);
        newItem.TurnStuffOff(true);
        if(myItems.Count < 5)
        {
            PrepareVisualUpdate();
        }

        if (!startTutTiming)
        {
            startTutTiming = true;
        }
        // Any pickup restarts the time since the last throw.
        lastTimeThrown = Time.time;

        myAudioSource.pitch = Random.Range(0.9f, 1.1f);
        myAudioSource.clip = pickUpClip;
        myAudioSource.Play();

        // The first item shows the throwing arm; any further item also shows the holding arm.
        if(myItems.Count == 1)
        {
            throwArmSprite.SetActive(true);
        }
        else if(myItems.Count > 1)
        {
            holdArmSprite.SetActive(true);
        }
    }

    public void RemoveItem(ItemDetails removedItem)
    {
        if (!myItems.Contains(removedItem))
        {
            return;
        }
        else
        {
            myItems.Remove(removedItem);
        }

        PrepareVisualUpdate();
    }

    private void PrepareVisualUpdate()
    {
        // Slots beyond the item count are null, which the visual shows as empty.
        Sprite[] sprites = new Sprite[4];
        for(int i = 0; i < sprites.Length; i++)
        {
            if(myItems.Count > i)
            {
                sprites[i] = myItems[i].GetSprite();
            }
            else
            {
                sprites[i] = null;
            }
        }

        myVisualInvetory.UpdateListings(sprites);

    }

    private void End()
    {
        gameEnded = true;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Item")
        {
            ItemDetails newItem = collision.GetComponent<ItemDetails>();
            PickUpItem(newItem);
        }
    }
}
