// Stand-in for Xamarin.Android's Android.Widget types.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
        public Color? TextColor { get; private set; }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        public override string Describe()
        {
            return "\"" + Text + "\"" + (TextColor.HasValue ? " " + TextColor : string.Empty);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// Keeps the bitmap file or URI shown.
    /// </summary>
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public string Image { get; private set; }

        public void SetImageBitmap(Bitmap bitmap)
        {
            Image = bitmap == null ? null : bitmap.Path;
        }

        public void SetImageURI(Net.Uri uri)
        {
            Image = uri.ToString();
        }

        public override string Describe()
        {
            return Image == null ? "image" : "image " + Image;
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public int Progress { get; set; }

        public override string Describe()
        {
            return "progress " + Progress;
        }
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    /// <summary>
    /// Lays out a row per item through the adapter's GetView when the adapter is set.
    /// </summary>
    public class ListView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; private set; }
        }

        private BaseAdapter _adapter;

        public ListView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public BaseAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                RemoveAllViews();
                // Every row is built through GetView once, when the adapter is set, unlike
                // Android, which builds only the rows in view as the list scrolls.
                for (var position = 0; position < value.Count; position++)
                {
                    AddView(value.GetView(position, null, this));
                }
            }
        }

        public bool PerformItemClick(int position)
        {
            var handler = ItemClick;
            if (handler != null)
            {
                handler(this, new ItemClickEventArgs(position));
            }
            return handler != null;
        }
    }

    public class MediaController : View
    {
        public MediaController(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// Start() reads the stream from its URI over HTTP as a player would, counting the bytes.
    /// </summary>
    public class VideoView : View
    {
        public VideoView(Context context) : base(context)
        {
        }

        public string VideoUri { get; private set; }
        public long BytesRead { get; private set; }
        public string ContentHash { get; private set; }
        public bool IsPlaying { get; private set; }

        public void SetVideoURI(Net.Uri uri)
        {
            VideoUri = uri.ToString();
        }

        /// <summary>
        /// Does nothing in this stub, unlike Android, where it places the view's surface above its
        /// window.
        /// </summary>
        public void SetZOrderOnTop(bool onTop)
        {
        }

        /// <summary>
        /// Ignored in this stub, unlike Android, which attaches the controller's playback controls
        /// to the view.
        /// </summary>
        public void SetMediaController(MediaController controller)
        {
        }

        public void Start()
        {
            IsPlaying = true;
            // Nothing is decoded or shown: the stream is only fetched and hashed on a background
            // thread, unlike Android, which plays it through a media player.
            new Thread(Play) { IsBackground = true }.Start();
        }

        private void Play()
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(VideoUri);
                request.AddRange(0);
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var hash = SHA256.Create())
                {
                    var buffer = new byte[64 * 1024];
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        hash.TransformBlock(buffer, 0, read, null, 0);
                        BytesRead += read;
                    }
                    hash.TransformFinalBlock(buffer, 0, 0);
                    ContentHash = BitConverter.ToString(hash.Hash).Replace("-", string.Empty);
                }
            }
            catch (Exception exception)
            {
                ContentHash = "failed: " + exception.Message;
            }
            IsPlaying = false;
        }

        public override string Describe()
        {
            return string.Format("player {0} {1} bytes read{2}", VideoUri, BytesRead, IsPlaying ? ", playing" : ", sha256 " + ContentHash);
        }
    }
}
