/*
 * Holds the game's shared state as static fields of the partial GameManager class, so every other
 * part of the class and any other script can reach it without an instance. The values cover screen
 * layout, UI and map positions, level and scoring settings, sound, tutorial and purchase flags,
 * and per-controller input. No code here reads or writes these values; they only receive starting
 * values from their initializers, and other code changes them. Most input arrays hold four
 * entries, one per slot, and indices into any of them must stay in their declared range.
 */
using UnityEngine;


/// <summary>
/// Global class accessible by all scripts.  This class holds variables
/// that need to be accessible from all parts of the code.
/// </summary>
public partial class GameManager : MonoBehaviour, OuyaSDK.IRequestPurchaseListener, OuyaSDK.IRequestReceiptsListener {
    public static float scaleForLine = 4f;
    public static int frozenParticleStartIndex = 0;
    public static int currentTextMeshIndex = 0;
    public static int textMeshFontSize = 90;

    /// <summary>
    /// Four entries, one per slot, matching the other four-entry input arrays below such as
    /// lastGlobalMousePositionX and gamePadStates; an index of 4 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static int[] globalMousePositionX = new int[4];
    public static int[] globalMousePositionY = new int[4];

    public static float globalToLocal = 1f;
    public static float currentMatrixOffset = 0f;
    public static float currentMatrixOffsetH = 0f;
    public static float currentMatrixOffsetV = 0f;
    public static float mapOffset = 0f;

    /// <summary>
    /// These initializers are worked out once at class load: trayX is 394.5 and trayY is 207.
    /// </summary>
    public static float trayX = 432.0f - 37.5f;
    public static float trayY = 282.0f - 75f;
    /// <summary>
    /// trayClosedX evaluates to 447 and trayOpenX is 597, while trayClosedY and trayOpenY are both
    /// 207, so the open and closed positions differ only along X, by 150.
    /// </summary>
    public static float trayClosedX = 498.0f - 51f;
    public static float trayOpenX = 597f;
    public static float trayClosedY = 282.0f - 75f;
    public static float trayOpenY = 282.0f - 75f;
    public static float trayButtonsX = 120f - 15f;
    public static float trayButtonsY = 52.5f;
    public static float trayButtonSpacing = 120f;

    public static bool loadingComplete = false;
    public static bool needToQuit = false;
    public static bool enableLevelCompleteNextButton = false;
    public static bool playingConveyorSound = false;
    public static bool changeGameState = false;
    public static bool showUnlockLevel = false;
    public static bool showTutorial = true;
    public static bool mapOffsetChanged = false;
    public static bool optionsClosed = true;
    public static bool playBreakSound = false;
    public static bool needToLoadGameData = true;
    public static bool needToSaveGameData = false;
    public static bool timedLevel = false;
    public static bool needToshowRateMyApp = false;
    public static bool shownRateMyApp = false;
    public static bool loadNewLevel = false;
    public static bool levelOver = false;

    /// <summary>
    /// The 49 entries start as null and stay null until code fills them, so reading one first
    /// yields null rather than text.
    /// </summary>
    public static string[] uiStrings = new string[49];

    public static byte currentLanguage = 0;
    public static byte currentParticle = 0;
    public static byte curOnscreenText = 0;
    public static byte numLevelToys = 1;
    public static byte currentBoardOrientation = 1;

    public static float boardAspectAdjustment = 0f;
    public static float toyAdjustX = 8.5f;
    public static float toyAdjustY = -2f;
    public static float uiToySpacing = 130f;
    public static float uiToyStartX = 250f;
    public static float uiToyStartY = 525f;
    public static float uiToyCountStartY = 635f;
    public static float uiTimeX = 250f;
    public static float uiTimeY = 717f;
    public static float timeToClearLevel = 300f;
    public static byte buttonPressed = 0;
    public static byte mapButtonPressed = 0;
    /// <summary>
    /// The starting value 55 equals the length of gameLevels and texMapLevelNumbers, one past their
    /// last index of 54.
    /// </summary>
    public static ushort lastPlayedLevel = 55;
    public static byte curBoxBreakAnimation = 0;
    public static byte maxPlayingAnimation = 0;
    public static byte curHelpScreen = 0;
    public static byte curIconTextureRotation = 0;
    /// <summary>
    /// The value 81 equals the length of animationInstances, so a loop up to numBoardItems stays
    /// inside that array as long as neither value changes.
    /// </summary>
    public static byte numBoardItems = 81;

