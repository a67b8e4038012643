/*
 * Draws one frame from GameManager's shared state and picks the scene from toyFactoryGameState: 6
 * draws the main menu, 7 draws the level map, and any other value draws the puzzle play field with
 * its boards, belts and user interface. Drawing also changes state: pulse scales, frame rotation,
 * the unlock effect, the sliding options tray, a cursor-hidden countdown and dragged item
 * positions all move forward by frametime here. Layering comes from UNITY_curSpriteDepth and
 * UNITY_spriteDepthIncrement, which are set to fixed layers for board, UI and tools in a set
 * order. Once the scene is drawn, onscreen text, message boxes and up to four pointers go on top
 * for every state.
 */
using UnityEngine;
using InControl;
using static OuyaSDK;

public partial class GameManager : MonoBehaviour , IRequestPurchaseListener, IRequestReceiptsListener
{
    /// <summary>
    /// Animation values advance by frametime on each call, so this expects one call per displayed
    /// frame. Calling it twice in a frame would double every animation step and the tray slide.
    /// </summary>
    public void Platform_Render ()
    {
        // finishedBoxLocations turns true once any message box is found to be showing, and from
        // then on energy bars are not turned on or moved this frame. activeBoardIndex is a byte
        // that serves as the board loop counter and later as the pointer counter too.
        bool finishedBoxLocations = false; byte activeBoardIndex = 0; ushort curButtonSpriteTexture = 0;
        // These locals are reused for unrelated jobs: addX holds a tape offset, then a frame
        // scale, then a text width. scrollX and scrollY hold shake offsets and later a tape offset
        // or a frame scale.
        int loop0, loop1, p1Loop, p2Loop, loop2, loopIndex; float addX; float scrollX = 0; float scrollY = 0;
        // The pulse rises or falls at 0.075 per second. At frametime 1/60 each step is 0.00125, so
        // going from 1 to 1.1 takes about 80 frames. Despite its name, this value also scales the
        // tapes and the rotating selection frames.
        mapExitButtonScale += frametime * mapExitButtonScaleDirection * 0.075f;
        // Only the direction flips here and the value is not clamped, so it can end a frame
        // slightly above 1.1 or below 1 before it turns back.
        if ( mapExitButtonScale > 1.1f )
        {
            mapExitButtonScaleDirection = -1;
        }
        else if ( mapExitButtonScale < 1 )
        {
            mapExitButtonScaleDirection = 1;
        }
        // renderingRotation is a fraction of a full turn and grows by 0.5 per second, so a full
        // turn takes two seconds. It is multiplied by PI_TIMES_2 wherever it is drawn.
        renderingRotation += frametime * 0.5f;
        if ( renderingRotation > 1 )
        {
            // Subtracting one keeps the part past a whole turn, so the spin stays smooth across
            // the wrap. 1.02 becomes 0.02, not 0.
            renderingRotation--;
        }
        // This is reset at the start of each frame because the play-field branch sets it to 0 for
        // the conveyor belts and only later sets it back to 1.
        UNITY_spriteDepthIncrement = 1;
        // This runs before any Game_Render_String call in this frame.
        Deactivate_TextBoxes ();
        Vector2 adjust;
        switch ( toyFactoryGameState )
        {
        // The main menu uses one background and one selection frame, both chosen by orientation.
        case 6 :   // main menu
            adjust.x = 0;
            adjust.y = 0;
            // Orientation 1 uses the _H art, the labels and the exit hint. Any other value draws
            // only the _V background and the selection frame, with no labels.
            switch ( currentBoardOrientation )
            {
            case 1 :
                Platform_Sprite_Draw ( texMainScreen_H, adjust, Color.white );
                // The selection frame sits on a grid with columns 469 apart and rows 141 apart.
                // Column 1, row 1 puts it at (1441, 779), and column 0, row 0 puts it at (972,
                // 638).
                adjust.x = 972 + 469 * curButtonMainMenuColumn;
                adjust.y = 638 + 141 * curButtonMainMenuRow;
                Platform_Sprite_Draw ( button_Frame_MainMenu, adjust, Color.white );
                // The four labels sit at fixed spots that line up with the frame grid: Play and
                // Options in the left column, About and Help in the right column.
                Game_Render_String_Centered ( uiStrings [ STRING_PLAY ], 1180, 592, 0.5f, -1f, 0 );
                Game_Render_String_Centered ( uiStrings [ STRING_OPTIONS ], 1180, 735, 0.5f, -1f, 0 );
                Game_Render_String_Centered ( uiStrings [ STRING_ABOUT ], 1648, 592, 0.5f, -1f, 0 );
                Game_Render_String_Centered ( uiStrings [ STRING_HELP ], 1648, 735, 0.5f, -1f, 0 );
                adjust.x = 1573;
                // The exit label sits 205 above mapScreenExitY, shifted by screenCoordAdjustY like
                // the other screen-edge elements.
                adjust.y = mapScreenExitY - 205 - screenCoordAdjustY;
                // The value Game_Render_String returns is added to x, so the controller icon drawn
                // next starts just past the label text.
                adjust.x += Game_Render_String ( uiStrings [ STRING_EXIT ], adjust.x, adjust.y, 0.52f, -1f, 0 );
                Platform_Sprite_Draw_Scaled_Rotated ( UI_Button_Controller_2, adjust.x + 20, adjust.y + 72, Color.white, 0, new Vector2 ( 1f, 1f ) );
                break;
            default :
                Platform_Sprite_Draw ( texMainScreen_V, adjust, Color.white );
                adjust.x = 358 + 469 * curButtonMainMenuColumn;
                adjust.y = 1397 + 141 * curButtonMainMenuRow;
                Platform_Sprite_Draw ( button_Frame_MainMenu, adjust, Color.white );
                break;
            }
            break;
        // The map screen stacks two map textures, draws a number for each unlocked level, lists
        // the connected controllers and shows a hint for returning to the main menu.
        case 7 :   // map screen
            adjust.x = 0;
            // The map scrolls up and down by curMapRenderingOffset. The curMapTop texture is drawn
            // 1920 above curMap so the two join.
            adjust.y = 0 - curMapRenderingOffset;
            Platform_Sprite_Draw ( texMap [ curMap ], adjust, Color.white );
            adjust.y -= 1920;
            Platform_Sprite_Draw ( texMap [ curMapTop ], adjust, Color.white );
            // Each map owns a run of consecutive levels that starts at firstLevel. loop1 indexes
            // the map's buttons and loop2 is the global level index. With firstLevel 10 and
            // numLevels 5, loop1 runs 0..4 while loop2 runs 10..14.
            for ( loop0 = curMap; loop0 <= curMapTop; loop0++ )
            {
                for ( loop1 = 0, loop2 = gameMaps [ loop0 ].firstLevel; loop1 < gameMaps [ loop0 ].numLevels; loop1++, loop2++ )
                {
                    // Locked levels get no number sprite or selection outline.
                    if ( gameLevels [ loop2 ].unlocked )
                    {
                        // Button positions come from posX_h and posY_h in every orientation.
                        adjust.x = gameMaps [ loop0 ].buttons [ loop1 ].posX_h;
                        adjust.y = gameMaps [ loop0 ].buttons [ loop1 ].posY_h;
                        // The highest unlocked level gets a spinning, pulsing effect behind its
                        // number while showUnlockLevel is set.
                        if ( showUnlockLevel && loop2 == maxUnlockedLevel )
                        {
                            // The draw point moves by (90 − half width, 50 − half height) for the
                            // effect, and the matching additions below put it back, so the number
                            // is drawn at the button's own position.
                            adjust.x -= 90 - unlockLevelEffectHalfWidth;
                            adjust.y -= 50f - unlockLevelEffectHalfHeight;
                            Platform_Sprite_Draw_Scaled_Rotated ( unlockLevelEffect, adjust, Color.white, PI_TIMES_2 * mapScreenUnlockLevelRotation, new Vector2 ( unlockLevelEffectHalfWidth, unlockLevelEffectHalfHeight ), new Vector2 ( mapScreenUnlockLevelScale, mapScreenUnlockLevelScale ) );
                            // The effect turns at 0.15 turns per second and wraps the same way
                            // renderingRotation does. This only advances while the effect is being
                            // drawn.
                            mapScreenUnlockLevelRotation += frametime * 0.15f;
                            if ( mapScreenUnlockLevelRotation > 1 )
                            {
                                mapScreenUnlockLevelRotation--;
                            }
                            // The scale swings between 0.75 and 1.25, and any overshoot is
                            // reflected back inside the range. For example, 1.27 becomes 2.5 −
                            // 1.27 = 1.23 and the direction reverses. At the low end, 0.73 becomes
                            // 1.5 − 0.73 = 0.77.
                            mapScreenUnlockLevelScale += frametime * mapScreenUnlockScaleDirection;
                            if ( mapScreenUnlockLevelScale > 1.25f )
                            {
                                mapScreenUnlockScaleDirection *= -1;
                                mapScreenUnlockLevelScale = 2.5f - mapScreenUnlockLevelScale;
                            }
                            else if ( mapScreenUnlockLevelScale < 0.75f )
                            {
                                mapScreenUnlockScaleDirection *= -1;
                                mapScreenUnlockLevelScale = 1.5f - mapScreenUnlockLevelScale;
                            }
                            adjust.x += 90 - unlockLevelEffectHalfWidth;
                            adjust.y += 50f - unlockLevelEffectHalfHeight;
                        }
                        // Number textures are indexed by global level index, so texMapLevelNumbers
                        // needs an entry for every level that can be reached here.
                        Platform_Sprite_Draw ( texMapLevelNumbers [ loop2 ], adjust, Color.white );
                        // The selected level also gets Map_Star_Outline, set 11 units up and left
                        // of its number.
                        if ( loop2 == curButtonMapLevel )
                        {
                            Platform_Sprite_Draw ( Map_Star_Outline, adjust.x - 11, adjust.y - 11, Color.white );
                        }
                    }
                }
            }
            // The controller list starts at the safe-area corner, and each entry moves down 90.
            // The order is primary player, then secondary player, then every other connected
            // device.
            adjust.x = safeX - screenCoordAdjustX;
            adjust.y = safeY - screenCoordAdjustY;
            addX = 0;
            // An index of −1 means no player is assigned to that role.
            if ( primaryPlayerIndex > -1 )
            {
                Platform_Sprite_Draw_Scaled_Rotated ( MessageBox_Username, adjust.x, adjust.y, Color.white, 0, new Vector2 ( 0.65f, 0.5f ) );
                // The primary player's entry shows the UI_Button_Controller_4 icon only when a
                // secondary player is also assigned. The icon is placed using the text width the
                // call returns.
                addX = Game_Render_String ( gamePadStates [ primaryPlayerIndex ].controllerName + uiStrings [ STRING_PLAYER_READY ], adjust.x + 23f, adjust.y - 15f, 0.3f, -1f, 0 );
                if ( secondaryPlayerIndex > -1 )
                {
                    Platform_Sprite_Draw_Scaled_Rotated ( UI_Button_Controller_4, adjust.x + 40 + addX, adjust.y + 19, Color.white, 0, new Vector2 ( 0.65f, 0.65f ) );
                }
                adjust.y += 90;
            }
            // This mirrors the primary entry. The secondary entry gets the icon only when a
            // primary player exists.
            if ( secondaryPlayerIndex > -1 )
            {
                Platform_Sprite_Draw_Scaled_Rotated ( MessageBox_Username, adjust.x, adjust.y, Color.white, 0, new Vector2 ( 0.65f, 0.5f ) );
                addX = Game_Render_String ( gamePadStates [ secondaryPlayerIndex ].controllerName + uiStrings [ STRING_PLAYER_READY ], adjust.x + 23f, adjust.y - 15f, 0.3f, -1f, 0 );
                if ( primaryPlayerIndex > -1 )
                {
                    Platform_Sprite_Draw_Scaled_Rotated ( UI_Button_Controller_4, adjust.x + 40 + addX, adjust.y + 19, Color.white, 0, new Vector2 ( 0.65f, 0.65f ) );
                }
                adjust.y += 90;
            }
            // This walks every device InControl reports, and any index that is neither the primary
            // nor the secondary player is listed as not playing. gamePadStates must have at least
            // as many entries as InputManager.Devices.
            for ( loop0 = 0; loop0 < InputManager.Devices.Count; loop0++ )
            {
                if ( loop0 != primaryPlayerIndex && loop0 != secondaryPlayerIndex )
                {
                    Platform_Sprite_Draw_Scaled_Rotated ( MessageBox_Username, adjust.x, adjust.y, Color.white, 0, new Vector2 ( 0.65f, 0.5f ) );
                    addX = Game_Render_String ( gamePadStates [ loop0 ].controllerName + uiStrings [ STRING_NOT_PLAYING ], adjust.x + 23f, adjust.y - 15f, 0.3f, -1f, 0 );
                    Platform_Sprite_Draw_Scaled_Rotated ( UI_Button_Controller_4, adjust.x + 40 + addX, adjust.y + 19, Color.white, 0, new Vector2 ( 0.65f, 0.65f ) );
                    adjust.y += 90;
                }
            }
            // The return-to-menu hint uses the same pattern as the main menu exit label, but sits
            // 235 above mapScreenExitY instead of 205.
            adjust.x = safeX - screenCoordAdjustX;
            adjust.y = mapScreenExitY - 235 - screenCoordAdjustY;
            adjust.x += Game_Render_String ( uiStrings [ STRING_MAIN_MENU ], adjust.x, adjust.y, 0.52f, -1f, 0 );
            Platform_Sprite_Draw_Scaled_Rotated ( UI_Button_Controller_2, adjust.x + 20, adjust.y + 72, Color.white, 0, new Vector2 ( 1f, 1f ) );
            break;
        // Every state other than 6 and 7 is drawn as the play field.
        default :
            //background
            adjust.x = 0;
            adjust.y = 0;
            switch ( currentBoardOrientation )
            {
            case 1 :
                Platform_Sprite_Draw ( texBackgroundH, adjust, Color.white );
                break;
            default :
                Platform_Sprite_Draw ( texBackgroundV, adjust, Color.white );
                break;
            }
            UNITY_spriteDepthIncrement = 0; // render conveyor belts behind everything
            // Only level types 1 and 3 have conveyor belts. Other types skip straight to the
            // boards.
            switch ( levelType )
            {
            case 1 :
            case 3 :
                switch ( currentBoardOrientation )
                {
                case 1 :
                    // In orientation 1 a single belt runs along y 1070. This segment plus the four
                    // drawn after the switch make five segments in a row, each conveyorBeltWidth
                    // apart. With a width of 400 and a position of −100, they land at x −100, 300,
                    // 700, 1100 and 1500.
                    adjust.x = curConveyorBeltPosition;
                    adjust.y = 1070;
                    Platform_Sprite_Draw ( texConveyorBeltTop, adjust, Color.white );
                    adjust.x += conveyorBeltWidth;
                    break;
                default :
                    // Other orientations first draw texUI_Conveyor twice at y 1335 and y 1353,
                    // using the x of 0 left over from the background.
                    adjust.y = 1335;
                    Platform_Sprite_Draw ( texUI_Conveyor, adjust, Color.white );
                    adjust.y = 1353;
                    Platform_Sprite_Draw ( texUI_Conveyor, adjust, Color.white );
                    // A second belt at y 1461 starts at the negated belt position and draws three
                    // segments rotated by PI about their origin, so its offset runs the opposite
                    // way to the top belt.
                    adjust.x = - curConveyorBeltPosition;
                    adjust.y = 1461;
                    Platform_Sprite_Draw_Scaled_Rotated ( texConveyorBeltTop, adjust, Color.white, PI, new Vector2 ( 0, 0 ), new Vector2 ( 1, 1 ) );
                    adjust.x += conveyorBeltWidth;
                    Platform_Sprite_Draw_Scaled_Rotated ( texConveyorBeltTop, adjust, Color.white, PI, new Vector2 ( 0, 0 ), new Vector2 ( 1, 1 ) );
                    adjust.x += conveyorBeltWidth;
                    Platform_Sprite_Draw_Scaled_Rotated ( texConveyorBeltTop, adjust, Color.white, PI, new Vector2 ( 0, 0 ), new Vector2 ( 1, 1 ) );
                    // x and y are reset so the shared code after the switch draws the four-segment
                    // belt at y 1335, starting at curConveyorBeltPosition.
                    adjust.x = curConveyorBeltPosition;
                    adjust.y = 1335;
                    break;
                }
                Platform_Sprite_Draw ( texConveyorBeltTop, adjust, Color.white );
                adjust.x += conveyorBeltWidth;
                Platform_Sprite_Draw ( texConveyorBeltTop, adjust, Color.white );
                adjust.x += conveyorBeltWidth;
                Platform_Sprite_Draw ( texConveyorBeltTop, adjust, Color.white );
                adjust.x += conveyorBeltWidth;
                Platform_Sprite_Draw ( texConveyorBeltTop, adjust, Color.white );
                break;
            }
            // Board tiles and tapes start from the board depth layer.
            UNITY_curSpriteDepth = UNITY_spriteDepthBoard;
            // addX here is the tape offset, added to both x and y of every tape sprite drawn
            // below.
            addX = boardScale * tapeTextureHalfWidthHeight;
            for ( activeBoardIndex = 0; activeBoardIndex < numActivePlayers; activeBoardIndex++ )
            {
                // Applies the shake to the move offsets before scrollX and scrollY are read, so the
                // tiles move with the pieces drawn below.
                if ( players [ activeBoardIndex ].attackBoardMoveTimer > 0 ) // Board shake?
                {
                    Process_Player_Board_Move_Attack ( activeBoardIndex );
                }
                // The shake offsets are read only after the shake has been processed, and they are
                // added to every tile of this board.
                scrollX = players [ activeBoardIndex ].moveOffsetX;
                scrollY = players [ activeBoardIndex ].moveOffsetY;
                // Columns go right by itemSpacing. Each column starts its rows at boardStartingY +
                // boardSpaceAdjustY + 8·itemSpacing and takes itemSpacing off y for each row. With
                // itemSpacing 100, row 8 lands at boardStartingY + boardSpaceAdjustY.
                adjust.x = players [ activeBoardIndex ].boardStartingX + boardSpaceAdjustX;
                for ( loop0 = 0; loop0 < BOARD_WIDTH; loop0++ )
                {
                    adjust.y = players [ activeBoardIndex ].boardStartingY + boardSpaceAdjustY + 8 * itemSpacing;
                    for ( loop1 = 0; loop1 < BOARD_HEIGHT; loop1++ )
                    {
                        // A null space draws no tile, but y still steps, so the spaces around it
                        // keep their grid positions.
                        if ( players [ activeBoardIndex ].boardSpaces [ loop0, loop1 ].type != BOARD_SPACE_TYPE_NULL )
                        {
                            Platform_Sprite_Draw_Scaled ( texBoard, adjust.x + scrollX, adjust.y + scrollY, boardScale, boardScale, Color.white );
                        }
                        // A tape is drawn one depth step below the current value, and the value is
                        // restored afterwards. breakStatus 3 uses Tape0 and 1 uses Tape1. Any
                        // other status draws nothing even when isTape is set. Tapes pulse with
                        // mapExitButtonScale.
                        if ( players [ activeBoardIndex ].boardSpaces [ loop0, loop1 ].isTape )
                        {
                            UNITY_curSpriteDepth--;
                            if ( players [ activeBoardIndex ].boardSpaces [ loop0, loop1 ].breakStatus == 3 )
                            {
                                Platform_Sprite_Draw_Scaled ( tex_BoardSpace_Tape0, adjust.x + scrollX + addX, adjust.y + scrollY + addX, boardScale * mapExitButtonScale, boardScale * mapExitButtonScale, Color.white );
                            }
                            else if ( players [ activeBoardIndex ].boardSpaces [ loop0, loop1 ].breakStatus == 1 )
                            {
                                Platform_Sprite_Draw_Scaled ( tex_BoardSpace_Tape1, adjust.x + scrollX + addX, adjust.y + scrollY + addX, boardScale * mapExitButtonScale, boardScale * mapExitButtonScale, Color.white );
                            }
                            UNITY_curSpriteDepth++;
                        }
                        adjust.y -= itemSpacing;
                    }
                    adjust.x += itemSpacing;
                }
            }
            UNITY_curSpriteDepth -= 3; // render tokens in front of boards but behind board items
            // This second pass over the boards draws the selection frame, the tokens and the belt
            // items for each board, all using that board's shake offsets.
            for ( activeBoardIndex = 0; activeBoardIndex < numActivePlayers; activeBoardIndex++ )
            {
                scrollX = players [ activeBoardIndex ].moveOffsetX;
                scrollY = players [ activeBoardIndex ].moveOffsetY;
                // addX is now the frame scale: board scale times the shared pulse.
                addX = boardScale * mapExitButtonScale;
                // cursorHiddenTimer counts down in seconds. On the frame it reaches zero or below,
                // a smoke particle with lifetime 100 is played at the centre of the framed cell.
                // While the timer runs, no frame is drawn. The y value is passed negated, with the
                // half-cell and shake offsets subtracted.
                if ( players [ activeBoardIndex ].cursorHiddenTimer > 0 )
                {
                    players [ activeBoardIndex ].cursorHiddenTimer -= frametime;
                    if ( players [ activeBoardIndex ].cursorHiddenTimer <= 0 )
                    {
                        Platform_Play_Explosion_Particle ( 1,
                            players [ activeBoardIndex ].boardSpaces [ frameX [ activeBoardIndex ], frameY [ activeBoardIndex ] ].posX + itemSpacingHalf + scrollX,     // center of smoke cloud location
                            - players [ activeBoardIndex ].boardSpaces [ frameX [ activeBoardIndex ], frameY [ activeBoardIndex ] ].posY - itemSpacingHalf - scrollY,    // center of smoke cloud location
                            100 // lifetime of smoke clouds
                        );
                    }
                }
                else if ( players [ activeBoardIndex ].boardInMotion == 0 || players [ activeBoardIndex ].curSwipeX != -1 )
                {
                    // The frame is drawn only when the board is still or a swipe is in progress,
                    // and only when no tool icon is held or the current tool is 0.
                    if ( players [ activeBoardIndex ].curIconTextureID == -1 || players [ activeBoardIndex ].currentTool == 0 )
                    {
                        // The assignment stores the framed cell's item index in loop0. Any value
                        // at or above numBoardItems means the cell is empty, and then no frame is
                        // drawn.
                        if ( ( loop0 = players [ activeBoardIndex ].boardSpaces [ frameX [ activeBoardIndex ], frameY [ activeBoardIndex ] ].curItem ) < numBoardItems )
                        {
                            // The frame is raised one depth step above the tokens and then lowered
                            // back.
                            UNITY_curSpriteDepth++;
                            // If any swipe or item coordinate is −1, or the item under
                            // curItemX/curItemY is empty, the frame stays on the framed cell.
                            // Otherwise the short-circuit has reloaded loop0 with the dragged
                            // item, and the frame follows that item's live position mid-swipe.
                            if ( players [ activeBoardIndex ].curSwipeX == -1 || players [ activeBoardIndex ].curSwipeY == -1 ||
                                players [ activeBoardIndex ].curItemX == -1 || players [ activeBoardIndex ].curItemY == -1 ||
                                ( ( loop0 = players [ activeBoardIndex ].boardSpaces [ players [ activeBoardIndex ].curItemX, players [ activeBoardIndex ].curItemY ].curItem ) >= numBoardItems ) )
                            {
                                // The frame turns with renderingRotation and is scaled by addX on
                                // both axes.
                                Platform_Sprite_Draw_Scaled_Rotated ( texFrame, players [ activeBoardIndex ].boardSpaces [ frameX [ activeBoardIndex ], frameY [ activeBoardIndex ] ].posX + itemSpacingHalf + scrollX, players [ activeBoardIndex ].boardSpaces [ frameX [ activeBoardIndex ], frameY [ activeBoardIndex ] ].posY + itemSpacingHalf + scrollY, Color.white, renderingRotation * PI_TIMES_2, addX, addX );
                            }
                            else
                            {
                                Platform_Sprite_Draw_Scaled_Rotated ( texFrame, players [ activeBoardIndex ].items [ loop0 ].posX + itemSpacingHalf + scrollX, players [ activeBoardIndex ].items [ loop0 ].posY + itemSpacingHalf + scrollY, Color.white, renderingRotation * PI_TIMES_2, addX, addX );
                            }
                            UNITY_curSpriteDepth--;
                        }
                    }
                }
                // Tokens are drawn at their items' posX/posY plus shake, not at fixed cell
                // positions, so pieces that are moving appear between cells. Render_Board_Piece
                // also gets the cell coordinates.
                for ( loop0 = 0; loop0 < BOARD_WIDTH; loop0++ )
                {
                    for ( loop1 = 0; loop1 < BOARD_HEIGHT; loop1++ )
                    {   // display tokens on board
                        if ( players [ activeBoardIndex ].boardSpaces [ loop0, loop1 ].type != BOARD_SPACE_TYPE_NULL )
                        {
                            if ( ( loop2 = players [ activeBoardIndex ].boardSpaces [ loop0, loop1 ].curItem ) < numBoardItems )
                            {
                                Render_Board_Piece ( activeBoardIndex, loop0, loop1, players [ activeBoardIndex ].items [ loop2 ].posX + scrollX, players [ activeBoardIndex ].items [ loop2 ].posY + scrollY );
                            }
                        }
                    }
                }
                UNITY_curSpriteDepth--; // render tokens on the conveyor belts in front of tokens on the boards
                // Belt items are drawn once per board, at the depth lowered just above.
                Render_Conveyor_Belt_Items ( activeBoardIndex );
                UNITY_curSpriteDepth++;
            }
            UNITY_curSpriteDepth -= 2; // render effects in
            // Animations are drawn once for all boards, not once per board.
            Render_Animations ();
            // messageBoxRenderingOrder is scanned from slot 16 down, and any value below 17 marks
            // a queued box. The first one found hides the energy bars and sets
            // finishedBoxLocations, so the tool code below will not turn bars on or move them this
            // frame.
            for ( loop0 = 16; loop0 > -1; loop0-- )
            {
                if ( ( loop1 = messageBoxRenderingOrder [ loop0 ] ) < 17 )
                {
                    Deactivate_Energy_Bars ();
                    finishedBoxLocations = true;
                    break;
                }
            }
            // Players 0 and 1 are always checked for their own message box, whatever
            // numActivePlayers is.
            if ( !finishedBoxLocations )
            {
                for ( activeBoardIndex = 0; activeBoardIndex < 2; activeBoardIndex++ )
                {
                    if ( players [ activeBoardIndex ].messageBox.active )
                    {
                        Deactivate_Energy_Bars ();
                        finishedBoxLocations = true;
                        break;
                    }
                }
            }
            UNITY_spriteDepthIncrement = 1; // render UI above text

            // All UI after this point starts from the UI depth layer.
            UNITY_curSpriteDepth = UNITY_spriteDepthUI;

            // One active player gets the single-board UI with the options tray. Any other count
            // gets the two-board layout.
            switch ( numActivePlayers )
            {
            case 1 :
                // UI for options
                activeBoardIndex = 0;
                // This is called before anything below reads controllingPlayerIndex for the score
                // and the pointer position.
                Set_Controlling_Player ( activeBoardIndex );
                adjust.x = trayX;
                adjust.y = trayY;
                if ( currentBoardOrientation == 1 ) { Platform_Sprite_Draw ( texUI_Tray_H, adjust, Color.white ); } else { Platform_Sprite_Draw ( texUI_Tray_V, adjust, Color.white ); }
                // Tray buttons are drawn unless the tray is fully closed on both axes. They stack
                // along y in orientation 1 and along x otherwise, trayButtonSpacing apart, in this
                // order: sound, music, help, quit.
                if ( trayX != trayClosedX || trayY != trayClosedY )
                {
                    adjust.x += trayButtonsX;
                    adjust.y += trayButtonsY;
                    if ( gameSoundEnabled ) { Platform_Sprite_Draw ( texUI_Sound_On, adjust, Color.white ); }
                    else { Platform_Sprite_Draw ( texUI_Sound_Off, adjust, Color.white ); }
                    if ( currentBoardOrientation == 1 ) { adjust.y += trayButtonSpacing; }
                    else { adjust.x += trayButtonSpacing; }
                    if ( musicEnabled ) { Platform_Sprite_Draw ( texUI_Music_On, adjust, Color.white ); }
                    else { Platform_Sprite_Draw ( texUI_Music_Off, adjust, Color.white ); }
                    if ( currentBoardOrientation == 1 ) { adjust.y += trayButtonSpacing; }
                    else { adjust.x += trayButtonSpacing; }
                    Platform_Sprite_Draw ( texUI_Help, adjust, Color.white );
                    if ( currentBoardOrientation == 1 ) { adjust.y += trayButtonSpacing; }
                    else { adjust.x += trayButtonSpacing; }
                    Platform_Sprite_Draw ( texUI_Quit, adjust, Color.white );
                }
                if ( optionsClosed )
                {
                    // As an example of the snap: with trayOpenDirX 1, trayX 100, trayClosedX 90
                    // and frametime 1/60, one step is 15, so trayX becomes 85. The difference of
                    // −5 no longer matches the direction, so trayX snaps to 90.
                    if ( trayX != trayClosedX )
                    {
                        // The tray moves 900 × frametime per frame toward its target. When the
                        // sign test shows it has passed the target, it snaps onto it exactly.
                        trayX -= trayOpenDirX * 900f * frametime;
                        if ( Sign ( trayX - trayClosedX ) != trayOpenDirX )
                        {
                            trayX = trayClosedX;
                        }
                    }
                    if ( trayY != trayClosedY )
                    {
                        trayY -= trayOpenDirY * 900f * frametime;
                        if ( Sign ( trayY - trayClosedY ) != trayOpenDirY )
                        {
                            trayY = trayClosedY;
                        }
                    }
                }
                else
                {
                    // Opening mirrors closing, except the target is trayOpenX and the difference
                    // is taken as target minus current.
                    if ( trayX != trayOpenX )
                    {
                        trayX += trayOpenDirX * 900f * frametime;
                        if ( Sign ( trayOpenX - trayX ) != trayOpenDirX )
                        {
                            trayX = trayOpenX;
                        }
                    }
                    if ( trayY != trayOpenY )
                    {
                        trayY += trayOpenDirY * 900f * frametime;
                        if ( Sign ( trayOpenY - trayY ) != trayOpenDirY )
                        {
                            trayY = trayOpenY;
                        }
                    }
                }
                // The HUD overlay is drawn at the origin. Only orientation 1 adds the language
                // texture, at (194, 137).
                adjust.x = 0;
                adjust.y = 0;
                switch ( currentBoardOrientation )
                {
                case 1 :
                    Platform_Sprite_Draw ( texUIH_H, adjust, Color.white );
                    Platform_Sprite_Draw ( texUI_Options_Language [ currentLanguage ], adjust.x + 194, adjust.y + 137, Color.white );
                    break;
                default :
                    Platform_Sprite_Draw ( texUIH_V, adjust, Color.white );
                    break;
                }
                // The system button icon moves with the tray, at 172 left of and 10 above the tray
                // position.
                Platform_Sprite_Draw_Scaled_Rotated ( UI_Button_Controller_System, trayX - 172, trayY - 10, Color.white, 0, new Vector2 ( 0.75f, 0.75f ) );
                Game_Render_String_Centered ( uiStrings [ STRING_SCOREBOARD ], uiScoreX - 79, uiScoreY - 36, 0.4f, -1, 0 );
                // The single-player score shown is what was gained this level: the current score
                // minus the score the level started with.
                Game_Render_Number ( playerScoreSP [ controllingPlayerIndex ] - playerStartingScoreSP [ controllingPlayerIndex ], uiScoreX + 25f, uiScoreY - 32, 0.4f );
                //other ui
                switch ( levelType )
                {
                // By level type: 0 shows moves and goal, 1 shows moves only, 2 shows time and
                // goal, 3 shows time only, and 4 shows moves and the remaining tape. Text scales
                // with boardScale at 0.44444.
                case 0 :
                    adjust.x = uiMovesX;
                    adjust.y = uiMovesY;
                    Game_Render_String_Centered ( uiStrings [ STRING_MOVES ] + players [ activeBoardIndex ].numMoves.ToString (), adjust.x, adjust.y, 0.44444f * boardScale, -1, 0 );
                    adjust.x = uiTimeX;
                    adjust.y = uiTimeY;
                    Game_Render_String_Centered ( uiStrings [ STRING_GOAL ] + pointsToClearLevel.ToString (), adjust.x, adjust.y, 0.44444f * boardScale, -1, 0 );
                    break;
                case 1 :
                    adjust.x = uiMovesX;
                    adjust.y = uiMovesY;
                    Game_Render_String_Centered ( uiStrings [ STRING_MOVES ] + players [ activeBoardIndex ].numMoves.ToString (), adjust.x, adjust.y, 0.44444f * boardScale, -1, 0 );
                    break;
                case 2 :
                    adjust.x = uiMovesX - 75;
                    adjust.y = uiMovesY;
                    // The label is drawn 75 left of uiMovesX. Its returned width plus
                    // 15·boardScale sets where the time digits start.
                    addX = Game_Render_String_Centered ( uiStrings [ STRING_TIME ], adjust.x, adjust.y, 0.44444f * boardScale, -1, 0 );
                    Game_Render_Time ( roundCurrentTime, adjust.x + addX + 15f * boardScale, adjust.y );
                    adjust.x = uiTimeX;
                    adjust.y = uiTimeY;
                    Game_Render_String_Centered ( uiStrings [ STRING_GOAL ] + pointsToClearLevel.ToString (), adjust.x, adjust.y, 0.44444f * boardScale, -1, 0 );
                    break;
                case 3 :
                    adjust.x = uiMovesX - 75;
                    adjust.y = uiMovesY;
                    addX = Game_Render_String_Centered ( uiStrings [ STRING_TIME ], adjust.x, adjust.y, 0.44444f * boardScale, -1, 0 );
                    Game_Render_Time ( roundCurrentTime, adjust.x + addX + 15f * boardScale, adjust.y );
                    break;
                case 4 :
                    adjust.x = uiMovesX;
                    adjust.y = uiMovesY;
                    Game_Render_String_Centered ( uiStrings [ STRING_MOVES ] + players [ activeBoardIndex ].numMoves.ToString (), adjust.x, adjust.y, 0.44444f * boardScale, -1, 0 );
                    adjust.x = uiToyStartX;
                    adjust.y = uiToyStartY;
                    // scrollX is reused as the tape offset. The tape count is drawn 150 right of
                    // and 27 above the tape icon.
                    scrollX = boardScale * tapeTextureHalfWidthHeight;
                    Platform_Sprite_Draw_Scaled ( tex_BoardSpace_Tape0, adjust.x + scrollX, adjust.y + scrollX, boardScale, boardScale, Color.white );
                    Game_Render_String_Centered ( players [ activeBoardIndex ].numTapeReamaing.ToString (), adjust.x + 150, adjust.y - 27, 0.555555f * boardScale, -1, 0 );
                    break;
                }
                // Tool boxes and held tools are drawn from the tools depth layer.
                UNITY_curSpriteDepth = UNITY_spriteDepthTools;
                // The tool boxes are shown when no icon is held (−1), when the icon id is 3 or
                // more, or when the current tool is 3 or more. Otherwise one of tools 0..2 follows
                // the pointer.
                if ( players [ activeBoardIndex ].curIconTextureID == -1 || players [ activeBoardIndex ].curIconTextureID >= 3 || players [ activeBoardIndex ].currentTool >= 3 )
                {
                    // display tool boxes UserInterface
                    for ( loop0 = 0; loop0 < 3; loop0++ )
                    {
                        // Boxes are 1.5·itemSpacing − uiToolSpacingX apart. With itemSpacing 100
                        // and uiToolSpacingX 20 they sit 130 apart.
                        adjust.x = uiToolOffsetX + loop0 * ( itemSpacing + itemSpacingHalf - uiToolSpacingX );
                        adjust.y = uiToolOffsetY;
                        Platform_Sprite_Draw ( players [ activeBoardIndex ].playerTools [ loop0 ].tex1, adjust, Color.white );
                        // A tool with no single-player uses left shows an energy bar instead of a
                        // button hint. The bar goes 90 below the box, nudged 6, 12 or 10 to the
                        // right by slot. It is turned on and placed only when no message box is
                        // showing.
                        if ( players [ activeBoardIndex ].playerTools [ loop0 ].numAvailableSP < 1 )
                        {
                            switch ( loop0 )
                            {
                            case 0 :
                                adjust.x += 6;
                                break;
                            case 1 :
                                adjust.x += 12;
                                break;
                            default :
                                adjust.x += 10;
                                break;
                            }
                            adjust.y += 90;
                            if ( !finishedBoxLocations )
                            {
                                Platform_Set_Energy_Bar_Active ( activeBoardIndex, ( byte ) loop0, true );
                                Platform_Set_Energy_Bar_Position ( activeBoardIndex, ( byte ) loop0, new Vector2 ( adjust.x, adjust.y ) );
                            }
                        }
                        else
                        {
                            // A tool with uses left shows its controller button hint 96 below the
                            // box. Slots 0, 1 and 2 use icons 3, 4 and 2.
                            adjust.y += 96;
                            switch ( loop0 )
                            {
                            case 0 :
                                Platform_Sprite_Draw ( UI_Button_Controller_3, adjust, Color.white );
                                break;
                            case 1 :
                                adjust.x += 6;
                                Platform_Sprite_Draw ( UI_Button_Controller_4, adjust, Color.white );
                                break;
                            default :
                                adjust.x += 8;
                                Platform_Sprite_Draw ( UI_Button_Controller_2, adjust, Color.white );
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // tool is being cursed around
                    for ( loop0 = 0; loop0 < 3; loop0++ )
                    {
                        // While a tool is held, all three energy bars are hidden.
                        Platform_Set_Energy_Bar_Active ( activeBoardIndex, ( byte ) loop0, false );
                    }

                    // The held texture comes from the tool at curIconTextureID. Its position is
                    // the controlling player's pointer plus the current tool's offset.
                    curButtonSpriteTexture = players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].curIconTextureID ].tex1;
                    adjust.x = globalMousePositionX [ controllingPlayerIndex ] + players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].currentTool ].offSetX;
                    adjust.y = globalMousePositionY [ controllingPlayerIndex ] + players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].currentTool ].offSetY;

                    switch ( players [ activeBoardIndex ].currentTool )
                    {
                    // The paint bar is drawn at x 200 on the board's top line. Colours 0–4 put the
                    // rotating frame at +87, +182, +280, +374 and +471, and any other colour puts
                    // it at +568. Each colour also sets curIconTextureRotation. For example,
                    // colour 2 puts the frame at x 480 and sets the value to 4.
                    case 0 : // paint brush
                        adjust.x = 200;
                        adjust.y = players [ activeBoardIndex ].boardStartingY;
                        Platform_Sprite_Draw ( texUI_Paint_Bar, adjust, Color.white );
                        switch ( players [ activeBoardIndex ].currentPaintBrushColor )
                        {
                        case 0 :
                            curIconTextureRotation = 1;
                            adjust.x += 87;
                            break;
                        case 1 :
                            curIconTextureRotation = 3;
                            adjust.x += 182;
                            break;
                        case 2 :
                            curIconTextureRotation = 4;
                            adjust.x += 280;
                            break;
                        case 3 :
                            curIconTextureRotation = 5;
                            adjust.x += 374;
                            break;
                        case 4 :
                            curIconTextureRotation = 0;
                            adjust.x += 471;
                            break;
                        default :
                            curIconTextureRotation = 2;
                            adjust.x += 568;
                            break;
                        }
                        adjust.y += 90;
                        // scrollY is reused as the frame's pulse scale.
                        scrollY = boardScale * mapExitButtonScale;
                        Platform_Sprite_Draw_Scaled_Rotated ( texFrame, adjust.x, adjust.y, Color.white, renderingRotation * PI_TIMES_2, scrollY, scrollY );
                        // The brush cursor is drawn 50 × boardScale further right than the base
                        // tool offset.
                        adjust.x = globalMousePositionX [ controllingPlayerIndex ] + players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].currentTool ].offSetX + 50f * boardScale; // adjust to taste
                        // y is recomputed because drawing the paint bar moved adjust away from the
                        // pointer.
                        adjust.y = globalMousePositionY [ controllingPlayerIndex ] + players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].currentTool ].offSetY;   // adjust to taste
                        Platform_Sprite_Draw ( curButtonSpriteTexture, adjust, Color.white ); //draw cursor
                        break;
                    // The hand is simply drawn at the pointer position worked out above.
                    case 1 : // hand
                        Platform_Sprite_Draw ( curButtonSpriteTexture, adjust, Color.white );
                        break;
                    case 2 : // hammer and toys
                        // The hammer carries a piece only while toolItemX/toolItemY lie on the
                        // board. Unless that cell has type 2, the cell's item is moved to the
                        // pointer, and the new position persists in the item data.
                        if ( players [ activeBoardIndex ].toolItemX > -1 && players [ activeBoardIndex ].toolItemX < BOARD_WIDTH && players [ activeBoardIndex ].toolItemY > -1 && players [ activeBoardIndex ].toolItemY < BOARD_HEIGHT )
                        {
                            if ( players [ activeBoardIndex ].boardSpaces [ players [ activeBoardIndex ].toolItemX, players [ activeBoardIndex ].toolItemY ].type != 2 )
                            {
                                if ( ( loop0 = players [ activeBoardIndex ].boardSpaces [ players [ activeBoardIndex ].toolItemX, players [ activeBoardIndex ].toolItemY ].curItem ) < numBoardItems )
                                {
                                    // The stored position is the pointer minus
                                    // boardSpaceAdjustX/Y. This is the same value passed to
                                    // Render_Board_Piece just after.
                                    players [ activeBoardIndex ].items [ loop0 ].posX = adjust.x - boardSpaceAdjustX;
                                    players [ activeBoardIndex ].items [ loop0 ].posY = adjust.y - boardSpaceAdjustY;
                                }
                            }
                            Render_Board_Piece ( activeBoardIndex, players [ activeBoardIndex ].toolItemX, players [ activeBoardIndex ].toolItemY, adjust.x - boardSpaceAdjustX, adjust.y - boardSpaceAdjustY );
                        }
                        // The hammer is drawn after the carried piece.
                        Platform_Sprite_Draw ( curButtonSpriteTexture, adjust, Color.white ); // draw hammer
                        break;
                    }
                }
                // For each level toy that still needs making (needed greater than made), all of
                // its pieces are stacked at one spot, then x moves uiToySpacing. Finished toys
                // leave no gap. A toy with 2 needed and 2 made is skipped.
                adjust.x = uiToyStartX;
                adjust.y = uiToyStartY;
                for ( loop0 = 0; loop0 < numLevelToys; loop0++ )
                {
                    loopIndex = levelToys [ loop0 ];
                    if ( levelToysNeeded [ loop0 ] > players [ activeBoardIndex ].levelToysMade [ loop0 ] ) // only render what is needed
                    {
                        for ( p1Loop = 0; p1Loop < toys [ loopIndex ].numPieces; p1Loop++ )
                        {
                            Platform_Sprite_Draw ( toyPart [ loopIndex, p1Loop ], adjust, Color.white );
                        }
                        adjust.x += uiToySpacing;
                    }
                }
                break;  // For single player boards
            default :
                // For multiple player boards
                for ( activeBoardIndex = 0; activeBoardIndex < 2; activeBoardIndex++ )
                {
                    // Each of the two boards sets the controlling player before its score and
                    // pointer are read.
                    Set_Controlling_Player ( activeBoardIndex );
                    // The objective bar, scoreboard label and score are placed from boardStartingX
                    // with offsets scaled by boardScale. At a scale of 0.5, the label sits 64.6
                    // right of the board.
                    Platform_Sprite_Draw_Scaled_Rotated ( texUI_Objectives_Bar, players [ activeBoardIndex ].boardStartingX, uiScoreY + 15.38f * boardScale, Color.white, 0, boardScale, boardScale );
                    Game_Render_String_Centered ( uiStrings [ STRING_SCOREBOARD ], players [ activeBoardIndex ].boardStartingX + 129.23f * boardScale, uiScoreY - 21.54f * boardScale, 0.446f * boardScale, -1, 0 );
                    // Multiplayer shows the total score, not the gain since the level started.
                    Game_Render_Number ( playerScoreMP [ controllingPlayerIndex ], players [ activeBoardIndex ].boardStartingX + 241 * boardScale, uiScoreY - 7 * boardScale, 0.4f * boardScale );

                    // In level type 4, each board shows its remaining tape beside its score.
                    if ( levelType == 4 )
                    {
                        adjust.x = players [ activeBoardIndex ].boardStartingX + 720 * boardScale;
                        adjust.y = uiScoreY + 8 * boardScale;
                        scrollX = boardScale * tapeTextureHalfWidthHeight;
                        Platform_Sprite_Draw_Scaled ( tex_BoardSpace_Tape0, adjust.x + scrollX, adjust.y + scrollX, boardScale, boardScale, Color.white );
                        Game_Render_String ( players [ activeBoardIndex ].numTapeReamaing.ToString (), adjust.x + 140 * boardScale, adjust.y - 21 * boardScale, 0.52f * boardScale, -1, 0 );
                    }
                    // This is the same test as in single player, except any negative icon id shows
                    // the boxes.
                    if ( players [ activeBoardIndex ].curIconTextureID < 0 || players [ activeBoardIndex ].curIconTextureID >= 3 || players [ activeBoardIndex ].currentTool >= 3 )
                    {
                        // display tool boxes UserInterface
                        for ( loop0 = 0; loop0 < 3; loop0++ )
                        {
                            // Boxes sit 1.5·itemSpacing apart at the board's screenBottom and
                            // check multiplayer uses. Energy bars get no x nudge here, while
                            // button hints are nudged by 16, 22 or 24 times boardScale.
                            adjust.x = players [ activeBoardIndex ].boardStartingX + loop0 * ( itemSpacing + itemSpacingHalf );
                            adjust.y = players [ activeBoardIndex ].screenBottom;
                            Platform_Sprite_Draw ( players [ activeBoardIndex ].playerTools [ loop0 ].tex1, adjust, Color.white );
                            if ( players [ activeBoardIndex ].playerTools [ loop0 ].numAvailableMP < 1 )
                            {
                                adjust.y += 90;
                                if ( !finishedBoxLocations )
                                {
                                    Platform_Set_Energy_Bar_Active ( activeBoardIndex, ( byte ) loop0, true );
                                    Platform_Set_Energy_Bar_Position ( activeBoardIndex, ( byte ) loop0, new Vector2 ( adjust.x, adjust.y ) );
                                }
                            }
                            else
                            {
                                adjust.y += 96;
                                switch ( loop0 )
                                {
                                case 0 :
                                    adjust.x += 16 * boardScale;
                                    Platform_Sprite_Draw ( UI_Button_Controller_3, adjust, Color.white );
                                    break;
                                case 1 :
                                    adjust.x += 22 * boardScale;
                                    Platform_Sprite_Draw ( UI_Button_Controller_4, adjust, Color.white );
                                    break;
                                default :
                                    adjust.x += 24 * boardScale;
                                    Platform_Sprite_Draw ( UI_Button_Controller_2, adjust, Color.white );
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // tool is being cursed around
                        for ( loop0 = 0; loop0 < 3; loop0++ )
                        {
                            Platform_Set_Energy_Bar_Active ( activeBoardIndex, ( byte ) loop0, false );
                        }

                        // The held-tool logic matches single player, except the paint bar is
                        // anchored at the board's boardStartingX and screenBottom.
                        curButtonSpriteTexture = players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].curIconTextureID ].tex1;
                        adjust.x = globalMousePositionX [ controllingPlayerIndex ] + players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].currentTool ].offSetX;
                        adjust.y = globalMousePositionY [ controllingPlayerIndex ] + players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].currentTool ].offSetY;
                        switch ( players [ activeBoardIndex ].currentTool )
                        {
                        case 0 : // paint brush
                            adjust.x = players [ activeBoardIndex ].boardStartingX;
                            adjust.y = players [ activeBoardIndex ].screenBottom;
                            Platform_Sprite_Draw ( texUI_Paint_Bar, adjust, Color.white );
                            switch ( players [ activeBoardIndex ].currentPaintBrushColor )
                            {
                            case 0 :
                                curIconTextureRotation = 1;
                                adjust.x += 87;
                                break;
                            case 1 :
                                curIconTextureRotation = 3;
                                adjust.x += 182;
                                break;
                            case 2 :
                                curIconTextureRotation = 4;
                                adjust.x += 280;
                                break;
                            case 3 :
                                curIconTextureRotation = 5;
                                adjust.x += 374;
                                break;
                            case 4 :
                                curIconTextureRotation = 0;
                                adjust.x += 471;
                                break;
                            default :
                                curIconTextureRotation = 2;
                                adjust.x += 568;
                                break;
                            }
                            adjust.y += 90;
                            scrollY = boardScale * mapExitButtonScale;
                            Platform_Sprite_Draw_Scaled_Rotated ( texFrame, adjust.x, adjust.y, Color.white, renderingRotation * PI_TIMES_2, scrollY, scrollY );
                            adjust.x = globalMousePositionX [ controllingPlayerIndex ] + players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].currentTool ].offSetX + 50f * boardScale; // adjust to taste
                            adjust.y = globalMousePositionY [ controllingPlayerIndex ] + players [ activeBoardIndex ].playerTools [ players [ activeBoardIndex ].currentTool ].offSetY;   // adjust to taste
                            Platform_Sprite_Draw ( curButtonSpriteTexture, adjust, Color.white ); //draw cursor
                            break;
                        case 1 : // hand
                            Platform_Sprite_Draw ( curButtonSpriteTexture, adjust, Color.white );
                            break;
                        case 2 : // hammer and toys
                            if ( players [ activeBoardIndex ].toolItemX > -1 && players [ activeBoardIndex ].toolItemX < BOARD_WIDTH && players [ activeBoardIndex ].toolItemY > -1 && players [ activeBoardIndex ].toolItemY < BOARD_HEIGHT )
                            {
                                if ( players [ activeBoardIndex ].boardSpaces [ players [ activeBoardIndex ].toolItemX, players [ activeBoardIndex ].toolItemY ].type != 2 )
                                {
                                    if ( ( loop0 = players [ activeBoardIndex ].boardSpaces [ players [ activeBoardIndex ].toolItemX, players [ activeBoardIndex ].toolItemY ].curItem ) < numBoardItems )
                                    {
                                        players [ activeBoardIndex ].items [ loop0 ].posX = adjust.x - boardSpaceAdjustX;
                                        players [ activeBoardIndex ].items [ loop0 ].posY = adjust.y - boardSpaceAdjustY;
                                    }
                                }
                                Render_Board_Piece ( activeBoardIndex, players [ activeBoardIndex ].toolItemX, players [ activeBoardIndex ].toolItemY, adjust.x - boardSpaceAdjustX, adjust.y - boardSpaceAdjustY );
                            }
                            Platform_Sprite_Draw ( curButtonSpriteTexture, adjust, Color.white ); // draw hammer
                            break;
                        }
                    }
                    // The list of toys still needed sits 720·boardScale right of the board, with
                    // scaled spacing and scaled sprites.
                    adjust.x = players [ activeBoardIndex ].boardStartingX + 720 * boardScale;
                    adjust.y = uiScoreY - 20 * boardScale;
                    for ( loop0 = 0; loop0 < numLevelToys; loop0++ )
                    {
                        loopIndex = levelToys [ loop0 ];
                        if ( levelToysNeeded [ loop0 ] > players [ activeBoardIndex ].levelToysMade [ loop0 ] ) // only render what is needed
                        {
                            for ( p2Loop = 0; p2Loop < toys [ loopIndex ].numPieces; p2Loop++ )
                            {
                                Platform_Sprite_Draw_Scaled ( toyPart [ loopIndex, p2Loop ], adjust.x, adjust.y, boardScale, boardScale, Color.white );
                            }
                            adjust.x += uiToySpacing * boardScale;
                        }
                    }
                }
                // For level types 0 and 2, one shared goal is shown centred at (665, 965) instead
                // of one per board.
                switch ( levelType )
                {
                case 0 :
                case 2 :
                    adjust.x = 665;
                    adjust.y = 965;
                    Platform_Sprite_Draw_Scaled_Rotated ( texUI_Objectives_Bar, adjust.x, adjust.y, Color.white, 0, boardScale, boardScale );
                    Game_Render_String_Centered ( uiStrings [ STRING_GOAL ] + pointsToClearLevel.ToString (), adjust.x + 230, adjust.y - 24, 0.44444f * boardScale, -1, 0 );
                    break;
                }
                activeBoardIndex = 0;
                break;
            }
            break;
        }
        // This runs after the scene switch, so it runs for every game state.
        Platform_Render_Onscreen_Text ();
        // Every slot holding a value below 17 is rendered, going from slot 16 down, so higher
        // slots are drawn first. Unlike the earlier scan, this does not stop at the first box.
        for ( loop0 = 16; loop0 > -1; loop0-- )
        {
            if ( ( loop1 = messageBoxRenderingOrder [ loop0 ] ) < 17 )
            {   // message boxes in front of user interface
                Render_Message_Box ( ( ushort ) loop1 );
            }
        }
        // Each player's own message box is drawn after the queued ones.
        for ( activeBoardIndex = 0; activeBoardIndex < 2; activeBoardIndex++ )
        {
            if ( players [ activeBoardIndex ].messageBox.active )
            {
                Render_Message_Box ( players [ activeBoardIndex ].curMessageBoxID );
            }
        }
        // Four pointers are drawn last, whatever the state or player count, each 19 right of its
        // stored position. pointer_1 is used while the button is down and pointer_0 otherwise.
        // Hidden cursors are skipped.
        for ( activeBoardIndex = 0; activeBoardIndex < 4; activeBoardIndex++ )
        {
            adjust.x = globalMousePositionX [ activeBoardIndex ] + 19;
            adjust.y = globalMousePositionY [ activeBoardIndex ];
            if ( cursorVisible [ activeBoardIndex ] ) { if ( !mouseDown [ activeBoardIndex ] ) { Platform_Sprite_Draw ( pointer_0, adjust, Color.white ); } else { Platform_Sprite_Draw ( pointer_1, adjust, Color.white ); } }
        }
    }
}
