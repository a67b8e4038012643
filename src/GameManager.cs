/*
 * Gathers the game's shared numeric ids, tuning values and static state into GameManager, a Unity
 * MonoBehaviour that also implements the purchase and receipt listener interfaces brought in with
 * OuyaSDK. Most byte constants are indexes that must agree with array positions: STRING_ ids line
 * up with gameStringKeys, MESSAGE_BOX_ ids stay below NUM_MESSAGE_BOXES, and BUTTON_BIT_ flags are
 * combined with OR into one ulong mask. The static fields keep layout, map scroll, stick and
 * texture-handle values as one process-wide copy. The instance fields hold Unity references and
 * arrays sized from the constants.
 */
using UnityEngine; 
using System;

using InControl;

using static OuyaSDK;



public partial class GameManager : MonoBehaviour, IRequestPurchaseListener, IRequestReceiptsListener
{
    //class members:


    //CONSTANTS START
    //platform specific configurations
    public Texture2D _mRazerBackButton;

    public const byte NUM_RUMBLE_MOTORS = 0;
    /// <summary>
    /// Holds 1, the same value as BOARD_ORIENTATION_HORIZONTAL below.
    /// </summary>
    public const byte PLATFORM_DEFAULT_SCREEN_ORIENTATION = 1;
    /// <summary>
    /// Values of currentBoardOrientation: 0 is portrait (1080-wide reference), 1 is landscape
    /// (1920-wide reference, the start value).
    /// </summary>
    public const byte BOARD_ORIENTATION_VERTICAL = 0;
    public const byte BOARD_ORIENTATION_HORIZONTAL = 1;

    /// <summary>
    /// These are the two byte mode values. The Game_Mode enum names only the single-player one, so
    /// SINGLE_PLAYER converts to 0.
    /// </summary>
    public const byte GAME_MODE_SP = 0;
    public const byte GAME_MODE_MP = 1;

    public enum Game_Mode
    {
        SINGLE_PLAYER = GAME_MODE_SP
    }

    /// <summary>
    /// Being static, these exist once for the process, are shared by every GameManager component
    /// and outlive scene loads. hintToShow starts at 0, and the others start at their type default,
    /// which is also 0.
    /// </summary>
    public static byte hintToShow = 0;
    public static byte curMapTop;
    public static byte levelType;
    public static int pointsToClearLevel;
    public static sbyte trayOpenDirX;
    public static sbyte trayOpenDirY;


    /// <summary>
    /// Two players but four controller slots (MAX_CONTROLLERS), so a controller index can run past
    /// the last player index.
    /// </summary>
    public const byte MAX_PLAYERS = 2;



    /// <summary>
    /// All these counts are bytes, so each must stay at most 255. POOL_SIZE at 250 leaves little
    /// headroom.
    /// </summary>
    public const byte POOL_SIZE = 250;
    public const byte TARGET_MAX_SIZE = 20;

    public const byte MAX_CONTROLLERS = 4;
    public const byte NUM_CONTROLLER_BUTTONS = 14;

    public const byte NUM_SUPPORTED_LANGUAGES = 2;

    /// <summary>
    /// Each flag is a separate bit of a ulong, so several fit in one mask and are tested with
    /// &amp;. For example, A pressed plus d-pad up is 1 | 32 = 33. Pressed and released states of
    /// A, B, X and Y have their own bits, so one mask can carry both.
    /// </summary>
    public const ulong BUTTON_BIT_A_PRESSED = 1UL << 0;
    public const ulong BUTTON_BIT_B_PRESSED = 1UL << 1;
    public const ulong BUTTON_BIT_X_PRESSED = 1UL << 2;
    public const ulong BUTTON_BIT_Y_PRESSED = 1UL << 3;
    public const ulong BUTTON_BIT_START = 1UL << 4;
    public const ulong BUTTON_BIT_DPAD_UP = 1UL << 5;
    public const ulong BUTTON_BIT_DPAD_DOWN = 1UL << 6;
    public const ulong BUTTON_BIT_DPAD_LEFT = 1UL << 7;
    public const ulong BUTTON_BIT_DPAD_RIGHT = 1UL << 8;
    public const ulong BUTTON_BIT_A_RELEASED = 1UL << 9;
    public const ulong BUTTON_BIT_B_RELEASED = 1UL << 10;
    public const ulong BUTTON_BIT_X_RELEASED = 1UL << 11;
    public const ulong BUTTON_BIT_Y_RELEASED = 1UL << 12;
    public const ulong BUTTON_BIT_SHOULDER_LEFT_PRESSED = 1UL << 13;
    public const ulong BUTTON_BIT_SHOULDER_RIGHT_PRESSED = 1UL << 14;