    public static float mapScreenExitY = 1080f;
    public static float mapScreenCursorAspectAdjY = 0f;
    public static uint shownHints = 0;

    public static float onscreenTextTimer = 0f;
    public static float tutorialA = 0f;
    public static float tutorialB = 1.25f;
    public static float tutorialC = 0f;
    public static float arrowTimer = 0f;

    public static byte purchaseItem = 0;
    public static byte numLives = 5;
    public static byte maxLives = 5;
    /// <summary>
    /// Both states start from the same constant, which is defined in the GameManager class itself;
    /// it must be a byte-compatible value for these initializers to compile.
    /// </summary>
    public static byte toyFactoryGameState = GAME_STATE_NORMAL_PLAY;
    public static byte toyFactoryNewGameState = GAME_STATE_NORMAL_PLAY;
    public static byte numToys = 0;
    /// <summary>
    /// The starting value 17 equals the length of messageBoxes and messageBoxRenderingOrder, one
    /// past their last index of 16.
    /// </summary>
    public static ushort curMessageBox = 17;
    public static ushort curMap = 0;
    public static byte messageBoxOnScreen = 0;
    public static byte currOpenMessageBox = 0;
    public static byte curTutorialStep = 0;
    public static byte curTutorialMessage = 0;

    public static float soundVolume = 0.5f;
    public static float musicVolume = 0.5f;
    public static float pointsCountingTime = 0.15f;
    public static float curMapRenderingOffset = 0f;
    public static float conveyorBeltY = 922f;
    public static float curConveyorBeltPosition = 0f;
    public static float gameOverPauseTime = 0f;
    public static float paintBarWidth = 576f;
    public static float paintBarColorStart = 40f;

    public static byte toyStartingRow = 3;
    public static byte toyEndingRow = 5;

    public static float mapScreenUnlockLevelScale = 1f;
    public static float mapScreenUnlockLevelRotation = 0f;
    public static float mapExitButtonScale = 1f;

    /// <summary>
    /// All of these byte arrays start filled with zeros, and their lengths fix how many entries
    /// code can store for each screen.
    /// </summary>
    public static byte[] optionsTrayButtons = new byte[5];
    public static byte[] gamePlayButtons = new byte[4];
    public static byte[] helpScreenButtons = new byte[4];
    public static byte[] mainMenuButtons = new byte[4];
    public static byte[] exitGameButtons = new byte[2];
    public static byte[] mainMenuOptionsButtons = new byte[4];
    public static byte[] mapScreenButtons = new byte[5];
    public static byte[] gamePurchaseMovesButtons = new byte[2];
    public static byte[] gameRetryButtons = new byte[2];

    public static byte[] boxBreakAnimations = new byte[3];
    /// <summary>
    /// Same length as messageBoxes, so an index that is valid for one array is valid for the other.
    /// </summary>
    public static ushort[] messageBoxRenderingOrder = new ushort[17];

    public static ushort[] pointsPerBox = new ushort[5];
    public static byte[] pointsTextDefinitions = new byte[5];
    public static ushort pointsForRemainingMove = 200;
    public static ushort pointsForRemainingSeconds = 75;
    public static ushort conveyorBeltWidth = 552;
    public static ushort maxUnlockedLevel = 0;
    public static float tapeTextureHalfWidthHeight = 0f;
    public static float screenChangeWaitTimer = 0f;
    public static float mapScreenXOffset = 0f;
    public static float renderingRotation = 0f;

    public static byte[] levelToys = new byte[3];
    public static byte[] levelToysNeeded = new byte[3];

    public static float mapAutoScrollDistance = 0;

    /// <summary>
    /// These two-element arrays hold paired values, and code reading them needs an index of 0 or 1.
    /// </summary>
    public static float[] textLineSpacing = { -120f, 20f };
    public static float[] textLineStartY = { 0f, -140f };

    public static byte[] boardSpaceEntrances = new byte[9];
    public static float boardSpaceAdjustX = 0f;
    public static float boardSpaceAdjustY = 0f;
    public static int toolSelectAdjustX = 0;
    public static int toolSelectAdjustY = 0;
    /// <summary>
    /// Signed bytes, so these can hold -1 as well as their starting value of 1.
    /// </summary>
    public static sbyte mapScreenUnlockScaleDirection = 1;
    public static sbyte mapExitButtonScaleDirection = 1;

