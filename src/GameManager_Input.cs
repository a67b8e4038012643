/*
 * Turns raw InControl device input into per-device button codes and cursor movement each frame,
 * then routes it to the main menu, the level map or the board game, depending on
 * toyFactoryGameState. Handle_Input first scans every device and fills per-device arrays:
 * gameButtonPress, the stick edge flags, the cursor movement deltas and the summed right stick. A
 * second stage reads those arrays for the current state. The menu and map pick a
 * controllingPlayerIndex and act on A or B releases and mouse clicks. Gameplay loops over the
 * active players and turns each one's device input into frame moves, swaps, tools and message
 * boxes. State such as mouseDown, buttonPressed and the map speeds lasts across frames, so
 * releases are handled before new presses.
 */
using UnityEngine;
using InControl;

////////////////////////////////////////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////////////
public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener
{
    ////////////////////////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////
    void Handle_Input()
    {
        // Runs once per frame. It turns each device's buttons and sticks into per-device press
        // codes, moves that device's cursor, and then sends input to the main menu, the map screen
        // or gameplay, depending on toyFactoryGameState. Arrays indexed by i are sized per device.
        // Arrays indexed by playerIndex hold at most two players.
        int i;

        // Receives the bool result of Get_Selected_Item in the gameplay mouse-following branch,
        // where it decides whether the frame may move onto a space that lines up with the current
        // selection.
        bool foundController;
        // Used for two jobs. In the device loop it holds Get_Player_ID's answer for device i, and
        // in the gameplay branch it is the loop counter over active players, so it never indexes
        // the per-device arrays.
        byte playerIndex;
        // Becomes true if any device's cursor changed position this frame. It is not kept per
        // device, so in gameplay the mouse-following branch runs for every active player when
        // either player's pointer moves.
        bool mouseMoved = false;
        // Holds the target under the cursor at release time, from Get_Button or Get_Map_Button, so
        // it can be compared with the target recorded at press time.
        byte controllingMouseButtonState = 0;
        // The InControl device for index i. The same index i addresses every per-device array in
        // this method.
        InputDevice currentDevice;
        // j and k receive board coordinates from Get_Selected_Item and are then reused as the swap
        // target's column and row.
        int j;
        int k;
        // l and colCol receive the out counts from Count_Matching_Items. The move rules compare
        // them with 1 or 0, depending on the item type.
        byte l;
        byte colCol;

        // Collects every reason to refresh the map this frame, so the clamp of mapOffset and the
        // call to Set_Maps happen once, at the end of the map branch.
        bool needToSetMaps = false;
        
        // The right-stick totals are cleared before the device loop because the loop adds to them
        // with += for every device.
        controllerStickRightValueX = 0.0f;
        controllerStickRightValueY = 0.0f;

        // Reduce screen change timer
        if (screenChangeWaitTimer > 0.0f)
        {
            // The timer can drop below zero by up to one frame's time. Any value at or below zero
            // counts as expired, so it is never reset to exactly zero.
            screenChangeWaitTimer -= frametime;
        }

        //ProcessesHandled controllers
        for (i = 0; i < InputManager.Devices.Count; ++i)
        {
            // Reset Directional Inputs
            stickDownPressed[i] = false;
            // These flags are edge events, true only in the frame a press happens, so they are
            // cleared before each device is read. The zone memory in stickDPadX and stickDPadY is
            // not cleared here, which is what makes the edge test work.
            stickUpPressed[i] = false;
            stickLeftPressed[i] = false;
            stickRightPressed[i] = false;

            // DPadNavigation is set by any directional event, whether a press, a stick flick or a
            // repeat. The main menu uses it to play the navigate sound.
            DPadNavigation[i] = false;

            // Get_Player_ID gives 2 or more for a device that isn't linked to a player. Only
            // linked devices reset or set backKeyPressed.
            playerIndex = this.Get_Player_ID((sbyte)i, 2);

            //set "Back" Key press if linked to player
            if (playerIndex < 2)
                players[playerIndex].backKeyPressed = false;

            currentDevice = InputManager.Devices[i];

            //handle input for this controller
            gameButtonPress[i] = 0;
            // While the screen change timer is still running, nothing is recorded. gameButtonPress
            // stays 0 and the stick edge states are left as they were, so input can't leak into
            // the next screen.
            if (screenChangeWaitTimer <= 0.0f)
            {
                // The else-if chain records at most one button event per device per frame, in this
                // priority order. A press of B in the same frame as an A event is dropped.
                if (currentDevice.Action1.WasPressed)
                {
                    // Press and release are separate codes. The main menu and map act on
                    // BUTTON_BIT_A_RELEASED, so an action runs when the button comes up, and the
                    // press only starts the hold.
                    gameButtonPress[i] = BUTTON_BIT_A_PRESSED;

                    // Reports the A press to Set_Mouse_Button_Status for device i with true. The
                    // release branch below reports false, so A is passed on as that device's
                    // button state as well as being coded here.
                    this.Set_Mouse_Button_Status((byte)i, true);
                }
                else if (currentDevice.Action1.WasReleased)
                {
                    gameButtonPress[i] = BUTTON_BIT_A_RELEASED;

                    this.Set_Mouse_Button_Status((byte)i, false);
                }
                else if (currentDevice.Action2.WasPressed)
                {
                    // The B press is coded, but the menu and map act on BUTTON_BIT_B_RELEASED.
                    // Gameplay uses BUTTON_BIT_B_PRESSED as a tool shortcut.
                    gameButtonPress[i] = BUTTON_BIT_B_PRESSED;
                }
                else if (currentDevice.Action2.WasReleased)
                {
                    // A B release opens the exit box on the main menu and returns from the map
                    // screen to the main menu.
                    gameButtonPress[i] = BUTTON_BIT_B_RELEASED;
                }
                else if (currentDevice.Action3.WasPressed)
                {
                    // X has no release code. Only its press is recorded, and gameplay turns it
                    // into TOOL_PAINTBRUSH.
                    gameButtonPress[i] = BUTTON_BIT_X_PRESSED;
                }
                else if (currentDevice.Action4.WasPressed)
                {
                    // A Y press is the join and leave toggle on the map screen and the
                    // TOOL_RESHUFFLE shortcut in gameplay.
                    gameButtonPress[i] = BUTTON_BIT_Y_PRESSED;
                }
                else if (currentDevice.DPadUp.WasPressed)
                {
                    // A D-pad press is recorded once here. Holding it is handled by the repeat
                    // timer further down, which runs only in frames with no other event.
                    gameButtonPress[i] = BUTTON_BIT_DPAD_UP;
                    DPadNavigation[i] = true;

                }
                else if (currentDevice.DPadDown.WasPressed)
                {
                    gameButtonPress[i] = BUTTON_BIT_DPAD_DOWN;
                    DPadNavigation[i] = true;

                }
                else if (currentDevice.DPadLeft.WasPressed)
                {
                    gameButtonPress[i] = BUTTON_BIT_DPAD_LEFT;
                    DPadNavigation[i] = true;
                }
                else if (currentDevice.DPadRight.WasPressed)
                {
                    gameButtonPress[i] = BUTTON_BIT_DPAD_RIGHT;
                    DPadNavigation[i] = true;

                }
                else if (currentDevice.LeftBumper.WasPressed)
                {
                    // The shoulder buttons step the paint brush colour in gameplay, but only while
                    // the paint brush is the tool in use.
                    gameButtonPress[i] = BUTTON_BIT_SHOULDER_LEFT_PRESSED;
                }
                else if (currentDevice.RightBumper.WasPressed)
                {
                    gameButtonPress[i] = BUTTON_BIT_SHOULDER_RIGHT_PRESSED;
                }
                else if (currentDevice.MenuWasPressed)
                {
                    // Menu sets BUTTON_BIT_START, which opens MESSAGE_BOX_MENU in gameplay.
                    gameButtonPress[i] = BUTTON_BIT_START;

                    // For a device not linked to a player, the press is still coded in
                    // gameButtonPress, but no player's backKeyPressed changes.
                    if (playerIndex < 2)
                        players[playerIndex].backKeyPressed = true;
                }

                // The first device to produce any input takes control when no controller owns it
                // yet.
                if (controllingPlayerIndex < 0 && gameButtonPress[i] != 0)
                {
                    // Once set, controllingPlayerIndex is not changed again by this loop. Presses
                    // on other devices take control only in the state handlers below.
                    controllingPlayerIndex = (sbyte)i;
                }

                // Handle Left Stick X
                if (currentDevice.LeftStickX.Value > 0.5f)
                {
                    // Edge detection: a stick direction counts as a press only in the frame it
                    // crosses 0.5 from a different state. stickDPadX and stickDPadY remember the
                    // last zone, so holding the stick does not fire every frame. The stick has to
                    // return inside ±0.5 before it can fire again.
                    if (stickDPadX[i] != 1)
                    {
                        // The stick press is kept apart from gameButtonPress, so a stick flick and
                        // a button event can both register in the same frame.
                        stickRightPressed[i] = true;
                        DPadNavigation[i] = true;
                        if (controllingPlayerIndex < 0)
                        {
                            controllingPlayerIndex = (sbyte)i;
                        }
                    }
                    // The zone is stored on every frame the stick is held past 0.5. This keeps the
                    // edge test above false until the stick leaves the zone.
                    stickDPadX[i] = 1;
                }
                else if (currentDevice.LeftStickX.Value < -0.5f)
                {
                    if (stickDPadX[i] != -1)
                    {
                        stickLeftPressed[i] = true;
                        DPadNavigation[i] = true;
                        if (controllingPlayerIndex < 0)
                        {
                            controllingPlayerIndex = (sbyte)i;
                        }
                    }
                    // Pushing straight from right to left fires at once, because the stored zone
                    // goes from 1 to -1 without passing through 0.
                    stickDPadX[i] = -1;
                }
                else
                {
                    stickDPadX[i] = 0;
                }

                // Handle Left Stick Y
                if (currentDevice.LeftStickY.Value > 0.5f)
                {
                    if (stickDPadY[i] != 1)
                    {
                        stickUpPressed[i] = true;
                        DPadNavigation[i] = true;
                        if (controllingPlayerIndex < 0)
                        {
                            controllingPlayerIndex = (sbyte)i;
                        }
                    }
                    stickDPadY[i] = 1;
                }
                else if (currentDevice.LeftStickY.Value < -0.5f)
                {
                    if (stickDPadY[i] != -1)
                    {
                        stickDownPressed[i] = true;
                        DPadNavigation[i] = true;
                        if (controllingPlayerIndex < 0)
                        {
                            controllingPlayerIndex = (sbyte)i;
                        }
                    }
                    stickDPadY[i] = -1;
                }
                else
                {
                    stickDPadY[i] = 0;
                }

                // Handle D-Pad repeated input
                if (gameButtonPress[i] == 0)
                {
                    // Repeat runs only in frames with no fresh event, so a real press always wins
                    // over a repeat. dpadStickRepeat lets a held stick zone repeat the same way a
                    // held D-pad does. When several directions are held, the order up, down,
                    // right, left decides which one repeats.
                    if (currentDevice.DPadUp.IsPressed || (dpadStickRepeat && stickDPadY[i] == 1))
                    {
                        // One timer per device is shared by all four directions. Moving straight
                        // from one held direction to another does not reset it, so the new
                        // direction repeats without a fresh initial delay.
                        DPadRepeatTimer[i] += frametime;
                        // Key repeat: the first repeat fires once the held time passes
                        // DPAD_REPEAT_INITIAL_DELAY. Taking DPAD_REPEAT_SPEED off the timer,
                        // instead of zeroing it, makes each later repeat fire every
                        // DPAD_REPEAT_SPEED. For example, with a delay of 0.4 and a speed of 0.1,
                        // the timer drops to about 0.3 after firing and passes 0.4 again 0.1
                        // seconds later.
                        if (DPadRepeatTimer[i] > DPAD_REPEAT_INITIAL_DELAY)
                        {
                            DPadRepeatTimer[i] -= DPAD_REPEAT_SPEED;
                            // A repeat is written into gameButtonPress as the plain D-pad code, so
                            // everything downstream treats it exactly like a new press.
                            gameButtonPress[i] = BUTTON_BIT_DPAD_UP;
                            DPadNavigation[i] = true;
                        }
                    }
                    else if (currentDevice.DPadDown.IsPressed || (dpadStickRepeat && stickDPadY[i] == -1))
                    {
                        DPadRepeatTimer[i] += frametime;
                        if (DPadRepeatTimer[i] > DPAD_REPEAT_INITIAL_DELAY)
                        {
                            DPadRepeatTimer[i] -= DPAD_REPEAT_SPEED;
                            gameButtonPress[i] = BUTTON_BIT_DPAD_DOWN;
                            DPadNavigation[i] = true;
                        }
                    }
                    else if (currentDevice.DPadRight.IsPressed || (dpadStickRepeat && stickDPadX[i] == 1))
                    {
                        DPadRepeatTimer[i] += frametime;
                        if (DPadRepeatTimer[i] > DPAD_REPEAT_INITIAL_DELAY)
                        {
                            DPadRepeatTimer[i] -= DPAD_REPEAT_SPEED;
                            gameButtonPress[i] = BUTTON_BIT_DPAD_RIGHT;
                            DPadNavigation[i] = true;
                        }
                    }
                    else if (currentDevice.DPadLeft.IsPressed || (dpadStickRepeat && stickDPadX[i] == -1))
                    {
                        DPadRepeatTimer[i] += frametime;
                        if (DPadRepeatTimer[i] > DPAD_REPEAT_INITIAL_DELAY)
                        {
                            DPadRepeatTimer[i] -= DPAD_REPEAT_SPEED;
                            gameButtonPress[i] = BUTTON_BIT_DPAD_LEFT;
                            DPadNavigation[i] = true;
                        }
                    }
                    else
                    {
                        // With nothing held, the timer is cleared, so the next hold starts its
                        // initial delay from zero.
                        DPadRepeatTimer[i] = 0.0f;
                    }
                }
                else
                {
                    // A fresh event this frame resets the timer. For example, in the frame
                    // DPadUp.WasPressed fires, gameButtonPress is set and the timer is zeroed. The
                    // hold is then timed from the next frame on.
                    DPadRepeatTimer[i] = 0.0f;
                }
            }

            // The cursor is moved even while input is blocked, so the stick still drives the
            // pointer during screen changes.
            this.Move_Cursor((sbyte)i, currentDevice.LeftStickX, currentDevice.LeftStickY);

            // We need to show the cursor even if the player doesn't touch the controller
            // as long as the input manager is. Let's check to see if the cursor has moved.
            mouseMovedLeft[i] = 0;
            // mouseMovedLeft and mouseMovedUp are cleared every frame, so they report a direction
            // only in frames where the cursor actually moved.
            mouseMovedUp[i] = 0;
            // Move_Cursor has just updated globalMousePositionX and Y for this device. Comparing
            // them with the stored last position detects this frame's movement.
            if (lastGlobalMousePositionX[i] != globalMousePositionX[i] || lastGlobalMousePositionY[i] != globalMousePositionY[i])
            {
                // Sign convention: movement to the right stores -1 in mouseMovedLeft and movement
                // to the left stores 1. Y works the same way with mouseMovedUp.
                if (lastGlobalMousePositionX[i] < globalMousePositionX[i])
                {
                    mouseMovedLeft[i] = -1;
                }
                else if (lastGlobalMousePositionX[i] > globalMousePositionX[i])
                {
                    mouseMovedLeft[i] = 1;
                }

                if (lastGlobalMousePositionY[i] < globalMousePositionY[i])
                {
                    mouseMovedUp[i] = -1;
                }
                else if (lastGlobalMousePositionY[i] > globalMousePositionY[i])
                {
                    mouseMovedUp[i] = 1;
                }

                // The last position is updated only when it changed, so the comparison above
                // always measures against the previous frame's position.
                lastGlobalMousePositionX[i] = globalMousePositionX[i];
                lastGlobalMousePositionY[i] = globalMousePositionY[i];

                // A slider message box never reveals the cursor through movement. Otherwise moving
                // shows the cursor for SHOW_CURSOR_AFTER_MOVEMENT seconds, and the timer counts
                // down only while the cursor stays still.
                if (showCursor && messageBoxOnScreen != MESSAGE_BOX_OPTIONS)
                {
                    // cursorVisible is kept per device, so one player's pointer can show while the
                    // other's stays hidden.
                    cursorVisible[i] = true;
                    cursorVisibleTimer[i] = SHOW_CURSOR_AFTER_MOVEMENT;
                }

                mouseMoved = true;
            }
            else if (cursorVisible[i])
            {
                // The hide countdown runs only while the cursor is visible and did not move this
                // frame. Any movement above resets it to SHOW_CURSOR_AFTER_MOVEMENT.
                cursorVisibleTimer[i] -= frametime;
                if (cursorVisibleTimer[i] <= 0.0f)
                {
                    // Once hidden, the cursor stays hidden until its position changes again.
                    cursorVisible[i] = false;
                }
            }

            // The right stick is summed over all devices, so any pad can scroll the map. Two pads
            // pushed the same way scroll at double speed.
            controllerStickRightValueX += currentDevice.RightStickX.Value;
            controllerStickRightValueY += currentDevice.RightStickY.Value;
        }

        // While the slider box is open, it takes all input and the state switch below is skipped
        // for this frame.
        if (messageBoxOnScreen == MESSAGE_BOX_OPTIONS)
        {
            // Sliders react only on the main screen. In other states the options box still goes
            // through Handle_Message_Boxes, but without slider handling.
            if (toyFactoryGameState == GAME_STATE_MAIN_SCREEN)
            {
                if (mouseButtonLeft[controllingPlayerIndex])
                {
                    // Handle_Sliders gets the controlling device's cursor position on every frame
                    // that mouseButtonLeft is true for it, so a slider follows the pointer while
                    // it is held.
                    this.Handle_Sliders(globalMousePositionX[controllingPlayerIndex], globalMousePositionY[controllingPlayerIndex]);
                }
            }

            this.Handle_Message_Boxes(cursorVisible[controllingPlayerIndex]);
        }
        else
        {
            // Only one branch runs per frame: the main menu, the map screen, or, for every other
            // state, gameplay.
            switch (toyFactoryGameState)
            {
                case GAME_STATE_MAIN_SCREEN:

                    if (needToSaveGameData)
                    {
                        // Settings are saved from the main menu and map states only, whenever
                        // needToSaveGameData is set. The gameplay branch never calls
                        // Save_User_Settings.
                        this.Save_User_Settings();
                    }

                    // Both flags are cleared every frame, so only a release seen in this frame can
                    // trigger a menu action.
                    controllerButtonAPressed = false;
                    controllerButtonBPressed = false;
                    // The first device with a press this frame becomes the controller. The break
                    // means one device drives the menu per frame.
                    for (i = 0; i < InputManager.Devices.Count; i++)
                    {
                        if (gameButtonPress[i] != 0)
                        {
                            // This takes control even when another device already had it, so the
                            // pad that pressed in this frame drives the menu.
                            controllingPlayerIndex = (sbyte)i;

                            if (gameButtonPress[i] == BUTTON_BIT_A_RELEASED)
                            {
                                controllerButtonAPressed = true;
                            }
                            else if (gameButtonPress[i] == BUTTON_BIT_B_RELEASED)
                            {
                                controllerButtonBPressed = true;
                            }
                            break;
                        }
                    }

                    // Menu items are activated on release of A, not on press. B release asks to
                    // quit.
                    if (controllerButtonAPressed)
                    {
                        // Grid mapping: row 0 column 0 starts the map screen, row 0 column 1 opens
                        // MESSAGE_BOX_ABOUT, row 1 column 0 opens MESSAGE_BOX_OPTIONS, and row 1
                        // column 1 opens MESSAGE_BOX_HELP.
                        if (curButtonMainMenuRow == 0)
                        {
                            if (curButtonMainMenuColumn == 0)
                            {
                                // Entering the map from the pad makes the pressing device the
                                // primary player and empties the secondary slot. A second player
                                // then joins with Y on the map screen.
                                primaryPlayerIndex = controllingPlayerIndex;
                                secondaryPlayerIndex = -1;
                                Switch_To_Map_Screen();
                            }
                            else
                            {
                                Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_ABOUT, true);
                            }
                        }
                        else
                        {
                            if (curButtonMainMenuColumn == 0)
                            {
                                Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_OPTIONS, true);
                            }
                            else
                            {
                                // Before opening the box, the help path calls Set_Button_Status
                                // with BUTTON_0_SINGLE_PLAYER, BUTTON_0_ABOUT and false, the same
                                // call the mouse help path makes below.
                                Set_Button_Status(BUTTON_0_SINGLE_PLAYER, BUTTON_0_ABOUT, false);
                                Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_HELP, true);
                            }
                        }
                    }
                    else if (controllerButtonBPressed)
                    {
                        Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_EXIT_APPLICATION, false);
                    }
                    else if (controllingPlayerIndex > -1)
                    {
                        // Navigation is handled only when no A or B release was seen and some
                        // device controls the menu. The sound plays for any directional event,
                        // including repeats.
                        if (DPadNavigation[controllingPlayerIndex])
                            Play_Sound_By_Index(ENGLISH_MAIN_MENU_BANK, SOUND_MENU_NAVIGATE);
                        if (gameButtonPress[controllingPlayerIndex] == BUTTON_BIT_DPAD_UP || stickUpPressed[controllingPlayerIndex])
                        {
                            // The menu is a 2×2 grid. Up and down both just toggle between the two
                            // rows, and left and right toggle between the columns.
                            curButtonMainMenuRow = (byte)(curButtonMainMenuRow == 1 ? 0 : 1);
                        }
                        else if (gameButtonPress[controllingPlayerIndex] == BUTTON_BIT_DPAD_DOWN || stickDownPressed[controllingPlayerIndex])
                        {
                            curButtonMainMenuRow = (byte)((curButtonMainMenuRow + 1) % 2);
                        }
                        else if (gameButtonPress[controllingPlayerIndex] == BUTTON_BIT_DPAD_LEFT || stickLeftPressed[controllingPlayerIndex])
                        {
                            curButtonMainMenuColumn = (byte)(curButtonMainMenuColumn == 1 ? 0 : 1);
                        }
                        else if (gameButtonPress[controllingPlayerIndex] == BUTTON_BIT_DPAD_RIGHT || stickRightPressed[controllingPlayerIndex])
                        {
                            curButtonMainMenuColumn = (byte)((curButtonMainMenuColumn + 1) % 2);
                        }
                    }

                    //handle mouse input
                    if (controllingPlayerIndex > -1)
                    {
                        // mouseDown is set by the press handler further down. The release handling
                        // here therefore always belongs to a press seen in an earlier frame.
                        if (mouseDown[controllingPlayerIndex])
                        {
                            // If the mouse button is released, just reset this to false
                            if (mouseButtonLeftReleased[controllingPlayerIndex])
                            {
                                // Both flags are cleared together. The release is consumed and the
                                // hold ends, and the next test uses that to run the click action
                                // once.
                                mouseButtonLeftReleased[controllingPlayerIndex] = false;
                                mouseDown[controllingPlayerIndex] = false;
                            }

                            // This runs only in the frame the button is released. The pressed
                            // action fires only if the release lands on the same button the press
                            // started on. Otherwise buttonPressed is cleared and the switch does
                            // nothing.
                            if (!mouseDown[controllingPlayerIndex])
                            {
                                // Get_Button is called with -1 as its first argument and the
                                // cursor position. In this code NUM_BUTTONS means that no button
                                // is under the cursor.
                                controllingMouseButtonState = this.Get_Button(-1, globalMousePositionX[controllingPlayerIndex], globalMousePositionY[controllingPlayerIndex]);

                                if (controllingMouseButtonState != buttonPressed)
                                {
                                    // For example, pressing on BUTTON_0_OPTIONS and releasing over
                                    // empty space or another button sets buttonPressed to
                                    // NUM_BUTTONS, so the click is cancelled.
                                    buttonPressed = NUM_BUTTONS;
                                }

                                switch (buttonPressed)
                                {
                                    case BUTTON_0_SINGLE_PLAYER:
                                        this.Switch_To_Map_Screen();
                                        break;

                                    case BUTTON_0_OPTIONS:
                                        Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_OPTIONS, true);
                                        break;

                                    case BUTTON_0_ABOUT:
                                        Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_ABOUT, true);
                                        break;

                                    case BUTTON_0_HELP:
                                        // Only the help button closes the options tray first, with
                                        // Set_Options_Tray_Closed(true, false), before its box
                                        // opens.
                                        Set_Options_Tray_Closed(true, false);
                                        Set_Button_Status(BUTTON_0_SINGLE_PLAYER, BUTTON_0_ABOUT, false);
                                        Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_HELP, true);
                                        break;
                                }                        
                            }
                        }

                        // The new press is handled after the release, so a press and a release in
                        // the same frame start a fresh hold rather than firing an action.
                        if (mouseButtonLeftPressed[controllingPlayerIndex])
                        {
                            // The target under the cursor is recorded at press time and checked
                            // again at release time above.
                            buttonPressed = this.Get_Button(-1, globalMousePositionX[controllingPlayerIndex], globalMousePositionY[controllingPlayerIndex]);
                            if (buttonPressed < NUM_BUTTONS)
                            {
                                // The click sound plays on the press, not the release, and only
                                // when a real button is under the cursor.
                                Game_Game_Play_Sound(SOUND_BUTTON);
                            }

                            // mouseButtonLeftPressed is consumed here so the same press is not
                            // handled again next frame.
                            mouseDown[controllingPlayerIndex] = true;
                            mouseButtonLeftPressed[controllingPlayerIndex] = false;
                        }
                    }

                    break;

                // The map screen covers joining, level selection, scrolling by stick, drag or
                // coasting, and starting a round.
                case GAME_STATE_MAP_SCREEN:

                    // Slots whose pad has disconnected are freed before joining is processed.
                    if (primaryPlayerIndex > -1 && !gamePadStates[primaryPlayerIndex].IsConnected)
                    {
                        // gamePadStates is indexed by device index, like the other per-device
                        // arrays.
                        primaryPlayerIndex = -1;
                    }
                    if (secondaryPlayerIndex > -1 && !gamePadStates[secondaryPlayerIndex].IsConnected)
                    {
                        secondaryPlayerIndex = -1;
                    }

                    //ProcessesHandled controllers
                    for (i = 0; i < InputManager.Devices.Count; ++i)
                    {
                        // Swap/Assign/Remove Primary Player
                        if (primaryPlayerIndex == i && gameButtonPress[i] == BUTTON_BIT_Y_PRESSED)
                        {
                            // A Y press from a device already in a slot removes it. Because of the
                            // else-if chain, a device can't leave and rejoin through these
                            // branches in the same frame. For example, with primary 0 and
                            // secondary -1, device 1 pressing Y becomes secondary, and device 0
                            // pressing Y leaves the primary slot.
                            Play_Sound_By_Index(ENGLISH_MAIN_MENU_BANK, SOUND_PLAYER_TOGGLED);
                            primaryPlayerIndex = -1;
                        }
                        // Swap/Assign/Remove Secondary Player
                        else if (secondaryPlayerIndex == i && gameButtonPress[i] == BUTTON_BIT_Y_PRESSED)
                        {
                            Play_Sound_By_Index(ENGLISH_MAIN_MENU_BANK, SOUND_PLAYER_TOGGLED);
                            secondaryPlayerIndex = -1;
                        }
                        // Set Primary Player
                        else if (primaryPlayerIndex < 0 && gameButtonPress[i] == BUTTON_BIT_Y_PRESSED)
                        {
                            // A free primary slot is filled before the secondary one. For example,
                            // with primary -1 and secondary 0, device 1 pressing Y becomes
                            // primary.
                            Play_Sound_By_Index(ENGLISH_MAIN_MENU_BANK, SOUND_PLAYER_TOGGLED);
                            primaryPlayerIndex = (sbyte)i;
                        }
                        // Set Secondary Player
                        else if (secondaryPlayerIndex < 0 && gameButtonPress[i] == BUTTON_BIT_Y_PRESSED)
                        {
                            Play_Sound_By_Index(ENGLISH_MAIN_MENU_BANK, SOUND_PLAYER_TOGGLED);
                            secondaryPlayerIndex = (sbyte)i;
                        }

                        if (gameButtonPress[i] != 0)
                        {
                            // Any press on the map, Y included, makes that device the controller
                            // before the slot rules below run.
                            controllingPlayerIndex = (sbyte)i;
                        }
                    }

                    // The primary slot is never left empty while something can fill it. It is
                    // filled from the secondary slot first, then from the current controller, then
                    // from the first connected pad.
                    if (primaryPlayerIndex < 0)
                    {
                        if (secondaryPlayerIndex > -1)
                        {
                            // Promoting the secondary keeps the joined player and moves control to
                            // them.
                            primaryPlayerIndex = secondaryPlayerIndex;
                            secondaryPlayerIndex = -1;
                            controllingPlayerIndex = primaryPlayerIndex;
                        }
                        else if (controllingPlayerIndex > -1 && gamePadStates[controllingPlayerIndex].IsConnected)
                        {
                            // For example, if device 0 is the only joined player and presses Y, it
                            // leaves the primary slot. Its press has just made it the controller,
                            // so it is put back as primary here in the same frame.
                            primaryPlayerIndex = controllingPlayerIndex;
                        }
                        else
                        {
                            for (i = 0; i < InputManager.Devices.Count; ++i)
                            {
                                if (gamePadStates[i].IsConnected)
                                {
                                    // The scan takes the lowest connected device index.
                                    primaryPlayerIndex = (sbyte)i;
                                    controllingPlayerIndex = (sbyte)i;
                                    break;
                                }
                            }
                        }
                    }

                    // Control always sits with a joined player. It falls back to device 0 when
                    // nobody has joined.
                    if (controllingPlayerIndex != primaryPlayerIndex && controllingPlayerIndex != secondaryPlayerIndex)
                    {
                        if (primaryPlayerIndex > -1)
                        {
                            // Control goes to the primary player before the secondary one. The
                            // fallback to device 0 is used only when both slots are empty.
                            controllingPlayerIndex = primaryPlayerIndex;
                        }
                        else if (secondaryPlayerIndex > -1)
                        {
                            controllingPlayerIndex = secondaryPlayerIndex;
                        }
                        else
                        {
                            controllingPlayerIndex = 0;
                        }
                    }

                    if (needToSaveGameData)
                    {
                        this.Save_User_Settings();
                    }

                    // Up moves to the next level only if that level is unlocked, and it stops at
                    // NUM_LEVELS - 1. Down always steps back and stops at 0. Either player
                    // can navigate.
                    if (((primaryPlayerIndex > -1 && ((gameButtonPress[primaryPlayerIndex] & BUTTON_BIT_DPAD_UP) != 0 || stickUpPressed[primaryPlayerIndex])) ||
                         (secondaryPlayerIndex > -1 && ((gameButtonPress[secondaryPlayerIndex] & BUTTON_BIT_DPAD_UP) != 0 || stickUpPressed[secondaryPlayerIndex]))) &&
                        curButtonMapLevel < NUM_LEVELS - 1)
                    {
                        // Up is tested before down, so if one player presses up and the other
                        // presses down in the same frame, only up is handled.
                        if (gameLevels[curButtonMapLevel + 1].unlocked)
                        {
                            curButtonMapLevel++;
                            // Scroll_Map_When_UpDown_Pressed is called after the level index
                            // changes, so it sees the new selection.
                            this.Scroll_Map_When_UpDown_Pressed();
                            needToSetMaps = true;
                            Game_Game_Play_Sound(20);
                        }
                    }
                    else if (((primaryPlayerIndex > -1 && ((gameButtonPress[primaryPlayerIndex] & BUTTON_BIT_DPAD_DOWN) != 0 || stickDownPressed[primaryPlayerIndex])) ||
                              (secondaryPlayerIndex > -1 && ((gameButtonPress[secondaryPlayerIndex] & BUTTON_BIT_DPAD_DOWN) != 0 || stickDownPressed[secondaryPlayerIndex]))) &&
                             curButtonMapLevel > 0)
                    {
                        curButtonMapLevel--;
                        this.Scroll_Map_When_UpDown_Pressed();
                        needToSetMaps = true;
                        Game_Game_Play_Sound(20);
                    }

                    // Only the summed Y value opens this block. Pushing the right stick purely
                    // sideways does nothing, even though X is applied inside it when
                    // currentBoardOrientation is 0.
                    if (controllingPlayerIndex > -1 && controllerStickRightValueY != 0.0f)
                    {
                        // Manual scrolling cancels any automatic scroll toward a target.
                        mapAutoScrollDistance = 0.0f;

                        // moveY / frametime is just stick * MAP_SCROLL_CONTROLLER_SPEED. That
                        // value is stored as a velocity so the map keeps coasting and slows down
                        // after the stick is released.
                        float moveY = controllerStickRightValueY * frametime * MAP_SCROLL_CONTROLLER_SPEED;

                        mapSpeedY = moveY / frametime;
                        // The deceleration is a fixed fraction of the speed at release, so
                        // coasting time doesn't depend on speed. The speed drops by its starting
                        // value × MAP_SHOULDER_DECELERATION_RATIO each second, so it reaches zero
                        // after 1 / MAP_SHOULDER_DECELERATION_RATIO seconds.
                        mapSpeedDecelerationY = mapSpeedY * MAP_SHOULDER_DECELERATION_RATIO;

                        // mapOffset may go out of its range here. It is clamped only later, in the
                        // needToSetMaps block.
                        mapOffset += moveY;

                        if (currentBoardOrientation == 0)
                        {
                            float moveX = controllerStickRightValueX * frametime * MAP_SCROLL_CONTROLLER_SPEED;

                            // X speed and deceleration follow the same rule as Y, so both axes
                            // coast to a stop over the same time.
                            mapSpeedX = moveX / frametime;
                            mapSpeedDecelerationX = mapSpeedX * MAP_SHOULDER_DECELERATION_RATIO;

                            mapScreenXOffset += moveX;
                        }

                        // The selected level follows the scrolled view, but only onto unlocked
                        // levels.
                        ushort newMapLevel = this.Get_Closest_Map_Button();
                        // Get_Closest_Map_Button's result must also pass the bound test and be an
                        // unlocked level before it becomes the selection. Otherwise the selection
                        // stays where it was.
                        if (newMapLevel != curButtonMapLevel && newMapLevel < 55 && gameLevels[newMapLevel].unlocked)
                        {
                            curButtonMapLevel = newMapLevel;
                        }
                        needToSetMaps = true;
                    }

                    // Map touch and click handling: press, release over the same target, drag to
                    // scroll, or swipe past a threshold to cancel.
                    if (controllingPlayerIndex > -1 && mouseDown[controllingPlayerIndex])
                    {
                        // If the mouse button is released, just reset this to false
                        if (mouseButtonLeftReleased[controllingPlayerIndex])
                        {
                            mouseButtonLeftReleased[controllingPlayerIndex] = false;
                            // The release is consumed and the hold ends, so the target checks
                            // below run once, in this frame.
                            mouseDown[controllingPlayerIndex] = false;
                        }

                        if (!mouseDown[controllingPlayerIndex])
                        {
                            // A release activates a screen button or a map level only when it
                            // lands on the same target it was pressed on.
                            if (buttonPressed < NUM_BUTTONS)
                            {
                                // The screen button test shifts the cursor by screenCoordAdjustX,
                                // screenCoordAdjustY and mapScreenCursorAspectAdjY. The press
                                // handler further down uses the same shift, so the press and
                                // release hit-tests agree.
                                controllingMouseButtonState = this.Get_Button(-1, globalMousePositionX[controllingPlayerIndex] + screenCoordAdjustX, globalMousePositionY[controllingPlayerIndex] + screenCoordAdjustY - mapScreenCursorAspectAdjY);
                                if (controllingMouseButtonState < NUM_BUTTONS && controllingMouseButtonState == buttonPressed)
                                {
                                    if (buttonPressed == BUTTON_MAP_EXIT)
                                    {
                                        // Of the screen buttons, only BUTTON_MAP_EXIT does
                                        // something on release in this branch.
                                        this.Switch_To_Main_Menu();
                                    }
                                }
                            }
                            else if (mapButtonPressed < NUM_LEVELS)
                            {
                                // Map buttons are hit-tested with the unshifted cursor position,
                                // as they are at press time.
                                controllingMouseButtonState = this.Get_Map_Button(globalMousePositionX[controllingPlayerIndex], globalMousePositionY[controllingPlayerIndex]);

                                if (controllingMouseButtonState == mapButtonPressed && mapButtonPressed < NUM_LEVELS)
                                {
                                    if (gameLevels[mapButtonPressed].unlocked)
                                    {
                                        ushort mapIndex = this.Get_Map_From_Level(mapButtonPressed);

                                        // An unpurchased map among the first four blocks starting
                                        // the level and shows a message instead.
                                        if (mapIndex < 4 && !gameMaps[mapIndex].purchased)
                                        {
                                            this.Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_MAP_PURCHASE_LEVEL, false);
                                        }
                                        else if (!needToshowRateMyApp)
                                        {
                                            // Player names are taken from controllerNames, using
                                            // the device index held in each slot.
                                            players[0].playerName = controllerNames[primaryPlayerIndex];

                                            if (players.Length > 1)
                                            {
                                                if (secondaryPlayerIndex >= 0 && secondaryPlayerIndex < controllerNames.Length)
                                                {
                                                    players[1].playerName = controllerNames[secondaryPlayerIndex];
                                                }
                                                else
                                                {
                                                    // With no valid secondary device, the second name is
                                                    // set to string.Empty.
                                                    players[1].playerName = string.Empty;
                                                }
                                            }

                                            // The player count follows the secondary slot only:
                                            // one if it is empty, two if it is filled.
                                            numActivePlayers = (byte)(secondaryPlayerIndex > -1 ? 2 : 1);

                                            // Without the purchase, only the first five levels can
                                            // be played, and only by one player.
                                            if (purchased || (mapButtonPressed < 5 && numActivePlayers < 2))
                                            {
                                                // gameMode is 0 for one player and 1 for two.
                                                gameMode = (numActivePlayers < 2) ? (byte)0 : (byte)1;
                                                gameLevel = mapButtonPressed;
                                                this.Game_Start_New_Round();
                                            }
                                            else
                                            {
                                                // For example, with purchased false, clicking level
                                                // index 3 alone starts a round. Level 3 with two
                                                // players, or level 5 alone, shows
                                                // MESSAGE_BOX_PURCHASE_GAME instead.
                                                this.Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_PURCHASE_GAME, false);
                                            }
                                        }
                                        else
                                        {
                                            // While needToshowRateMyApp is set, a valid level
                                            // click only clears it and sets shownRateMyApp. The
                                            // round does not start, so the level has to be clicked
                                            // again.
                                            needToshowRateMyApp = false;
                                            shownRateMyApp = true;
                                        }
                                    }
                                }
                            }
                        }
                        else if (buttonPressed == NUM_BUTTONS && mapButtonPressed == NUM_LEVELS)
                        {
                            // Drag scrolling: the cursor's offset from the anchor scrolls the map,
                            // then the cursor snaps back to the anchor. Each frame therefore
                            // applies only the new movement, and its speed is kept for coasting.
                            float moveY = globalMousePositionY[controllingPlayerIndex] - mapOffSetStart;

                            // For example, a 6 pixel move in a 0.02 second frame gives mapSpeedY
                            // of 300, which the coasting branch keeps applying after the button is
                            // released.
                            mapSpeedY = moveY / frametime;
                            mapSpeedDecelerationY = mapSpeedY * MAP_SHOULDER_DECELERATION_RATIO;

                            mapOffset += moveY;

                            // globalMousePositionY is an int, so the anchor is truncated when it
                            // is written back.
                            globalMousePositionY[controllingPlayerIndex] = (int)mapOffSetStart;

                            if (currentBoardOrientation == 0)
                            {
                                float moveX = globalMousePositionX[controllingPlayerIndex] - mapOffSetStartX;

                                mapSpeedX = moveX / frametime;
                                mapSpeedDecelerationX = mapSpeedX * MAP_SHOULDER_DECELERATION_RATIO;

                                mapScreenXOffset += (globalMousePositionX[controllingPlayerIndex] - mapOffSetStartX);

                                globalMousePositionX[controllingPlayerIndex] = (int)mapOffSetStartX;
                            }

                            needToSetMaps = true;
                        }
                        else
                        {
                            // Until the swipe threshold is passed, a held press only measures its
                            // offset from the anchor. Neither the map nor the press targets
                            // change.
                            float moveY = globalMousePositionY[controllingPlayerIndex] - mapOffSetStart;
                            float moveY2 = globalMousePositionX[controllingPlayerIndex] - mapOffSetStartX;

                            // The squared distance is compared directly, so mapButtonSwipeDistance
                            // is in squared pixels. For example, a move of 3 by 4 gives 25. Past
                            // that threshold the press becomes a drag: the anchor is reset and
                            // both press targets are cleared.
                            if ((moveY * moveY) + (moveY2 * moveY2) > mapButtonSwipeDistance)
                            {
                                mapOffSetStartX = globalMousePositionX[controllingPlayerIndex];
                                mapOffSetStart = globalMousePositionY[controllingPlayerIndex];
                                // Clearing both targets sends the rest of this hold into the drag
                                // branch above, and the release then activates nothing.
                                buttonPressed = NUM_BUTTONS;
                                mapButtonPressed = NUM_LEVELS;
                            }
                        }
                    }
                    else if (mapSpeedY != 0.0f || mapSpeedX != 0.0f)
                    {
                        // Coasting runs only when no hold is active, so a drag replaces the stored
                        // speed instead of adding to it.
                        needToSetMaps = true;
                        if (mapSpeedY != 0.0f)
                        {
                            // mapSpeedDecelerationY has the same sign as the speed it was taken
                            // from. The speed therefore moves toward zero and is set to zero when
                            // it falls below 0.25 or overshoots past zero.
                            mapSpeedY -= frametime * mapSpeedDecelerationY;

                            // For example, a speed of 300 with a deceleration of 600 loses 12 in
                            // each 0.02 second frame and stops after about half a second. Once it
                            // falls below 0.25 it is zeroed.
                            if (Mathf.Abs(mapSpeedY) < 0.25f || Sign(mapSpeedY) != Sign(mapSpeedDecelerationY))
                            {
                                mapSpeedY = 0.0f;
                                // Ending the vertical coast also clears mapAutoScrollDistance,
                                // which stops the auto scroll block below from setting a new
                                // speed.
                                mapAutoScrollDistance = 0.0f;
                            }

                            // The position moves by the speed after this frame's reduction.
                            float moveY = mapSpeedY * frametime;

                            mapOffset += moveY;
                        }

                        if (mapSpeedX != 0.0f)
                        {
                            // Horizontal coasting has no auto scroll, so stopping it clears only
                            // mapSpeedX.
                            mapSpeedX -= frametime * mapSpeedDecelerationX;

                            if (Mathf.Abs(mapSpeedX) < 0.25f || Sign(mapSpeedX) != Sign(mapSpeedDecelerationX))
                            {
                                mapSpeedX = 0.0f;
                            }

                            float moveX = mapSpeedX * frametime;

                            mapScreenXOffset += moveX;
                        }
                    }

                    // mapAutoScrollDistance is used as a target value for mapOffset. The speed is
                    // the gap between them divided by 0.4, recomputed every frame, and the
                    // coasting branch applies it on the next frame. Zero means no auto scroll.
                    if (mapAutoScrollDistance != 0.0f)
                    {
                        // The auto scroll speed is set to cover the remaining distance in 0.4
                        // seconds, with deceleration at twice that speed. For example, 200 units
                        // left gives a speed of 500 and a deceleration of 1000.
                        mapSpeedY = (mapAutoScrollDistance - mapOffset) / 0.4f;
                        // A deceleration of twice the speed would bring the speed to zero in half
                        // a second if it were not recomputed each frame.
                        mapSpeedDecelerationY = mapSpeedY * 2.0f;

                        needToSetMaps = true;
                    }

                    if (needToSetMaps)
                    {
                        // mapOffset is clamped to [minMapOffset, maxMapOffset] before it is used
                        // for placement.
                        if (mapOffset < minMapOffset)
                        {
                            mapOffset = minMapOffset;
                        }
                        else if (mapOffset > maxMapOffset)
                        {
                            mapOffset = maxMapOffset;
                        }

                        // currentMatrixOffset is taken from mapOffset after the clamp, so it never
                        // receives an out-of-range offset.
                        currentMatrixOffset = mapOffset;

                        //set horizontal and vertical for Zoom Between calculations
                        if (currentBoardOrientation == 1)
                        {
                            //Update Horizontal Pos from OffsetSpeed
                            currentMatrixOffsetH = currentMatrixOffset;

                            //Update Vertical Pos from OffsetSpeed
                            currentMatrixOffsetV = currentMatrixOffsetH + 840.0f + (boardAspectAdjustment * localToGlobal);

                            // In both orientations, currentMatrixOffsetV minus
                            // currentMatrixOffsetH equals 840 plus boardAspectAdjustment ×
                            // localToGlobal. In this orientation the first matrix offset is fixed
                            // at the aspect term, and only the second follows mapOffset.
                            this.Set_Matrix_Offset(boardAspectAdjustment * localToGlobal, mapOffset);
                        }
                        else
                        {
                            // In the other orientation, horizontal scrolling is limited to the
                            // range -840 to 0.
                            if (mapScreenXOffset > 0.0f)
                            {
                                // The X clamp runs only in this orientation, which matches the X
                                // scroll code above, also limited to currentBoardOrientation 0.
                                mapScreenXOffset = 0.0f;
                            }
                            else if (mapScreenXOffset < -840.0f)
                            {
                                mapScreenXOffset = -840.0f;
                            }

                            //Update Horizontal Pos from OffsetSpeed
                            currentMatrixOffsetV = currentMatrixOffset;

                            //Update Vertical Pos from OffsetSpeed
                            currentMatrixOffsetH = currentMatrixOffsetV - 840.0f - (boardAspectAdjustment * localToGlobal);

                            // Here mapScreenXOffset drives the first offset, and the aspect term
                            // is added to mapOffset for the second.
                            this.Set_Matrix_Offset(mapScreenXOffset, mapOffset + (boardAspectAdjustment * localToGlobal));
                        }

                        // Set_Maps runs at most once per frame, and only when the offset, speed or
                        // selection changed.
                        this.Set_Maps();
                    }

                    if (controllingPlayerIndex > -1)
                    {
                        if (mouseButtonLeftPressed[controllingPlayerIndex])
                        {
                            // The press handler runs after the release and drag code, so a new
                            // hold is first examined in the next frame.
                            mouseDown[controllingPlayerIndex] = true;
                            // NUM_LEVELS stands for "no map button". A screen button hit
                            // takes priority over a map level under the cursor.
                            mapButtonPressed = NUM_LEVELS;

                            // A hit on a screen button sets buttonPressed below NUM_BUTTONS and
                            // leaves mapButtonPressed at NUM_LEVELS, so the release code takes the
                            // screen button path.
                            buttonPressed = this.Get_Button(-1, globalMousePositionX[controllingPlayerIndex] + screenCoordAdjustX, globalMousePositionY[controllingPlayerIndex] + screenCoordAdjustY - mapScreenCursorAspectAdjY);
                            if (buttonPressed == NUM_BUTTONS)
                            {
                                mapButtonPressed = this.Get_Map_Button(globalMousePositionX[controllingPlayerIndex], globalMousePositionY[controllingPlayerIndex]);
                            }
                            // The press sound plays only for a screen button or an unlocked level.
                            // Pressing a locked level still starts a hold, which can turn into a
                            // drag.
                            if (buttonPressed < NUM_BUTTONS ||
                                (mapButtonPressed < NUM_LEVELS &&
                                  gameLevels[mapButtonPressed].unlocked))
                            {
                                Game_Game_Play_Sound(SOUND_BUTTON);
                            }

                            // This records the anchor for later drag or swipe measurements.
                            mapOffSetStartX = globalMousePositionX[controllingPlayerIndex];
                            // The anchor is the press position. The swipe test and the drag code
                            // measure from it.
                            mapOffSetStart = globalMousePositionY[controllingPlayerIndex];

                            mouseButtonLeftPressed[controllingPlayerIndex] = false;
                        }
                    
                        // A B release is tested before an A release, so B wins when the
                        // controller's code matches both tests.
                        if ((gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_B_RELEASED) != 0)
                        {
                            Switch_To_Main_Menu();
                        }
                        else if (gameButtonPress[controllingPlayerIndex] == BUTTON_BIT_A_RELEASED)
                        {
                            // This path names players from gamePadStates controllerName, while the
                            // click path uses controllerNames. Both are indexed by the slot's
                            // device.
                            if (primaryPlayerIndex > -1)
                                players[0].playerName = gamePadStates[primaryPlayerIndex].controllerName;
                            if (secondaryPlayerIndex > -1)
                                players[1].playerName = gamePadStates[secondaryPlayerIndex].controllerName;


                            numActivePlayers = (byte)(secondaryPlayerIndex > -1 ? 2 : 1);

                            // This is the same purchase gate as in the click path, applied to
                            // curButtonMapLevel.
                            if (purchased || (curButtonMapLevel < 5 && numActivePlayers < 2))
                            {
                                gameMode = (numActivePlayers < 2) ? (byte)0 : (byte)1;
                                gameLevel = (byte)curButtonMapLevel;

                                this.Game_Start_New_Round();
                            }
                            else
                            {
                                this.Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_PURCHASE_GAME, false);
                            }
                        }
                    }

                    break;

                default: // All gameplay modes

                    // In gameplay, controllingPlayerIndex is reassigned for each active player, so
                    // every call below uses that player's own device.
                    for (playerIndex = 0; playerIndex < numActivePlayers; ++playerIndex)
                    {
                        // numActivePlayers is at most two here, so cases 0 and 1 map each player
                        // to their slot's device.
                        switch (playerIndex)
                        {
                            case 0:
                                controllingPlayerIndex = primaryPlayerIndex;
                                break;

                            case 1:
                                controllingPlayerIndex = secondaryPlayerIndex;
                                break;
                        };

                        //if the current position is invalid, move it to the furthest valid position
                        this.Set_Cursor_To_Valid_Board_Position(playerIndex, controllingPlayerIndex);

                        //Convert mouse position to console units
                        this.Update_Console_Mouse_Position(controllingPlayerIndex);

                        //handle the current player's message box

                        if (players[playerIndex].messageBox.active)
                        {
                            // The player's box goes through the shared message box code. It is
                            // copied in, handled with this player's device and cursor visibility,
                            // then copied back under players[playerIndex].curMessageBoxID. While
                            // it is active, the rest of this player's input is skipped.
                            this.Copy_Player_Message_Box_To_MessageBoxes(playerIndex);
                            this.Handle_Player_Message_Box(playerIndex, controllingPlayerIndex, cursorVisible[controllingPlayerIndex]);
                            this.Copy_MessageBox_To_Player_Message_Box(playerIndex, players[playerIndex].curMessageBoxID);
                        }
                        //handle the game...
                        else
                        {
                            // Start is tested first, so a Start press never also moves the frame
                            // or changes the colour in the same frame.
                            if ((gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_START) != 0)
                            {
                                Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_MENU, true);
                            }
                            else if ((gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_SHOULDER_LEFT_PRESSED) != 0
                                   && players[playerIndex].toolInUse && players[playerIndex].currentTool == TOOL_PAINTBRUSH)
                            {
                                //HandlesPaintSwatches Left
                                if (players[playerIndex].currentPaintBrushColor > PARTS_ROW_COLOR0)
                                {
                                    // Left steps the colour down, wrapping from PARTS_ROW_COLOR0
                                    // to PARTS_ROW_COLOR5.
                                    --players[playerIndex].currentPaintBrushColor;
                                }
                                else
                                {
                                    players[playerIndex].currentPaintBrushColor = PARTS_ROW_COLOR5;
                                }
                            }
                            else if ((gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_SHOULDER_RIGHT_PRESSED) != 0
                                   && players[playerIndex].toolInUse && players[playerIndex].currentTool == TOOL_PAINTBRUSH)
                            {
                                //HandlesPaintSwatches Right
                                if (++players[playerIndex].currentPaintBrushColor > PARTS_ROW_COLOR5)
                                {
                                    // Right steps up with a pre-increment and wraps past
                                    // PARTS_ROW_COLOR5 back to PARTS_ROW_COLOR0. Without the paint
                                    // brush in use, a shoulder press falls through to the
                                    // direction checks below.
                                    players[playerIndex].currentPaintBrushColor = PARTS_ROW_COLOR0;
                                }
                            }
                            else 
                            {
                                //HandlesFrame_X_Direction_Buttons
                                if ((gameButtonPress[controllingPlayerIndex] != 0
                                  && (gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_DPAD_LEFT) != 0
                                  && (players[playerIndex].curSwipeX == -1 || players[playerIndex].curSwipeX > players[playerIndex].curItemX)))
                                {
                                    // During a swipe, a horizontal press is accepted only when it
                                    // points from the swipe target back toward the selected item.
                                    // With no swipe (curSwipeX -1) any direction is allowed.
                                    // Vertical presses use the matching test on curSwipeY.
                                    this.Move_Board_Frame(playerIndex, controllingPlayerIndex, 0, 1);
                                }
                                else if ((gameButtonPress[controllingPlayerIndex] != 0
                                       && (gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_DPAD_RIGHT) != 0
                                       && (players[playerIndex].curSwipeX == -1 || players[playerIndex].curSwipeX < players[playerIndex].curItemX)))
                                {
                                    this.Move_Board_Frame(playerIndex, controllingPlayerIndex, 0, -1);
                                }

                                // HandlesFrame_Y_Direction_Buttons
                                else if ((gameButtonPress[controllingPlayerIndex] != 0
                                       && (gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_DPAD_UP) != 0
                                       && (players[playerIndex].curSwipeY == -1 || players[playerIndex].curSwipeY < players[playerIndex].curItemY)))
                                {
                                    this.Move_Board_Frame(playerIndex, controllingPlayerIndex, 1, 0);
                                }
                                else if ((gameButtonPress[controllingPlayerIndex] != 0
                                       && (gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_DPAD_DOWN) != 0
                                       && (players[playerIndex].curSwipeY == -1 || players[playerIndex].curSwipeY > players[playerIndex].curItemY)))
                                {
                                    this.Move_Board_Frame(playerIndex, controllingPlayerIndex, -1, 0);
                                }

                                //HandlesConsole_Mouse_Movements
                                else if (mouseMoved)
                                {
                                    // The board coordinates under this player's pointer come back
                                    // in j and k. The bool result is kept for the lined-up test
                                    // below.
                                    foundController = Get_Selected_Item(playerIndex, globalMousePositionX[controllingPlayerIndex], globalMousePositionY[controllingPlayerIndex], out j, out k);
                                    //BoundaryCheck CurrentItem is located on a game board
                                    if (j > -1 && j < BOARD_WIDTH && k > -1 && k < BOARD_HEIGHT &&
                                        players[playerIndex].boardSpaces[j, k].type != BOARD_SPACE_TYPE_NULL)
                                    {
                                        //only follow the mouse if the board is still and nothing else
                                        //is selected or if the cursor goes to the current or swiped space
                                        if (players[playerIndex].boardInMotion == 0
                                          && (players[playerIndex].curItemX == -1 || players[playerIndex].toolInUse
                                              || (foundController && ((players[playerIndex].curSwipeX == -1 && (j == players[playerIndex].curItemX || k == players[playerIndex].curItemY))
                                                                 || (j == players[playerIndex].curItemX && k == players[playerIndex].curItemY)
                                                                    || (j == players[playerIndex].curSwipeX && k == players[playerIndex].curSwipeY)))))
                                        {
                                            // frameX and frameY are indexed by player, not by
                                            // device, and hold the frame's board position.
                                            frameX[playerIndex] = (ushort)j;
                                            frameY[playerIndex] = (ushort)k;
                                        }
                                        else
                                        {
                                            // When the frame may not follow, the pointer is moved
                                            // back onto the frame's current space, so the pointer
                                            // and the frame stay together.
                                            this.Set_Mouse_To_Selected_Item(playerIndex, controllingPlayerIndex, frameX[playerIndex], frameY[playerIndex]);
                                        }
                                    }
                                }
                            }

                            // Moves are accepted only while the board is still, no message box is
                            // open and the level is running.
                            if ((players[playerIndex].boardInMotion | players[playerIndex].boardWasInMotion | messageBoxOnScreen) == 0 && !levelOver && !players[playerIndex].levelComplete && !players[playerIndex].inReshuffleMode)
                            {
                                // Mouse moves, clicks and face-button shortcuts are accepted only
                                // in GAME_STATE_NORMAL_PLAY, and only while no items are counting
                                // down to removal.
                                if (!players[playerIndex].itemsCountingDownToBeRemoved && toyFactoryGameState == GAME_STATE_NORMAL_PLAY)
                                {
                                    if (mouseDown[controllingPlayerIndex])
                                    {
                                        // If the mouse button is released, just reset this to false
                                        if (mouseButtonLeftReleased[controllingPlayerIndex])
                                        {
                                            mouseButtonLeftReleased[controllingPlayerIndex] = false;
                                            // The release is consumed and the hold ends, so the
                                            // tool and swap code below runs its release step in
                                            // this same frame.
                                            mouseDown[controllingPlayerIndex] = false;
                                        }

                                        // A tool acts on release and picks up the item under the
                                        // cursor if none is selected.
                                        if (players[playerIndex].toolInUse)
                                        {
                                            if (!mouseDown[controllingPlayerIndex])
                                            {
                                                if (players[playerIndex].curItemX == -1 || players[playerIndex].curItemY == -1)
                                                {
                                                    // If nothing is selected, the item under the cursor
                                                    // is picked first, so the tool has a target.
                                                    this.Set_Current_Item(playerIndex, controllingPlayerIndex);
                                                }

                                                // The tool is applied once per release.
                                                this.Game_Handle_Tool(playerIndex);
                                            }
                                        }
                                        else
                                        {
                                            //note for active item
                                            if (players[playerIndex].curItemX > -1 && players[playerIndex].curItemY > -1)
                                            {
                                                //swipe the current gems with each other
                                                if (!mouseDown[controllingPlayerIndex])
                                                {
                                                    // A release with no swipe target makes no swap. It
                                                    // only ends the selection through the clearing
                                                    // below.
                                                    if (players[playerIndex].curSwipeX > -1 && players[playerIndex].curSwipeY > -1)
                                                    {
                                                        j = players[playerIndex].curSwipeX;
                                                        k = players[playerIndex].curSwipeY;

                                                        // The swap target is held to the space next to the
                                                        // selected item, one step toward the swipe. For
                                                        // example, with curItemX at 3 and curSwipeX at 6, j
                                                        // becomes 3 - Sign(-3), which is 4.
                                                        if (j != players[playerIndex].curItemX)
                                                        {
                                                            j = players[playerIndex].curItemX - this.Sign(players[playerIndex].curItemX - j);
                                                        }
                                                        else
                                                        {
                                                            // Only one axis is limited, because a swipe target
                                                            // is always a horizontal or vertical neighbour of
                                                            // the selected item.
                                                            k = players[playerIndex].curItemY - this.Sign(players[playerIndex].curItemY - k);
                                                        }

                                                        // Item indices are read before the swap, so
                                                        // currentItem and swipedItem name the same items
                                                        // afterwards. That is why the match checks test
                                                        // currentItem's values at (j, k) and swipedItem's
                                                        // values at the selected space.
                                                        byte currentItem = players[playerIndex].boardSpaces[players[playerIndex].curItemX, players[playerIndex].curItemY].curItem;
                                                        byte swipedItem = players[playerIndex].boardSpaces[j, k].curItem;

                                                        // The swap is made first so the match checks see the
                                                        // new layout. Any path that rejects the move swaps
                                                        // the items again, which undoes the swap, and sends
                                                        // the pieces back.
                                                        this.Swap_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k, false);

                                                        // With the tutorial on, Handle_Tutorial decides
                                                        // whether this swap is allowed. A refusal goes to
                                                        // the undo at the end of this block.
                                                        if (!showTutorial || this.Handle_Tutorial(playerIndex, j, k))
                                                        {
                                                            //special case for level 5 power up
                                                            if (players[playerIndex].items[currentItem].type == ITEM_TYPE_POWERUP_LVL_5 || players[playerIndex].items[swipedItem].type == ITEM_TYPE_POWERUP_LVL_5)
                                                            {

                                                                if (players[playerIndex].items[currentItem].type == ITEM_TYPE_POWERUP_LVL_5)
                                                                {
                                                                    // The item from this level 5 power-up is removed
                                                                    // from the other space when the power-up takes
                                                                    // effect.
                                                                    if (this.Level_5_PowerUp(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY))
                                                                    {
                                                                        //hmm the other one was removed in the check..
                                                                        this.Item_Removed(playerIndex, j, k, false);
                                                                    }
                                                                    else
                                                                    {
                                                                        // A power-up that does not take effect reverses the
                                                                        // swap, like any other rejected move.
                                                                        this.Swap_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k, false);
                                                                        this.Send_Swiped_Pieces_Back(playerIndex);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (this.Level_5_PowerUp(playerIndex, j, k))
                                                                    {
                                                                        //hmm the other one was removed in the check..
                                                                        this.Item_Removed(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, false);
                                                                    }
                                                                    else
                                                                    {
                                                                        this.Swap_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k, false);
                                                                        this.Send_Swiped_Pieces_Back(playerIndex);
                                                                    }
                                                                }

                                                            }
                                                            else
                                                            {
                                                                // Only the selected item's type picks the rule. The
                                                                // swiped item's type matters only inside each case.
                                                                switch (players[playerIndex].items[currentItem].type)
                                                                {
                                                                    case ITEM_TYPE_BOX:
                                                                        // The move is valid only if a moved piece lines up
                                                                        // with more than one matching piece in a row or
                                                                        // column in its new place. Each valid move uses up
                                                                        // one move, and the count never goes below zero.
                                                                        if ((this.Count_Matching_Items(playerIndex, j, k, players[playerIndex].items[currentItem].value, players[playerIndex].items[currentItem].type, players[playerIndex].items[currentItem].collisionMask, out l, out colCol) && (l > 1 || colCol > 1))
                                                                          || (this.Count_Matching_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, players[playerIndex].items[swipedItem].value, players[playerIndex].items[swipedItem].type, players[playerIndex].items[swipedItem].collisionMask, out l, out colCol) && (l > 1 || colCol > 1)))
                                                                        {
                                                                            // Each moved space is passed to Game_Item_Collision
                                                                            // with -1, -1 for the last two arguments, unlike the
                                                                            // toy part merge, which passes the other space.
                                                                            this.Game_Item_Collision(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, -1, -1);
                                                                            this.Game_Item_Collision(playerIndex, j, k, -1, -1);
                                                                            if (players[playerIndex].numMoves > 0)
                                                                                --players[playerIndex].numMoves;
                                                                        }
                                                                        else
                                                                        {
                                                                            this.Swap_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k, false);
                                                                            this.Send_Swiped_Pieces_Back(playerIndex);
                                                                        }
                                                                        break;

                                                                    case ITEM_TYPE_TOY_PART: //two driver pieces
                                                                        // Two pieces that can combine merge into the current
                                                                        // item's space.
                                                                        if (this.Toy_Parts_Can_Combine(playerIndex, currentItem, swipedItem))
                                                                        {
                                                                            this.Game_Item_Collision(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k); //we know the current item is the unevolved toy
                                                                        }
                                                                        else if (this.Count_Matching_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, players[playerIndex].items[swipedItem].value, players[playerIndex].items[swipedItem].type, players[playerIndex].items[swipedItem].collisionMask, out l, out colCol) && (l > 0 || colCol > 0))
                                                                        {
                                                                            // Toy parts need only one matching neighbour (l or
                                                                            // colCol above 0), where boxes and line power-ups
                                                                            // need more than one. Only the swiped item's values
                                                                            // are tested, at the selected space.
                                                                            this.Game_Item_Collision(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k);
                                                                        }
                                                                        else
                                                                        {
                                                                            // A failed ITEM_2 swap onto another ITEM_2 stays in
                                                                            // place and still costs a move.
                                                                            if (players[playerIndex].items[swipedItem].type == ITEM_TYPE_TOY_PART)
                                                                            {
                                                                                // Here the swap is not reversed and the pieces are
                                                                                // not sent back, but a move is still counted.
                                                                                if (players[playerIndex].numMoves > 0)
                                                                                    --players[playerIndex].numMoves;
                                                                            }
                                                                            else
                                                                            {
                                                                                this.Swap_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k, false);
                                                                                this.Send_Swiped_Pieces_Back(playerIndex);
                                                                            }
                                                                        }
                                                                        break;

                                                                    case ITEM_TYPE_POWERUP_ROW:
                                                                    case ITEM_TYPE_POWERUP_COL:
                                                                        // Two line power-ups swiped together are cleared at
                                                                        // once, without a match check.
                                                                        if (players[playerIndex].items[swipedItem].type == ITEM_TYPE_POWERUP_COL || players[playerIndex].items[swipedItem].type == ITEM_TYPE_POWERUP_ROW)
                                                                        {
                                                                            // The swiped item takes the line type the current item
                                                                            // does not have, so the pair clears a row and a column.
                                                                            // Both items are then queued for removal.
                                                                            players[playerIndex].items[swipedItem].type = ITEM_TYPE_POWERUP_COL;
                                                                            if (players[playerIndex].items[swipedItem].type == players[playerIndex].items[currentItem].type)
                                                                            {
                                                                                //swapped two same types
                                                                                players[playerIndex].items[swipedItem].type = ITEM_TYPE_POWERUP_ROW;
                                                                            }

                                                                            // Both items are marked for removal with
                                                                            // awaitingRemovalPrimary false. needToRemoveItems
                                                                            // tells the removal step that this player has items
                                                                            // waiting.
                                                                            players[playerIndex].items[currentItem].awaitingRemoval = true;
                                                                            players[playerIndex].items[currentItem].awaitingRemovalPrimary = false;
                                                                            players[playerIndex].items[swipedItem].awaitingRemoval = true;
                                                                            players[playerIndex].items[swipedItem].awaitingRemovalPrimary = false;
                                                                            players[playerIndex].needToRemoveItems = true;

                                                                            if (players[playerIndex].numMoves > 0)
                                                                                --players[playerIndex].numMoves;
                                                                        }
                                                                        else if ((this.Count_Matching_Items(playerIndex, j, k, players[playerIndex].items[currentItem].value, players[playerIndex].items[currentItem].type, players[playerIndex].items[currentItem].collisionMask, out l, out colCol) && (l > 1 || colCol > 1))
                                                                               || (this.Count_Matching_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, players[playerIndex].items[swipedItem].value, players[playerIndex].items[swipedItem].type, players[playerIndex].items[swipedItem].collisionMask, out l, out colCol) && (l > 1 || colCol > 1)))
                                                                        {
                                                                            // A line power-up swapped with an ordinary item
                                                                            // follows the same match rule as a box.
                                                                            this.Game_Item_Collision(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, -1, -1);
                                                                            this.Game_Item_Collision(playerIndex, j, k, -1, -1);
                                                                            if (players[playerIndex].numMoves > 0)
                                                                                --players[playerIndex].numMoves;
                                                                        }
                                                                        else
                                                                        {
                                                                            this.Swap_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k, false);
                                                                            this.Send_Swiped_Pieces_Back(playerIndex);
                                                                        }
                                                                        break;

                                                                    default:
                                                                        // Any other selected item type can't be swapped, so
                                                                        // the move is reversed at once.
                                                                        this.Swap_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k, false);
                                                                        this.Send_Swiped_Pieces_Back(playerIndex);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A tutorial refusal reverses the swap and returns
                                                            // the pieces, like a failed match.
                                                            this.Swap_Items(playerIndex, players[playerIndex].curItemX, players[playerIndex].curItemY, j, k, false);
                                                            this.Send_Swiped_Pieces_Back(playerIndex);
                                                        }
                                                    }

                                                    //clear the current selected pieces for the player as the mouse is released
                                                    players[playerIndex].curItemX = -1;
                                                    players[playerIndex].curItemY = -1;

                                                    players[playerIndex].curSwipeX = -1;
                                                    players[playerIndex].curSwipeY = -1;
                                                }
                                                else if (this.Get_Selected_Item(playerIndex, globalMousePositionX[controllingPlayerIndex], globalMousePositionY[controllingPlayerIndex], out j, out k))
                                                {
                                                    // While dragging, the pointer is turned into the
                                                    // single neighbouring space in its direction.
                                                    j = players[playerIndex].curItemX - this.Sign(players[playerIndex].curItemX - j);
                                                    k = players[playerIndex].curItemY - this.Sign(players[playerIndex].curItemY - k);

                                                    if (players[playerIndex].curSwipeX == -1 || players[playerIndex].curSwipeY == -1)
                                                    {
                                                        // Only horizontal or vertical neighbours start a
                                                        // swipe. A diagonal neighbour is ignored.
                                                        if ((j != players[playerIndex].curItemX && k == players[playerIndex].curItemY) ||
                                                            (k != players[playerIndex].curItemY && j == players[playerIndex].curItemX))
                                                        {
                                                            // The swipe is stored before the blocker test. If
                                                            // the test fails, it is cleared again below.
                                                            players[playerIndex].curSwipeX = j;
                                                            players[playerIndex].curSwipeY = k;

                                                            byte curItem = players[playerIndex].boardSpaces[players[playerIndex].curItemX, players[playerIndex].curItemY].curItem;
                                                            byte curSwipeItem = players[playerIndex].boardSpaces[players[playerIndex].curSwipeX, players[playerIndex].curSwipeY].curItem;

                                                            // Blockers and locked items can't be swiped. In that
                                                            // case the swipe is dropped.
                                                            if (curItem < numBoardItems && curSwipeItem < numBoardItems && players[playerIndex].items[curSwipeItem].type != ITEM_TYPE_BARRICADE && players[playerIndex].items[curSwipeItem].type != ITEM_TYPE_PALLET && !players[playerIndex].items[curItem].locked && !players[playerIndex].items[curSwipeItem].locked)
                                                            {
                                                                // The selected item starts sliding toward the swipe
                                                                // space's position at ITEM_BASE_SPEED with no
                                                                // acceleration. vecX and vecY hold the sign of each
                                                                // axis of that move.
                                                                players[playerIndex].items[curItem].speed = ITEM_BASE_SPEED;
                                                                players[playerIndex].items[curItem].acceleration = 0.0f;
                                                                players[playerIndex].items[curItem].goalX = players[playerIndex].boardSpaces[players[playerIndex].curSwipeX, players[playerIndex].curSwipeY].posX;
                                                                players[playerIndex].items[curItem].goalY = players[playerIndex].boardSpaces[players[playerIndex].curSwipeX, players[playerIndex].curSwipeY].posY;
                                                                players[playerIndex].items[curItem].vecX = Sign(players[playerIndex].items[curItem].goalX - players[playerIndex].boardSpaces[players[playerIndex].curItemX, players[playerIndex].curItemY].posX);
                                                                players[playerIndex].items[curItem].vecY = Sign(players[playerIndex].items[curItem].goalY - players[playerIndex].boardSpaces[players[playerIndex].curItemX, players[playerIndex].curItemY].posY);
                                                                players[playerIndex].items[curItem].inMotion = true;

                                                                // Two ITEM_2 pieces with the same toyID move only
                                                                // the current item, so it slides onto its partner
                                                                // instead of trading places.
                                                                if (players[playerIndex].items[curItem].type != ITEM_TYPE_TOY_PART
                                                                  || players[playerIndex].items[curSwipeItem].type != ITEM_TYPE_TOY_PART
                                                                  || (players[playerIndex].items[curSwipeItem].type == ITEM_TYPE_TOY_PART && players[playerIndex].items[curSwipeItem].toyID != players[playerIndex].items[curItem].toyID))
                                                                {
                                                                    // The swiped item slides the other way, onto the
                                                                    // selected item's space, so the two trade places on
                                                                    // screen before the release decides whether the swap
                                                                    // stands.
                                                                    players[playerIndex].items[curSwipeItem].speed = ITEM_BASE_SPEED;
                                                                    players[playerIndex].items[curSwipeItem].acceleration = 0.0f;
                                                                    players[playerIndex].items[curSwipeItem].goalX = players[playerIndex].boardSpaces[players[playerIndex].curItemX, players[playerIndex].curItemY].posX;
                                                                    players[playerIndex].items[curSwipeItem].goalY = players[playerIndex].boardSpaces[players[playerIndex].curItemX, players[playerIndex].curItemY].posY;
                                                                    players[playerIndex].items[curSwipeItem].vecX = Sign(players[playerIndex].items[curSwipeItem].goalX - players[playerIndex].boardSpaces[players[playerIndex].curSwipeX, players[playerIndex].curSwipeY].posX);
                                                                    players[playerIndex].items[curSwipeItem].vecY = Sign(players[playerIndex].items[curSwipeItem].goalY - players[playerIndex].boardSpaces[players[playerIndex].curSwipeX, players[playerIndex].curSwipeY].posY);
                                                                    players[playerIndex].items[curSwipeItem].inMotion = true;
                                                                }

                                                                Game_Game_Play_Sound(5);
                                                            }
                                                            else
                                                            {
                                                                // With a blocker, a locked item or an out-of-range
                                                                // item index, no piece moves and the swipe is
                                                                // dropped.
                                                                players[playerIndex].curSwipeX = -1;
                                                                players[playerIndex].curSwipeY = -1;
                                                            }
                                                        }
                                                    }
                                                    else if (players[playerIndex].curSwipeX != j || players[playerIndex].curSwipeY != k)
                                                    {
                                                        // Moving the pointer to another neighbour during a
                                                        // drag cancels the pending swipe and returns the
                                                        // pieces. A new swipe can start from the next frame.
                                                        this.Send_Swiped_Pieces_Back(playerIndex);
                                                        players[playerIndex].curSwipeX = -1;
                                                        players[playerIndex].curSwipeY = -1;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    //see if the user clicked a button
                                    if (mouseButtonLeftPressed[controllingPlayerIndex] && !mouseDown[controllingPlayerIndex])
                                    {
                                        // A click starts a selection only while the options tray
                                        // is closed. A click that hits no button while the tray is
                                        // open closes the tray.
                                        if (optionsClosed)
                                        {
                                            // Set_Current_Item picks the item under the cursor,
                                            // and mouseDown starts the hold that the swipe code
                                            // above follows.
                                            this.Set_Current_Item(playerIndex, controllingPlayerIndex);

                                            mouseDown[controllingPlayerIndex] = true;
                                        }

                                        // The button test runs whether or not the tray is open, so
                                        // a click on a screen button always reaches
                                        // Handle_Button_Press.
                                        buttonPressed = this.Get_Button(-1, globalMousePositionX[controllingPlayerIndex], globalMousePositionY[controllingPlayerIndex]);
                                        if (buttonPressed < NUM_BUTTONS)
                                        {
                                            this.Handle_Button_Press(controllingPlayerIndex, buttonPressed);

                                            Game_Game_Play_Sound(SOUND_BUTTON);
                                        }
                                        else if (!optionsClosed)
                                        {
                                            // Closing the tray turns off the
                                            // BUTTON_GROUP_OPTIONS_TRAY group, calls
                                            // Set_Button_Status on BUTTON_OPTIONS_TRAY with true,
                                            // marks the tray closed and updates the purchase tool
                                            // buttons.
                                            this.Set_Button_Group_Status(BUTTON_GROUP_OPTIONS_TRAY, false);
                                            this.Set_Button_Status(BUTTON_OPTIONS_TRAY, 0, true);
                                            this.Set_Options_Tray_Closed(true, true);
                                            this.Set_Purchase_Tool_Buttons_Status();
                                        }

                                        // The press is consumed, so it is handled once even if the
                                        // hold lasts many frames.
                                        mouseButtonLeftPressed[controllingPlayerIndex] = false;
                                    }

                                    // The face buttons act as tool shortcuts.
                                    if ((gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_X_PRESSED) != 0)
                                    {
                                        // The shortcuts are inside the same move gates, so they do
                                        // nothing while the board moves, a box is open, items are
                                        // counting down or the level is over.
                                        this.Activate_Player_Tool(playerIndex, TOOL_PAINTBRUSH);
                                    }
                                    else if ((gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_Y_PRESSED) != 0)
                                    {
                                        this.Activate_Player_Tool(playerIndex, TOOL_RESHUFFLE);
                                    }
                                    else if ((gameButtonPress[controllingPlayerIndex] & BUTTON_BIT_B_PRESSED) != 0)
                                    {
                                        this.Activate_Player_Tool(playerIndex, 2);
                                    }
                                }
                            }
                        }
                    }

                    // All players share one continuous conveyor sound. The flag makes sure it is
                    // started and stopped only on a change, not restarted every frame.
                    bool needToPlayConveyorSound = false;
                    // Any active player with playingConveyorSound set keeps the shared sound on.
                    for (playerIndex = 0; playerIndex < numActivePlayers; ++playerIndex)
                    {
                        if (players[playerIndex].playingConveyorSound)
                        {
                            needToPlayConveyorSound = true;
                            break;
                        }
                    }

                    // The GameManager field playingConveyorSound is separate from each player's
                    // flag of the same name. It records whether the shared sound is running.
                    if (needToPlayConveyorSound && !playingConveyorSound)
                    {
                        this.Play_Continual_Sound(16, 0, 0);
                        playingConveyorSound = true;
                    }
                    else if (!needToPlayConveyorSound && playingConveyorSound)
                    {
                        playingConveyorSound = false;
                        this.Stop_Continual_Sound(0, 0);
                    }
                    break;
            }
        }
    }

}