    /// <summary>
    /// Particle ids cover 0 to 13, each value used once but listed out of numeric order. The next
    /// free id is 0x0E.
    /// </summary>
    public const byte PARTICLE_SMOKE = 0x00;
    public const byte PARTICLE_EXPLOSION_BOX = 0x01;
    public const byte PARTICLE_EXPLOSION_PALLET = 0x09;
    public const byte PARTICLE_EXPLOSION_TAPE = 0x0B;
    public const byte PARTICLE_EXPLOSION_TOOL = 0x0D;
    public const byte PARTICLE_EXPLOSION_BARRICADE = 0x0C;
    public const byte PARTICLE_LINE_BREAK = 0x02;
    public const byte PARTICLE_FROZEN = 0x04;
    public const byte PARTICLE_FROZEN_BREAK = 0x05;
    public const byte PARTICLE_ATTACK_RED_FIREBALL = 0x03;
    public const byte PARTICLE_ATTACK_BLUE_FIREBALL = 0x06;
    public const byte PARTICLE_ATTACK_FROST_METEOR = 0x07;
    public const byte PARTICLE_ATTACK_GREEN_FIREBALL = 0x08;
    public const byte PARTICLE_ATTACK_PURPLE_FIREBALL = 0x0A;

    /// <summary>
    /// 450 / 1000f is worked out at compile time to 0.45 seconds. All five attack particles share
    /// that length.
    /// </summary>
    public const float PARTICLE_TIME_ATTACK_RED_FIREBALL = 450 / 1000f;
    public const float PARTICLE_TIME_ATTACK_BLUE_FIREBALL = 450 / 1000f;
    public const float PARTICLE_TIME_ATTACK_FROST_METEOR = 450 / 1000f;
    public const float PARTICLE_TIME_ATTACK_GREEN_FIREBALL = 450 / 1000f;
    public const float PARTICLE_TIME_ATTACK_PURPLE_FIREBALL = 450 / 1000f;

    /// <summary>
    /// Each of the five attack particles has its own variant index, 0 to 4, each used once.
    /// </summary>
    public const byte PARTICLE_SOUND_ATTACK_RED_FIREBALL = 0x03;
    public const byte PARTICLE_SOUND_ATTACK_BLUE_FIREBALL = 0x00;
    public const byte PARTICLE_SOUND_ATTACK_FROST_METEOR = 0x04;
    public const byte PARTICLE_SOUND_ATTACK_GREEN_FIREBALL = 0x01;
    public const byte PARTICLE_SOUND_ATTACK_PURPLE_FIREBALL = 0x02;
    /// <summary>
    /// sounds[] entry 11 holds the five attack particle sounds, which the indexes above select.
    /// </summary>
    public const byte SOUND_ITEM_FIRE_ATTACK = 11;
    /// <summary>
    /// Sound ids are indexes into sounds[] (set up in Start). SOUND_MENU_NAVIGATE and
    /// SOUND_PLAYER_TOGGLED are variant indexes inside entry 18, ENGLISH_MAIN_MENU_BANK.
    /// </summary>
    public const byte GAME_SOUND_TIME = 2;
    public const byte SOUND_BUTTON = 4;
    public const byte SOUND_SHARD = 6;
    public const byte GAME_SOUND_MENU3 = 8;
    public const byte SOUND_ROTATE = 9;
    public const byte SOUND_CONTINUOUS_BOARD_WIGGLE = 14;
    public const byte ENGLISH_MAIN_MENU_BANK = 18;
    public const byte SOUND_MENU_NAVIGATE = 2;
    public const byte SOUND_PLAYER_TOGGLED = 3;

    /// <summary>
    /// 0x11 is 17, one more than the highest message box id, 0x10. That lets it size an array
    /// indexed by every MESSAGE_BOX_ id.
    /// </summary>
    public const byte NUM_MESSAGE_BOXES = 0x11;

    public const byte MESSAGE_BOX_TUTORIAL = 0x00;
    public const byte MESSAGE_BOX_OPTIONS = 0x01;
    public const byte MESSAGE_BOX_QUIT_TO_MAP_SCREEN = 0x02;
    public const byte MESSAGE_BOX_MAP_PURCHASE_LEVEL = 0x03;
    public const byte MESSAGE_BOX_PURCHASE_LIVES = 0x04;
    public const byte MESSAGE_BOX_PURCHASE_MOVES = 0x05;
    public const byte MESSAGE_BOX_HELP = 0x06;
    public const byte MESSAGE_BOX_RETRY_LEVEL = 0x07;
    public const byte MESSAGE_BOX_LEVEL_COMPLETE = 0x08;
    public const byte MESSAGE_BOX_LEVEL_OBJECTIVES = 0x09;
    public const byte MESSAGE_BOX_ABOUT = 0x0A;
    public const byte MESSAGE_BOX_RESHUFFLE = 0x0B;
    public const byte MESSAGE_BOX_HINT = 0x0C;
    public const byte MESSAGE_BOX_MENU = 0x0D;
    public const byte MESSAGE_BOX_PURCHASE_TOOLS = 0x0E;
    public const byte MESSAGE_BOX_PURCHASE_GAME = 0x0F;
    public const byte MESSAGE_BOX_EXIT_APPLICATION = 0x10;

    /// <summary>
    /// Attack ids run 0 to 7, which matches the NUM_ATTACKS count of 8.
    /// </summary>
    public const byte NUM_ATTACKS = 0x08;
    public const byte NUM_RANDOM_ATTACKS = 0x05;