    public static float mapButtonWidth = 200f;
	
	public static string[] controllerNames = new string[4];

/// <summary>
/// Both start at zero and are set elsewhere before any use that needs a real value.
/// </summary>
public static float safeX = 0;
public static float safeY = 0;

/// <summary>
/// Starts at 1, the same starting value as globalToLocal.
/// </summary>
public static float localToGlobal = 1f;



    /// <summary>
    /// Creating these arrays does not fill them: each element starts as its type's default and must
    /// be set up before code reads its members.
    /// </summary>
    public static GameManager.game_slider[] gameSliders = new GameManager.game_slider[2];
    public static GameManager.Hints[] gameHints = new GameManager.Hints[4];
    public static GameManager.Player[] players = new GameManager.Player[2];

    /// <summary>
    /// Forty-two slots; valid indices run from 0 to 41.
    /// </summary>
    public static GameManager.game_button[] gameButtons = new GameManager.game_button[42];
    public static byte curButtonMainMenuRow = 0;
    public static byte curButtonMainMenuColumn = 0;
    public static byte uiOptionsCurItem = 0;
    public static byte uiMainMenuCurItem = 0;
    public static ushort curButtonMapLevel = 0;



    public static GameManager.sprite_animation[] animations = new GameManager.sprite_animation[5];
    /// <summary>
    /// Its 81 entries line up with numBoardItems.
    /// </summary>
    public static GameManager.sprite_animation_instance[] animationInstances = new GameManager.sprite_animation_instance[81];
    public static GameManager.sound_item[] sounds = new GameManager.sound_item[21];
    public static GameManager.level[] gameLevels = new GameManager.level[55];
    public static GameManager.map[] gameMaps = new GameManager.map[4];
    public static GameManager.message_box_dimensions[] dimensions = new GameManager.message_box_dimensions[5];
    public static GameManager.message_box[] messageBoxes = new GameManager.message_box[17];
    public static GameManager.Onscreen_Text[] screenText = new GameManager.Onscreen_Text[15];
    public static GameManager.Onscreen_Text_Definition[] screenTextDefinitions = new GameManager.Onscreen_Text_Definition[8];

    public static bool paused = false;
    public static bool gameSoundEnabled = true;
    public static bool musicEnabled = false;
    /// <summary>
    /// 255 is the largest value a byte can hold.
    /// </summary>
    public static byte textureSet = 255;


    public static bool showCursor = false;
    public static bool purchased = true;


    // Here are all of the various texture arrays we will use in the code
    public static ushort[] texMapLevelNumbers = new ushort[55];
    public static ushort[] texUI_Options_Language = new ushort[2];

    public static byte loadedGameSaveState = 0;
    public static byte screenOrientation = 1;
    /// <summary>
    /// Six byte slots; the declared type allows any value up to 255, though only 0 to 9 have a
    /// matching entry in digitsString.
    /// </summary>
    public static byte[] digits = new byte[6];
    public static int[] playerScoreSP = new int[4];
    public static int[] playerScoreMP = new int[4];
    public static int[] playerStartingScoreSP = new int[4];


    public static ushort[] texPowerUpCol = new ushort[6];
    public static ushort[] texPowerUpRow = new ushort[6];
    public static ushort[] tex_pallet = new ushort[6];

    public static ushort[] texUI_Help_Screens = new ushort[3];
    public static ushort[] texMap = new ushort[4];
    /// <summary>
    /// With 1920 by 1080, mapScreenExitY's starting value of 1080 equals pixelHeight.
    /// </summary>
    public static ushort pixelWdith = 1920;
    public static ushort pixelHeight = 1080;

    public static byte uBufferID = 0;
    public static ushort[] messageBoxTextures = new ushort[10];

    public static ushort[] box = new ushort[6];
    /// <summary>
    /// A 25-by-4 table whose first dimension matches the 25 entries of toys.
    /// </summary>
    public static ushort[,] toyPart = new ushort[25, 4];
    public static GameManager.toy[] toys = new GameManager.toy[25];


    public static byte gameLevel = 0;

    public static float boardScale = 1;

    public static byte currentParticleTarget = 0;

    /// <summary>
    /// Starts with 650 sprites, the current sprite at 0 and a depth step of 1.
    /// </summary>
    public static ushort UNITY_numSprites = 650;
    public static ushort UNITY_curSprite = 0;
    public static ushort UNITY_spriteDepthIncrement = 1;

