// Stand-in for Xamarin.Android's Android.Views types: a view tree built from the app's layouts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public event EventHandler Click;

        public Context Context { get; private set; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup Parent { get; internal set; }
        /// <summary>
        /// The view itself stands in for the token; Android returns the window's IBinder, and null
        /// when the view is not attached.
        /// </summary>
        public object WindowToken { get { return this; } }

        public T FindViewById<T>(int id) where T : View
        {
            return Descendants().OfType<T>().FirstOrDefault(v => v.Id == id);
        }

        public virtual IEnumerable<View> Descendants()
        {
            yield return this;
        }

        public bool IsShown
        {
            get { return Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown); }
        }

        public bool PerformClick()
        {
            var handler = Click;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            return handler != null;
        }

        public bool RequestFocus()
        {
            // Always true here; Android returns false when the view cannot take focus.
            return true;
        }

        public void RefreshDrawableState()
        {
        }

        /// <summary>
        /// What the screen print shows of this view; null for a view with nothing to show.
        /// </summary>
        public virtual string Describe()
        {
            return null;
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public IList<View> Children { get { return _children.AsReadOnly(); } }

        public void AddView(View child)
        {
            // Android throws when the child already has a parent; here it moves without that check
            // and stays in the old parent's list.
            child.Parent = this;
            _children.Add(child);
        }

        public void RemoveAllViews()
        {
            // The children keep this group as Parent, whereas Android detaches them and sets their
            // parent to null.
            _children.Clear();
        }

        public override IEnumerable<View> Descendants()
        {
            yield return this;
            foreach (var view in _children.SelectMany(c => c.Descendants()))
            {
                yield return view;
            }
        }
    }

    /// <summary>
    /// Builds views from Resources/layout/NAME.axml, NAME being the Resource.Layout field of the id.
    /// </summary>
    public class LayoutInflater
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly App.Activity _activity;

        public LayoutInflater(App.Activity activity)
        {
            _activity = activity;
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = Phone.Device.ResourceName("Layout", resource);
            var path = Path.Combine(Phone.Device.AppFolder, "Resources", "layout", name + ".axml");
            var view = Build(XDocument.Load(path).Root, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
            }
            // Android returns root, not the inflated view, when root is given and attachToRoot is
            // true.
            return view;
        }

        private View Build(XElement element, ViewGroup parent)
        {
            if (element.Name.LocalName == "fragment")
            {
                var fragmentType = Phone.Device.AppAssembly.GetType((string)element.Attribute("class"), true);
                var fragment = (App.Fragment)Activator.CreateInstance(fragmentType);
                fragment.Activity = _activity;
                _activity.PendingFragments.Add(fragment);
                var fragmentView = fragment.OnCreateView(this, parent, null);
                SetAttributes(fragmentView, element);
                return fragmentView;
            }

            var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == element.Name.LocalName && typeof(View).IsAssignableFrom(t));
            if (type == null)
            {
                throw new InvalidOperationException("Unknown view type: " + element.Name.LocalName);
            }
            var view = (View)Activator.CreateInstance(type, (Context)_activity);
            SetAttributes(view, element);
            var group = view as ViewGroup;
            foreach (var child in element.Elements())
            {
                group.AddView(Build(child, group));
            }
            return view;
        }

        private static void SetAttributes(View view, XElement element)
        {
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.Id = Phone.Device.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            }
            var text = (string)element.Attribute(AndroidNs + "text");
            if (text != null)
            {
                ((Widget.TextView)view).Text = text;
            }
            var visibility = (string)element.Attribute(AndroidNs + "visibility");
            if (visibility != null)
            {
                view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public class InputMethodManager
    {
        public bool HideSoftInputFromWindow(object windowToken, HideSoftInputFlags flags)
        {
            return true;
        }
    }
}
