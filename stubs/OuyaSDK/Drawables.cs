// Stand-in for Android.Graphics.Drawables.Drawable and BitmapDrawable (OUYA plug-in's JNI
// wrappers of the Android classes). Not the real library: written from the game's calls.
namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }

    public class BitmapDrawable : Drawable
    {
        readonly Bitmap bitmap;

        public BitmapDrawable(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public Bitmap getBitmap()
        {
            return bitmap;
        }
    }
}
