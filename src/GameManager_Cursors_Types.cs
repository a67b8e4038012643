using UnityEngine;
using System;
using static OuyaSDK;
using System.Runtime.InteropServices;

public partial class GameManager : MonoBehaviour, IRequestPurchaseListener, IRequestReceiptsListener
{

    public void Move_Cursor_To_Position(sbyte playerIndex, float x, float y)
    {
        // Only negative indexes are filtered out, so a negative value means no player and nothing
        // is moved. An index past the end of the per-player arrays is not checked and throws.
        if (playerIndex < 0) { return; }

        // The incoming position is scaled into console space before it is stored. With a factor of
        // 0.5, x = 1920 is stored as 960.
        consoleMousePositionX[playerIndex] = x * globalToLocal;// using global_to_local works for all devices currently, but may need to check devices individually if something else breaks
        consoleMousePositionY[playerIndex] = y * globalToLocal;


        // This must run after both stores above, so Move_Cursor sees the new console position. The
        // zero offsets add nothing on top of that position.
        Move_Cursor(playerIndex, 0, 0);

        // This copy must come after Move_Cursor. Once this method returns, the last and current
        // global positions are equal for this player.
        lastGlobalMousePositionX[playerIndex] = globalMousePositionX[playerIndex];
        lastGlobalMousePositionY[playerIndex] = globalMousePositionY[playerIndex];       
    }

    public void Reset_All_Cursors_To_Center()
    {


        // The four slots are hard-coded, so every per-player cursor array must hold at least four
        // entries.
        for (sbyte p = 0; p < 4; p++)
        {
            // The centre is half the pixel size, so 1280 by 720 gives 640 and 360.
            // Move_Cursor_To_Position then scales these by globalToLocal.
            Move_Cursor_To_Position(p, pixelWdith / 2f, pixelHeight / 2f);


        }
        // Hiding comes after all four moves, so every visibility flag ends up false even if moving
        // a cursor had set it.
        Hide_All_Cursors();

    }

    public void Hide_All_Cursors()
    {

        // This also touches exactly four slots and needs the same array sizes as the reset loop.
        for (byte p = 0; p < 4; p++)
        {
            cursorVisible[p] = false;
            cursorVisibleTimer[p] = 0;
        }

    }

    /// <summary>
    /// As a struct, a copy shares the same rumble and Buttons arrays as its source. Writing through
    /// either copy's array changes both. In a default instance those arrays are null until they are
    /// allocated.
    /// </summary>
    public struct GamePadState
    {

        public bool IsConnected;      // Is the gamePad connected?
        public int playerID;
        public int lastPlayerID;
        public string controllerName;

        public float ThumbSticksLeftX;
        public float ThumbSticksLeftY;
        public float ThumbSticksRightX;
        public float ThumbSticksRightY;
        public float Trigger_Left;
        public float Trigger_Right;
        public float controllerNameLength;
        public byte GamePadType;

        public float[] rumbleTimer;
        public float[] rumbleValues;

        public byte[] Buttons;        // State of the buttons
    }

    public struct Hints
    {
        public string hintText;

    }

    public struct Onscreen_Text
    {
        public bool active;
        public byte definitionID;
        public float x;
        public float y;
        public float curTime;
    }

    public struct Onscreen_Text_Definition
    {
        public ushort texID;
        public float goalX;
        public float goalY;
        public float velX;
        public float velY;
        public float length;
        public float fadeIn;
        public float fadeOut;
        public float fadeOutLength;
    }

    /// <summary>
    /// Player is a struct, so reading one into a local gives a copy. Changes to its scalar fields
    /// are lost unless the copy is written back. Changes made through its arrays (items,
    /// conveyorBeltItems, boardSpaces, playerTools, levelToyUnavailable, levelToysMade) do persist,
    /// because the copy shares them.
    /// </summary>
    public struct Player
    {


        //Item Array
        public board_item[] items;               //board_items  
        public board_item[] conveyorBeltItems;   //board_items  
        /// <summary>
        /// This is a rectangular array indexed by two coordinates. It is null in a default Player
        /// until it is allocated.
        /// </summary>
        public board_space[,] boardSpaces;
        public tool[] playerTools;
        /// <summary>
        /// messageBox is held by value, so each Player has its own message_box rather than a
        /// reference to a shared one.
        /// </summary>
        public message_box messageBox;           //message_box  

        //floats

        public float cursorHiddenTimer;          //f

        public float boardStartingX;             //f
        public float boardStartingY;             //f

        public float moveOffsetX;                //f
        public float moveOffsetY;                //f

        public float attackBoardMoveTimer;
        public float attackBoardMoveSpeedX;
        public float attackBoardMoveSpeedY;

        //In general stuff
        public string playerName;            // Name of the player

        public int curItemX;                     //int 
        public int curItemY;                     //int 

