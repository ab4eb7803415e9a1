// Stand-in for Xamarin.Android's Android.Content, Android.OS, Android.Net and Android.Runtime types.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    public class Context
    {
        public const string InputMethodService = "input_method";

        public virtual object GetSystemService(string name)
        {
            // Any name other than the input method service gives null here; Android returns a
            // service for each known name.
            return name == InputMethodService ? new Views.InputMethods.InputMethodManager() : null;
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Type Component { get; set; }
        public Net.Uri Data { get; set; }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            string value;
            return _extras.TryGetValue(name, out value) ? value : null;
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string text)
        {
            return new Uri(text);
        }

        public string Scheme
        {
            get { return _text.Contains(":") ? _text.Substring(0, _text.IndexOf(':')) : null; }
        }

        public IList<string> PathSegments
        {
            // System.Uri throws for a relative string, whereas Android's Uri gives path segments
            // for it.
            get { return new System.Uri(_text).AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(System.Uri.UnescapeDataString).ToList(); }
        }

        public override string ToString()
        {
            return _text;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
