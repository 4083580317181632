/*
 * Turns raw touches into movement and aiming input. Each frame Update shows the corner UI for any
 * control not set to the whole screen and moves the finger markers to each control's centre, then,
 * unless the options menu is open, sends each touch to DetermineControls, or before the game
 * starts uses a lift of finger 0 to start it. GetDirection keeps per-finger positions and swipe
 * timers and packs a touch into three entries: start, end, and swipe class with finger id and
 * phase type. DetermineControls routes these to Movement and PlayerInventoryManager by screen
 * region and control type.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchController : MonoBehaviour
{
    public static TouchController touchController;

    [SerializeField] private Movement pMovement;
    [SerializeField] private PlayerInventoryManager mInventory;
    [SerializeField] private Transform aimFingerTransform, moveFingerTransform;
    /// <summary>
    /// Per-finger state for fingers 0 and 1: where the touch began, where it last was, and whether
    /// it can still count as a swipe.
    /// </summary>
    private Vector2 start_0, end_0, start_1, end_1;
    private bool swipe_0, swipe_1;
    public int curID_movement, curID_Aiming;
    /// <summary>
    /// swipeTime is the seconds a finger may stay down and still be a swipe; swipeDistance is
    /// compared with a squared pixel distance.
    /// </summary>
    public float timer_0, timer_1, swipeTime, swipeDistance;
    /// <summary>
    /// The type strings used here are Hold and Swipe; the location strings are Whole Screen and the
    /// four corners named in GetCentralPosition.
    /// </summary>
    public string ControlType_Aiming = "Hold", ControlLocation_Aiming = "Whole Screen", ControlType_Movement = "Hold", ControlLocation_Movement = "Whole Screen";
    public Vector2 centralPosition_Aiming, centralPosition_Movement;
    public Image moveUI, aimUI;

    private void Awake()
    {
        touchController = this;
    }

    Vector3[] mouseMove, mouseAim;

    // Update is called once per frame
    void Update()
    {
        if(ControlLocation_Movement == "Whole Screen" && moveUI.enabled)
        {
            moveUI.enabled = false;
        }

        else if(ControlLocation_Movement != "Whole Screen" && !moveUI.enabled)
        {
            moveUI.enabled = true;
        }

        if(ControlLocation_Aiming == "Whole Screen" && aimUI.enabled)
        {
            aimUI.enabled = false;
        }

        else if(ControlLocation_Aiming != "Whole Screen" && !aimUI.enabled)
        {
            aimUI.enabled = true;
        }

        moveFingerTransform.position = GetCentralPosition(ControlLocation_Movement);
        aimFingerTransform.position = GetCentralPosition(ControlLocation_Aiming);

        if(OptionsMenuController.optionsMenuController.opened)
        {
            return;
        }

        foreach(Touch touch in Input.touches)
        {
            if(!StartScreen.gameStarted)
            {
                if(touch.fingerId == 0 && touch.phase == TouchPhase.Ended)
                {
                    StartScreen.startScreen.StartTheGame();
                }

                // Skipping the rest keeps touches before the start from reaching movement or
                // aiming.
                continue;
            }

            // At game end a lift of finger 0 resets the game, and the touch is still passed on to
            // DetermineControls.
            if(touch.fingerId == 0 && EndGame.endGame.ending && touch.phase == TouchPhase.Ended)
            {
                EndGame.endGame.ResetGame();
            }
            
            DetermineControls(touch);
        }
    }

    public void UpdateSetting(string newSetting)
    {
        // Each setting name is also its PlayerPrefs key and unknown names change nothing; a key
        // never saved yields an empty string, which matches no region or type, so that control
        // would then take no touches.
        if(newSetting == "AimLocation")
        {
            ControlLocation_Aiming = PlayerPrefs.GetString(newSetting);
        }
        
        else if(newSetting == "MoveLocation")
        {
            ControlLocation_Movement = PlayerPrefs.GetString(newSetting);
        }
        
        else if(newSetting == "AimType")
        {
            ControlType_Aiming = PlayerPrefs.GetString(newSetting);
        }
        
        else if(newSetting == "MoveType")
        {
            ControlType_Movement = PlayerPrefs.GetString(newSetting);
        }
    }

    private void DetermineControls(Touch touch)
    {
        // Only fingers 0 and 1 are tracked.
        if(touch.fingerId > 1)
        {
            return;
        }

        // touchDetails[2] holds x = swipe class (0, 1 or 2), y = finger id and z = phase type (0
        // began, 1 moved or stationary, 2 ended).
        Vector3[] touchDetails = GetDirection(touch);

        if(CheckCornerOfScreen(touchDetails[0], ControlLocation_Movement) && CheckType(touchDetails[2], ControlType_Movement))
        {
            if(ControlType_Movement == "Hold")
            {
                // For Hold the start is replaced by the region's fixed centre, so the direction is
                // measured from that point like a joystick rather than from where the finger went
                // down.
                touchDetails[0] = GetCentralPosition(ControlLocation_Movement);
            }

            // When both controls share region and type, finger 0 drives movement and finger 1
            // drives aiming.
            if(ControlLocation_Aiming == ControlLocation_Movement && ControlType_Aiming == ControlType_Movement)
            {
                if(touchDetails[2].y == 0)
                {
                    pMovement.DetermineControls(touchDetails);
                }
            }

            else
            {
                pMovement.DetermineControls(touchDetails);
            }
        }

        // touchDetails[0] may already hold the movement centre from above, so this tests that
        // point instead of where the finger went down.
        if(CheckCornerOfScreen(touchDetails[0], ControlLocation_Aiming))
        {
            if(CheckType(touchDetails[2], ControlType_Aiming))
            {
                if(ControlType_Aiming == "Hold")
                {
                    touchDetails[0] = GetCentralPosition(ControlLocation_Aiming);
                }

                if(ControlLocation_Aiming == ControlLocation_Movement && ControlType_Aiming == ControlType_Movement)
                {
                    if(touchDetails[2].y == 1)
                    {
                        mInventory.DetermineControls_Aim(touchDetails);
                    }
                }

                else
                {
                    mInventory.DetermineControls_Aim(touchDetails);
                }
            }

            else if(ControlType_Aiming == "Swipe" && touchDetails[2].x != 1 && mInventory.aiming)
            {
                mInventory.EndAim();
            }
        }
    }

    private Vector2 GetCentralPosition(string location)
    {
        // Defaults to the screen centre for Whole Screen or any unknown name; corners sit 1/3.5 of
        // the width and height in from their edges, e.g. Bottom Left on 1920 by 1080 is about
        // (548.6, 308.6).
        Vector2 finalVector = new Vector2(Screen.width/2, Screen.height/2);

        if(location == "Bottom Left")
        {
            finalVector = new Vector2(Screen.width/3.5f, Screen.height/3.5f);
        }

        else if(location == "Top Left")
        {
            finalVector = new Vector2(Screen.width/3.5f, Screen.height - Screen.height/3.5f);
        }

        else if(location == "Top Right")
        {
            finalVector = new Vector2(Screen.width - Screen.width/3.5f, Screen.height - Screen.height/3.5f);
        }

        else if(location == "Bottom Right")
        {
            finalVector = new Vector2(Screen.width - Screen.width/3.5f, Screen.height/3.5f);
        }

        return finalVector;
    }

    private bool CheckCornerOfScreen(Vector2 touchPos, string corner)
    {
        // Comparisons are strict, so a touch exactly on the midline belongs to no corner;
        // Screen.width/2 is integer division.
        if(corner == "Bottom Left")
        {
            if(touchPos.x < Screen.width/2 && touchPos.y < Screen.height/2)
            {
                return true;
            }
        }

        else if(corner == "Top Left")
        {
            if(touchPos.x < Screen.width/2 && touchPos.y > Screen.height/2)
            {
                return true;
            }
        }

        else if(corner == "Top Right")
        {
            if(touchPos.x > Screen.width/2 && touchPos.y > Screen.height/2)
            {
                return true;
            }
        }

        else if(corner == "Bottom Right")
        {
            if(touchPos.x > Screen.width/2 && touchPos.y < Screen.height/2)
            {
                return true;
            }
        }
        
        else if(corner == "Whole Screen")
        {
            if(touchPos.x < Screen.width && touchPos.y < Screen.height)
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckType(Vector2 touchDetails, string type)
    {
        // Hold takes any swipe class, while Swipe needs 1 or 2, so it only accepts a finger still
        // inside its swipe window.
        if(type == "Hold")
        {
            if(touchDetails.x == 0 || touchDetails.x == 1 || touchDetails.x == 2)
            {
                return true;
            }
        }

        else if(type == "Swipe")
        {
            if(touchDetails.x == 1 || touchDetails.x == 2)
            {
                return true;
            }
        }

        return false;
    }

    private Vector3[] GetDirection(Touch touch)
    {
        int moveType = 0;

        // A Canceled touch matches none of these branches, leaves stored positions alone and
        // reports phase type 0.
        if(touch.phase == TouchPhase.Began)
        {
            moveType = 0;

            if(touch.fingerId == 0)
            {
                timer_0 = 0;
                start_0 = touch.position;
                end_0 = touch.position;
                swipe_0 = true;
            }

            else if(touch.fingerId == 1)
            {
                timer_1 = 0;
                start_1 = touch.position;
                end_1 = touch.position;
                swipe_1 = true;
            }
        }

        else if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
        {
            moveType = 1;

            if(touch.fingerId == 0)
            {
                // The timer only advances on Moved or Stationary frames; e.g. with swipeTime 0.2 a
                // finger held 0.25 s loses swipe status and reports class 0 until its next Began.
                timer_0 += Time.deltaTime;
                if(timer_0 >= swipeTime)
                {
                    swipe_0 = false;
                }

                end_0 = touch.position;
            }

            else if(touch.fingerId == 1)
            {
                timer_1 += Time.deltaTime;
                if(timer_1 >= swipeTime)
                {
                    swipe_1 = false;
                }

                end_1 = touch.position;
            }
        }

        else if(touch.phase == TouchPhase.Ended)
        {
            moveType = 2;
            if(touch.fingerId == 0)
            {
                end_0 = touch.position;
            }

            else if(touch.fingerId == 1)
            {
                end_1 = touch.position;
            }
        }

        Vector3[] touchDetails = new Vector3[3];
        if(touch.fingerId == 0)
        {
            touchDetails[0] = start_0;
            touchDetails[1] = end_0;

            float newSwipe = 0;
            // Class 1 means still in the swipe window and moved past swipeDistance, 2 means in the
            // window but not that far, and 0 means the window has passed.
            if(swipe_0 && CheckSwipe(touchDetails[0], touchDetails[1]))
            {
                newSwipe = 1;
            }
            
            else if(swipe_0 && !CheckSwipe(touchDetails[0], touchDetails[1]))
            {
                newSwipe = 2;
            }

            touchDetails[2] = new Vector3(newSwipe, touch.fingerId, moveType);
        }
        
        else if(touch.fingerId == 1)
        {
            touchDetails[0] = start_1;
            touchDetails[1] = end_1;

            
            float newSwipe = 0;
            if(swipe_1 && CheckSwipe(touchDetails[0], touchDetails[1]))
            {
                newSwipe = 1;
            }
            
            else if(swipe_1 && !CheckSwipe(touchDetails[0], touchDetails[1]))
            {
                newSwipe = 2;
            }

            touchDetails[2] = new Vector3(newSwipe, touch.fingerId, moveType);
        }
        
        return touchDetails;
    }

    private bool CheckSwipe(Vector2 start, Vector2 end)
    {
        // Squared length avoids a square root: start (100, 100) and end (130, 140) differ by (30,
        // 40), giving 2500, so swipeDistance 2000 counts this as a swipe.
        float sqrDistance = (start - end).sqrMagnitude;
        return sqrDistance > swipeDistance;
    }
}