    public const byte ATTACK_HIDE_CURSOR = 0x00;
    public const byte ATTACK_MAKE_PALLET = 0x01;
    public const byte ATTACK_SHAKE_BOARD = 0x02;
    public const byte ATTACK_FREEZE_ITEMS = 0x03;
    public const byte ATTACK_MAKE_BARRICADE = 0x04;
    public const byte ATTACK_BREAK_TOY = 0x05;
    public const byte ATTACK_FIX_TAPE = 0x06;
    public const byte ATTACK_POINTS = 0x07;

    public const byte NUM_MAP_BUTTONS = 15;

    public const float MAX_DISTANCE_BETWEEN_EDGES = 974f;

    public const float SCREEN_CHANGE_WAIT_TIME = 0.1f;
    /// <summary>
    /// 500 / 1000f is 0.5 seconds, worked out at compile time.
    /// </summary>
    public const float GAME_OVER_WAIT_TIME = 500 / 1000f;
    /// <summary>
    /// Held d-pad: first repeat after 0.4 seconds, then one every 0.1 seconds. The cursor stays
    /// visible 3 seconds after it last moved. A full stick scrolls the map 1080 units (one
    /// landscape screen height) a second, and a released scroll coasts to a stop in 1 / 2.0 =
    /// 0.5 seconds, the same ratio the map's auto scroll uses.
    /// </summary>
    public const float DPAD_REPEAT_INITIAL_DELAY = 0.4f;
    public const float DPAD_REPEAT_SPEED = 0.1f;
    public const float SHOW_CURSOR_AFTER_MOVEMENT = 3.0f;
    public const float MAP_SCROLL_CONTROLLER_SPEED = 1080f;
    public const float MAP_SHOULDER_DECELERATION_RATIO = 2.0f;

    public const float EXPLOSION_PARTICLE_START_SIZE = 25;
    public const float LINE_PARTICLE_START_SIZE = 50;
    public const float FREEZE_PARTICLE_START_SIZE = 120;
    public const float SPECIAL_EXPLOSION_PARTICLE_START_SIZE = 120;
    public const float Z_EXPLOSION = 100;

    /// <summary>
    /// Attack particles use the same z as the other particle calls (100), in front of every
    /// sprite (sprite depths count down from 650). Frozen particles keep the prefab size (1) times
    /// boardScale.
    /// </summary>
    public const float ATTACK_PARTICLE_Z = 100;
    public const float ATTACK_FREEZE_SCALE_X = 1;
    public const float ATTACK_FREEZE_SCALE_Y = 1;
    public const float ATTACK_FREEZE_SCALE_Z = 1;
    /// <summary>
    /// 0 leaves a frozen particle's attack timer unarmed: a freeze ends only when its item is
    /// removed, and an expiring timer would run Execute_Attack_Actions with the particle's unset
    /// attackID (0, hide cursor).
    /// </summary>
    public const float ATTACK_MAX_TIME_FROZEN = 0;

    public const float TIME_BETWEEN_MP_ATTACKS = 1.0f;
    /// <summary>
    /// The shaken board eases back during the last 0.5 seconds, so 2 seconds gives 1.5 seconds of
    /// shaking. The hidden cursor also stays away 2 seconds, twice the attacker's 1 second wait.
    /// </summary>
    public const float BOARD_MOVE_TIMER_MAX = 2.0f;
    public const float PLAYER_CURSOR_HIDE_TIMER_MAX = 2.0f;

    public const int MAX_NUM_ENERGY_BARS = 12;
    public const int MAX_NUM_ENERGY_BARS_PER_PLAYER = 3;

    /// <summary>
    /// LINE_BREAK_LAYER is written as a bit mask (1 &lt;&lt; 3 = 8, the form Unity layer masks
    /// take), while ATTACK_LAYER is the bare number 9. Passing one where the other form is expected
    /// selects a different layer.
    /// </summary>
    public const int LINE_BREAK_LAYER = 1 << 3;
    public const int ATTACK_LAYER = 9;


    public const int TEXT_POOL_MAX_SIZE = 40;

