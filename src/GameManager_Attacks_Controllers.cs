using UnityEngine;
using TMPro;

    #if UNITY_PS4
    using UnityEngine.PS4;
    #else
    #endif

public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener
{
    public void Render_Conveyor_Belt_Items(byte playerID)
    {
        players[playerID].itemOnConveyorBelt = false;

        for (byte i = 0; i < NUM_CONVEYOR_BELT_ITEMS; i++)
        {
            if (players[playerID].conveyorBeltItems[i].value != ITEM_NULL_VALUE)
            {
                players[playerID].itemOnConveyorBelt = true;

                int j;
                int toyID = players[playerID].conveyorBeltItems[i].toyID;
                Vector2 pos;

                pos.x = players[playerID].conveyorBeltItems[i].posX + boardSpaceAdjustX + toyAdjustX;
                pos.y = conveyorBeltY + boardSpaceAdjustY;

                for (j = 0; j < toys[toyID].numPieces; j++)
                {
                    Platform_Sprite_Draw(toyPart[toyID, j], pos, Color.white);
                }
            }
        }
    }

    public void Render_Board_Piece(byte playerID, int itemX, int itemY, float posX, float posY)
    {
        byte cur;
        if (players[playerID].boardSpaces[itemX, itemY].type == BOARD_SPACE_TYPE_NULL) { return; }

        cur = players[playerID].boardSpaces[itemX, itemY].curItem;
        if (cur >= numBoardItems) { return; }
        if (players[playerID].items[cur].value == ITEM_NULL_VALUE && players[playerID].items[cur].type != ITEM_TYPE_BARRICADE) { return; }

        int j;
        ushort mask;

        Vector2 pos;
        pos.x = posX + boardSpaceAdjustX;
        pos.y = posY + boardSpaceAdjustY;

        switch (players[playerID].items[cur].type)
        {
            case ITEM_TYPE_BOX:
                Platform_Sprite_Draw_Scaled(box[players[playerID].items[cur].value], pos.x, pos.y, boardScale, boardScale, Color.white);
                break;
            case ITEM_TYPE_PALLET:
                Platform_Sprite_Draw_Scaled(tex_pallet[players[playerID].items[cur].value], pos.x, pos.y, boardScale, boardScale, Color.white);
                break;
            case ITEM_TYPE_BARRICADE:
                if (players[playerID].boardSpaces[itemX, itemY].breakStatus == 3)
                {
                    Platform_Sprite_Draw_Scaled(tex_BoardSpace_Barricade0, pos.x, pos.y, boardScale, boardScale, Color.white);
                }
                else
                {
                    Platform_Sprite_Draw_Scaled(tex_BoardSpace_Barricade1, pos.x, pos.y, boardScale, boardScale, Color.white);
                }
                break;
            case ITEM_TYPE_POWERUP_COL:
                Platform_Sprite_Draw_Scaled(texPowerUpCol[players[playerID].items[cur].value], pos.x, pos.y, boardScale, boardScale, Color.white);
                break;
            case ITEM_TYPE_POWERUP_ROW:
                Platform_Sprite_Draw_Scaled(texPowerUpRow[players[playerID].items[cur].value], pos.x, pos.y, boardScale, boardScale, Color.white);
                break;
            case ITEM_TYPE_POWERUP_LVL_5:
                Platform_Sprite_Draw_Scaled(texPowerUpLvl5, pos.x, pos.y, boardScale, boardScale, Color.white);
                break;
            case ITEM_TYPE_TOY_PART:
                pos.x += toyAdjustX;
                pos.y += toyAdjustY;

                j = 0;
                mask = 1;
                for (; j < toys[players[playerID].items[cur].toyID].numPieces; j++)
                {
                    if ((players[playerID].items[cur].mask & mask) != 0)
                    {
                        Platform_Sprite_Draw_Scaled(toyPart[players[playerID].items[cur].toyID, j], pos.x,
                                                    pos.y, boardScale, boardScale, Color.white);
                    }
                    mask <<= 1;
                    UNITY_curSpriteDepth--;
                }

                UNITY_curSpriteDepth += toys[players[playerID].items[cur].toyID].numPieces;

                break;
        }
    }

    public float Game_Render_String(string str1, float x, float y, float scale, float maxLength, float outlineWidth)
    {
        textBoxes[currentTextMeshIndex].transform.position = new UnityEngine.Vector3(x, -y + textLineStartY[currentLanguage] * scale, UNITY_curSpriteDepth-0.5f);

        TextMeshPro textBox = textBoxes[currentTextMeshIndex].GetComponent<TextMeshPro>();

        textBox.fontSize = textMeshFontSize * scale;
        textBox.enableWordWrapping = false;
        textBox.lineSpacing = textLineSpacing[currentLanguage] * scale;
        textBox.outlineWidth = outlineWidth;
        textBox.alignment = AlignmentTypes.Left;

        if (maxLength > 0)
        {
            textBox.enableWordWrapping = true;
            textBox.lineLength = maxLength;
        }

        textBox.text = str1;
        textBox.ForceMeshUpdate();

        textBoxes[currentTextMeshIndex].SetActive(true);

        currentTextMeshIndex++;
        if (currentTextMeshIndex >= TEXT_POOL_MAX_SIZE) { currentTextMeshIndex = 0; }

        return textBox.bounds.size.x;
    }

    public float Game_Render_String_Centered(string str1, float x, float y, float scale, float maxLength, float outlineWidth)
    {
        TextMeshPro textBox = textBoxes[currentTextMeshIndex].GetComponent<TextMeshPro>();

        textBox.fontSize = textMeshFontSize * scale;
        textBox.enableWordWrapping = false;
        textBox.lineSpacing = textLineSpacing[currentLanguage] * scale;
        textBox.outlineWidth = outlineWidth;
        textBox.alignment = AlignmentTypes.Center;

        if (maxLength > 0)
        {
            textBox.enableWordWrapping = true;
            textBox.lineLength = maxLength;
        }

        textBox.text = str1;

        textBox.ForceMeshUpdate();

        textBoxes[currentTextMeshIndex].transform.position = new UnityEngine.Vector3(x - textBox.bounds.extents.x, -y + textLineStartY[currentLanguage] * scale, UNITY_curSpriteDepth-0.5f);

        textBoxes[currentTextMeshIndex].SetActive(true);

        currentTextMeshIndex++;
        if (currentTextMeshIndex >= TEXT_POOL_MAX_SIZE) { currentTextMeshIndex = 0; }

        return textBox.bounds.extents.x;
    }

    public float Game_Render_String_Right_Justified(string str1, float x, float y, float scale, float maxLength, float outlineWidth)
    {
        TextMeshPro textBox = textBoxes[currentTextMeshIndex].GetComponent<TextMeshPro>();

        textBox.fontSize = textMeshFontSize * scale;
        textBox.enableWordWrapping = false;
        textBox.lineSpacing = textLineSpacing[currentLanguage] * scale;
        textBox.outlineWidth = outlineWidth;
        textBox.alignment = AlignmentTypes.Right;

        if (maxLength > 0)
        {
            textBox.enableWordWrapping = true;
            textBox.lineLength = maxLength;
        }

        textBox.text = str1;

        textBox.ForceMeshUpdate();

        textBoxes[currentTextMeshIndex].transform.position = new UnityEngine.Vector3(x - textBox.bounds.size.x, -y + textLineStartY[currentLanguage] * scale, UNITY_curSpriteDepth-0.5f);

        textBoxes[currentTextMeshIndex].SetActive(true);

        currentTextMeshIndex++;
        if (currentTextMeshIndex >= TEXT_POOL_MAX_SIZE) { currentTextMeshIndex = 0; }

        return textBox.bounds.size.x;
    }

    public void Game_Render_Time(float time, float x, float y)
    {
        int j, minutes, seconds;
        float numDigitSpacing = 5 * boardScale;

        seconds = (int)Mathf.Round((float)time);
        minutes = seconds / 60;
        Get_Digit_Indexes(minutes);

        Vector2 pos;
        pos.x = x;
        pos.y = y;

        for (j = numDigits - 1; j >= 0; j--)
        {
            pos.x += Game_Render_String(digitsString[digits[j]], pos.x, pos.y, 0.4f, -1, 0) + numDigitSpacing;
        }

        pos.x += Game_Render_String(":", pos.x, pos.y, 0.4f, -1, 0) + numDigitSpacing;

        seconds = seconds - (minutes * 60);
        Get_Digit_Indexes(seconds);

        if (numDigits == 1)
        {
            pos.x += Game_Render_String(digitsString[0], pos.x, pos.y, 0.4f, -1, 0) + numDigitSpacing;
        }

        for (j = numDigits - 1; j >= 0; j--)
        {
            pos.x += Game_Render_String(digitsString[digits[j]], pos.x, pos.y, 0.4f, -1, 0) + numDigitSpacing;
        }
    }

    public int Get_Player_Points(sbyte playerIndex)
    {
        if (playerIndex < 0) { return 0; }

        if (gameMode == GAME_MODE_SP)
        {
            return playerScoreSP[playerIndex];
        }
        return playerScoreMP[playerIndex];
    }

    public void Set_Player_Points(int points, sbyte playerIndex)
    {
        if (gameMode == GAME_MODE_SP)
        {
            playerScoreSP[playerIndex] = points;
        }
        else 
        {
            playerScoreMP[playerIndex] = points;
        }
    }

    public void Attack_Player(byte attackingPlayer, ushort attackID)
    {
        byte curPlayer;

        if (gameMode == GAME_MODE_SP || attackingPlayer >= 2) { return; }
        if (players[attackingPlayer].attackTimer > 0) { return; }

        curPlayer = (byte)((attackingPlayer + 1) % 2);

        switch (attackID)
        {
            case ATTACK_HIDE_CURSOR:
                players[attackingPlayer].attackTimer = 1;
                Platform_Play_Player_Attack_Particle(attackingPlayer, curPlayer, ATTACK_HIDE_CURSOR, frameX[curPlayer], frameY[curPlayer], 3);
                break;
            case ATTACK_MAKE_PALLET:
                {
                    ushort x, y;
                    if (Find_Attackable_Item(curPlayer, ITEM_TYPE_BOX, out x, out y))
                    {
                        players[attackingPlayer].attackTimer = 1;
                        Platform_Play_Player_Attack_Particle(attackingPlayer, curPlayer, ATTACK_MAKE_PALLET, x, y, PARTICLE_ATTACK_BLUE_FIREBALL);
                    }
                }
                break;
            case ATTACK_MAKE_BARRICADE:
                {
                    ushort x, y;
                    if (Find_Attackable_Item(curPlayer, ITEM_TYPE_BOX, out x, out y))
                    {
                        players[attackingPlayer].attackTimer = 1;
                        Platform_Play_Player_Attack_Particle(attackingPlayer, curPlayer, ATTACK_MAKE_BARRICADE, x, y, PARTICLE_ATTACK_GREEN_FIREBALL);
                    }
                }
                break;
            case ATTACK_SHAKE_BOARD:
                players[attackingPlayer].attackTimer = 1;
                players[curPlayer].attackBoardMoveTimer = BOARD_MOVE_TIMER_MAX;
                players[curPlayer].attackBoardMoveDirectionX = (sbyte)((Random_Ushort(0, 1) == 0) ? 1 : -1);
                players[curPlayer].attackBoardMoveDirectionY = (sbyte)((Random_Ushort(0, 1) == 0) ? 1 : -1);
                players[curPlayer].attackBoardMoveSpeedX = (2 + 1.5f * Platform_RandomNumber()) * itemSpacing;
                players[curPlayer].attackBoardMoveSpeedY = (2 + 1.5f * Platform_RandomNumber()) * itemSpacing;
                Play_Continual_Sound(SOUND_CONTINUOUS_BOARD_WIGGLE, curPlayer, 1);
                break;
            case ATTACK_FREEZE_ITEMS:
                {
                    ushort x, y;
                    if (Find_Attackable_Item(curPlayer, ITEM_TYPE_POWERUP_ROW, out x, out y) || Find_Attackable_Item(curPlayer, ITEM_TYPE_POWERUP_COL, out x, out y) || Find_Attackable_Item(curPlayer, ITEM_TYPE_POWERUP_LVL_5, out x, out y))
                    {
                        players[attackingPlayer].attackTimer = 1;
                        Platform_Play_Player_Attack_Particle(attackingPlayer, curPlayer, ATTACK_FREEZE_ITEMS, x, y, PARTICLE_ATTACK_FROST_METEOR);
                    }
                }
                break;
            case ATTACK_BREAK_TOY:
                switch (levelType)
                {
                    case LEVEL_TYPE_TOYS:
                    case LEVEL_TYPE_TIMED_TOYS:
                        {
                            ushort x, y;
                            if (Find_Attackable_Toy(curPlayer, out x, out y))
                            {
                                players[attackingPlayer].attackTimer = 1;
                                Platform_Play_Player_Attack_Particle(attackingPlayer, curPlayer, ATTACK_BREAK_TOY, x, y, PARTICLE_ATTACK_PURPLE_FIREBALL);
                            }
                        }
                        break;
                    case LEVEL_TYPE_TAPE:
                        {
                            ushort x, y;
                            if (Find_Attackable_Tape(curPlayer, out x, out y))
                            {
                                players[attackingPlayer].attackTimer = 1;
                                Platform_Play_Player_Attack_Particle(attackingPlayer, curPlayer, ATTACK_FIX_TAPE, x, y, PARTICLE_ATTACK_PURPLE_FIREBALL);
                            }
                        }
                        break;
                }
                break;
        }
    }

    public void Attack_Player_Random_Attack(byte attackingPlayer)
    {
        ushort attackID = Random_Ushort(0, NUM_RANDOM_ATTACKS-1);

        Attack_Player(attackingPlayer, attackID);
    }

    public bool Find_Attackable_Item(byte playerID, byte attackType, out ushort x, out ushort y)
    {
        x = Random_Ushort(0, BOARD_WIDTH-1);
        y = Random_Ushort(0, BOARD_HEIGHT-1);
        int cur;

        for (ushort i = x; i < BOARD_WIDTH; i++)
        {
            for (ushort j = y; j < BOARD_HEIGHT; j++)
            {
                if (players[playerID].boardSpaces[i, j].type == BOARD_SPACE_TYPE_NORMAL)
                {
                    cur = players[playerID].boardSpaces[i, j].curItem;
                    if (cur < numBoardItems && players[playerID].items[cur].type == attackType 
                        && !players[playerID].items[cur].inMotion && !players[playerID].items[cur].locked)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }

            for (ushort j = 0; j < y; j++)
            {
                if (players[playerID].boardSpaces[i, j].type == BOARD_SPACE_TYPE_NORMAL)
                {
                    cur = players[playerID].boardSpaces[i, j].curItem;
                    if (cur < numBoardItems && players[playerID].items[cur].type == attackType
                        && !players[playerID].items[cur].inMotion && !players[playerID].items[cur].locked)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }
        }

        for (ushort i = 0; i < x; i++)
        {
            for (ushort j = y; j < BOARD_HEIGHT; j++)
            {
                if (players[playerID].boardSpaces[i, j].type == BOARD_SPACE_TYPE_NORMAL)
                {
                    cur = players[playerID].boardSpaces[i, j].curItem;
                    if (cur < numBoardItems && players[playerID].items[cur].type == attackType
                        && !players[playerID].items[cur].inMotion && !players[playerID].items[cur].locked)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }

            for (ushort j = 0; j < y; j++)
            {
                if (players[playerID].boardSpaces[i, j].type == BOARD_SPACE_TYPE_NORMAL)
                {
                    cur = players[playerID].boardSpaces[i, j].curItem;
                    if (cur < numBoardItems && players[playerID].items[cur].type == attackType
                        && !players[playerID].items[cur].inMotion && !players[playerID].items[cur].locked)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool Find_Attackable_Toy(byte playerID, out ushort x, out ushort y)
    {
        x = Random_Ushort(0, BOARD_WIDTH-1);
        y = Random_Ushort(0, BOARD_HEIGHT-1);
        int cur;

        for (ushort i = x; i < BOARD_WIDTH; i++)
        {
            for (ushort j = y; j < BOARD_HEIGHT; j++)
            {
                if (players[playerID].boardSpaces[i, j].type == BOARD_SPACE_TYPE_NORMAL)
                {
                    cur = players[playerID].boardSpaces[i, j].curItem;
                    if (cur < numBoardItems && players[playerID].items[cur].type == ITEM_TYPE_TOY_PART
                        && !players[playerID].items[cur].inMotion && Count_Toy_Pieces(playerID, (ushort)cur) > 1)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }

            for (ushort j = 0; j < y; j++)
            {
                if (players[playerID].boardSpaces[i, j].type == BOARD_SPACE_TYPE_NORMAL)
                {
                    cur = players[playerID].boardSpaces[i, j].curItem;
                    if (cur < numBoardItems && players[playerID].items[cur].type == ITEM_TYPE_TOY_PART
                        && !players[playerID].items[cur].inMotion && Count_Toy_Pieces(playerID, (ushort)cur) > 1)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }
        }

        for (ushort i = 0; i < x; i++)
        {
            for (ushort j = y; j < BOARD_HEIGHT; j++)
            {
                if (players[playerID].boardSpaces[i, j].type == BOARD_SPACE_TYPE_NORMAL)
                {
                    cur = players[playerID].boardSpaces[i, j].curItem;
                    if (cur < numBoardItems && players[playerID].items[cur].type == ITEM_TYPE_TOY_PART
                        && !players[playerID].items[cur].inMotion && Count_Toy_Pieces(playerID, (ushort)cur) > 1)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }

            for (ushort j = 0; j < y; j++)
            {
                if (players[playerID].boardSpaces[i, j].type == BOARD_SPACE_TYPE_NORMAL)
                {
                    cur = players[playerID].boardSpaces[i, j].curItem;
                    if (cur < numBoardItems && players[playerID].items[cur].type == ITEM_TYPE_TOY_PART
                        && !players[playerID].items[cur].inMotion && Count_Toy_Pieces(playerID, (ushort)cur) > 1)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool Find_Attackable_Tape(byte playerID, out ushort x, out ushort y)
    {
        x = Random_Ushort(0, BOARD_WIDTH-1);
        y = Random_Ushort(0, BOARD_HEIGHT-1);

        for (ushort i = x; i < BOARD_WIDTH; i++)
        {
            for (ushort j = y; j < BOARD_HEIGHT; j++)
            {
                if (players[playerID].boardSpaces[i, j].isTape && players[playerID].boardSpaces[i, j].breakStatus != 3)
                {
                    x = i;
                    y = j;
                    return true;
                }
            }

            for (ushort j = 0; j < y; j++)
            {
                if (players[playerID].boardSpaces[i, j].isTape && players[playerID].boardSpaces[i, j].breakStatus != 3)
                {
                    x = i;
                    y = j;
                    return true;
                }
            }
        }

        for (ushort i = 0; i < x; i++)
        {
            for (ushort j = y; j < BOARD_HEIGHT; j++)
            {
                if (players[playerID].boardSpaces[i, j].isTape && players[playerID].boardSpaces[i, j].breakStatus != 3)
                {
                    x = i;
                    y = j;
                    return true;
                }
            }

            for (ushort j = 0; j < y; j++)
            {
                if (players[playerID].boardSpaces[i, j].isTape && players[playerID].boardSpaces[i, j].breakStatus != 3)
                {
                    x = i;
                    y = j;
                    return true;
                }
            }
        }

        return false;
    }

    public void Process_Player_Board_Move_Attack(byte playerID)
    {
        players[playerID].attackBoardMoveTimer -= frametime;

        if (players[playerID].attackBoardMoveTimer <= 0)
        {
            players[playerID].moveOffsetX = 0;
            players[playerID].moveOffsetY = 0;
            Stop_Continual_Sound(playerID, 1);
            return;
        }
        if (players[playerID].attackBoardMoveTimer < 0.5)
        {
            players[playerID].attackBoardMoveDirectionX = (sbyte)(-Mathf.Sign(players[playerID].moveOffsetX));
            players[playerID].attackBoardMoveDirectionY = (sbyte)(Mathf.Sign(-players[playerID].moveOffsetY));
            players[playerID].attackBoardMoveSpeedX = Mathf.Abs(players[playerID].moveOffsetX / players[playerID].attackBoardMoveTimer);
            players[playerID].attackBoardMoveSpeedY = Mathf.Abs(players[playerID].moveOffsetY / players[playerID].attackBoardMoveTimer);
        }

        players[playerID].moveOffsetX += players[playerID].attackBoardMoveDirectionX * frametime * players[playerID].attackBoardMoveSpeedX;
        players[playerID].moveOffsetY += players[playerID].attackBoardMoveDirectionY * frametime * players[playerID].attackBoardMoveSpeedY;

        if (Mathf.Abs(players[playerID].moveOffsetX) > itemSpacingHalf && Mathf.Sign(players[playerID].attackBoardMoveDirectionX) == Mathf.Sign(players[playerID].moveOffsetX))
        {
            players[playerID].attackBoardMoveDirectionX *= -1;
            players[playerID].attackBoardMoveSpeedX = (2 + 1.5f * Platform_RandomNumber()) * itemSpacing;
            players[playerID].attackBoardMoveSpeedY = (2 + 1.5f * Platform_RandomNumber()) * itemSpacing;
        }
        if (Mathf.Abs(players[playerID].moveOffsetY) > itemSpacingHalf && Mathf.Sign(players[playerID].attackBoardMoveDirectionY) == Mathf.Sign(players[playerID].moveOffsetY))
        {
            players[playerID].attackBoardMoveDirectionY *= -1;
            players[playerID].attackBoardMoveSpeedX = (2 + 1.5f * Platform_RandomNumber()) * itemSpacing;
            players[playerID].attackBoardMoveSpeedY = (2 + 1.5f * Platform_RandomNumber()) * itemSpacing;
        }
    }

    public void Execute_Attack_Actions(byte playerID, int boardSpaceX, int boardSpaceY, byte attackID)
    {
        switch (attackID)
        {
            case ATTACK_HIDE_CURSOR:
                players[playerID].cursorHiddenTimer = PLAYER_CURSOR_HIDE_TIMER_MAX;
                break;
            case ATTACK_MAKE_PALLET:
                players[playerID].boardSpaces[boardSpaceX, boardSpaceY].type = BOARD_SPACE_TYPE_PALLET;
                players[playerID].items[players[playerID].boardSpaces[boardSpaceX, boardSpaceY].curItem].type = ITEM_TYPE_PALLET;
                break;
            case ATTACK_MAKE_BARRICADE:
                {
                    ushort curItem = players[playerID].boardSpaces[boardSpaceX, boardSpaceY].curItem;
                    players[playerID].boardSpaces[boardSpaceX, boardSpaceY].type = BOARD_SPACE_TYPE_BARRICADE;
                    players[playerID].boardSpaces[boardSpaceX, boardSpaceY].breakStatus = 3;
                    players[playerID].items[curItem].type = ITEM_TYPE_BARRICADE;
                    players[playerID].items[curItem].value = ITEM_NULL_VALUE;
                }
                break;
            case ATTACK_FREEZE_ITEMS:
                {
                    Platform_Initialize_Frozen_Particles(4, playerID, boardSpaceX, boardSpaceY, 1, boardSpaceX, boardSpaceX, boardSpaceY, -1);
                    players[playerID].items[players[playerID].boardSpaces[boardSpaceX, boardSpaceY].curItem].locked = true;
                }
                break;
            case ATTACK_BREAK_TOY:
                if (players[playerID].boardSpaces[boardSpaceX, boardSpaceY].type == BOARD_SPACE_TYPE_NORMAL)
                {
                    ushort curItem = players[playerID].boardSpaces[boardSpaceX, boardSpaceY].curItem;
                    if (curItem < numBoardItems && players[playerID].items[curItem].type == ITEM_TYPE_TOY_PART
                        && !players[playerID].items[curItem].inMotion && Count_Toy_Pieces(playerID, curItem) > 1)
                    {
                        players[playerID].items[curItem].mask = (ushort)(1 << Random_Ushort(0, (ushort)(toys[players[playerID].items[curItem].toyID].numPieces - 1)));
                    }
                }
                break;
            case ATTACK_FIX_TAPE:
                if (players[playerID].boardSpaces[boardSpaceX, boardSpaceY].isTape)
                {
                    players[playerID].boardSpaces[boardSpaceX, boardSpaceY].breakStatus = 3;
                }
                break;
        }
    }

    public void Initialize_Start_Time()
    {
    }

    public void Init_Controllers()
    {
        InControl.InputManager.OnDeviceAttached += (inputDevice) => Controller_Attached(inputDevice);
        InControl.InputManager.OnDeviceDetached += (inputDevice) => Controller_Detached(inputDevice);

        for (byte i = 0; i < MAX_CONTROLLERS; i++)
        {
            gamePadStates[i].Buttons = new byte[NUM_CONTROLLER_BUTTONS];
            gamePadStates[i].controllerName = uiStrings[STRING_PLAYER] + " " + (i + 1);
            DPadRepeatTimer[i] = 0;
            DPadRepeat[i] = 0;
            stickDPadX[i] = 0;
            stickDPadY[i] = 0;
            gamePadStates[i].rumbleTimer = new float[NUM_RUMBLE_MOTORS];
            gamePadStates[i].rumbleValues = new float[NUM_RUMBLE_MOTORS];

            gamePadStates[i].playerID = -1;
            gamePadStates[i].lastPlayerID = -1;
            gamePadStates[i].IsConnected = false;
        }

        numConnnectedControllers = (byte)InControl.InputManager.Devices.Count;

        Platform_Init_Controllers();
    }

    public void Controller_Attached(InControl.InputDevice controller)
    {
    }

    public void Controller_Detached(InControl.InputDevice controller)
    {
    }

    public void Controller_Update()
    {
        numConnnectedControllers = (byte)InControl.InputManager.Devices.Count;

        for (byte i = 0; i < numConnnectedControllers; i++ )
        {
            gamePadStates[i].IsConnected = true;
        }

        for (byte i = numConnnectedControllers; i < MAX_CONTROLLERS; i++)
        {
            gamePadStates[i].IsConnected = false;
        }

        Platform_Update_Controllers();
        if (primaryPlayerIndex > -1 && gamePadStates[primaryPlayerIndex].IsConnected && players[0].playerName != gamePadStates[primaryPlayerIndex].controllerName)
        {
            players[0].playerName = gamePadStates[primaryPlayerIndex].controllerName;
        }
        if (secondaryPlayerIndex > -1 && gamePadStates[secondaryPlayerIndex].IsConnected && players[1].playerName != gamePadStates[secondaryPlayerIndex].controllerName)
        {
            players[1].playerName = gamePadStates[secondaryPlayerIndex].controllerName;
        }
        
        for (byte i = 0; i < MAX_CONTROLLERS; i++)
        {
            gamePadStates[i].controllerNameLength = Get_String_Width(gamePadStates[i].controllerName, 0.3f, -1, 0);

            for (byte j = 0; j < NUM_RUMBLE_MOTORS; j++)
            {
                if (gamePadStates[i].rumbleTimer[j] > 0)
                {
                    gamePadStates[i].rumbleTimer[j] -= frametime;
                    if (gamePadStates[i].rumbleTimer[j] <= 0 || gamePadStates[i].rumbleValues[j] == 0)
                    {
                        gamePadStates[i].rumbleTimer[j] = 0;
                        gamePadStates[i].rumbleValues[j] = 0;
                    }
                }
            }
        }
    }

    public void Set_Cursor_To_Valid_Board_Position(byte playerID, sbyte playerIndex)
    {
        sbyte mouseMovedX = 0, mouseMovedY = 0;

        if (globalMousePositionX[controllingPlayerIndex] < players[playerID].boardStartingX + itemSpacingQuarter)
        {
            if (!mouseDown[controllingPlayerIndex])
            {
                globalMousePositionX[controllingPlayerIndex] = (int)(players[playerID].boardStartingX + itemSpacing * BOARD_WIDTH - itemSpacingHalf);
            }
            else
            {
                globalMousePositionX[controllingPlayerIndex] = (int)(players[playerID].boardStartingX + itemSpacingQuarter);
            }
            Move_Cursor_To_Valid_Space(playerID, controllingPlayerIndex, 0, 1);
        }
        else if (globalMousePositionX[controllingPlayerIndex] > players[playerID].boardStartingX + itemSpacing * BOARD_WIDTH - itemSpacingQuarter)
        {
            if (!mouseDown[controllingPlayerIndex])
            {
                globalMousePositionX[controllingPlayerIndex] = (int)(players[playerID].boardStartingX + itemSpacingHalf);
            }
            else
            {
                globalMousePositionX[controllingPlayerIndex] = (int)(players[playerID].boardStartingX + itemSpacing * BOARD_WIDTH - itemSpacingQuarter);
            }
            Move_Cursor_To_Valid_Space(playerID, controllingPlayerIndex, 0, -1);
        }
        else
        {
            mouseMovedY = mouseMovedLeft[controllingPlayerIndex];
        }

        if (globalMousePositionY[controllingPlayerIndex] < players[playerID].boardStartingY + itemSpacingQuarter)
        {
            if (!mouseDown[controllingPlayerIndex])
            {
                globalMousePositionY[controllingPlayerIndex] = (int)(players[playerID].boardStartingY + itemSpacing * BOARD_HEIGHT - itemSpacingHalf);
            }
            else
            {
                globalMousePositionY[controllingPlayerIndex] = (int)(players[playerID].boardStartingY + itemSpacingQuarter);
            }
            Move_Cursor_To_Valid_Space(playerID, controllingPlayerIndex, 1, 0);
        }
        else if (globalMousePositionY[controllingPlayerIndex] > players[playerID].boardStartingY + itemSpacing * BOARD_HEIGHT - itemSpacingQuarter)
        {
            if (!mouseDown[controllingPlayerIndex])
            {
                globalMousePositionY[controllingPlayerIndex] = (int)(players[playerID].boardStartingY + itemSpacingHalf);
            }
            else
            {
                globalMousePositionY[controllingPlayerIndex] = (int)(players[playerID].boardStartingY + itemSpacing * BOARD_HEIGHT - itemSpacingQuarter);
            }
            Move_Cursor_To_Valid_Space(playerID, controllingPlayerIndex, -1, 0);
        }
        else
        {
            mouseMovedX = mouseMovedUp[controllingPlayerIndex];
        }

        if (mouseMovedX != 0 || mouseMovedY != 0)
        {
            Move_Cursor_To_Valid_Space(playerID, playerIndex, mouseMovedX, mouseMovedY);
        }
    }

    public void Move_Cursor(sbyte playerIndex, float x, float y)
    {
        if (playerIndex < 0) { return;  }

        consoleMousePositionX[playerIndex] += x * frametime * pixelWdith * boardScale;
        if (consoleMousePositionX[playerIndex] > pixelWdith)
        {
            consoleMousePositionX[playerIndex] = pixelWdith;
        }
        else if (consoleMousePositionX[playerIndex] < 0)
        {
            consoleMousePositionX[playerIndex] = 0;
        }

        consoleMousePositionY[playerIndex] -= y * frametime * pixelHeight * boardScale;
        if (consoleMousePositionY[playerIndex] > pixelHeight)
        {
            consoleMousePositionY[playerIndex] = pixelHeight;
        }
        else if (consoleMousePositionY[playerIndex] < 0)
        {
            consoleMousePositionY[playerIndex] = 0;
        }

        if (currentBoardOrientation == BOARD_ORIENTATION_HORIZONTAL)
        {
            globalMousePositionX[playerIndex] = (int)(consoleMousePositionX[playerIndex] * localToGlobal - screenCoordAdjustX);
            globalMousePositionY[playerIndex] = (int)(consoleMousePositionY[playerIndex] * localToGlobal - screenCoordAdjustY);
        }
        else
        {
            globalMousePositionX[playerIndex] = (int)(1080 - consoleMousePositionY[playerIndex] * localToGlobal - screenCoordAdjustX);
            globalMousePositionY[playerIndex] = (int)(consoleMousePositionX[playerIndex] * localToGlobal - screenCoordAdjustY);
        }
    }

    public void Update_Console_Mouse_Position(sbyte playerIndex)
    {
        if (playerIndex < 0) { return; }

        if (currentBoardOrientation == BOARD_ORIENTATION_HORIZONTAL)
        {
            consoleMousePositionX[playerIndex] = (globalMousePositionX[playerIndex] + screenCoordAdjustX) / localToGlobal;
            consoleMousePositionY[playerIndex] = (globalMousePositionY[playerIndex] + screenCoordAdjustY) / localToGlobal;
        }
        else
        {
            consoleMousePositionY[playerIndex] = (1080 - globalMousePositionX[playerIndex] - screenCoordAdjustX) / localToGlobal;
            consoleMousePositionX[playerIndex] = (globalMousePositionY[playerIndex] + screenCoordAdjustY) / localToGlobal;
        }
    }

    public void Set_Mouse_Button_Status(byte playerIndex, bool pressed)
    {
        if (pressed)
        {
            if (!mouseButtonLeft[playerIndex])
            {
                mouseButtonLeftPressed[playerIndex] = true;
            }
            mouseButtonLeft[playerIndex] = true;
            mouseButtonLeftReleased[playerIndex] = false;
        }
        else
        {
            if (mouseButtonLeft[playerIndex])
            {
                mouseButtonLeftReleased[playerIndex] = true;
            }
            mouseButtonLeft[playerIndex] = false;
            mouseButtonLeftPressed[playerIndex] = false;
        }
    }
}
