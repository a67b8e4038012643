/*
 * Connects the game to the OuyaSDK purchase and receipt callbacks, loads per-level board
 * configuration and string text from streaming assets, persists user settings through PlayerPrefs,
 * and runs a fixed pool of particle effects. Game_Load_Board_Config parses whatever
 * configFileContents holds, so Game_Read_Board_Config_Contents has to have set configFileStatus to
 * 4 first. The parser writes both players' board spaces, items and level rules, then derives
 * screen positions and unit movement vectors for every space. Purchase state moves from the
 * receipt and purchase callbacks into the static purchased flag and the stored full_unlock game
 * data. Particles are created into particlePool by Platform_Create_Particle and advanced by
 * Platform_Process_Particles. The play methods reuse the first inactive pooled instance whose id
 * matches.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.IO;
using System.IO.IsolatedStorage;
using System.Globalization;
using System.Collections.Generic;


public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener
{
    /// <summary>
    /// Registering here and unregistering in OnDestroy keeps the two listener registrations paired
    /// with this component's lifetime.
    /// </summary>
    private void Awake() {
        OuyaSDK.registerRequestPurchaseListener(this);
        OuyaSDK.registerRequestReceiptsListener(this);
    }

    /// <summary>
    /// Removing both listeners stops the SDK from calling back into a destroyed component.
    /// </summary>
    private void OnDestroy() {
        OuyaSDK.unregisterRequestPurchaseListener(this);
        OuyaSDK.unregisterRequestReceiptsListener(this);
    }

    /// <summary>
    /// Scans the receipts for the full-game identifier and stops at the first match. A match also
    /// stores full_unlock as "1" in game data, which RequestReceiptsOnFailure later falls back on.
    /// purchased is set to the scan result, so an empty list or a list without the identifier
    /// clears it. The stored full_unlock value is not cleared in that case.
    /// </summary>
    public void RequestReceiptsOnSuccess(List<OuyaSDK.Receipt> receipts)
    {
        bool found = false;
        foreach (OuyaSDK.Receipt receipt in receipts)
        {
            if (receipt.identifier == "TinasToyFactory")
            {
                OuyaSDK.putGameData("full_unlock", "1");
                found = true;
                break;
            }
        }

        if (found)
            Debug.Log("Receipt Found!");
        else
            Debug.Log("Receipt Not Found!");
        GameManager.purchased = found;
    }

    /// <summary>
    /// When receipts can't be fetched, the locally stored full_unlock flag decides. Any value other
    /// than "1" clears purchased. A value of "1" leaves purchased as it already was and does not
    /// set it to true.
    /// </summary>
    public void RequestReceiptsOnFailure(int errorCode, string errorMessage)
    {
        string val = OuyaSDK.getGameData("full_unlock");
        if (val != "1")
        {
            GameManager.purchased = false;
        }
    }

    /// <summary>
    /// A cancelled receipt request leaves purchased unchanged.
    /// </summary>
    public void RequestReceiptsOnCancel()
    {

    }

    /// <summary>
    /// Sets the flag for this session and persists full_unlock, so the receipt-failure path still
    /// treats the game as bought.
    /// </summary>
    public void RequestPurchaseOnSuccess(OuyaSDK.Product product)
    {
        GameManager.purchased = true;
        OuyaSDK.putGameData("full_unlock", "1");
    }

    /// <summary>
    /// A failed or cancelled purchase leaves purchased and the stored flag untouched.
    /// </summary>
    public void RequestPurchaseOnFailure(int errorCode, string errorMessage)
    {

    }

    public void RequestPurchaseOnCancel()
    {

    }

    ////////////////////////////////////////////////////////
    // CONFIG CONTENTS                                    //
    ////////////////////////////////////////////////////////
    System.Collections.IEnumerator Game_Read_Board_Config_Contents()
    {
        // The file name is built from gameLevel, so level 12 reads
        // Game_Specific_Board_Config_12.txt.
        string filePath = System.IO.Path.Combine(Application.streamingAssetsPath, "Game_Specific_Board_Config_" + gameLevel.ToString() + ".txt");
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            // Yields one frame at a time until the request either finishes or reports an error.
            while (www.error == null && !www.isDone)
            {
                yield return null;
            }
            if (www.error != null)
            {
                Debug.Log(www.error);
                // configFileStatus 3 marks a failed read and 4 a successful one. In that case
                // configFileContents keeps its previous text.
                configFileStatus = 3;
            } else
            {
                configFileContents = www.text;
                configFileStatus = 4;
            }
            // The request is disposed after both the error and the success outcome.
            www.Dispose();
        }
        else
        {
            // On the synchronous path an exception from ReadAllText propagates out of the
            // coroutine, and configFileStatus is not changed.
            configFileContents = System.IO.File.ReadAllText(filePath);
            configFileStatus = 4;
        }
    }

    ////////////////////////////////////////////////////////
    // GAME STRINGS CONTENTS                              //
    ////////////////////////////////////////////////////////
    System.Collections.IEnumerator Game_Read_String_Contents()
    {
        // Uses the same WWW-or-File choice as the board config reader, but for the single shared
        // strings file.
        string filePath = System.IO.Path.Combine(Application.streamingAssetsPath, "Game_Strings.txt");
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            while (www.error == null && !www.isDone)
            {
                yield return null;
            }
            if (www.error != null)
            {
                // On error Load_Game_Strings is not called, and gameStringFileContents keeps its
                // earlier value.
                Debug.Log(www.error);
            }
            else
            {
                gameStringFileContents = www.text;
                // Load_Game_Strings runs only after gameStringFileContents has been filled.
                Load_Game_Strings();
            }
            www.Dispose();
        }
        else
        {
            gameStringFileContents = System.IO.File.ReadAllText(filePath);
            Load_Game_Strings();
        }
    }

    /// <summary>
    /// Resets both players' per-level state, then parses configFileContents one line at a time. The
    /// first token of a line picks the handler, and the remaining tokens are its arguments. Unknown
    /// keywords, lines with too few tokens and out-of-range indices are skipped. Most settings are
    /// written identically to both players. A final pass turns the grid into screen positions and
    /// direction vectors.
    /// </summary>
    public void Game_Load_Board_Config()
    {
        // Becomes true only if a TutorialLevel line appears, and it is applied after parsing.
        bool addTutorial = false;
        configFileStatus = 0;	// Flag that we are loading the file
        // Sets the default scale: 0.7 for two players, 1.0 otherwise. A BoardScale line can
        // override it.
        if (numActivePlayers == 2)
        {
            Set_Board_Scale(0.7f);
        }
        else
        {
            Set_Board_Scale(1.0f);
        }


        // Sets the default hint, which is kept unless the level has a ShowHint line.
        hintToShow = 4;
        // Clears the manual flag on every item, so only items named by this level's Item or Toy
        // lines end up with setManually true.
        for (int i = 0; i < numBoardItems; i++)
        {
            for (int j = 0; j < 2; j++)
                players[j].items[i].setManually = false;
        }
        // Tape is cleared on every space, and only TapeSpace lines set it again.
        for (int i = 0; i < BOARD_WIDTH; i++)
        {
            for (int j = 0; j < BOARD_HEIGHT; j++)
            {
                for (int k = 0; k < 2; k++)
                    players[k].boardSpaces[i, j].isTape = false;
            }
        }
        for (int k = 0; k < 2; k++)
        {
            players[k].boardStartingX = BOARD_STARTING_X;
            players[k].boardStartingY = 9.0f;
            // The result is truncated to ushort. For example, boardSpaceAdjustY 0 and itemSpacing
            // 10 give 9 + 0 + 90 = 99.
            players[k].screenBottom = (ushort)(9 + boardSpaceAdjustY + 9.0f * itemSpacing);
            // Regen costs rise in four level bands: 0–9, 10–24, 25–39 and 40 upward. Level 30
            // gives 7800, 13000 and 19500. In every band the third tool costs 1.5 times the
            // second.
            if (gameLevel < 10)
            {
                players[k].playerTools[0].regenPoints = 6000;
                players[k].playerTools[1].regenPoints = 10000;
                players[k].playerTools[2].regenPoints = 15000;
            }
            else if (gameLevel < 25)
            {
                players[k].playerTools[0].regenPoints = 7000;
                players[k].playerTools[1].regenPoints = 11500;
                players[k].playerTools[2].regenPoints = 17250;
            }
            else if (gameLevel < 40)
            {
                players[k].playerTools[0].regenPoints = 7800;
                players[k].playerTools[1].regenPoints = 13000;
                players[k].playerTools[2].regenPoints = 19500;
            }
            else
            {
                players[k].playerTools[0].regenPoints = 9000;
                players[k].playerTools[1].regenPoints = 15000;
                players[k].playerTools[2].regenPoints = 22500;
            }
        }

        // Splitting on both CR and LF and dropping empty entries handles CRLF files and blank
        // lines alike.
        string[] lines = configFileContents.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
        int numLines = lines.Length;
        for (int k = 0; k < numLines; k++)
        {
            // Tokens are separated by spaces or tabs. The keyword comparisons below are
            // case-sensitive.
            string[] parameters = lines[k].Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (parameters.Length < 1)
                continue;
            // An unrecognised keyword leaves sFlag at 0, which no case matches, so the line is
            // ignored.
            int sFlag = 0;
            if (string.Compare(parameters[0], "Space") == 0)
                sFlag = 1;
            else if (string.Compare(parameters[0], "Board") == 0)
                sFlag = 2;
            else if (string.Compare(parameters[0], "BackgroundH") == 0)
                sFlag = 3;
            else if (string.Compare(parameters[0], "BackgroundV") == 0)
                sFlag = 4;
            else if (string.Compare(parameters[0], "Item") == 0)
                sFlag = 5;
            else if (string.Compare(parameters[0], "Toy") == 0)
                sFlag = 6;
            else if (string.Compare(parameters[0], "TapeSpace") == 0)
                sFlag = 7;
            else if (string.Compare(parameters[0], "PointsForRemainingMove") == 0)
                sFlag = 8;
            else if (string.Compare(parameters[0], "PointsForRemainingSeconds") == 0)
                sFlag = 9;
            else if (string.Compare(parameters[0], "LevelType") == 0)
                sFlag = 10;
            else if (string.Compare(parameters[0], "PointsToClearLevel") == 0)
                sFlag = 11;
            else if (string.Compare(parameters[0], "TimeToClearLevel") == 0)
                sFlag = 12;
            else if (string.Compare(parameters[0], "NumLevelToys") == 0)
                sFlag = 13;
            else if (string.Compare(parameters[0], "TutorialLevel") == 0)
                sFlag = 14;
            else if (string.Compare(parameters[0], "ToyStartingRow") == 0)
                sFlag = 15;
            else if (string.Compare(parameters[0], "ToyEndingRow") == 0)
                sFlag = 16;
            else if (string.Compare(parameters[0], "NumMoves") == 0)
                sFlag = 17;
            else if (string.Compare(parameters[0], "ShowHint") == 0)
                sFlag = 18;
            else if (string.Compare(parameters[0], "BoardStartPosition") == 0)
                sFlag = 19;
            else if (string.Compare(parameters[0], "BoardScale") == 0)
                sFlag = 20;
            switch (sFlag)
            {
                case 1:
                    // Expects the format "Space x y Dx Dy Lx Ly Rx Ry type", which is ten tokens.
                    // Move targets are not range-checked here; the final pass turns out-of-range
                    // ones into -1.
                    if (parameters.Length > 9)
                    {
                        int xid = int.Parse(parameters[1], NumberStyles.Any);
                        int yid = int.Parse(parameters[2], NumberStyles.Any);
                        if (xid > -1 && xid < BOARD_WIDTH && yid > -1 && yid < BOARD_HEIGHT)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                players[i].boardSpaces[xid, yid].moveDx = int.Parse(parameters[3], NumberStyles.Any);
                                players[i].boardSpaces[xid, yid].moveDy = int.Parse(parameters[4], NumberStyles.Any);
                                players[i].boardSpaces[xid, yid].moveLx = int.Parse(parameters[5], NumberStyles.Any);
                                players[i].boardSpaces[xid, yid].moveLy = int.Parse(parameters[6], NumberStyles.Any);
                                players[i].boardSpaces[xid, yid].moveRx = int.Parse(parameters[7], NumberStyles.Any);
                                players[i].boardSpaces[xid, yid].moveRy = int.Parse(parameters[8], NumberStyles.Any);
                                players[i].boardSpaces[xid, yid].type = byte.Parse(parameters[9], NumberStyles.Any);
                            }
                        }
                    }
                    break;
                case 2:
                    // Board, BackgroundH and BackgroundV load the texture named by the second
                    // token into the matching static texture.
                    Platform_Load_Texture_Instance(ref GameManager.texBoard, parameters[1]);
                    break;
                case 3:
                    Platform_Load_Texture_Instance(ref GameManager.texBackgroundH, parameters[1]);
                    break;
                case 4:
                    Platform_Load_Texture_Instance(ref GameManager.texBackgroundV, parameters[1]);
                    break;
                case 5:
                    // Expects "Item index value type collisionMask". value must be 0–5, and index
                    // must be below numBoardItems.
                    if (parameters.Length > 4)
                    {
                        int xid = int.Parse(parameters[1], NumberStyles.Any);
                        int yid = int.Parse(parameters[2], NumberStyles.Any);
                        if (xid > -1 && xid < numBoardItems && yid > -1 && yid < 6)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                players[i].items[xid].setManually = true;
                                players[i].items[xid].value = (byte)yid;
                                players[i].items[xid].type = byte.Parse(parameters[3], NumberStyles.Any);
                                players[i].items[xid].collisionMask = ushort.Parse(parameters[4], NumberStyles.Any);
                            }
                        }
                    }
                    break;
                case 6:
                    // Expects "Toy index toyID mask". toyID must be 0–24.
                    if (parameters.Length > 3)
                    {
                        int xid = int.Parse(parameters[1], NumberStyles.Any);
                        int yid = int.Parse(parameters[2], NumberStyles.Any);
                        if (xid > -1 && xid < numBoardItems && yid > -1 && yid < 25)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                players[i].items[xid].setManually = true;
                                players[i].items[xid].toyID = yid;
                                players[i].items[xid].mask = ushort.Parse(parameters[3], NumberStyles.Any);
                            }
                        }
                    }
                    break;
                case 7:
                    // Expects "TapeSpace x y", which marks one space as tape on both boards.
                    if (parameters.Length > 2)
                    {
                        int xid = int.Parse(parameters[1], NumberStyles.Any);
                        int yid = int.Parse(parameters[2], NumberStyles.Any);
                        if (xid > -1 && xid < BOARD_WIDTH && yid > -1 && yid < BOARD_HEIGHT)
                        {
                            for (int i = 0; i < 2; i++)
                                players[i].boardSpaces[xid, yid].isTape = true;
                        }
                    }
                    break;
                case 8:
                    if (parameters.Length > 1)
                        pointsForRemainingMove = ushort.Parse(parameters[1], NumberStyles.Any);
                    break;
                case 9:
                    if (parameters.Length > 1)
                        pointsForRemainingSeconds = ushort.Parse(parameters[1], NumberStyles.Any);
                    break;
                case 10:
                    if (parameters.Length > 1)
                        levelType = byte.Parse(parameters[1], NumberStyles.Any);
                    break;
                case 11:
                    if (parameters.Length > 1)
                        pointsToClearLevel = int.Parse(parameters[1], NumberStyles.Any);
                    break;
                case 12:
                    if (parameters.Length > 1)
                        timeToClearLevel = float.Parse(parameters[1], NumberStyles.Any, CultureInfo.InvariantCulture);
                    break;
                case 13:
                    // Expects "NumLevelToys n t1 c1 t2 c2 …". With n = 2 the pairs sit at indices
                    // 2–5, so Length must be at least 6.
                    if (parameters.Length > 3)
                    {
                        numLevelToys = byte.Parse(parameters[1], NumberStyles.Any);
                        // If the line holds fewer pairs than n promises, no toys are read and
                        // numLevelToys is reset to 0.
                        if (parameters.Length > (numLevelToys * 2 + 1))
                        {
                            for (int i = 0, j = 2; i < numLevelToys; i++, j += 2)
                            {
                                levelToys[i] = byte.Parse(parameters[j], NumberStyles.Any);
                                levelToysNeeded[i] = byte.Parse(parameters[j + 1], NumberStyles.Any);
                            }
                        }
                        else
                            numLevelToys = 0;
                    }
                    break;
                case 14:
                    // The keyword alone is enough, and any arguments are ignored.
                    addTutorial = true;
                    break;
                case 15:
                    if (parameters.Length > 1)
                        toyStartingRow = byte.Parse(parameters[1], NumberStyles.Any);
                    break;
                case 16:
                    if (parameters.Length > 1)
                        toyEndingRow = byte.Parse(parameters[1], NumberStyles.Any);
                    break;
                case 17:
                    if (parameters.Length > 1)
                    {
                        for (int i = 0; i < 2; i++)
                            players[i].numMoves = ushort.Parse(parameters[1], NumberStyles.Any);
                    }
                    break;
                case 18:
                    if (parameters.Length > 1)
                        hintToShow = byte.Parse(parameters[1], NumberStyles.Any);
                    break;
                case 19:
                    // The line lists coordinates per player count: "BoardStartPosition p x1 y1 x2
                    // y2". With one active player x and y come from indices 2 and 3, and with two
                    // players from indices 4 and 5. The length check guarantees the y index
                    // exists.
                    if (parameters.Length > 1 + numActivePlayers * 2)
                    {
                        int pNum = byte.Parse(parameters[1], NumberStyles.Any);
                        if (pNum < 2)
                        {
                            players[pNum].boardStartingX = float.Parse(parameters[numActivePlayers * 2], NumberStyles.Any, CultureInfo.InvariantCulture);
                            players[pNum].boardStartingY = float.Parse(parameters[1 + numActivePlayers * 2], NumberStyles.Any, CultureInfo.InvariantCulture);
                            // screenBottom is recomputed from the new start Y with the same
                            // formula used for the defaults.
                            players[pNum].screenBottom = (ushort)(players[pNum].boardStartingY + boardSpaceAdjustY + 9.0f * itemSpacing);
                        }
                    }
                    break;
                case 20:
                    // Holds one scale per player count. With "BoardScale 1.0 0.7", one player
                    // reads 1.0 at index 1 and two players read 0.7 at index 2.
                    if (parameters.Length > numActivePlayers)
                        Set_Board_Scale(float.Parse(parameters[numActivePlayers], NumberStyles.Any, CultureInfo.InvariantCulture));
                    break;
            }
        }	// End for k

        // Multiplayer never shows the tutorial. Otherwise the saved tutorial setting survives only
        // on levels that contain TutorialLevel.
        if (numActivePlayers > 1)
            showTutorial = false;

        if (showTutorial)
            showTutorial = addTutorial;

        // Derives positions for both boards from their start positions, so boardScale and
        // itemSpacing must already be final.
        for (int k = 0; k < 2; k++)
        {
            // Places the conveyor belt one item spacing to the left of the board.
            players[k].conveyorBeltX = players[k].boardStartingX - itemSpacing;
            // curOffsetY depends on boardScale, which Set_Board_Scale may have changed while
            // parsing.
            float curOffsetY = 7.0f * boardScale;
            float posX = players[k].boardStartingX + boardPieceRenderingOffsetX;
            for (int i = 0; i < BOARD_WIDTH; i++)
            {
                // boardSpaceEntrances is shared by both players. It defaults to 9 when a column
                // has no entrance, and the last entrance row found in the column wins. The second
                // player's pass overwrites the first player's values.
                boardSpaceEntrances[i] = 9;
                // Row 0 sits highest, and each row is one spacing lower. With start Y 9, scale 1
                // and spacing 10, row 0 is at 96 and row 1 at 86.
                float posY = players[k].boardStartingY + curOffsetY + 8.0f * itemSpacing;
                for (int j = 0; j < BOARD_HEIGHT; j++)
                {
                    players[k].boardSpaces[i, j].posX = posX;
                    players[k].boardSpaces[i, j].posY = posY;
                    // numBoardItems marks the space as holding no item.
                    players[k].boardSpaces[i, j].curItem = numBoardItems;
                    if (players[k].boardSpaces[i, j].type == BOARD_SPACE_TYPE_EXIT)
                    {
                        players[k].boardSpaces[i, j].exitX = players[k].boardSpaces[i, j].posX;
                        // The exit point is one item spacing above the space.
                        players[k].boardSpaces[i, j].exitY = players[k].boardSpaces[i, j].posY + itemSpacing;
                    }
                    else if (players[k].boardSpaces[i, j].type == BOARD_SPACE_TYPE_ENTRANCE)
                    {
                        boardSpaceEntrances[i] = (byte)j;
                    }
                    // Targets past the board edge become -1. A direction vector is computed only
                    // when both of its coordinates are above -1.
                    if (players[k].boardSpaces[i, j].moveDx >= BOARD_WIDTH)
                        players[k].boardSpaces[i, j].moveDx = -1;
                    if (players[k].boardSpaces[i, j].moveLx >= BOARD_WIDTH)
                        players[k].boardSpaces[i, j].moveLx = -1;
                    if (players[k].boardSpaces[i, j].moveRx >= BOARD_WIDTH)
                        players[k].boardSpaces[i, j].moveRx = -1;
                    if (players[k].boardSpaces[i, j].moveDy >= BOARD_HEIGHT)
                        players[k].boardSpaces[i, j].moveDy = -1;
                    if (players[k].boardSpaces[i, j].moveLy >= BOARD_HEIGHT)
                        players[k].boardSpaces[i, j].moveLy = -1;
                    if (players[k].boardSpaces[i, j].moveRy >= BOARD_HEIGHT)
                        players[k].boardSpaces[i, j].moveRy = -1;
                    // The down vector is the unit vector from this space to the position currently
                    // stored on its target space. When the two positions coincide, the vector
                    // stays (0,0) and the division is avoided.
                    if (players[k].boardSpaces[i, j].moveDx > -1 && players[k].boardSpaces[i, j].moveDy > -1)
                    {
                        float tx = players[k].boardSpaces[players[k].boardSpaces[i, j].moveDx, players[k].boardSpaces[i, j].moveDy].posX - players[k].boardSpaces[i, j].posX;
                        float ty = players[k].boardSpaces[players[k].boardSpaces[i, j].moveDx, players[k].boardSpaces[i, j].moveDy].posY - players[k].boardSpaces[i, j].posY;
                        float d = Mathf.Sqrt(tx * tx + ty * ty);
                        if (d != 0.0f)
                        {
                            tx /= d;
                            ty /= d;
                        }
                        players[k].boardSpaces[i, j].vecDx = tx;
                        players[k].boardSpaces[i, j].vecDy = ty;
                    }
                    // The left vector follows the same normalisation as the down vector.
                    if (players[k].boardSpaces[i, j].moveLx > -1 && players[k].boardSpaces[i, j].moveLy > -1)
                    {
                        float tx = players[k].boardSpaces[players[k].boardSpaces[i, j].moveLx, players[k].boardSpaces[i, j].moveLy].posX - players[k].boardSpaces[i, j].posX;
                        float ty = players[k].boardSpaces[players[k].boardSpaces[i, j].moveLx, players[k].boardSpaces[i, j].moveLy].posY - players[k].boardSpaces[i, j].posY;
                        float d = Mathf.Sqrt(tx * tx + ty * ty);
                        if (d != 0.0f)
                        {
                            tx /= d;
                            ty /= d;
                        }
                        players[k].boardSpaces[i, j].vecLx = tx;
                        players[k].boardSpaces[i, j].vecLy = ty;
                    }
                    // The right vector follows the same normalisation as the down vector.
                    if (players[k].boardSpaces[i, j].moveRx > -1 && players[k].boardSpaces[i, j].moveRy > -1)
                    {
                        float tx = players[k].boardSpaces[players[k].boardSpaces[i, j].moveRx, players[k].boardSpaces[i, j].moveRy].posX - players[k].boardSpaces[i, j].posX;
                        float ty = players[k].boardSpaces[players[k].boardSpaces[i, j].moveRx, players[k].boardSpaces[i, j].moveRy].posY - players[k].boardSpaces[i, j].posY;
                        float d = Mathf.Sqrt(tx * tx + ty * ty);
                        if (d != 0.0f)
                        {
                            tx /= d;
                            ty /= d;
                        }
                        players[k].boardSpaces[i, j].vecRx = tx;
                        players[k].boardSpaces[i, j].vecRy = ty;
                    }
                    // exitX equals posX and exitY is one spacing higher, so this normalises to
                    // (0,1) whenever itemSpacing is positive.
                    if (players[k].boardSpaces[i, j].type == BOARD_SPACE_TYPE_EXIT)
                    {
                        float tx = players[k].boardSpaces[i, j].exitX - players[k].boardSpaces[i, j].posX;
                        float ty = players[k].boardSpaces[i, j].exitY - players[k].boardSpaces[i, j].posY;
                        float d = Mathf.Sqrt(tx * tx + ty * ty);
                        if (d != 0.0f)
                        {
                            tx /= d;
                            ty /= d;
                        }
                        players[k].boardSpaces[i, j].vecEx = tx;
                        players[k].boardSpaces[i, j].vecEy = ty;
                    }
                    posY -= itemSpacing;
                }	// End for j
                posX += itemSpacing;
            }	// End for i
        }

        // Music tracks cycle through 0–3 by level, so level 5 plays track 1.
        Set_Music_Track((byte)(gameLevel % 4));
        if (musicEnabled)
        {
            Set_Music_Status(true);
        }
    }

    public byte Get_Max_Players()
    {
        // The maximum is a fixed 4 that does not depend on connected controllers.
        return 4;
    }

    public void OnApplicationQuit()
    {
        // Persists settings when the application exits.
        Save_User_Settings();
    }

    /// <summary>
    /// Every orientation value, including the default, sets the same camera position and identity
    /// rotation.
    /// </summary>
    public void Platform_ComputeOrientationMatrix(byte screenOrientation)
    {
        switch (screenOrientation)
        {
        case 0:         // Portrait
            Camera.main.transform.position = new Vector3(960, -540, -10);
            Camera.main.transform.rotation = Quaternion.AngleAxis(0.0f, Vector3.up);
            break;
        case 1:         // Portrait Reverse
            Camera.main.transform.position = new Vector3(960, -540, -10);
            Camera.main.transform.rotation = Quaternion.AngleAxis(0.0f, Vector3.up);
            break;
        case 3:         // Landscape
            Camera.main.transform.position = new Vector3(960, -540, -10);
            Camera.main.transform.rotation = Quaternion.AngleAxis(0.0f, Vector3.up);
            break;
        default:
            Camera.main.transform.position = new Vector3(960, -540, -10);
            Camera.main.transform.rotation = Quaternion.AngleAxis(0.0f, Vector3.up);
            break;
        }
    }

    /// <summary>
    /// Writes settings to PlayerPrefs and then flushes them with Save. Tool state is taken from
    /// player 0 only. Load_User_Settings gives the same values to both players.
    /// </summary>
    public void Save_User_Settings()
    {
        // Save general purpose variables
        PlayerPrefs.SetInt("musicEnabled", (musicEnabled ? 1 : 0));
        PlayerPrefs.SetInt("soundEnabled", (gameSoundEnabled ? 1 : 0));
        PlayerPrefs.SetInt("showTutorial", (showTutorial ? 1 : 0));
        PlayerPrefs.SetFloat("soundVolume", soundVolume);
        PlayerPrefs.SetFloat("musicVolume", musicVolume);
        PlayerPrefs.SetInt("maxUnlockedLevel", maxUnlockedLevel);
        PlayerPrefs.SetInt("hintToShow", hintToShow);
        // Casting to int keeps the bit pattern of shownHints, and Load casts it back to uint.
        PlayerPrefs.SetInt("shownHints", (int)shownHints);
        
        byte i;
        byte j;
        // Each tool uses the keys toolSP0–2, toolPoints0–2 and tool0–2, where the last holds the
        // regen time.
        for (i = 0; i < 3; i++)
        {
            j = (byte)(players[0].playerTools[i].isActive ? 1 : 0);
            PlayerPrefs.SetInt("toolSP" + i.ToString(), players[0].playerTools[i].numAvailableSP);
            PlayerPrefs.SetInt("toolPoints" + i.ToString(), players[0].playerTools[i].currentPoints);
            PlayerPrefs.SetFloat("tool" + i.ToString(), players[0].playerTools[i].currentRegenTime);
        }


        // Stores 55 unlock flags under gameLevel0 to gameLevel54, so gameLevels needs at least 55
        // entries.
        for (i = 0; i < 55; i++)
        {
            PlayerPrefs.SetInt("gameLevel" + i.ToString(), (gameLevels[i].unlocked ? 1 : 0));
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads the values back from PlayerPrefs. The three switches default to 1, which means
    /// enabled. Every other key defaults to the field's current value, so a missing key leaves that
    /// field unchanged.
    /// </summary>
    public void Load_User_Settings()
    {
        musicEnabled = false;
        gameSoundEnabled = true;

        // Load general purpose variables
        musicEnabled = PlayerPrefs.GetInt("musicEnabled", 1) == 1 ? true : false;
        gameSoundEnabled = PlayerPrefs.GetInt("soundEnabled", 1) == 1 ? true : false;
        showTutorial = PlayerPrefs.GetInt("showTutorial", 1) == 1 ? true : false;
        soundVolume = PlayerPrefs.GetFloat("soundVolume", soundVolume);
        musicVolume = PlayerPrefs.GetFloat("musicVolume", musicVolume);
        maxUnlockedLevel = (ushort)PlayerPrefs.GetInt("maxUnlockedLevel", maxUnlockedLevel);
        hintToShow = (byte)PlayerPrefs.GetInt("hintToShow", hintToShow);
        shownHints = (uint)PlayerPrefs.GetInt("shownHints", (int)shownHints);

        byte i;
        for (i = 0; i < 3; i++)
        {
            // Both players receive the same stored tool values, because Save_User_Settings writes
            // only player 0.
            for (byte j = 0; j < 2; j++)
            {
                players[j].playerTools[i].numAvailableSP = (byte)PlayerPrefs.GetInt("toolSP" + i.ToString(), players[j].playerTools[i].numAvailableSP);
                players[j].playerTools[i].currentPoints = PlayerPrefs.GetInt("toolPoints" + i.ToString(), players[j].playerTools[i].currentPoints);
                players[j].playerTools[i].currentRegenTime = PlayerPrefs.GetFloat("tool" + i.ToString(), players[j].playerTools[i].currentRegenTime);
            }
        }

        for (i = 0; i < 55; i++)
        {
            // A level with no stored key loads as locked.
            gameLevels[i].unlocked = (PlayerPrefs.GetInt("gameLevel" + i.ToString(), 0) == 1 ? true : false);
        }
        // Level 0 is always unlocked, whatever was stored.
        gameLevels[0].unlocked = true;

        // Applies the volumes just loaded.
        Set_Sounds_To_Current_Volume();
    }

    public float Platform_RandomNumber()
    {
        // Returns Unity's Random.value, which lies in the inclusive range 0 to 1.
        return UnityEngine.Random.value;
    }

    public void Platform_Init_Controllers()
    {
    }

    public void Platform_Update_Controllers()
    {
    }

    /// <summary>
    /// Only the first currentParticle slots hold created objects, and inactive ones are skipped.
    /// </summary>
    public void Platform_Process_Particles()
    {
        for (ushort i = 0; i < currentParticle; i++)
        {
            if (particlePool[i].gameObject.activeSelf)
            {
                // Particle ids 3, 4, 6, 7, 8 and 10 follow their target item. This happens only
                // while playerToAttackId is a real player below 2 and the item's value isn't 255.
                switch (particlePool[i].id)
                {
                    case 3:
                    case 4:
                    case 6:
                    case 7:
                    case 8:
                    case 10:
                        if (particlePool[i].playerToAttackId < 2 && players[particlePool[i].playerToAttackId].items[particlePool[i].itemToAttack].value != 255)
                            Platform_Update_Player_Attack_Particle_Target(i);
                        break;
                }

                // attackTimer counts down by frametime and fires Execute_Attack_Actions on the
                // frame it reaches zero or below. After that it is no longer positive, so it fires
                // only once.
                if (particlePool[i].attackTimer > 0)
                {
                    particlePool[i].attackTimer -= frametime;
                    if (particlePool[i].attackTimer <= 0)
                    {
                        Execute_Attack_Actions(particlePool[i].playerToAttackId, particlePool[i].x, particlePool[i].y, particlePool[i].attackID);
                    }
                }
            }	// End is Active
        }	// End for i
    }

    /// <summary>
    /// Builds a 250-slot pool. playerToAttackId 2 and itemToAttack numBoardItems mean a slot has no
    /// target.
    /// </summary>
    public void Platform_Init_Particles()
    {
        int i = 0;
        particlePool = new PoolParticle[250];
        for (i = 0; i < 250; i++)
        {
            particlePool[i].itemToAttack = numBoardItems;
            particlePool[i].playerToAttackId = 2;
        }

        // Creates 20 collider targets that Platform_Play_Line_Particle reuses in rotation.
        particleTargets = new GameObject[20];
        for (i = 0; i < 20; i++)
        {
            particleTargets[i] = new GameObject("Target" + i.ToString());
            particleTargets[i].AddComponent<BoxCollider>();
            particleTargets[i].GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 5f);
        }
    }

    /// <summary>
    /// Instantiates gameParticles[id] into the next pool slot and records the first system's
    /// startSize, except for id 4. An inactive particle has its systems stopped and is then
    /// deactivated, which makes it available to the play methods.
    /// </summary>
    public void Platform_Create_Particle(byte id, float x, float y, float z, bool active)
    {
        try
        {
            particlePool[currentParticle].gameObject = Instantiate(gameParticles[id], new Vector3(x, y, z), Quaternion.identity) as GameObject;
            particlePool[currentParticle].id = id;
            switch (id)
            {
                case 4:
                    break;
                default:
                    particlePool[currentParticle].startSize = particlePool[currentParticle].gameObject.GetComponentInChildren<ParticleSystem>().startSize;
                    break;
            }
            if (!active)
            {
                ushort i;
                ParticleSystem[] particleList = particlePool[currentParticle].gameObject.GetComponentsInChildren<ParticleSystem>();
                if (particleList.Length > 0)
                {
                    for (i = 0; i < particleList.Length; i++)
                    {
                        particleList[i].Stop();
                    }

                    // Clearing playOnAwake on the first system stops it from starting by itself
                    // when the object is activated later.
                    particlePool[currentParticle].gameObject.GetComponentInChildren<ParticleSystem>().playOnAwake = false;
                }
                particlePool[currentParticle].gameObject.SetActive(false);
            }
            // currentParticle advances only when every step succeeds. After any exception the slot
            // is reused by the next call, so a 251st creation fails on index 250 and is only
            // logged.
            currentParticle++;
        }
        catch
        {
            Debug.Log("Failed to create new particle in Platform_Create_Particle");
        }
    }

    /// <summary>
    /// Deactivates every created particle, returning all of them to the free set. Targets and
    /// timers are left as they were.
    /// </summary>
    public void Platform_Clear_Particles()
    {
        for (ushort i = 0; i < currentParticle; i++)
        {
            try
            {
                particlePool[i].gameObject.SetActive(false);
            }
            catch
            {
                Debug.Log("Failed to clear particle in Platform_Clear_Particles.");
            }
        }
    }

    /// <summary>
    /// Searches only from frozenParticleStartIndex upward. Resetting playerToAttackId to 2 stops
    /// Platform_Process_Particles from retargeting the particle.
    /// </summary>
    public void Platform_Clear_Frozen_Particle(byte playerID, byte attackItem)
    {
        for (int i = frozenParticleStartIndex; i < currentParticle; i++)
        {
            if (particlePool[i].itemToAttack == attackItem && particlePool[i].playerToAttackId == playerID)
            {
                particlePool[i].playerToAttackId = 2;
                try
                {
                    particlePool[i].gameObject.SetActive(false);
                }
                catch
                {
                    Debug.Log("Failed to clear particle in Platform_Clear_Particles.");
                }
            }
        }
    }

    /// <summary>
    /// Reuses the first inactive pooled instance with this id and returns after playing it. Nothing
    /// plays if every matching instance is busy.
    /// </summary>
    public void Platform_Play_Explosion_Particle(byte id, float x, float y, float z)
    {
        for (ushort i = 0; i < currentParticle; i++)
        {
            if (particlePool[i].id == id && !particlePool[i].gameObject.activeSelf)
            {
                particlePool[i].gameObject.transform.position = new Vector3(x, y, z);
                particlePool[i].gameObject.SetActive(true);
                ParticleSystem[] particleList = particlePool[i].gameObject.GetComponentsInChildren<ParticleSystem>();
                if (particleList != null)
                {
                    switch (id)
                    {
                        case 1:
                            // Sizes scale with the board, so ids 9, 11 and 12 at boardScale 0.7
                            // get 120 × 0.7 = 84.
                            particleList[0].startSize = EXPLOSION_PARTICLE_START_SIZE * GameManager.boardScale;
                            break;
                        case 9:
                        case 11:
                        case 12:
                            particleList[0].startSize = 120f * GameManager.boardScale;
                            break;
                        default:
                            break;
                    }
                    foreach (ParticleSystem p in particleList)
                    {
                        p.Play();
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// Fires a line effect from (x,y) toward a target object placed at (endX,endY), using the first
    /// free pooled instance with this id. The direction argument is not read.
    /// </summary>
    public void Platform_Play_Line_Particle(byte id, float x, float y, float z, float endX, float endY, int direction)
    {
        ushort i;
        float tx,
              ty;
        float distance = 0;
        // The 20 targets are reused in rotation, so the 21st line moves target 0 again.
        if (currentParticleTarget >= 20)
            currentParticleTarget = 0;
        for (i = 0; i < currentParticle; i++)
        {
            if (particlePool[i].id == id && !particlePool[i].gameObject.activeSelf)
            {
                particleTargets[currentParticleTarget].transform.position = new Vector3(endX, endY, z);
                // Layer 8 gives the mask 1 << 8 = 256, so the effect's mask selects only the
                // target layer.
                particleTargets[currentParticleTarget].layer = 8;
                particleTargets[currentParticleTarget].SetActive(true);
                particlePool[i].gameObject.GetComponent<EffectSettings>().LayerMask.value = 1 << particleTargets[currentParticleTarget].layer;
                particlePool[i].gameObject.GetComponent<EffectSettings>().Target = particleTargets[currentParticleTarget++];
                particlePool[i].gameObject.transform.position = new Vector3(x, y, z);
                tx = endX - x;
                ty = endY - y;
                // The travel distance is the straight-line length, so a line from (0,0) to (3,4)
                // gets MoveDistance 5.
                distance = Mathf.Sqrt(tx * tx + ty * ty);
                particlePool[i].gameObject.GetComponent<EffectSettings>().MoveDistance = distance;
                // Speed depends only on constants and scale, not on distance, so longer lines take
                // longer to arrive.
                particlePool[i].gameObject.GetComponent<EffectSettings>().MoveSpeed = MAX_DISTANCE_BETWEEN_EDGES * GameManager.scaleForLine * GameManager.boardScale;
                particlePool[i].gameObject.SetActive(true);
                // Passing true includes inactive children. Each system is stopped, rewound and
                // replayed with its children, so a reused effect starts from the beginning.
                Component[] particleList = particlePool[i].gameObject.GetComponentsInChildren<ParticleSystem>(true);
                foreach (ParticleSystem p in particleList)
                {
                    p.Stop();
                    p.time = 0;
                    p.Play(true);
                }
                return;
            }
        }
    }
}