    /// <summary>
    /// Each STRING_ id is the position of its key in gameStringKeys. For example, 0 is "about", 37
    /// (SCOREBOARD) is "score2" and 48 (PLAYER) is "player". Ids 0 to 48 make 49 entries, equal to
    /// NUM_GAME_STRINGS, so inserting a key shifts every later id.
    /// </summary>
    public const byte STRING_ABOUT = 0;
    public const byte STRING_BACK = 1;
    public const byte STRING_CLEAR_STRIPES = 2;
    public const byte STRING_CLOSE = 3;
    public const byte STRING_END_GAME = 4;
    public const byte STRING_EXIT = 5;
    public const byte STRING_EXIT_GAME = 6;
    public const byte STRING_FOR_SUPPORT = 7;
    public const byte STRING_GET_TOYS = 8;
    public const byte STRING_GOAL = 9;
    public const byte STRING_HELP = 10;
    public const byte STRING_HINT1 = 11;
    public const byte STRING_HINT2 = 12;
    public const byte STRING_HINT3 = 13;
    public const byte STRING_HINT4 = 14;
    public const byte STRING_IN = 15;
    public const byte STRING_LEVEL_COMPLETE = 16;
    public const byte STRING_LEVEL_OBJECTIVE = 17;
    public const byte STRING_MAKE_TOYS = 18;
    public const byte STRING_MAIN_MENU = 19;
    public const byte STRING_MOVE_COMPLETED = 20;
    public const byte STRING_MOVES = 21;
    public const byte STRING_MUTLIPLAYER = 22;
    public const byte STRING_NEXT = 23;
    public const byte STRING_NO = 24;
    public const byte STRING_NO_POSSIBLE = 25;
    public const byte STRING_ONLY_5_LEVELS = 26;
    public const byte STRING_OPTIONS = 27;
    public const byte STRING_OUT_OF_TIME = 28;
    public const byte STRING_OUT_OF_MOVES = 29;
    public const byte STRING_PLAY = 30;
    public const byte STRING_POINTS = 31;
    public const byte STRING_PURCHASE = 32;
    public const byte STRING_RESHUFFLING = 33;
    public const byte STRING_RESUME_GAME = 34;
    public const byte STRING_SECONDS = 35;
    public const byte STRING_SCORE = 36;
    public const byte STRING_SCOREBOARD = 37;
    public const byte STRING_SWAP_CRATES = 38;
    public const byte STRING_SWAP_PARTS = 39;
    public const byte STRING_YES = 40;
    public const byte STRING_PLAYER_READY = 41;
    public const byte STRING_NOT_PLAYING = 42;
    public const byte STRING_TIE_GAME = 43;
    public const byte STRING_TIME = 44;
    public const byte STRING_TTF = 45;
    public const byte STRING_VERSION = 46;
    public const byte STRING_WINS = 47;
    public const byte STRING_PLAYER = 48;

    public const byte MAX_PLAYER_RANK = 21;

    /// <summary>
    /// These are single-precision angle constants. PI_TIMES_2 is 2π, and each RAD_nDEG is n × π /
    /// 180 (89 gives 1.553343, 270 gives 4.712389). PI_OVER_180 and DEG2RAD hold the same number.
    /// For example, 90 × DEG2RAD ≈ 1.5708, which is PI_OVER_2, and multiplying by RAD2DEG (180 / π)
    /// gives 90 back.
    /// </summary>
    public const float PI = 3.1415927f;
    public const float PI_TIMES_2 = 6.2831855f;
    public const float PI_OVER_180 = 0.017453292f;
    public const float PI_OVER_2 = 1.5707964f;
    public const float PI_OVER_4 = 0.7853982f;
    public const float RAD_5DEG = 0.087266462f;
    public const float RAD_15DEG = 0.2617994f;
    public const float RAD_89DEG = 1.5533430f;
    public const float RAD_270DEG = 4.7123890f;
    public const float RAD2DEG = 57.295780f;
    public const float DEG2RAD = 0.017453292f;

    /// <summary>
    /// Product ids run 0 to 8, each used once.
    /// </summary>
    public const byte PRODUCT_TOOL_PAINTBRUSH = 0x00;
    public const byte PRODUCT_LEVELS_1 = 0x01;
    public const byte PRODUCT_LEVELS_2 = 0x02;
    public const byte PRODUCT_LEVELS_3 = 0x03;
    public const byte PRODUCT_LIVES = 0x04;
    public const byte PRODUCT_MOVES = 0x05;
    public const byte PRODUCT_TIME = 0x06;
    public const byte PRODUCT_TOOL_RESHUFFLE = 0x07;
    public const byte PRODUCT_TOOL_CRANE = 0x08;

    public const byte MESSAGE_LOCKSCREEN = 0x00;
    public const byte MESSAGE_PIN_CYCLE_TILES = 0x01;
    public const byte MESSAGE_REMOVE_CYCLE_TILES = 0x02;
    /// <summary>
    /// For products 0 to 6, the purchase message is the product id plus 3 (PRODUCT_LIVES 4 gives
    /// MESSAGE_PURCHASE_LIVES 7). 0x0A is taken by MESSAGE_UPDATE_OPTIONS_SCREEN, so reshuffle (7)
    /// and crane (8) map to 0x0B and 0x0C, plus 4. No single addition converts every product.
    /// </summary>
    public const byte MESSAGE_PURCHASE_TOOL_PAINTBRUSH = 0x03;
    public const byte MESSAGE_PURCHASE_LEVEL_1 = 0x04;
    public const byte MESSAGE_PURCHASE_LEVEL_2 = 0x05;
    public const byte MESSAGE_PURCHASE_LEVEL_3 = 0x06;
    public const byte MESSAGE_PURCHASE_LIVES = 0x07;
    public const byte MESSAGE_PURCHASE_MOVES = 0x08;
    public const byte MESSAGE_PURCHASE_TIME = 0x09;
    public const byte MESSAGE_UPDATE_OPTIONS_SCREEN = 0x0A;
    public const byte MESSAGE_PURCHASE_TOOL_RESHUFFLE = 0x0B;
    public const byte MESSAGE_PURCHASE_TOOL_CRANE = 0x0C;
    public const byte MESSAGE_CHECK_DURABLE_STATUS = 0x0D;