    public static byte curMusicTrack = 0;


    public static byte gameMode = 0;

    public static bool dpadStickRepeat = false;

    /// <summary>
    /// Four entries each for navigation flags, repeat counts and repeat timers, indexed the same
    /// way as the other four-entry input arrays.
    /// </summary>
    public static bool[] DPadNavigation = new bool[4];
    public static byte[] DPadRepeat = new byte[4];
    public static float[] DPadRepeatTimer = new float[4];

    /// <summary>
    /// Indexing with a value from 0 to 9 gives its one-character string without formatting the
    /// number; any index above 9 throws IndexOutOfRangeException.
    /// </summary>
    public static string[] digitsString = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

    public static int[] toolPoints = new int[4];
    public static byte numConnnectedControllers = 0;
    public static byte numActivePlayers = 1;

    /// <summary>
    /// One unsigned 64-bit value per slot, each starting at zero.
    /// </summary>
    public static ulong[] gameButtonPress = { 0, 0, 0, 0 };

	public static float controllerStickLeftRepeatX = 0;
    public static float controllerStickLeftRepeatY = 0;

	public static float controllerStickRightSmoothX = 0;
    public static float controllerStickRightSmoothY = 0;
	
	public static float controllerStickRightValX = 0;
    public static float controllerStickRightValY = 0;
	
    public static float controllerTriggerRightValue = 0;
    public static float controllerTriggerLeftValue = 0;
	public static float controllerTriggerRightLastValue = 0;
    public static float controllerTriggerLeftLastValue = 0;
	
    /// <summary>
    /// All three start at -1, which lies outside every valid array index, so code must check the
    /// value before it uses it as an index.
    /// </summary>
    public static sbyte primaryPlayerIndex = -1;
    public static sbyte secondaryPlayerIndex = -1;
    public static sbyte controllingPlayerIndex = -1;


    /// <summary>
    /// Four entries per array, indexed by slot. Held, pressed and released states are kept in
    /// separate arrays, so code that sets one does not change the others.
    /// </summary>
    public static bool[] mouseDown = { false, false, false, false };
    public static bool[] mouseButtonLeftReleased = { false, false, false, false };
    public static bool[] mouseButtonLeftPressed = { false, false, false, false };
    public static bool[] mouseButtonLeft = { false, false, false, false };

    /// <summary>
    /// Signed bytes starting at zero, so each entry can hold negative as well as positive values.
    /// </summary>
    public static sbyte[] mouseMovedLeft = { 0, 0, 0, 0 };
    public static sbyte[] mouseMovedUp = { 0, 0, 0, 0 };

    public static short mpJoinListIndex = 0;
    public static ushort[] frameX = new ushort[2];
    public static ushort[] frameY = new ushort[2];

    /// <summary>
    /// Kept alongside globalMousePositionX and globalMousePositionY with the same four slots, so
    /// code can compare current and earlier positions per slot.
    /// </summary>
    public static int[] lastGlobalMousePositionX = {0, 0, 0, 0};
    public static int[] lastGlobalMousePositionY = {0, 0, 0, 0};

    public static float[] consoleMousePositionX = { 0, 0, 0, 0 };
    public static float[] consoleMousePositionY = { 0, 0, 0, 0 };
    /// <summary>
    /// Timer and visibility flag per slot; every cursor starts hidden with its timer at zero.
    /// </summary>
    public static float[] cursorVisibleTimer = { 0, 0, 0, 0 };
    public static bool[] cursorVisible = { false, false, false, false };

    public static byte configFileStatus = 0;

    /// <summary>
    /// Signed per-slot values that start at zero, matching stickDPadY below.
    /// </summary>
    public static sbyte[] stickDPadX = { 0, 0, 0, 0 };


    /// <summary>
    /// Per-slot stick direction flags, all false at start.
    /// </summary>
    public static bool[] stickUpPressed = { false, false, false, false };
    public static bool[] stickDownPressed = { false, false, false, false };
    public static bool[] stickLeftPressed = { false, false, false, false };
    public static bool[] stickRightPressed = { false, false, false, false };

    public static sbyte[] stickDPadY = { 0, 0, 0, 0 };

