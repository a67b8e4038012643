/*
 * Sets up and resets the puzzle board for each player, and handles tool purchases and a few small
 * GameManager helpers. Game_Reset_Board clears input, score, conveyor, tool and flag state for
 * players 0 and 1. It then empties every board space, gives each non-hole space an item slot with
 * a random box value that Item_Box_Valid tries to keep from forming a match, and moves the cursors
 * onto the first usable space. During play, Game_Fill_Board drops a new random box into an empty
 * entrance space and ReShuffle_Board randomly swaps items. Across these methods a space whose
 * curItem is numBoardItems or more holds no item. Purchase_Tool deducts points and raises a tool
 * count through Set_Num_Available_Tools, which also switches that tool's energy bar.
 */
using UnityEngine;
using static OuyaSDK;


public partial class GameManager : MonoBehaviour, IRequestPurchaseListener, IRequestReceiptsListener
{
    //-----------------------------------------------------------------------
    // Other Methods
    //-----------------------------------------------------------------------
    public void Set_Num_Available_Tools(byte playerID, byte toolID, byte numAvailable)
    {
        // In single player both the SP and the MP counts receive the value, because the MP
        // assignment below runs in every mode; in other modes only numAvailableMP changes.
        if (gameMode == 0) //SP
        {
            players[playerID].playerTools[toolID].numAvailableSP = numAvailable;
        }
        //MPP
        //there is only 1 player in multiplayer
        players[playerID].playerTools[toolID].numAvailableMP = numAvailable;

        //Check to see if numAvailable is greater than 0, this will determine
        //whether the bar should be active or not
        if (numAvailable > 0)
            Platform_Set_Energy_Bar_Active(playerID, toolID, false);
        else
            Platform_Set_Energy_Bar_Active(playerID, toolID, true);
    }