    /// <summary>
    /// Game states take 0 to 9. The two window values, 0x1A and 0x1B (26 and 27), lie outside that
    /// range, so a byte holding either kind never reads as the other.
    /// </summary>
    public const byte GAME_STATE_NORMAL_PLAY = 0x00;
    public const byte GAME_STATE_LEVEL_COMPLETE_CLEARING_BOARD = 0x01;
    public const byte GAME_STATE_LEVEL_COMPLETE_COUNTING_SCORE = 0x02;
    public const byte GAME_STATE_LEVEL_COMPLETE_SHOW_SCORE = 0x03;
    public const byte GAME_STATE_SHOW_LEVEL_OVER = 0x04;
    public const byte GAME_STATE_LEVEL_OVER = 0x05;
    public const byte GAME_STATE_MAIN_SCREEN = 0x06;
    public const byte GAME_STATE_MAP_SCREEN = 0x07;
    public const byte GAME_STATE_LEVEL_RESHUFFLE = 0x08;
    public const byte GAME_STATE_WAITING_FOR_PURCHASE_CONFIRMATION = 0x09;
    public const byte GAME_WINDOW_GAME_OVER = 0x1A;
    public const byte GAME_WINDOW_PURCHASE = 0x1B;

    /// <summary>
    /// The highest button index defined here is 0x29 (41), so 42 slots cover indexes 0 to 41.
    /// NUM_LEVELS at 55 also fits in a byte.
    /// </summary>
    public const byte NUM_BUTTONS = 42;
    public const byte NUM_LEVELS = 55;
    public const byte NUM_OPTIONS_TRAY_BUTTONS = 5;
    public const byte NUM_GAMEPLAY_BUTTONS = 4;
    public const byte NUM_HELP_SCREEN_BUTTONS = 4;
    public const byte NUM_MAIN_MENU_BUTTONS = 4;
    public const byte NUM_EXIT_GAME_BUTTONS = 2;
    public const byte NUM_MAP_SCREEN_BUTTONS = 5;
    public const byte NUM_GAME_PURCHASE_MOVES_BUTTONS = 2;
    public const byte NUM_GAME_RETRY_BUTTONS = 2;
    public const byte NUM_MAIN_MENU_OPTIONS_BUTTONS = 4;

    public const byte BUTTON_GROUP_MAIN_MENU = 0x00;
    public const byte BUTTON_GROUP_GAMEPLAY = 0x01;
    public const byte BUTTON_GROUP_OPTIONS_TRAY = 0x02;
    public const byte BUTTON_GROUP_HELP_SCREEN = 0x03;
    public const byte BUTTON_GROUP_EXIT_GAME = 0x04;
    public const byte BUTTON_GROUP_MAIN_MENU_OPTIONS = 0x05;
    public const byte BUTTON_GROUP_MAP_SCREEN = 0x09;
    public const byte BUTTON_GROUP_GAME_PURCHASE_MOVES = 0x0A;
    public const byte BUTTON_GROUP_GAME_RETRY = 0x0B;

    /// <summary>
    /// Sizes the continualSound array below, giving it one slot.
    /// </summary>
    public const byte NUM_CONTINUAL_SOUNDS = 1;
    public const byte NUM_MAPS = 4;
    public const byte NUM_SOUND_ITEMS = 21;
    public const byte NUM_BOX_BREAK_ANIMATIONS = 3;
    public const byte NUM_ANIMATIONS = 5;
    public const byte MAX_ANIMATION_FRAMES = 8;
    public const byte ANIMATION_TYPE_JUST_PLAY = 0;
    public const byte ANIMATION_TYPE_DOUBLE = 1;


    public const byte NUM_HELP_SCREENS = 3;


    public const byte NUM_HINTS = 4;


    // BUTTON INDECES
    public const byte BUTTON_OPTIONS_TRAY = 0x0;

    public const byte BUTTON_LEVEL_OBJECTIVES = 0x05;
    public const byte BUTTON_MB_HELP_X = 0x06;
    public const byte BUTTON_MB_HELP_NEXT = 0x07;
    public const byte BUTTON_MB_HELP_DONE = 0x08;
    public const byte BUTTON_MB_HELP_ENTIRE_WINDOW = 0x09;
    /// <summary>
    /// The 2 x 2 main menu (mainMenuButtons): Play, Options, About, Help.
    /// </summary>
    public const byte BUTTON_0_SINGLE_PLAYER = 0x0A;
    public const byte BUTTON_0_OPTIONS = 0x0B;
    public const byte BUTTON_0_ABOUT = 0x0C;
    public const byte BUTTON_0_HELP = 0x0D;
    public const byte BUTTON_MB_ABOUT_CLOSE = 0x0E;
    public const byte BUTTON_MB_SETTINGS_CLOSE = 0x0F;
    public const byte BUTTON_MB_EXIT_GAME_YES = 0x10;
    public const byte BUTTON_MB_EXIT_GAME_NO = 0x11;
    public const byte BUTTON_OPTION_LOCK_SCREEN = 0x12;
    public const byte BUTTON_OPTION_PIN = 0x13;
    public const byte BUTTON_OPTIONS_PURCHASE = 0x14;






