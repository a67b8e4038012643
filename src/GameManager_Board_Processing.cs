/*
 * Advances one player's toy-factory board each frame through a state switch: normal play, bonus
 * setup, end-of-level score counting, summary, level over and a timed reshuffle. In play,
 * Process_Board calls Check_Board_For_Movement to move items toward empty spaces, exits and the
 * conveyor belt. It then repeatedly removes items flagged awaitingRemoval and, once the board is
 * still, looks for a legal move. State changes are only requested, through changeGameState and
 * toyFactoryNewGameState. Move detection trial-swaps each item with its right and lower neighbour,
 * counts matches, and swaps back before moving on.
 */
using UnityEngine;

public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener {

    /// <summary>
    /// Runs one frame of board logic for playerID. While paused it returns before any timer, state
    /// or sound work, so nothing advances. Otherwise it updates fields in players[playerID] and
    /// shared fields such as roundCurrentTime and pointsCountingTime, according to
    /// toyFactoryGameState.
    /// </summary>
    public void Process_Board(byte playerID) {
        if (paused) {
            return;
        }

        // Called on every unpaused frame before the state is examined, whatever the state.
        Update_Rejuvenation_Timer();

        byte itemIndex;
        ushort i, j;

        // The cases use the literal values 0 to 8; states 5, 6 and 7 do no work here beyond
        // reaching Process_Sounds at the end.
        switch (toyFactoryGameState) {
            case 0: // Game On
                Set_Controlling_Player(playerID);

                // Reshuffle mode runs a timed sequence on reshuffleTimer instead of normal play.
                // The else-if chain tests the latest step first, so each frame performs at most
                // one step: past 0.75 s the box-break animations start once, past 1.0 s the board
                // is reshuffled once, and past 2.0 s with the reshuffle done the box closes and
                // the mode ends. If one large frametime jumps the timer from 0.5 to 1.2, the
                // reshuffle runs first and the animations start on the next frame, because their
                // flag is still false.
                if (players[playerID].inReshuffleMode) {
                    if (players[playerID].reshuffleTimer > 2.0f && players[playerID].hasReshuffled) {
                        Close_Message_Box(MESSAGE_BOX_RESHUFFLE);

                        players[playerID].inReshuffleMode = false;
                    }
                    else if (players[playerID].reshuffleTimer > 1.0f && !players[playerID].hasReshuffled) {
                        ReShuffle_Board(playerID);
                        players[playerID].hasReshuffled = true;
                    }
                    else if (players[playerID].reshuffleTimer > 0.75f && !players[playerID].hasStartedReshuffleAnimation) {
                        // Walks every space and starts a box-break animation at the current
                        // position of each occupied non-toy-part item; toy parts get no animation.
                        for (i = 0; i < BOARD_WIDTH; i++) {
                            for (j = 0; j < BOARD_HEIGHT; j++) {
                                itemIndex = players[playerID].boardSpaces[i, j].curItem;

                                // A curItem at or above numBoardItems marks an empty space, and
                                // numBoardItems itself is written as the empty marker when an item
                                // leaves a space, so this test guards every items[] lookup.
                                if (itemIndex < numBoardItems) {
                                    if (players[playerID].items[itemIndex].type != ITEM_TYPE_TOY_PART) {
                                        Start_Animation(players[playerID].items[itemIndex].posX, players[playerID].items[itemIndex].posY, 1.0f, 1.0f, 0, boxBreakAnimations[curBoxBreakAnimation]);
                                    }
                                }
                            }
                        }

                        players[playerID].hasStartedReshuffleAnimation = true;
                    }

                    // The timer advances after the checks, so a step is taken on the frame after
                    // its threshold is passed. The return skips tool regeneration, movement,
                    // removal and Process_Sounds on every reshuffle frame.
                    players[playerID].reshuffleTimer += frametime;
                    return;
                }
                else {
                    // Outside reshuffle mode, tools are regenerated first. curIconTextureID then
                    // becomes the index of the first active tool among the three, or -1 when none
                    // is active; with only tool 2 active it becomes 2.
                    Regenerate_Tools(playerID, controllingPlayerIndex);
                    players[playerID].curIconTextureID = -1;
                    for (i = 0; i < 3; i++) {
                        if (players[playerID].playerTools[i].isActive) {
                            players[playerID].curIconTextureID = (sbyte)i;
                            break;
                        }
                    }

                    // While timed removals are counting down, that check replaces movement, so no
                    // item moves on such a frame.
                    if (players[playerID].itemsCountingDownToBeRemoved) {
                        Check_For_Pieces_With_Timed_Removed(playerID);
                    } else {
                        Check_Board_For_Movement(playerID);
                    }

                    // checkForCollisions is raised by Check_Board_For_Movement only on the frame
                    // the board goes from moving to still, and it is cleared here so collisions
                    // are checked once per settle.
                    if (players[playerID].checkForCollisions) {
                        Check_For_Collisions(playerID);
                        players[playerID].checkForCollisions = false;
                    }

                    // The board counts as settled only when nothing moves and no removal,
                    // immediate or timed, is pending. Then toys may be created and the cascade
                    // multiplier returns to 0. A move search runs, which may start an automatic
                    // shuffle, and every space's barricadeBrokenThisRound flag is cleared.
                    if (players[playerID].boardInMotion == 0 && !players[playerID].needToRemoveItems && !players[playerID].itemsCountingDownToBeRemoved) {
                        players[playerID].okToCreateToy = true;
                        players[playerID].pointsMultiplier = 0;
                        if (!players[playerID].needToRemoveItems) {
                            Check_For_Possible_Moves(playerID);
                        }
                        for (i = 0; i < BOARD_WIDTH; i++) {
                            for (j = 0; j < BOARD_HEIGHT; j++) {
                                players[playerID].boardSpaces[i, j].barricadeBrokenThisRound = false;
                            }
                        }
                    }

                    // For immediate removals, sounds 0 and 2 play once, then the whole board is
                    // scanned and Item_Removed is called for each item flagged awaitingRemoval,
                    // with its awaitingRemovalPrimary flag. The flag is cleared before each pass,
                    // so the loop repeats only if an Item_Removed call sets needToRemoveItems
                    // again during that pass.
                    if (players[playerID].needToRemoveItems) {
                        Game_Game_Play_Sound(0);
                        Game_Game_Play_Sound(2);

                        while (players[playerID].needToRemoveItems) {
                            players[playerID].needToRemoveItems = false;

                            for (i = 0; i < BOARD_WIDTH; i++) {
                                for (j = 0; j < BOARD_HEIGHT; j++) {
                                    // NULL spaces are skipped, whatever their curItem holds.
                                    if (players[playerID].boardSpaces[i, j].type != BOARD_SPACE_TYPE_NULL) {
                                        itemIndex = players[playerID].boardSpaces[i, j].curItem;

                                        if (itemIndex < numBoardItems) {
                                            if (players[playerID].items[itemIndex].awaitingRemoval) {
                                                Item_Removed(playerID, i, j, players[playerID].items[itemIndex].awaitingRemovalPrimary);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Each cascade that ends without timed removals raises the multiplier by
                        // one, capped at 4. From 0 it goes 1, 2, 3, 4, and a fifth cascade
                        // computes 5, which is set back to 4. It returns to 0 only when the board
                        // settles.
                        if (!players[playerID].itemsCountingDownToBeRemoved) {
                            if (++(players[playerID].pointsMultiplier) >= 5) {
                                players[playerID].pointsMultiplier = 4;
                            }
                        }
                    } else {
                        // With no removal this frame, level completion is checked first and takes
                        // priority over the single-player levelOver case. On completion the text
                        // is placed 55 and 323 units from the board origin plus the global
                        // adjustments, and the reshuffle box is closed.
                        Is_Level_Complete(playerID);

                        if (players[playerID].levelComplete) {
                            changeGameState = true;
                            toyFactoryNewGameState = GAME_STATE_LEVEL_COMPLETE_CLEARING_BOARD;

                            Game_Game_Play_Sound(12);
                            Add_Onscreen_Text(players[playerID].boardStartingX + 55.0f + boardSpaceAdjustX, players[playerID].boardStartingY + 323.0f + boardSpaceAdjustY, (byte)Add_Onscreen_Text_Index.TEXT_CEREBRITOYS_COMPLETE);
                            Close_Message_Box(MESSAGE_BOX_RESHUFFLE);
                        }
                        else if (gameMode == (byte)Game_Mode.SINGLE_PLAYER && levelOver) {
                            changeGameState = true;
                            toyFactoryNewGameState = GAME_STATE_SHOW_LEVEL_OVER;
                        }
                    }
                }
                break;
            // This state runs every frame until the on-screen text expires, so the unlock below
            // repeats, changing nothing after its first frame. countingTimer is zeroed so that the
            // first tick of the counting state fires on its first frame.
            case 1: // Bonuses
                Platform_Clear_Particles();

                // UNLOCK NEXT LEVEL:
                players[playerID].countingTimer = 0;
                // gameLevels is written only for newLevel below 55, while maxUnlockedLevel is
                // compared separately. showUnlockLevel is raised only on the frame that first
                // increases maxUnlockedLevel.
                ushort newLevel = (ushort)(gameLevel + 1);
                if (newLevel < 55) {
                    gameLevels[newLevel].unlocked = true;
                    curButtonMapLevel = newLevel;
                }
                if (newLevel > maxUnlockedLevel) {
                    maxUnlockedLevel = newLevel;
                    showUnlockLevel = true;
                }

                // Wait until on-screen text goes away
                if (onscreenTextTimer < 0) {
                    changeGameState = true;
                    toyFactoryNewGameState = GAME_STATE_LEVEL_COMPLETE_COUNTING_SCORE;

                    // Points for amount of moves left on board
                    players[playerID].pointsCountingMultiplier = 1;
                    // pointsCountingMultiplier starts at 1 and sets how many moves are counted per
                    // tick, so a long countdown takes about 13 ticks. With 30 moves, Mathf.Ceil(30
                    // / 13f) gives 3, so the counting state removes 3 moves per tick and finishes
                    // in 10 ticks. Thirteen moves or fewer keep the multiplier at 1.
                    if (players[playerID].numMoves > 0 && pointsForRemainingMove > 0) {
                        pointsCountingTime = 0.15f;

                        if (players[playerID].numMoves > 13) {
                            players[playerID].pointsCountingMultiplier = (ushort)Mathf.Ceil(players[playerID].numMoves / 13f);     // 13 move counts down for each round
                        }
                    }
                    
                    // Points for time left on board
                    if (roundCurrentTime > 0 && pointsForRemainingSeconds > 0) {
                        // Time uses the same multiplier field and is handled after moves. When
                        // both apply, pointsCountingTime becomes 0.1, and the multiplier is
                        // replaced only if roundCurrentTime is above 130; otherwise the moves
                        // multiplier also drives the time countdown. With roundCurrentTime at 260
                        // the multiplier is 260 / 13 = 20, so the first tick removes 200 and the
                        // remaining 60 go 10 per tick, seven ticks in all.
                        pointsCountingTime = 0.1f;
                        if ((roundCurrentTime / 10f) > 13) {
                            players[playerID].pointsCountingMultiplier = (ushort)Mathf.Ceil(roundCurrentTime / 13);     // 13s time counts down for each round
                        }
                    }
                }
                break;
            // Leftover moves are counted into the score first and leftover time after. Each tick
            // fires when countingTimer drops to zero, plays sound 4 and re-arms the timer with
            // pointsCountingTime. Both countdowns require single-player mode, so in any other mode
            // the state moves straight to the score display.
            case 2: // Continue if time and moves remain
                Set_Controlling_Player(playerID);
                Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_LEVEL_COMPLETE, false);

                // Counting down moves remaining on the board
                if (gameMode == (byte)Game_Mode.SINGLE_PLAYER && players[playerID].numMoves > 0 && pointsForRemainingMove > 0) {
                    players[playerID].countingTimer -= frametime;

                    if (players[playerID].countingTimer <= 0.0f) {
                        Game_Game_Play_Sound(4);
                        players[playerID].countingTimer = pointsCountingTime;

                        // Whole multiplier batches are taken while enough moves remain, then
                        // single moves. With 7 moves and a multiplier of 3, ticks remove 3, 3 and
                        // then 1, adding pointsForRemainingMove times 3, 3 and 1.
                        if (players[playerID].numMoves >= players[playerID].pointsCountingMultiplier) {
                            if (gameMode == (byte)Game_Mode.SINGLE_PLAYER) {
                                playerScoreSP[controllingPlayerIndex] += pointsForRemainingMove * players[playerID].pointsCountingMultiplier;
                            } else {
                                playerScoreMP[controllingPlayerIndex] += pointsForRemainingMove * players[playerID].pointsCountingMultiplier;
                            }
                            players[playerID].numMoves -= players[playerID].pointsCountingMultiplier;
                        }
                        else {
                            if (gameMode == (byte)Game_Mode.SINGLE_PLAYER) {
                                playerScoreSP[controllingPlayerIndex] += pointsForRemainingMove;
                            }
                            else {
                                playerScoreMP[controllingPlayerIndex] += pointsForRemainingMove;
                            }

                            --(players[playerID].numMoves);
                        }
                    }
                }
                // Counting down time remaining
                else if (gameMode == (byte)Game_Mode.SINGLE_PLAYER && roundCurrentTime > 0 && pointsForRemainingSeconds > 0) {
                    players[playerID].countingTimer -= frametime;

                    if (players[playerID].countingTimer <= 0) {
                        Game_Game_Play_Sound(4);
                        players[playerID].countingTimer = pointsCountingTime;

                        // Time is counted in steps of 10 units, multiplied while at least 10 times
                        // the multiplier remains. Each tick scores pointsForRemainingSeconds times
                        // the multiplier, or once for a single step.
                        if (roundCurrentTime >= (10 * players[playerID].pointsCountingMultiplier)) {
                            if (gameMode == (byte)Game_Mode.SINGLE_PLAYER) {
                                playerScoreSP[controllingPlayerIndex] += pointsForRemainingSeconds * players[playerID].pointsCountingMultiplier;
                            } else {
                                playerScoreMP[controllingPlayerIndex] += pointsForRemainingSeconds * players[playerID].pointsCountingMultiplier;
                            }

                            roundCurrentTime -= 10 * players[playerID].pointsCountingMultiplier;
                        }
                        else {
                            if (gameMode == (byte)Game_Mode.SINGLE_PLAYER) {
                                playerScoreSP[controllingPlayerIndex] += pointsForRemainingSeconds;
                            }
                            else {
                                playerScoreMP[controllingPlayerIndex] += pointsForRemainingSeconds;
                            }
                            roundCurrentTime -= 10;
                        }

                        // A single step can overshoot when the remainder is not a multiple of 10:
                        // 5 - 10 gives -5, so the value is clamped to 0 and the condition above
                        // ends the countdown.
                        if (roundCurrentTime < 0) {
                            roundCurrentTime = 0;
                        }
                    }
                }
                else {
                    // Reached when neither countdown applies: both remainders are used up, their
                    // point values are zero, or the mode is not single-player.
                    needToSaveGameData = true;  // save once at end of game
                    changeGameState = true;
                    toyFactoryNewGameState = GAME_STATE_LEVEL_COMPLETE_SHOW_SCORE;
                }
                break;
            case 3: // Level Summary
                // Re-enables the level-complete next button on every frame this state is active.
                enableLevelCompleteNextButton = true;
                Set_Button_Status(29, 29, true);
                break;
            case 4: // No More Moves, End Game
                // Closes any reshuffle box, holds screen changes for SCREEN_CHANGE_WAIT_TIME plus
                // 0.4 s, shows the retry box and requests the level-over state.
                Set_Controlling_Player(playerID);
                Close_Message_Box(MESSAGE_BOX_RESHUFFLE);

                screenChangeWaitTimer = SCREEN_CHANGE_WAIT_TIME + 0.4f;
                Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_RETRY_LEVEL, false);
                changeGameState = true;
                toyFactoryNewGameState = GAME_STATE_LEVEL_OVER;
                break;
            case 5: // Make Multiplayer Decision
                break;
            case 6: // Don't Reshuffle
                break;
            case 7: // Reshuffle
                break;
            // Runs the same timed reshuffle as reshuffle mode in state 0, with the same thresholds
            // and one step per frame. It finishes by requesting GAME_STATE_NORMAL_PLAY instead of
            // clearing inReshuffleMode, and it breaks rather than returns, so Process_Sounds still
            // runs on these frames.
            case 8: // Reshuffle Animation
                if (players[playerID].reshuffleTimer > 2.0f && players[playerID].hasReshuffled) {
                    Close_Message_Box(MESSAGE_BOX_RESHUFFLE);

                    changeGameState = true;
                    toyFactoryNewGameState = GAME_STATE_NORMAL_PLAY;
                }
                else if (players[playerID].reshuffleTimer > 1.0f && !players[playerID].hasReshuffled) {
                    ReShuffle_Board(playerID);
                    players[playerID].hasReshuffled = true;
                }
                else if (players[playerID].reshuffleTimer > 0.75f && !players[playerID].hasStartedReshuffleAnimation) {
                    for (i = 0; i < BOARD_WIDTH; i++) {
                        for (j = 0; j < BOARD_HEIGHT; j++) {
                            itemIndex = players[playerID].boardSpaces[i, j].curItem;

                            if (itemIndex < numBoardItems) {
                                if (players[playerID].items[itemIndex].type != ITEM_TYPE_TOY_PART) {
                                    Start_Animation(players[playerID].items[itemIndex].posX, players[playerID].items[itemIndex].posY, 1.0f, 1.0f, 0, boxBreakAnimations[curBoxBreakAnimation]);
                                }
                            }
                        }
                    }

                    players[playerID].hasStartedReshuffleAnimation = true;
                }

                // Advanced after the checks, as in state 0, so each step lands on the frame after
                // its threshold is crossed.
                players[playerID].reshuffleTimer += frametime;
                break;
        }

        // Reached by every state except the reshuffle-mode return in state 0.
        Process_Sounds();
    }

    /// <summary>
    /// Moves one player's items for one frame. It starts toy parts on exit spaces toward the belt,
    /// advances the belt, refills columns and moves at-rest items straight into empty targets. When
    /// the board is still, it allows one diagonal move, then integrates every moving item and
    /// detects arrival. boardWasInMotion carries the final boardInMotion to the next frame.
    /// </summary>
    public void Check_Board_For_Movement(byte playerID) {
        bool playSound = false;
        bool setCollisionDetect;
        bool conveyorItemsInMotion = false;
        byte itemIndex = 0;
        int i, j;
        int dx = -1, dy = -1;

        // Recounted from zero on each call: tape spaces whose breakStatus is non-zero.
        players[playerID].numTapeReamaing = 0;

        for (i = 0; i < BOARD_WIDTH; i++) {
            for (j = 0; j < BOARD_HEIGHT; j++) {
                // A toy part with a real value on an exit space is sent toward that space's exitX
                // at belt height along the exit vector. exitingBoard makes the arrival check below
                // remove it rather than park it. Items already moving are left alone, so the
                // launch happens once.
                if (players[playerID].boardSpaces[i,j].type == BOARD_SPACE_TYPE_EXIT) {
                    itemIndex = players[playerID].boardSpaces[i, j].curItem;
                    if (itemIndex < numBoardItems && players[playerID].items[itemIndex].type == ITEM_TYPE_TOY_PART) {
                        if (players[playerID].items[itemIndex].value != ITEM_NULL_VALUE) {
                            if (!players[playerID].items[itemIndex].inMotion) {
                                // Start moving
                                players[playerID].items[itemIndex].speed = ITEM_BASE_SPEED;
                                players[playerID].items[itemIndex].acceleration = FALLING_PIECE_ACCELERATION;

                                players[playerID].items[itemIndex].inMotion = true;
                                players[playerID].items[itemIndex].exitingBoard = true;
                                players[playerID].items[itemIndex].goalX = players[playerID].boardSpaces[i, j].exitX;
                                players[playerID].items[itemIndex].goalY = conveyorBeltY;
                                players[playerID].items[itemIndex].vecX = players[playerID].boardSpaces[i, j].vecEx;
                                players[playerID].items[itemIndex].vecY = players[playerID].boardSpaces[i, j].vecEy;
                            }
                        }
                    }
                }

                if (players[playerID].boardSpaces[i,j].isTape && players[playerID].boardSpaces[i,j].breakStatus != 0) {
                    players[playerID].numTapeReamaing++;
                }
            }
        }

        // CONVEYOR BELT
        for (i = 0; i < 6; i++) {
            // There are six belt slots, and any occupied slot marks the board as moving for the
            // diagonal gate below. A slot with removeTimer above 1 slides left at ITEM_BASE_SPEED
            // without boardScale. Past conveyorBeltX it jumps to just left of the board, its timer
            // becomes 0.5, and an animation, sound 15 and a one-second gameOverPauseTime start.
            // Slots at 1 or below only count down and are cleared at zero with sound 3; at 60
            // frames per second, 0.5 lasts about 30 frames.
            if (players[playerID].conveyorBeltItems[i].value != ITEM_NULL_VALUE) {
               players[playerID].boardInMotion = 1;

                if (players[playerID].conveyorBeltItems[i].removeTimer > 1f) {
                    players[playerID].conveyorBeltItems[i].posX -= ITEM_BASE_SPEED * frametime;
                    conveyorItemsInMotion = true;

                    if (players[playerID].conveyorBeltItems[i].posX <= players[playerID].conveyorBeltX) {
                        players[playerID].conveyorBeltItems[i].posX = players[playerID].boardStartingX - itemSpacing;
                        players[playerID].conveyorBeltItems[i].removeTimer = 0.5f;

                        Start_Animation(players[playerID].conveyorBeltX - 100, conveyorBeltY - 440, 5.0f, 5.0f, 0, 4);
                        gameOverPauseTime = 1.0f;

                        Game_Game_Play_Sound(15);
                    }
                }
                else {
                    players[playerID].conveyorBeltItems[i].removeTimer -= frametime;
                    if (players[playerID].conveyorBeltItems[i].removeTimer <= 0.0f) {
                        players[playerID].conveyorBeltItems[i].value = ITEM_NULL_VALUE;
                        Game_Game_Play_Sound(3);
                    }
                }
            }
        }

        // The belt texture offset scrolls only while a slot slides, and it wraps by one
        // conveyorBeltWidth: with a width of 100, -101 becomes -1.
        if (conveyorItemsInMotion) {
            players[playerID].playingConveyorSound = true;
            curConveyorBeltPosition -= (ITEM_BASE_SPEED * frametime);
            if (curConveyorBeltPosition < -conveyorBeltWidth) {
                curConveyorBeltPosition += conveyorBeltWidth;
            }
        }
        else {
            players[playerID].playingConveyorSound = false;
        }

        // Columns whose entrance value is below 9 are passed to Game_Fill_Board with that value; a
        // value of 9 or more leaves the column unfilled.
        for (i = 0; i < BOARD_WIDTH; i++) {
            if (boardSpaceEntrances[i] < 9) {
                Game_Fill_Board(playerID, (byte)i, boardSpaceEntrances[i]);
            }
        }

        // CHECK IF MOVEMENT IS NEEDED
        for (i = 0; i < BOARD_WIDTH; i++) {
            // For straight moves, space types 0 and 3 may push their item to the space named by
            // moveDx and moveDy. Type 1 only parks stopped items, and other types are ignored.
            for (j = 0; j < BOARD_HEIGHT; j++) {
                switch (players[playerID].boardSpaces[i,j].type) {
                    case 0:
                    case 3:
                        if ((itemIndex = players[playerID].boardSpaces[i, j].curItem) < numBoardItems) {
                            // An item qualifies when it is at rest or has just arrived with
                            // itemStopped set. An arrived item keeps falling without losing speed,
                            // since speed and acceleration are reset only when inMotion was false.
                            if (!players[playerID].items[itemIndex].inMotion || players[playerID].items[itemIndex].itemStopped) {
                                setCollisionDetect = false;

                                // A -1 in either coordinate means no target, and the target must
                                // be empty. The assignments inside the condition stop at the first
                                // false test, but dx and dy are used only when every test passes.
                                if ((dx = players[playerID].boardSpaces[i, j].moveDx) > -1 && (dy = players[playerID].boardSpaces[i, j].moveDy) > -1 && players[playerID].boardSpaces[dx, dy].curItem >= numBoardItems) {
                                    players[playerID].boardInMotion = 1;
                                    setCollisionDetect = true;
                                    players[playerID].items[itemIndex].vecX = players[playerID].boardSpaces[i, j].vecDx;
                                    players[playerID].items[itemIndex].vecY = players[playerID].boardSpaces[i, j].vecDy;
                                }

                                if (setCollisionDetect) {
                                    // The source is emptied and the target claimed at once, so
                                    // later spaces in this scan see it occupied. If the scan
                                    // reaches the item again at its new space, it is skipped
                                    // because it is now moving and not stopped. An item therefore
                                    // moves at most one space per scan.
                                    players[playerID].boardSpaces[i,j].curItem = numBoardItems;
                                    players[playerID].boardSpaces[dx, dy].curItem = itemIndex;
                                    players[playerID].items[itemIndex].x = (ushort)dx;
                                    players[playerID].items[itemIndex].y = (ushort)dy;
                                    players[playerID].items[itemIndex].goalX = players[playerID].boardSpaces[dx, dy].posX;
                                    players[playerID].items[itemIndex].goalY = players[playerID].boardSpaces[dx, dy].posY;
                                    players[playerID].items[itemIndex].playSoundOnStop = true;
                                    players[playerID].items[itemIndex].itemStopped = false;

                                    if (!players[playerID].items[itemIndex].inMotion) {
                                        players[playerID].items[itemIndex].inMotion = true;
                                        players[playerID].items[itemIndex].speed = ITEM_BASE_SPEED;
                                        players[playerID].items[itemIndex].acceleration = FALLING_PIECE_ACCELERATION;
                                    }
                                }
                                else if (players[playerID].items[itemIndex].itemStopped) {
                                    playSound = true;
                                    players[playerID].items[itemIndex].inMotion = false;
                                    players[playerID].items[itemIndex].itemStopped = false;
                                    players[playerID].items[itemIndex].playSoundOnStop = false;
                                    players[playerID].items[itemIndex].posX = players[playerID].items[itemIndex].goalX;
                                    players[playerID].items[itemIndex].posY = players[playerID].items[itemIndex].goalY;
                                }
                            }
                        }
                        break;
                    // Type 1 spaces never start a move; they only park items that have stopped
                    // there.
                    case 1:
                        if ((itemIndex = players[playerID].boardSpaces[i, j].curItem) < numBoardItems && players[playerID].items[itemIndex].itemStopped) {
                            playSound = true;
                            players[playerID].items[itemIndex].inMotion = false;
                            players[playerID].items[itemIndex].itemStopped = false;
                            players[playerID].items[itemIndex].playSoundOnStop = false;
                            players[playerID].items[itemIndex].posX = players[playerID].items[itemIndex].goalX;
                            players[playerID].items[itemIndex].posY = players[playerID].items[itemIndex].goalY;
                        }
                        break;
                }
            }
        }

        // Diagonal moves are tried only when no item was moving at the end of the last frame, no
        // belt slot is occupied and no straight move started this frame. Left is tried before
        // right, and the first success ends the scan, so at most one diagonal move starts per
        // frame.
        if (players[playerID].boardWasInMotion == 0 && players[playerID].boardInMotion == 0) {
            for (i = 0; i < BOARD_WIDTH; i++) {
                for (j = 0; j < BOARD_HEIGHT; j++) {
                    switch (players[playerID].boardSpaces[i, j].type) {
                        case 0:
                        case 3:
                            if ((itemIndex = players[playerID].boardSpaces[i, j].curItem) < numBoardItems) {
                                if (!players[playerID].items[itemIndex].inMotion || players[playerID].items[itemIndex].itemStopped) {
                                    setCollisionDetect = false;

                                    if ((dx = players[playerID].boardSpaces[i, j].moveLx) > -1 && (dy = players[playerID].boardSpaces[i, j].moveLy) > -1 && players[playerID].boardSpaces[dx, dy].curItem >= numBoardItems) {
                                        setCollisionDetect = true;
                                        players[playerID].items[itemIndex].vecX = players[playerID].boardSpaces[i, j].vecLx;
                                        players[playerID].items[itemIndex].vecY = players[playerID].boardSpaces[i, j].vecLy;
                                    }
                                    else if ((dx = players[playerID].boardSpaces[i, j].moveRx) > -1 && (dy = players[playerID].boardSpaces[i, j].moveRy) > -1 && players[playerID].boardSpaces[dx, dy].curItem >= numBoardItems) {
                                        setCollisionDetect = true;
                                        players[playerID].items[itemIndex].vecX = players[playerID].boardSpaces[i, j].vecRx;
                                        players[playerID].items[itemIndex].vecY = players[playerID].boardSpaces[i, j].vecRy;
                                    }

                                    if (setCollisionDetect) {
                                        players[playerID].boardSpaces[i, j].curItem = numBoardItems;
                                        players[playerID].boardSpaces[dx, dy].curItem = itemIndex;
                                        players[playerID].items[itemIndex].x = (ushort)dx;
                                        players[playerID].items[itemIndex].y = (ushort)dy;
                                        players[playerID].items[itemIndex].goalX = players[playerID].boardSpaces[dx, dy].posX;
                                        players[playerID].items[itemIndex].goalY = players[playerID].boardSpaces[dx, dy].posY;
                                        players[playerID].items[itemIndex].playSoundOnStop = true;
                                        players[playerID].items[itemIndex].itemStopped = false;

                                        if (!players[playerID].items[itemIndex].inMotion) {
                                            players[playerID].items[itemIndex].inMotion = true;
                                            players[playerID].items[itemIndex].speed = ITEM_BASE_SPEED;
                                            players[playerID].items[itemIndex].acceleration = FALLING_PIECE_ACCELERATION;
                                        }

                                        // No need to check the rest of the board
                                        i = 9;
                                        // Setting i and j to 9 ends both loops after their
                                        // increments, provided BOARD_WIDTH and BOARD_HEIGHT are at
                                        // most 10.
                                        j = 9;
                                    }
                                    else if (players[playerID].items[itemIndex].itemStopped) {
                                        playSound = true;
                                        players[playerID].items[itemIndex].inMotion = false;
                                        players[playerID].items[itemIndex].itemStopped = false;
                                        players[playerID].items[itemIndex].playSoundOnStop = false;
                                        players[playerID].items[itemIndex].posX = players[playerID].items[itemIndex].goalX;
                                        players[playerID].items[itemIndex].posY = players[playerID].items[itemIndex].goalY;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        // One landing sound plays per frame, however many items were parked.
        if (playSound) {
            Game_Game_Play_Sound(1);
        }

        // MOVE ONLY THE BOXES THAT CAN MOVE
        players[playerID].boardInMotion = 0;
        // Each moving item takes a constant-acceleration step per frame: d = v*boardScale*vec*dt +
        // 0.5*a*dt^2*vec, then v += a*dt and a += FALLING_PIECE_ACCELERATION_CHANGE*dt, so the
        // acceleration itself grows. With dt at 0.02, moveConst is 0.0002. The acceleration term
        // is not multiplied by boardScale.
        float moveConst = 0.5f * frametime * frametime;                 // (1/2)(delta time)^2
        float accelChange = FALLING_PIECE_ACCELERATION_CHANGE * frametime;

        for (i = 0; i < numBoardItems; i++) {
            if (players[playerID].items[i].inMotion) {
                // boardInMotion was reset to 0 just above and is rebuilt here from moving items
                // only. The values set earlier served only the diagonal gate, so an occupied belt
                // alone does not leave the board marked as moving.
                players[playerID].boardInMotion = 1;

                players[playerID].items[i].posX += players[playerID].items[i].speed * boardScale * players[playerID].items[i].vecX * frametime + moveConst * players[playerID].items[i].acceleration * players[playerID].items[i].vecX;
                players[playerID].items[i].posY += players[playerID].items[i].speed * boardScale * players[playerID].items[i].vecY * frametime + moveConst * players[playerID].items[i].acceleration * players[playerID].items[i].vecY;

                // d = ( initial velocity ) (delta time) + (1/2)(acceleration)(delta time)^2

                // v_n = v_0 + accel * t   where v_0 = initial velocity, accel = acceleration, and t = time
                players[playerID].items[i].speed += players[playerID].items[i].acceleration * frametime;
                players[playerID].items[i].acceleration += accelChange;

                float distX = players[playerID].items[i].goalX - players[playerID].items[i].posX;
                float distY = players[playerID].items[i].goalY - players[playerID].items[i].posY;

                // An item has arrived when it is within 0.5 units of its goal on both axes, or
                // when it has overshot, meaning the remaining distance on an axis points against
                // the travel vector. Moving down with vecY 1 toward goalY 100, a posY of 103 gives
                // distY -3, opposite in sign, so the item counts as arrived and is snapped back to
                // 100.
                if ((Mathf.Abs(players[playerID].items[i].goalX - players[playerID].items[i].posX) < 0.5f &&
                    Mathf.Abs(players[playerID].items[i].goalY - players[playerID].items[i].posY) < 0.5f) ||
                    (Sign(distX) != Sign(players[playerID].items[i].vecX) || Sign(distY) != Sign(players[playerID].items[i].vecY))) {

                    // Exiting items are removed through Item_Removed with a false primary flag.
                    // Items that should make a sound are marked itemStopped but stay inMotion, so
                    // the next scan either moves them on or parks them, and all other items simply
                    // stop. Every arrived item snaps to its goal.
                    if (players[playerID].items[i].exitingBoard) {
                        Item_Removed(playerID, players[playerID].items[i].x, players[playerID].items[i].y, false);
                    } else if (players[playerID].items[i].playSoundOnStop) {
                        players[playerID].items[i].itemStopped = true;
                    } else {
                        players[playerID].items[i].inMotion = false;
                    }
                    players[playerID].items[i].posX = players[playerID].items[i].goalX;
                    players[playerID].items[i].posY = players[playerID].items[i].goalY;
                }
            }
        }

        // The moving-to-still edge raises checkForCollisions once for Process_Board.
        if (players[playerID].boardWasInMotion == 1 && players[playerID].boardInMotion == 0) {
            players[playerID].checkForCollisions = true;
        }

        // Kept for the next frame's diagonal gate and edge check.
        players[playerID].boardWasInMotion = players[playerID].boardInMotion;
    }

    /// <summary>
    /// Looks for any legal move once the board is still and no timed removal is pending. A move
    /// exists when a cell and its right or lower neighbour can combine as toy parts, or either one
    /// holds a level-5 power-up. Swapping them so that Count_Matching_Items reports a count above 1
    /// at either moved cell also counts as a move. preventAutoShuffle starts true, the first move
    /// found clears it and ends the scan, and if it stays true InitializeShuffle(playerID, true)
    /// starts a shuffle.
    /// </summary>
    public void Check_For_Possible_Moves(byte playerID) {
        bool preventAutoShuffle = false;
        byte itemA, itemB, matchesOfThree, matchesOfFour;

        if (players[playerID].boardInMotion == 0 && !players[playerID].itemsCountingDownToBeRemoved) {
            preventAutoShuffle = true;

            for (ushort i = 0; i < BOARD_WIDTH; i++) {
                for (ushort j = 0; j < BOARD_HEIGHT; j++) {
                    players[playerID].boardSpaces[i, j].barricadeBrokenThisRound = false;

                    // Barricade flags are cleared as the scan goes, so cells after an early exit
                    // keep theirs; Process_Board clears every flag right after this call. Null,
                    // barricade and pallet spaces neither start nor receive a swap.
                    if (players[playerID].boardSpaces[i, j].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[i, j].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[i, j].type != BOARD_SPACE_TYPE_PALLET) {
                        if ((itemA = players[playerID].boardSpaces[i, j].curItem) < numBoardItems) {
                            // CHECK RIGHT
                            int dx;
                            // Only columns below 8 have a right neighbour checked, and only rows
                            // below 8 have a lower one.
                            if (i < 8) {
                                dx = i + 1;
                                if (players[playerID].boardSpaces[dx, j].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[dx, j].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[dx, j].type != BOARD_SPACE_TYPE_PALLET) {
                                    if ((itemB = players[playerID].boardSpaces[dx, j].curItem) < numBoardItems) {
                                        if (Toy_Parts_Can_Combine(playerID, itemA, itemB) || players[playerID].items[itemA].type == ITEM_TYPE_POWERUP_LVL_5 || players[playerID].items[itemB].type == ITEM_TYPE_POWERUP_LVL_5) {
                                            preventAutoShuffle = false;
                                            // The break leaves the row loop, and i = 9 ends the
                                            // column loop after its increment, which also skips
                                            // the lower-neighbour check.
                                            i = 9;
                                            break;
                                        }

                                        // In the trial swap, itemA sits at dx and itemB at (i, j),
                                        // so each is matched at its new cell with its own value,
                                        // type and collisionMask. A match needs both a true result
                                        // and a count above 1.
                                        Swap_Items(playerID, i, j, (ushort)dx, j, false);

                                        if ((Count_Matching_Items(playerID, (ushort)dx, j, players[playerID].items[itemA].value, players[playerID].items[itemA].type, players[playerID].items[itemA].collisionMask, out matchesOfThree, out matchesOfFour) && (matchesOfThree > 1 || matchesOfFour > 1)) ||
                                            (Count_Matching_Items(playerID, i, j, players[playerID].items[itemB].value, players[playerID].items[itemB].type, players[playerID].items[itemB].collisionMask, out matchesOfThree, out matchesOfFour) && (matchesOfThree > 1 || matchesOfFour > 1))) {
                                            preventAutoShuffle = false;
                                            // Swapping the same pair again restores the board
                                            // before leaving, and the swap after the test does the
                                            // same when no match is found. Every path therefore
                                            // calls Swap_Items an even number of times.
                                            Swap_Items(playerID, i, j, (ushort)dx, j, false);
                                            i = 9;
                                            break;
                                        }

                                        Swap_Items(playerID, i, j, (ushort)dx, j, false);
                                    }
                                }
                            }

                            // CHECK DOWN
                            if (j < 8) {
                                // dx is reused here as the row index of the lower neighbour; the
                                // tests mirror the right-hand check.
                                dx = j + 1;
                                if (players[playerID].boardSpaces[i, dx].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[i, dx].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[i, dx].type != BOARD_SPACE_TYPE_PALLET) {
                                    if ((itemB = players[playerID].boardSpaces[i, dx].curItem) < numBoardItems) {
                                        if (Toy_Parts_Can_Combine(playerID, itemA, itemB) || players[playerID].items[itemA].type == ITEM_TYPE_POWERUP_LVL_5 || players[playerID].items[itemB].type == ITEM_TYPE_POWERUP_LVL_5) {
                                            preventAutoShuffle = false;
                                            i = 9;
                                            break;
                                        }

                                        Swap_Items(playerID, i, j, i, (ushort)dx, false);

                                        if ((Count_Matching_Items(playerID, i, (ushort)dx, players[playerID].items[itemA].value, players[playerID].items[itemA].type, players[playerID].items[itemA].collisionMask, out matchesOfThree, out matchesOfFour) && (matchesOfThree > 1 || matchesOfFour > 1)) ||
                                            (Count_Matching_Items(playerID, i, j, players[playerID].items[itemB].value, players[playerID].items[itemB].type, players[playerID].items[itemB].collisionMask, out matchesOfThree, out matchesOfFour) && (matchesOfThree > 1 || matchesOfFour > 1))) {
                                            preventAutoShuffle = false;
                                            Swap_Items(playerID, i, j, i, (ushort)dx, false);
                                            i = 9;
                                            break;
                                        }

                                        Swap_Items(playerID, i, j, i, (ushort)dx, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // True here means the whole scan found no move.
            if (preventAutoShuffle) {
                InitializeShuffle(playerID, true);
            }
        }
    }

    /// <summary>
    /// Applies the same neighbour tests as Check_For_Possible_Moves, but with no still-board
    /// precondition, no barricade clearing and no shuffle. It returns true at the first move found,
    /// undoing any trial swap first. The extra braces only scope the locals.
    /// </summary>
    public bool Verify_Move_Available(byte playerID) {
        {
            byte itemA, itemB, matchesOfThree, matchesOfFour;

            for (ushort i = 0; i < BOARD_WIDTH; i++) {
                for (ushort j = 0; j < BOARD_HEIGHT; j++) {
                    if (players[playerID].boardSpaces[i, j].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[i, j].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[i, j].type != BOARD_SPACE_TYPE_PALLET) {
                        if ((itemA = players[playerID].boardSpaces[i, j].curItem) < numBoardItems) {
                            int dx;
                            if (i < 8) {
                                dx = i + 1;
                                if (players[playerID].boardSpaces[dx, j].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[dx, j].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[dx, j].type != BOARD_SPACE_TYPE_PALLET) {
                                    if ((itemB = players[playerID].boardSpaces[dx, j].curItem) < numBoardItems) {
                                        if (Toy_Parts_Can_Combine(playerID, itemA, itemB) || players[playerID].items[itemA].type == ITEM_TYPE_POWERUP_LVL_5 || players[playerID].items[itemB].type == ITEM_TYPE_POWERUP_LVL_5) {
                                            return true;
                                        }

                                        Swap_Items(playerID, i, j, (ushort)dx, j, false);

                                        if ((Count_Matching_Items(playerID, (ushort)dx, j, players[playerID].items[itemA].value, players[playerID].items[itemA].type, players[playerID].items[itemA].collisionMask, out matchesOfThree, out matchesOfFour) && (matchesOfThree > 1 || matchesOfFour > 1)) ||
                                            (Count_Matching_Items(playerID, i, j, players[playerID].items[itemB].value, players[playerID].items[itemB].type, players[playerID].items[itemB].collisionMask, out matchesOfThree, out matchesOfFour) && (matchesOfThree > 1 || matchesOfFour > 1))) {
                                            Swap_Items(playerID, i, j, (ushort)dx, j, false);
                                            return true;
                                        }

                                        Swap_Items(playerID, i, j, (ushort)dx, j, false);
                                    }
                                }
                            }

                            if (j < 8) {
                                dx = j + 1;
                                if (players[playerID].boardSpaces[i, dx].type != BOARD_SPACE_TYPE_NULL && players[playerID].boardSpaces[i, dx].type != BOARD_SPACE_TYPE_BARRICADE && players[playerID].boardSpaces[i, dx].type != BOARD_SPACE_TYPE_PALLET) {
                                    if ((itemB = players[playerID].boardSpaces[i, dx].curItem) < numBoardItems) {
                                        if (Toy_Parts_Can_Combine(playerID, itemA, itemB) || players[playerID].items[itemA].type == ITEM_TYPE_POWERUP_LVL_5 || players[playerID].items[itemB].type == ITEM_TYPE_POWERUP_LVL_5) {
                                            return true;
                                        }

                                        Swap_Items(playerID, i, j, i, (ushort)dx, false);

                                        if ((Count_Matching_Items(playerID, i, (ushort)dx, players[playerID].items[itemA].value, players[playerID].items[itemA].type, players[playerID].items[itemA].collisionMask, out matchesOfThree, out matchesOfFour) && (matchesOfThree > 1 || matchesOfFour > 1)) ||
                                            (Count_Matching_Items(playerID, i, j, players[playerID].items[itemB].value, players[playerID].items[itemB].type, players[playerID].items[itemB].collisionMask, out matchesOfThree, out matchesOfFour) && (matchesOfThree > 1 || matchesOfFour > 1))) {
                                            Swap_Items(playerID, i, j, i, (ushort)dx, false);
                                            return true;
                                        }

                                        Swap_Items(playerID, i, j, i, (ushort)dx, false);
                                    }
                                }
                            }                
                        }
                    }
                }
            }    
        }    

        // With no move found on the board, the result is whatever Make_Move_Available returns.
        return Make_Move_Available(playerID);
    }
}