        public int curSwipeX;                    //int
        public int curSwipeY;                    //int

        public bool checkForCollisions;            //bool
        public bool toolInUse;                     //bool
        public bool itemsCountingDownToBeRemoved;  //bool
        public float countingTimer;                //f
        public bool okToCreateToy;                 //bool 
        public bool itemOnConveyorBelt;            //bool
        public bool needToRemoveItems;             //bool    

        public bool[] levelToyUnavailable;

        public byte numTapeReamaing;               //b

        public byte boardInMotion;                 //b
        public int toolItemX;                      //i  
        public int toolItemY;                      //i
        public byte pointsMultiplier;  //byte
        public byte boardWasInMotion;  //byte
        //Reshuffle Mode  
        public bool inReshuffleMode;               //bool
        public bool hasReshuffled;                 //bool
        public bool hasStartedReshuffleAnimation;  //bool
        public float reshuffleTimer;               //float

        //Attack Stuff  
        public sbyte attackBoardMoveDirectionX;    //sbyte   
        public sbyte attackBoardMoveDirectionY;    //sbyte     
        public float attackTimer;
        public byte currentToyIndex;               //byte
        public byte currentTool;                   //byte
        public byte currentPaintBrushColor;        //byte
        public byte[] levelToysMade;

        public float conveyorBeltX;                //f  
        public bool playingConveyorSound;          //bool

        public bool noPossibleMovesRemain;         //bool 


        public bool levelComplete;
        public bool backKeyPressed;
        public ushort curMessageBoxID;


        public int screenBottom;
        public int curIconTextureID;


        public ushort numMoves;
        public ushort attackSquareX;
        public ushort attackSquareY;
        public ushort pointsCountingMultiplier;
    }

    public struct PoolParticle
    {
        public byte id;               //b
        public int x;
        public int y;
        public byte playerToAttackId; //b
        public byte itemToAttack;     //b
        public float startSize;       //f  
        public float timeToAttack;    //f
        public float attackTimer;     //f
        public byte attackID;         //b
        public GameObject gameObject;
    }    

    public struct Rectangle
    {

        public int X, Y, Width, Height;
    }

    public struct board_item
    {

        public float posX;          //f 
        public float posY;          //f 
        public float goalX;         //f 
        public float goalY;         //f 
        public float vecX;          //f 
        public float vecY;          //f 
        public float removeTimer;   //f 
        public byte value;          //b
        public byte type;           //b
        public int toyID;           //i  
        public ushort mask;         //H 
        public ushort collisionMask;//H

        public bool locked;         //bool
        public bool setManually;    //bool
        public bool playSoundOnStop;//bool
        public bool itemStopped;    //bool
        public bool inMotion;       //bool
        public bool exitingBoard;   //bool

        public bool awaitingRemoval;  //bool  
        public bool awaitingRemovalPrimary; //bool  
        public float speed;         //f 
        public float acceleration;  //f 

        public bool canBecomePowerUp;    //bool 
        public bool justBecamePowerUp;    //bool 

        public int x;               //int 
        public int y;               //int 
    }

    public struct board_space
    {

        public float posX;        //f 
        public float posY;        //f 
        public float exitX;       //f 
        public float exitY;       //f 
        public float vecDx;       //f 
        public float vecDy;       //f 
        public float vecLx;       //f 
        public float vecLy;       //f 
        public float vecRx;       //f 
        public float vecRy;       //f 
        public float vecEx;       //f 
        public float vecEy;       //f 
        public byte type;         //b
        public byte curItem;      //b
        public int moveLx;        //i  
        public int moveLy;        //i  
        public int moveDx;        //i  
        public int moveDy;        //i  
        public int moveRx;        //i  
        public int moveRy;        //i  

        public byte breakStatus;  //b  
        public bool barricadeBrokenThisRound;  //bool
        public bool isTape;  //bool
    }

    public struct game_button
    {

        public float posX_h;        //f
        public float posY_h;        //f
        public float posX_v;        //f
        public float posY_v;        //f
        public float width;         //f
        public float height;        //f
        public bool enabled;
    }

    public struct game_slider
    {

        public float posX_h;        //f
        public float posY_h;        //f
        public float posX_v;        //f
        public float posY_v;        //f
        public float width;         //f
        public float height;        //f
        public float curPosition;   //f
        public float imageHalfWidth;   //f
        public ushort mbID;
        public bool enabled;

    }

    public struct level
    {
        public byte numMovesPerToyPiece; //b
        public bool unlocked;
    }

    public struct map
    {

        public ushort numLevels; //H
        public ushort firstLevel; //H
        public ushort lastLevel; //H
        public bool purchased;


        /// <summary>
        /// buttons is null in a default map until it is allocated, and copies of a map share the
        /// array.
        /// </summary>
        public game_button[] buttons;

    }

    public struct message_box
    {