    public const byte BUTTON_GAME_PURCHASE_MOVES = 0x19;
    public const byte BUTTON_GAME_DONT_PURCHASE_MOVES = 0x1A;
    public const byte BUTTON_GAME_RETRY = 0x1B;
    public const byte BUTTON_GAME_DONT_RETRY = 0x1C;
    public const byte BUTTON_GAME_LEVEL_COMPLETE = 0x1D;
    /// <summary>
    /// Button indexes are not listed in numeric order: these map purchase buttons, 0x15 to 0x18,
    /// appear after 0x1D. Check the hex values, not the positions, to find which indexes are in
    /// use.
    /// </summary>
    public const byte BUTTON_MAP_PURCHASE_LIVES = 0x15;
    public const byte BUTTON_MAP_DONT_PURCHASE_LIVES = 0x16;
    public const byte BUTTON_MAP_PURCHASE_LEVELS = 0x17;
    public const byte BUTTON_MAP_DONT_PURCHASE_LEVELS = 0x18;






    public const byte BUTTON_MAP_EXIT = 0x22;
    public const byte BUTTON_OPTIONS_SOUND = 0x23;
    public const byte BUTTON_OPTIONS_MUSIC = 0x24;

    public const byte BUTTON_PURCHASE_GAME_YES = 0x28;
    public const byte BUTTON_PURCHASE_GAME_NO = 0x29;
    public const byte BUTTON_PURCHASE_TOOL_PAINTBRUSH = 0x1E;
    public const byte BUTTON_PURCHASE_TOOL_RESHUFFLE = 0x1F;
    public const byte BUTTON_PURCHASE_TOOL_CRANE = 0x20;

    public const byte BUTTON_HINT_BOX_CLOSE = 0x25;
    public const byte BUTTON_PURCHASE_TOOL_YES = 0x26;
    public const byte BUTTON_PURCHASE_TOOL_NO = 0x27;

    /// <summary>
    /// Tool ids 0 to 2 match NUM_PLAYER_TOOLS of 3. The reshuffle and crane products are 7 and 8,
    /// not 1 and 2, so a tool id cannot be used as a product id.
    /// </summary>
    public const byte TOOL_PAINTBRUSH = 0x00;
    public const byte TOOL_RESHUFFLE = 0x01;
    public const byte TOOL_CRANE = 0x02;
    /// <summary>
    /// First and last of the paint brush's six colour slots (currentPaintBrushColor 0 to 5).
    /// </summary>
    public const byte PARTS_ROW_COLOR0 = 0;
    public const byte PARTS_ROW_COLOR5 = 5;
    /// <summary>
    /// NONE is the no-tool value of currentTool (255, as set in Start). TAPE is the item type given
    /// to items on BoardType.Tape spaces at level start: a pallet.
    /// </summary>
    public enum PlayerToolType
    {
        NONE = 255,
        TAPE = ITEM_TYPE_PALLET
    }

    /// <summary>
    /// The board is 9 × 9, or 81 spaces. At ITEM_SPACING of 118 units per space, nine columns span
    /// 1062 units.
    /// </summary>
    public const byte BOARD_WIDTH = 9;
    public const byte BOARD_HEIGHT = 9;
    /// <summary>
    /// 255 and 0 both lie outside the item type range of 1 to 7 below, so neither marker can be
    /// mistaken for a real item type.
    /// </summary>
    public const byte ITEM_NULL_VALUE = 255;
    public const byte ITEM_ERR_VALUE = 0;

    /// <summary>
    /// Space types run 0 to 5, each used once.
    /// </summary>
    public const byte BOARD_SPACE_TYPE_NORMAL = 0;
    public const byte BOARD_SPACE_TYPE_EXIT = 1;
    public const byte BOARD_SPACE_TYPE_NULL = 2;
    public const byte BOARD_SPACE_TYPE_ENTRANCE = 3;
    public const byte BOARD_SPACE_TYPE_PALLET = 4;
    public const byte BOARD_SPACE_TYPE_BARRICADE = 5;
    /// <summary>
    /// The space types named by the board set-up and the reshuffle. Tape holds no tape (tape is
    /// board_space.isTape): it is the space whose item starts as PlayerToolType.TAPE, and the
    /// pallet space is the one that needs a pallet item, which frees the space when it breaks.
    /// </summary>
    public static class BoardType
    {
        public const byte Hole = BOARD_SPACE_TYPE_NULL;
        /// <summary>
        /// Locked and Tape both equal BOARD_SPACE_TYPE_PALLET (4), so a test for one also matches
        /// the other. Hole is 2 and Barricade is 5.
        /// </summary>
        public const byte Locked = BOARD_SPACE_TYPE_PALLET;
        public const byte Barricade = BOARD_SPACE_TYPE_BARRICADE;
        public const byte Tape = BOARD_SPACE_TYPE_PALLET;
    }

    public const byte ITEM_TYPE_BOX = 1;
    public const byte ITEM_TYPE_TOY_PART = 2;
    public const byte ITEM_TYPE_POWERUP_ROW = 3;
    public const byte ITEM_TYPE_POWERUP_COL = 4;
    public const byte ITEM_TYPE_POWERUP_LVL_5 = 5;
    public const byte ITEM_TYPE_PALLET = 6;
    public const byte ITEM_TYPE_BARRICADE = 7;