    /// <summary>
    /// Buys one tool for a player. It returns false when the player has no index or too few points;
    /// otherwise it deducts the cost and adds one to the tool count. Points are read and written by
    /// player index, while the tool data is read by playerID.
    /// </summary>
    public bool Purchase_Tool(byte playerID, byte toolID)
    {
        //id the powerUp to the correct player settings.
        sbyte pIndex = Get_Player_Index( playerID );
        // Get_Player_Index returns a signed value, and a negative result means no player index was
        // found for this playerID, so nothing is bought.
        if( pIndex < 0 )
        {
            return false;
        }
        byte pPW;
        int curPoints = Get_Player_Points(pIndex);
        // In gameMode 1 the points come straight from playerScoreMP[pIndex], replacing the value
        // that Get_Player_Points returned.
        if(gameMode == 1)
        {
            curPoints = playerScoreMP[pIndex];
        }
        //Check To see if use has enough points to purchase tool, if so, deduct cost of purchase and increase the number of cur. available item

        //MPP  //Player 0 is the only player in Multiplayer Mode..
        if (curPoints >= players[playerID].playerTools[toolID].cost)
        {
            // For example, with 250 points and a cost of 100, 150 is stored back and a tool count
            // of 2 becomes 3.
            curPoints -= players[playerID].playerTools[toolID].cost;
            Set_Player_Points(curPoints, pIndex);
            pPW = Get_Num_Available_Tools(playerID, toolID);
            pPW++;
            // Going through the setter, rather than writing the field, also refreshes the energy
            // bar for the new count.
            Set_Num_Available_Tools(playerID, toolID, pPW);
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Saves settings only when needToSaveGameData is set, then sets configFileStatus to 1. No
    /// configuration file is read inside this method.
    /// </summary>
    public void Game_Start_New_Round()
    {
        if (needToSaveGameData)
            //save the user's settings
            Save_User_Settings();
        //begin reading in the PowerUp Preferences
        configFileStatus = 1; //reading in the configuration file.
    }

    /// <summary>
    /// Drops one new random box into an empty entrance space. The box is taken from the first free
    /// item slot and starts offset from the space so it moves into place. If the space is not an
    /// entrance, is already occupied, or no free slot is left, the method does nothing.
    /// </summary>
    public void Game_Fill_Board(byte playerID, int x, int y)
    {
        byte i, j;

        //break out of this function is the current space is not a normal tile
        if (players[playerID].boardSpaces[x, y].type != BOARD_SPACE_TYPE_ENTRANCE)
            return;
        j = players[playerID].boardSpaces[x, y].curItem;
        // An index below numBoardItems means the space already holds an item, so no new piece is
        // added.
        if (j < GameManager.numBoardItems)
            return;

        //Pick a random new piece and place the new piece over the top of the board.  The piece
        //will fall down and back up
        for (j = 0; j < numBoardItems; j++)
        {
            // A free slot has ITEM_NULL_VALUE and is not a barricade, because barricade slots also
            // carry the null value.
            if (players[playerID].items[j].value == ITEM_NULL_VALUE && players[playerID].items[j].type != ITEM_TYPE_BARRICADE)
                break;
        }
        // When every slot is in use, no piece is created and the space stays empty.
        if (j >= numBoardItems)
            return;
        // Flooring random times 6 gives a box value from 0 to 5. For example, 0.999 gives 5.994
        // and floors to 5, while a random value of exactly 1.0 would give 6, which the next check
        // clamps to 5.
        i = (byte)Mathf.Floor(Platform_RandomNumber() * 6);
        if (i == 6)
            i = 5;
        players[playerID].items[j].value = i;
        players[playerID].items[j].type = ITEM_TYPE_BOX;
        players[playerID].items[j].mask = 0;
        players[playerID].items[j].collisionMask = 1;
        players[playerID].items[j].awaitingRemoval = false;
        players[playerID].items[j].awaitingRemovalPrimary = false;
        players[playerID].items[j].canBecomePowerUp = true;
        players[playerID].items[j].inMotion = true;
        players[playerID].items[j].exitingBoard = false;
        players[playerID].items[j].locked = false;
        players[playerID].items[j].x = x;
        players[playerID].items[j].y = y;
        players[playerID].items[j].speed = ITEM_BASE_SPEED;
        players[playerID].items[j].acceleration = FALLING_PIECE_ACCELERATION;
        players[playerID].items[j].vecX = 0;
        players[playerID].items[j].vecY = 1;
        players[playerID].items[j].goalX = players[playerID].boardSpaces[x, y].posX;
        players[playerID].items[j].goalY = players[playerID].boardSpaces[x, y].posY;
        players[playerID].items[j].posX = players[playerID].boardSpaces[x, y].posX;
        // The piece starts itemSpacing away from its goal, at the space's own position, with vecY
        // of 1 moving it toward the goal. For example, with posY 200 and itemSpacing 40 it starts
        // at 160.
        players[playerID].items[j].posY = players[playerID].boardSpaces[x, y].posY - itemSpacing;
        players[playerID].items[j].removeTimer = 0f;
        players[playerID].items[j].playSoundOnStop = true;
        players[playerID].items[j].itemStopped = false;
        // Linking the space to the slot marks the space as occupied, so a second call for the same
        // space returns early.
        players[playerID].boardSpaces[x, y].curItem = j;
        players[playerID].boardInMotion = 1;
    }

    /// <summary>
    /// Resets everything for a new round. Input arrays are cleared for four player indices and
    /// board state for players 0 and 1. Fields that are not per player are written inside the
    /// per-player loop, so they are set once per pass to the same values.
    /// </summary>
    public void Game_Reset_Board()
    {
        byte i = 0;

        changeGameState = false;
        playingConveyorSound = false;
        //MPP
        for (byte id = 0; id < 4; id++)
        {
            // Each virtual cursor goes back to the centre of the screen.
            consoleMousePositionX[id] = pixelWdith / 2f;
            consoleMousePositionY[id] = pixelHeight / 2f;
            lastGlobalMousePositionX[id] = 0;
            lastGlobalMousePositionY[id] = 0;
            cursorVisible[id] = false;
            cursorVisibleTimer[id] = 0f;
            gameButtonPress[id] = 0; //clear all gamepad presses
            mouseDown[id] = false;
            mouseButtonLeft[id] = false;
            mouseButtonLeftPressed[id] = false;
            mouseButtonLeftReleased[id] = false;
            playerScoreMP[id] = 0;
            playerScoreSP[id] = 0;
            // playerScoreSP[id] was zeroed on the line above, so this chain also sets
            // playerStartingScoreSP and toolPoints to 0.
            toolPoints[id] = playerStartingScoreSP[id] = playerScoreSP[ id ];
            if( gameMode == 1 )
            {
                toolPoints[id] = 0;
            }
        }
        

        //MPP
        for (byte playerID = 0; playerID < 2; playerID++)
        {
            // Clears all six conveyor belt slots for this player.
            for (byte j = 0; j < 6; j++)
            {
                players[playerID].conveyorBeltItems[j].value = ITEM_NULL_VALUE;
                players[playerID].conveyorBeltItems[j].inMotion = false;
                players[playerID].conveyorBeltItems[j].removeTimer = 0f;
            }

            // Tool counts and points are cleared only in gameMode 1. In other modes this method
            // leaves them as they were.
            if (gameMode == 1)
            {
                //MPP
                for (byte toolID = 0; toolID < 3; toolID++)
                {
                    players[playerID].playerTools[toolID].currentPoints = 0;
                    players[playerID].playerTools[toolID].numAvailableSP = 0;
                    players[playerID].playerTools[toolID].numAvailableMP = 0;
                    // Calling the setter with 0 also updates the energy bar's active state, before
                    // the bar is refilled to 0.05.
                    Set_Num_Available_Tools(playerID, toolID, 0);
                    Platform_Update_Energy_Bar(playerID, toolID, 0.05f);
                }
            }
            players[playerID].curIconTextureID = -1;
            players[playerID].inReshuffleMode = false;
            players[playerID].cursorHiddenTimer = 0f;
            players[playerID].attackTimer = 0f;
            players[playerID].attackBoardMoveTimer = 0f;
            players[playerID].moveOffsetX = 0f;
            players[playerID].moveOffsetY = 0f;
            players[playerID].numTapeReamaing = 0;
            curIconTextureRotation = 0;
            //MPP
            for (byte toolID = 0; toolID < 3; toolID++)
                players[playerID].playerTools[toolID].isActive = false;
            players[playerID].currentToyIndex = 0;
            // The shared toys array is reset on each player's pass, not just once.
            for (byte toyIndex = 0; toyIndex < numToys; toyIndex++)
            {
                toys[toyIndex].currentToy = 0;
                toys[toyIndex].currentPiece = 0;
            }
            players[playerID].currentTool = (byte)PlayerToolType.NONE;
            players[playerID].toolItemX = -1;
            players[playerID].toolItemY = -1;
            players[playerID].toolInUse = false;
            // A value of -1 marks that no item or swipe is selected.
            players[playerID].curItemX = players[playerID].curItemY = players[playerID].curSwipeX = players[playerID].curSwipeY = -1;
            
            gameOverPauseTime = 0f;
            players[playerID].backKeyPressed = false;
            trayX = trayClosedX;
            trayY = trayClosedY;
            optionsClosed = true;
            playBreakSound = false;
            loadNewLevel = false;
            players[playerID].boardInMotion = 0;
            players[playerID].boardWasInMotion = 0;
            curHelpScreen = 0;
            curBoxBreakAnimation = 0;
            players[playerID].pointsMultiplier = 0;
            roundCurrentTime = timeToClearLevel;
            curTutorialMessage = 0;
            curTutorialStep = 0;
            playingConveyorSound = false;
            players[playerID].itemsCountingDownToBeRemoved = false;
            players[playerID].okToCreateToy = true;
            players[playerID].needToRemoveItems = false;
            players[playerID].levelComplete = false;
            levelOver = false;
            showUnlockLevel = false;
            players[playerID].itemOnConveyorBelt = false;

            // These reset helpers run inside the per-player loop, so each of them is called once
            // for each of the two players.
            Reset_Animation_Instances();
            Reset_Message_Boxes();
            Reset_Sounds();
            Reset_Toy_Counts(playerID);
            Reset_Onscreen_Text();

            //MPP
            byte i2;
            i = 0;
            byte startItem = 0;
            for (byte x = 0; x < BOARD_WIDTH; x++)
            {
                for (byte y = 0; y < BOARD_HEIGHT; y++)
                {
                    // Setting curItem to numBoardItems marks every space as empty before any items
                    // are placed.
                    players[playerID].boardSpaces[x, y].curItem = numBoardItems;
                    players[playerID].boardSpaces[x, y].breakStatus = 3;
                    players[playerID].boardSpaces[x, y].barricadeBrokenThisRound = false;
                }
            }
            for (byte itemIndex = 0; itemIndex < numBoardItems; itemIndex++)
            {
                // In the tutorial, items marked setManually keep their value, type and masks.
                // Every slot still has its motion and removal flags cleared below.
                if (!showTutorial || !players[playerID].items[itemIndex].setManually)
                {
                    players[playerID].items[itemIndex].value = ITEM_NULL_VALUE;
                    players[playerID].items[itemIndex].type = ITEM_TYPE_BOX;
                    players[playerID].items[itemIndex].collisionMask = 1;
                    players[playerID].items[itemIndex].mask = 0;
                }
                players[playerID].items[itemIndex].awaitingRemoval = false;
                players[playerID].items[itemIndex].awaitingRemovalPrimary = false;
                players[playerID].items[itemIndex].canBecomePowerUp = true;
                players[playerID].items[itemIndex].inMotion = false;
                players[playerID].items[itemIndex].locked = false;
                players[playerID].items[itemIndex].exitingBoard = false;
                players[playerID].items[itemIndex].removeTimer = 0f;
                players[playerID].items[itemIndex].playSoundOnStop = false;
                players[playerID].items[itemIndex].itemStopped = false;
            }

            //create a good starting board
            i = 0;
            // startItem gives item slot n to the nth non-hole space, visiting column by column (x
            // outer, y inner).
            startItem = 0;
            for (byte x = 0; x < BOARD_WIDTH; x++)
            {
                for (byte y = 0; y < BOARD_HEIGHT; y++)
                {
                    if (players[playerID].boardSpaces[x, y].type != BoardType.Hole)
                    {
                        // A tutorial item that was set manually is placed as it is, with no random
                        // value.
                        if (showTutorial && players[playerID].items[startItem].setManually)
                        {
                            players[playerID].items[startItem].posX = players[playerID].boardSpaces[x, y].posX;
                            players[playerID].items[startItem].posY = players[playerID].boardSpaces[x, y].posY;
                            players[playerID].items[startItem].x = x;
                            players[playerID].items[startItem].y = y;
                            players[playerID].boardSpaces[x, y].curItem = startItem;
                        }
                        else
                        {
                            // Makes up to six random draws, keeping the first value for which
                            // Item_Box_Valid reports no match at this space.
                            for (i2 = 0; i2 < 6; i2++)
                            {
                                i = (byte)Mathf.Floor(Platform_RandomNumber() * 6);
                                if (i == 6)
                                    i = 5;
                                if (Item_Box_Valid(playerID, x, y, 1, i, players[playerID].items[startItem].collisionMask))
                                {
                                    players[playerID].items[startItem].value = i;
                                    players[playerID].items[startItem].posX = players[playerID].boardSpaces[x, y].posX;
                                    players[playerID].items[startItem].posY = players[playerID].boardSpaces[x, y].posY;
                                    players[playerID].items[startItem].x = x;
                                    players[playerID].items[startItem].y = y;
                                    players[playerID].boardSpaces[x, y].curItem = startItem;
                                    break;
                                }
                            }
                            // If all six draws fail, i2 is 6 and the last value drawn is used
                            // anyway, so the starting board can still contain a match.
                            if (i2 >= 6)
                            {
                                players[playerID].items[startItem].value = i;
                                players[playerID].items[startItem].posX = players[playerID].boardSpaces[x, y].posX;
                                players[playerID].items[startItem].posY = players[playerID].boardSpaces[x, y].posY;
                                players[playerID].items[startItem].x = x;
                                players[playerID].items[startItem].y = y;
                                players[playerID].boardSpaces[x, y].curItem = startItem;
                            }
                        }
                        // Barricade spaces turn their item into a barricade with no value. Tape
                        // spaces keep the random box value but take the TAPE item type.
                        switch (players[playerID].boardSpaces[x, y].type)
                        {
                            case BoardType.Barricade:
                                players[playerID].items[startItem].type = ITEM_TYPE_BARRICADE;
                                players[playerID].items[startItem].value = ITEM_NULL_VALUE;
                                break;
                            case BoardType.Tape:
                                players[playerID].items[startItem].type = (byte)PlayerToolType.TAPE;
                                break;
                        }
                        // breakStatus was set to 3 for every space earlier in this pass, so every
                        // isTape space adds one to the tape count here.
                        if (players[playerID].boardSpaces[x, y].isTape && players[playerID].boardSpaces[x, y].breakStatus != 0)
                            players[playerID].numTapeReamaing++;
                        startItem++;
                    }
                }
            }
            //set the pieces to their starting positions
            //MPP
            for (byte x = 0; x < BOARD_WIDTH; x++)
            {
                for (byte y = 0; y < BOARD_HEIGHT; y++)
                {
                    if (players[playerID].boardSpaces[x, y].type != BoardType.Hole)
                    {
                        {
                            // For both frame slots, a cursor is moved onto this space. The loop
                            // stops at the first player index equal to primaryPlayerIndex (cursor
                            // 0) or secondaryPlayerIndex (cursor 1), so only one cursor is moved
                            // for each slot.
                            for (byte fr = 0; fr < 2; fr++)
                            {
                                frameX[fr] = x;
                                frameY[fr] = y;
                                //MPP
                                //assuming that if we're in SP and there are 2 players then they are both human
                                //if we're in SP and there is only 1 player, the second player will always
                                //be FORCED to be the AI player.
                                
                                for (byte playerIndex = 0; playerIndex < 4; playerIndex++)
                                {
                                    if (playerIndex == primaryPlayerIndex)
                                    {
                                        Set_Mouse_To_Selected_Item(0, (sbyte)playerIndex, frameX[fr], frameY[fr]);
                                        break;
                                    }
                                    else if(playerIndex == secondaryPlayerIndex )
                                    {
                                        Set_Mouse_To_Selected_Item(1, (sbyte)playerIndex, frameX[fr], frameY[fr]);
                                        break;
                                    }
                                }
                            }
                        } 
                        // Setting x to 9 means the outer loop ends after its increment whenever
                        // BOARD_WIDTH is 10 or less, so only the first non-hole space is used.
                        x = 9;
                        break;
                    }
                }
            }
        }
        //MPP
        Show_Message_Box(controllingPlayerIndex, MESSAGE_BOX_LEVEL_OBJECTIVES, true);
        // The objectives box is shown on every reset but closed at once when the same level is
        // replayed; lastPlayedLevel is then updated for the next reset.
        if(lastPlayedLevel == gameLevel)
            Close_Message_Box(MESSAGE_BOX_LEVEL_OBJECTIVES);
        lastPlayedLevel = gameLevel;
    }

    /// <summary>
    /// Returns false only when Count_Matching_Items reports a result and either count is above 1.
    /// For example, m = 2 rejects the value. When Count_Matching_Items returns false, the value is
    /// always accepted.
    /// </summary>
    public bool Item_Box_Valid(byte playerID, int x, int y, ushort itemType, byte boxID, ushort collisionMask)
    {
        byte m, n;

        if (Count_Matching_Items(playerID, x, y, boxID, itemType, collisionMask, out m, out n))
        {
            if (m > 1 || n > 1) //check verticaly and horzantaly for a match                
            {
                return false;
            }
        }
        return true;
    }

    public void Reset_Toy_Counts(byte playerID)
    {
        for (ushort i = 0; i < numLevelToys; i++)
        {
            players[playerID].levelToysMade[i] = 0;
        }
    }

    /// <summary>
    /// The result depends only on gameLevel. Levels 0, 1 and 2 are fixed; after that it is 45 plus
    /// 5 per level, so level 3 gives 60 and level 10 gives 95.
    /// </summary>
    public byte Get_Staring_Moves(ushort levelID)
    {
        switch (gameLevel)
        {
            case 0:
                return (15);
            case 1:
                return (35);
            case 2:
                return (35);
            default:
                return (byte)(45 + gameLevel * 5);
        }
    }

    /// <summary>
    /// Moves every shuffleable item to a random spot by swapping. Holes, barricades, locked spaces
    /// and toy parts never move. After the pass, collisions are re-checked, and in single player
    /// the level ends if no move is left.
    /// </summary>
    public void ReShuffle_Board(byte playerID)
    {
        byte i, j, k;
        byte x2, y2;
        byte item;
        // Rounding random times 8 gives target coordinates from 0 to 8, so the board is indexed up
        // to 8 on each axis. For example, 0.06 × 8 = 0.48 rounds to 0, so the end values 0 and 8
        // come up about half as often as the others.
        byte maxX = 8;
        byte maxY = 8;
        byte itemID2;


        //go through every space on the board
        for (i = 0; i < BOARD_WIDTH; i++)
        {
            for (j = 0; j < BOARD_HEIGHT; j++)
            {
                //if the space is a valid space, let's select it for shuffling
                if (players[playerID].boardSpaces[i, j].type != BoardType.Hole &&
                    players[playerID].boardSpaces[i, j].type != BoardType.Barricade &&
                    players[playerID].boardSpaces[i, j].type != BoardType.Locked)
                {
                    item = players[playerID].boardSpaces[i, j].curItem; //store this item
                    itemID2 = item;
                    if (item < numBoardItems)   //ensure this is a valid item
                    {
                        if (players[playerID].items[itemID2].type != ITEM_TYPE_TOY_PART)
                        {
                            // If none of the ten random targets is a valid occupied space, this
                            // item stays where it is.
                            for (k = 0; k < 10; k++)    //find a random place to put the item
                            {
                                x2 = (byte)(Mathf.Round(Platform_RandomNumber() * maxX));
                                y2 = (byte)(Mathf.Round(Platform_RandomNumber() * maxY));
                                if (players[playerID].boardSpaces[x2, y2].type != BoardType.Hole &&
                                    players[playerID].boardSpaces[x2, y2].type != BoardType.Barricade &&
                                    players[playerID].boardSpaces[x2, y2].type != BoardType.Locked)
                                {
                                    //let's select this random space for a swap;
                                    byte itemID = players[playerID].boardSpaces[x2, y2].curItem;
                                    byte randomSpace;
                                    randomSpace = itemID;
                                    if (itemID < numBoardItems) //make sure this destination space has an item
                                    {
                                        // The target must also hold an item that is not a toy
                                        // part, so toy parts are never swapped in either
                                        // direction.
                                        if (players[playerID].items[randomSpace].type != ITEM_TYPE_TOY_PART)
                                        {
                                            Swap_Items(playerID, i, j, x2, y2, true);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        players[playerID].checkForCollisions = true;
        // Only gameMode 0 ends the level when no move remains after shuffling.
        if (!Verify_Move_Available(playerID) && (gameMode == 0))
            levelOver = true;
    }
    /// <summary>
    /// Only prepares a reshuffle: it shows message box 11 and resets the reshuffle flags and timer.
    /// No items are moved here.
    /// </summary>
    public void InitializeShuffle(byte playerID, bool NoMovesRemaining )
    {
        Show_Message_Box(Get_Player_Index(playerID), 11, false);
        players[playerID].reshuffleTimer = 0.0f;
        players[playerID].hasReshuffled = false;
        players[playerID].inReshuffleMode = true;
        players[playerID].hasStartedReshuffleAnimation = false;
        players[playerID].noPossibleMovesRemain = NoMovesRemaining;
    }

    /// <summary>
    /// Hides every pooled text box and resets currentTextMeshIndex so that reuse starts again from
    /// the first box.
    /// </summary>
    public void Deactivate_TextBoxes()
    {
        for (int i = 0; i < TEXT_POOL_MAX_SIZE; i++)
            textBoxes[i].SetActive(false);
        currentTextMeshIndex = 0;
    }

    
    /// <summary>
    /// Sets one bit per message id. For example, messageThis 3 ORs in 8. The shift is done on a
    /// 32-bit int, whose shift count C# masks to five bits, so 32 would set bit 0 again.
    /// </summary>
    public void setMessage(ushort messageThis)
    {
        message |= (uint)(1 << messageThis);
    }
}