        public float x;         //f
        public float y;         //f
        public float renderScale;  //f
        public float waitTimer; //f
        public float curWaitTime; //f
        public float xHoriz;         //f
        public float yHoriz;         //f
        public float xVert;         //f
        public float yVert;         //f
        public float var1; //f
        public float var2; //f

        public byte buttonID;   //b    - identify what messages should be active & what buttons they should have
        public byte numButtons; //b
        public byte curButton;  //b
        public byte renderType; //b
        public byte dimensionsID; //b
        public byte modal;      //b    - identified if this message should be modal or if we can click outside of them
        /// <summary>
        /// This is signed like the cursor methods' playerIndex, which ignore any negative value.
        /// </summary>
        public sbyte playerIndex;  //b    - identifies who this button belongs to, will render only underneath that player pass their ID
        public int height;      //h
        public int width;       //h
        public int spacingWidth;       //h

        public ushort previousMessageBox; // H

        public bool playerMB; //b    - a player owns this MB											 
        public bool active;     //b
        public bool boundToUser; //b
        public bool showButtonX;        //b
    }

    public struct message_box_dimensions
    {

        public byte backTextureIndex; //b

        public ushort width;    //H
        public ushort height;   //H
        public ushort spacerL;  //H
        public ushort spacerT;  //H
        public ushort spacerB;  //H
        public ushort spacerR;  //H
        public ushort backX;    //H
        public ushort backY;    //H
        public ushort backW;    //H
        public ushort backH;    //H

        public ushort buttonXPosX; //H

        public float cornerSpacingX;     //f
        public float cornerSpacingY;     //f
        public float cornerWidth;     //f
        public float cornerHeight;     //f
        public float borderHX;     //f
        public float borderVY;     //f
        public float borderVCount;     //f
        public float borderHCount;     //f
        public float borderHYoffset;     //f
        public float borderVXoffset;     //f
        public float borderHYoffset2;     //f
        public float borderVXoffset2;     //f
        public float halfWidth; //f

    }

    public struct sound_item
    {


        public float timer;   //f
        public float repeatTime; //f
        public float randomFactor;//f
        public long category;    //l



        public bool needToPlay; //bool 
        public byte priority; //b
        public byte numSounds; //b
        public byte curSound; //b
        /// <summary>
        /// soundName is a reference, so copies of a sound_item share the same byte array.
        /// </summary>
        public byte[] soundName;

    }

    public struct sprite_animation
    {
        public byte type;        //b    //Forward, Backward, PingPong     
        public byte numFrames;   //b
        public float baseLength; //f
        public float randomLength;//f
        public float offsetX;   //f
        public float offsetY;   //f
        public float originX;   //f
        public float originY;   //f
        /// <summary>
        /// textureIDs is shared between copies of a sprite_animation and is null in a default
        /// instance.
        /// </summary>
        public ushort[] textureIDs;//H  

    }

    public struct sprite_animation_instance
    {

        public float posX;         //f
        public float posY;         //f
        public float scale1;       //f
        public float scale2;       //f
        public float length;       //f
        public float curTime;         //f


        public byte curFrame;         //b
        public byte orientation;         //b
        public byte animationID; //b
        public byte type; //b

        public bool active;        //bool
    }

    public struct tool
    {

        //floats
        public float costRealCurrency;          //f
        public float costGameCurrency;          //f
        public float timeToRegenerate;          //f
        public float currentRegenTime;          //f
        public float offSetX;  //f
        public float offSetY;  //f
        public float miscX;           //f
        public float miscY;           //f
        public float selectTopX;           //f
        public float selectTopY;           //f
        public float selectBottomX;           //f
        public float selectBottomY;           //f
        public float textX;           //f
        public float textY;           //f
        public float renderX;           //f
        public float renderY;           //f


        //shorts 
        public ushort cost;               //H  
        public ushort regenPoints;        //H  
        public ushort tex1;  //H
        //ints
        public int currentPoints;          //int
        //bytes
        public byte type;                 //b
        public byte numAvailableSP;       //b
        public byte numAvailableMP;       //b
        public byte maxAvailable;       //b
        //bool  
        public bool isActive;             //bool   
    }

    /// <summary>
    /// pieceCount and sortedPieceCount are shared by every copy of a toy. Changing the counts
    /// through one copy changes them for all copies.
    /// </summary>
    public struct toy
    {

        //Ints
        public int points;                        //i 

        //unsigned shorts
        public ushort completeMask;               //h  16 bits of info  

        //unsigned bytes

        public byte numPieces;                    //b
        public byte currentPiece;                 //b  value can be up to 15
        public byte currentToy;                  //b   

        public byte numToysPerLevel;              //b  
        //Sound variables
        public byte soundCreate;
        public byte soundIndex;
        public byte[] pieceCount;
        public byte[] sortedPieceCount;
    }

}