    /// <summary>
    /// Level types run 0 to 4. The two timed kinds sit at 2 and 3, between the untimed points and
    /// toys kinds and tape.
    /// </summary>
    public const byte LEVEL_TYPE_POINTS = 0;
    public const byte LEVEL_TYPE_TOYS = 1;
    public const byte LEVEL_TYPE_TIMED_POINTS = 2;
    public const byte LEVEL_TYPE_TIMED_TOYS = 3;
    public const byte LEVEL_TYPE_TAPE = 4;

    public const byte MAX_TOYS_IN_A_LEVEL = 3;
    public const byte NUM_TOYS = 25;
    public const byte MAX_TOY_PARTS = 4;
    public const byte NUM_PLAYER_TOOLS = 3;
    public const byte MAX_LIFE_SLOTS = 10;
    public const byte NUM_BOXES = 6;

    public const byte NUM_ONSCREEN_TEXT = 15;
    public const byte NUM_ONSCREEN_TEXT_DEFINITIONS = 8;
    /// <summary>
    /// Indexes into screenTextDefinitions: 0 is the level-complete title text.
    /// </summary>
    public enum Add_Onscreen_Text_Index
    {
        TEXT_CEREBRITOYS_COMPLETE = 0
    }
    public const byte NUM_POINTS_LEVELS = 5;

    /// <summary>
    /// The two slider ids, 0 and 1, stay below NUM_SLIDERS of 2.
    /// </summary>
    public const byte NUM_SLIDERS = 2;
    public const byte OPTIONS_SLIDER_SOUND_VOLUME = 0;
    public const byte OPTIONS_SLIDER_MUSIC_VOLUME = 1;

    public const float BOARD_PIECE_RENDERING_OFFSET_Y = 7;
    public const float BOARD_PIECE_RENDERING_OFFSET_X = -2;

    /// <summary>
    /// ITEM_SPACING_HALF is ITEM_SPACING / 2 (118 / 2 = 59) but is kept as a separate literal, so
    /// the two must be changed together to stay consistent.
    /// </summary>
    public const float ITEM_SPACING = 118;
    public const float ITEM_SPACING_HALF = 59;

    public const float BOARD_STARTING_Y = 9;
    public const float BOARD_STARTING_X = 793;


    public const float LIFE_REJUVENATION_TIME = 1500;
    public const float LIFE_REJUVENATION_TIME_SHORT = 900;

    public const float ITEM_BASE_SPEED = 472;
    public const float FALLING_PIECE_ACCELERATION = 750;
    public const float FALLING_PIECE_ACCELERATION_CHANGE = 10000;

    public const byte NUM_GAME_STRINGS = 49;
    public const byte NUM_CONVEYOR_BELT_ITEMS = 6;

    //CONSTANTS END

    public const int UNITY_CAMERA_X = 960;
    /// <summary>
    /// 960 and -540 are half of 1920 and 1080, the landscape reference size, with Y negated.
    /// </summary>
    public const int UNITY_CAMERA_Y = -540;


    public static float uiToolOffsetX;
    public static float uiToolOffsetY;
    public static float uiToolSpacingX;
    public static float mapButtonSwipeDistance;
    public static float mapOffSetStart;
    public static float mapOffSetStartX;
    public static float maxMapOffset;
    public static float helpScreenX;
    public static float helpScreenY;
    public static float helpScreenNextX;
    public static float helpScreenNextY;
    public static float uiScoreX;
    public static float uiScoreY;
    public static float uiMovesX;
    public static float uiMovesY;
    public static float screenCoordAdjustX;
    public static float screenCoordAdjustY;
    public static float prevSoundSliderValue;
    public static float minMapOffset;
    public static float mapSpeedX;
    public static float mapSpeedY;
    public static float mapSpeedDecelerationX;
    public static float mapSpeedDecelerationY;
    public static float paintBarHeight;
    public static float paintBarX;
    public static float paintBarY;
    public static float unlockLevelEffectHalfWidth;
    public static float unlockLevelEffectHalfHeight;

    public static uint message;
    public static byte numDigits;
    public static float roundCurrentTime;
    public static float frametime;



    /// <summary>
    /// Texture handles are stored as ushort numbers rather than Texture2D references. They range 0
    /// to 65535 and read 0 until set.
    /// </summary>
    public static ushort texUI_HelpBox;
    public static ushort texBackgroundH;
    public static ushort texBackgroundV;
    public static ushort texBoard;
    public static ushort texUIH_V;
    public static ushort texUIH_H;
    public static ushort texUI_Tray_H;
    public static ushort texUI_Tray_V;
    public static ushort texUI_Music_On;
    public static ushort texUI_Music_Off;
    public static ushort texUI_Sound_On;
    public static ushort texUI_Sound_Off;
    public static ushort texUI_Help;
    public static ushort texUI_Quit;
    public static ushort texPowerUpLvl5;
    public static ushort texMainScreen_H;
    public static ushort texMainScreen_V;
    public static ushort texUnlockEffect;
    public static ushort texFrame;
    public static ushort texMap_ExitButton;
    public static ushort texUI_Conveyor;
    public static ushort tex_Arrow_Left;
    public static ushort texUI_Slider_Bar;
    public static ushort texUI_Slider_Button;
    public static ushort tex_BoardSpace_Barricade0;
    public static ushort tex_BoardSpace_Barricade1;
    public static ushort tex_BoardSpace_Tape0;
    public static ushort tex_BoardSpace_Tape1;
    public static ushort texConveyorBeltTop;
    public static ushort texUI_Paint_Bar;
    public static ushort unlockLevelEffect;
    public static ushort pointer_0;
    public static ushort pointer_1;
    public static ushort Map_Star_Outline;
    public static ushort UI_Button_Controller_System;
    public static ushort UI_Button_Controller_1;
    public static ushort UI_Button_Controller_2;
    public static ushort UI_Button_Controller_3;
    public static ushort UI_Button_Controller_4;
    public static ushort button_Frame_MainMenu;