    /// <summary>
    /// Each button has separate pressed, released and press arrays, each with four slot entries
    /// that start false.
    /// </summary>
    public static bool[] secondCtrollerAButtonPressed = { false, false, false, false };
    public static bool[] secondCtrollerBButtonPressed = { false, false, false, false };
    public static bool[] secondCtrollerXButtonPressed = { false, false, false, false };
    public static bool[] secondCtrollerYButtonPressed = { false, false, false, false };

    public static bool[] secondCtrollerAButtonReleased = { false, false, false, false };
    public static bool[] secondCtrollerBButtonReleased = { false, false, false, false };
    public static bool[] secondCtrollerXButtonReleased = { false, false, false, false };
    public static bool[] secondCtrollerYButtonReleased = { false, false, false, false };


    public static bool[] secondCtrollerStartPressed = { false, false, false, false };
    public static bool[] secondCtrollerDPadUpPressed = { false, false, false, false };
    public static bool[] secondCtrollerDPadDownPressed = { false, false, false, false };
    public static bool[] secondCtrollerDPadLeftPressed = { false, false, false, false };
    public static bool[] secondCtrollerDPadRightPressed = { false, false, false, false };

    public static bool[] secondCtrollerAPress = { false, false, false, false };
    public static bool[] secondCtrollerBPress = { false, false, false, false };
    public static bool[] secondCtrollerXPress = { false, false, false, false };
    public static bool[] secondCtrollerYPress = { false, false, false, false };
    public static bool[] secondCtrollerStartPress = { false, false, false, false };
    public static bool[] secondCtrollerDPadUp = { false, false, false, false };
    public static bool[] secondCtrollerDPadDown = { false, false, false, false };
    public static bool[] secondCtrollerDPadLeft = { false, false, false, false };
    public static bool[] secondCtrollerDPadRight = { false, false, false, false };
    public static bool[] secondCtrollerSticks = { false, false, false, false };

    /// <summary>
    /// Per-slot stick and repeat values as floats, all starting at zero.
    /// </summary>
    public static float[] secondCtrollerLeftStickX = { 0, 0, 0, 0 };
    public static float[] secondCtrollerLeftStickY = { 0, 0, 0, 0 };
    public static float[] secondCtrollerRightStickX = { 0, 0, 0, 0 };
    public static float[] secondCtrollerRightStickY = { 0, 0, 0, 0 };
    public static float[] secondCtrollerDPadRepeat = { 0, 0, 0, 0 };


    /// <summary>
    /// Four entries, one per slot; like the other arrays of nested types, each element stays at its
    /// default until code fills it.
    /// </summary>
    public static GameManager.GamePadState[] gamePadStates = new GameManager.GamePadState[4];

    /// <summary>
    /// Unlike the arrays above, these are single values, so they keep one state for all slots
    /// rather than one per slot.
    /// </summary>
    public static bool controllerButtonStart = false;
    public static bool controllerButtonBack = false;

    public static bool controllerButtonStartPressed = false;
    public static bool controllerButtonBackPressed = false;
    public static bool controllerButtonX = false;
    public static bool controllerButtonY = false;
    public static bool controllerButtonA = false;
    public static bool controllerButtonB = false;

    /// <summary>
    /// The plain fields and their Pressed counterparts are kept as separate flags, so code must set
    /// each one itself; none of these starts true.
    /// </summary>
    public static bool controllerButtonAPressed = false;
    public static bool controllerButtonBPressed = false;
    public static bool controllerButtonXPressed = false;
    public static bool controllerButtonYPressed = false;

    public static bool controllerButtonLeftShoulder = false;
    public static bool controllerButtonRightShoulder = false;

    /// <summary>
    /// The trigger booleans sit beside the float trigger values declared earlier; both the current
    /// and last trigger values start at zero.
    /// </summary>
    public static bool controllerTriggerRight = false;
    public static bool controllerTriggerLeft = false;
    public static bool controllerTriggerRightPressed = false;
    public static bool controllerTriggerLeftPressed = false;

    public static bool controllerStickButtonRight = false;
    public static bool controllerStickButtonLeft = false;
    public static bool controllerStickButtonRightPressed = false;
    public static bool controllerStickButtonLeftPressed = false;

    /// <summary>
    /// Four direction flags for the directional pad, separate from the per-slot DPad arrays above,
    /// all starting false.
    /// </summary>
    public static bool controllerDPadUp = false;
    public static bool controllerDPadDown = false;
    public static bool controllerDPadLeft = false;
    public static bool controllerDPadRight = false;
}
