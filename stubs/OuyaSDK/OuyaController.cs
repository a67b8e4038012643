// Stand-in for tv.ouya.console.api.OuyaController (OUYA Everywhere SDK Java wrapper). Not the
// real library: written from the game's calls. Every button image is a blank placeholder.
using Android.Graphics;
using Android.Graphics.Drawables;

namespace tv.ouya.console.api
{
    public class OuyaController
    {
        // Android key codes of the OUYA face and menu buttons.
        public const int BUTTON_O = 96;     // KEYCODE_BUTTON_A
        public const int BUTTON_A = 97;     // KEYCODE_BUTTON_B
        public const int BUTTON_U = 99;     // KEYCODE_BUTTON_X
        public const int BUTTON_Y = 100;    // KEYCODE_BUTTON_Y
        public const int BUTTON_MENU = 82;  // KEYCODE_MENU

        // Large enough for the game's 136x136 crop at (24,24).
        public const int PlaceholderSize = 184;

        public class ButtonData
        {
            public Drawable buttonDrawable;
        }

        public static ButtonData getButtonData(int keyCode)
        {
            ButtonData data = new ButtonData();
            data.buttonDrawable = new BitmapDrawable(new Bitmap(PlaceholderSize, PlaceholderSize));
            return data;
        }
    }
}