    /// <summary>
    /// texFrameBack is left null here, so it must be assigned before any element is read.
    /// </summary>
    public static ushort[] texFrameBack;
    public static ushort texFrameCornerTL;
    public static ushort texFrameCornerTR;
    public static ushort texFrameCornerBL;
    public static ushort texFrameCornerBR;
    public static ushort texFrameBorderV;
    public static ushort texFrameBorderH;

    /// <summary>
    /// Sprite depths are ushort. A countdown that goes below 0 wraps to 65535 in unchecked
    /// arithmetic instead of turning negative.
    /// </summary>
    public static ushort UNITY_curSpriteDepth;
    public static ushort UNITY_spriteDepthBackground;
    public static ushort UNITY_spriteDepthBoard;
    public static ushort UNITY_spriteDepthUI;
    public static ushort UNITY_spriteDepthTools;
    public static float itemSpacing;
    public static float itemSpacingHalf;
    public static float itemSpacingQuarter;
    public static float boardPieceRenderingOffsetX;
    public static byte maxPlayers;
    public static float boardHalfWidth;
    public static ushort MessageBox_Username;
    public static ushort texUI_Objectives_Bar;
    public static ushort texUI_GearGolden;
    public static ushort texMessageBoxMainMenu;
    public static ushort texMessageBoxOptionsSoundOnOutline;
    public static ushort texMessageBoxOptionsSoundOffOutline;
    public static ushort texMessageBoxOptionsMusicOnOutline;
    public static ushort texMessageBoxOptionsMusicOffOutline;
    public static ushort texMessageBoxOptionsExitOutline;
    public static short chosenSessionID;

    public static float controllerStickLeftValueX;
    public static float controllerStickLeftValueY;
    public static float controllerStickRightValueX;
    public static float controllerStickRightValueY;
    public static float controllerStickLastLeftValueX;
    public static float controllerStickLastLeftValueY;
    public static float controllerStickLastRightValueX;
    public static float controllerStickLastRightValueY;
    public static float stickRightX;
    public static float stickRightY;
    public static float stickRightXVel;
    public static float stickRightYVel;
    public static float controlsSlowDownTimer;
    public static int numHandles;
 

    public static int[] handles;

    public static string configFileContents;
    public static string gameStringFileContents;


    public AudioSource _AudioSource;
    public AudioSource musicAudioSource;
    public AudioClip test;
    public AudioClip[] gameSounds;
    public AudioClip[] gameMusic;
    /// <summary>
    /// Unity serializes public fields, so sizes and values set in the Inspector replace these
    /// initializers. Until then, continualSound has one null slot and playersContinualSound has
    /// two.
    /// </summary>
    public AudioSource[] continualSound = new AudioSource[NUM_CONTINUAL_SOUNDS];
    public AudioSource[] playersContinualSound = new AudioSource[MAX_PLAYERS]; //this is for two-player, so that players have different background noises.
    public Sprite[] _GameObjects;
    public UnityEngine.Object _PrefabSprite;
    public SpriteRenderer[] gameSprites;
    public GameObject[] gameParticles;
    public PoolParticle[] particlePool;
    public GameObject[] particleTargets;
    public GameObject energyBarAnchor;
    public GameObject energyBarPrefab;

    public GameObject[] textMeshPrefab;
    public GameObject[] gameEnergyBars;
    public GameObject[] gameEnergyBarAnchor;
    /// <summary>
    /// NonSerialized keeps Unity from saving this array with the component, so every instance gets
    /// the initializer below. An Inspector edit therefore cannot reorder the keys against the
    /// STRING_ ids.
    /// </summary>
    [System.NonSerialized]
    public string[] gameStringKeys = {"about", "back", "clear", "close", "end_game", "exit", "exit_game", "for_support",
                                        "get_toys", "goal", "help", "hint1", "hint2", "hint3", "hint4", "in",
                                        "level_complete", "level_objective", "make", "main_menu", "move_completed",
                                        "moves", "multiplayer", "next", "no", "no_possible", "only", "options",
                                        "out_of_time", "out_of_moves", "play", "points", "purchase", "reshuffling",
                                        "resume", "seconds", "score", "score2", "swap_crates", "swap_parts", "yes", "ready", "not_playing", "tie", "time", "ttf", "version", "wins", "player" };
    /// <summary>
    /// Four slots, one for each MAX_CONTROLLERS entry, all null until filled.
    /// </summary>
    public InputDevice[] gameControllers = new InputDevice[MAX_CONTROLLERS];
    public GameObject[] textBoxes;

}
