// Stand-in for Xamarin.Android's Android.Graphics and Android.Webkit types.
using System.IO;

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color { A = (byte)alpha, R = (byte)red, G = (byte)green, B = (byte)blue };
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    /// <summary>
    /// Keeps the file it was decoded from.
    /// </summary>
    public class Bitmap
    {
        public string Path { get; internal set; }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeFile(string pathName)
        {
            // Any existing file gives a Bitmap here, even one that is not an image; Android's
            // DecodeFile returns null when it cannot decode the file.
            return File.Exists(pathName) ? new Bitmap { Path = pathName } : null;
        }
    }
}

namespace Android.Webkit
{
    using Android.Content;
    using Android.Views;

    /// <summary>
    /// Reads file:///android_asset/ pages from the app's Assets folder.
    /// </summary>
    public class WebView : View
    {
        public WebView(Context context) : base(context)
        {
        }

        public string Url { get; private set; }
        public string Content { get; private set; }

        public void LoadUrl(string url)
        {
            const string assetPrefix = "file:///android_asset/";
            Url = url;
            Content = File.ReadAllText(url.StartsWith(assetPrefix)
                ? System.IO.Path.Combine(Phone.Device.AppFolder, "Assets", url.Substring(assetPrefix.Length))
                : new System.Uri(url).LocalPath);
        }

        public override string Describe()
        {
            return "page " + Url + " (" + Content.Length + " chars)";
        }
    }
}
