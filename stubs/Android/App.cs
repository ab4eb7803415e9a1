// Stand-in for Xamarin.Android's Android.App types.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; private set; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    public static class Application
    {
        private sealed class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Phone.Device.Post(() => d(state));
            }
        }

        public static SynchronizationContext SynchronizationContext { get; } = new UiSynchronizationContext();
    }

    public class Activity : Context
    {
        internal readonly List<Fragment> PendingFragments = new List<Fragment>();
        internal readonly List<Dialog> Dialogs = new List<Dialog>();

        public Activity()
        {
            ActionBar = new ActionBar();
            LayoutInflater = new LayoutInflater(this);
        }

        public Intent Intent { get; set; }
        public ActionBar ActionBar { get; private set; }
        public LayoutInflater LayoutInflater { get; private set; }
        public View ContentView { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Takes the activity off the back stack; its callers start the next activity first.
        /// </summary>
        public void Finish()
        {
            // On the UI thread this takes the activity off the stack and calls OnDestroy before
            // returning, whereas Android's finish only asks for it and calls OnDestroy later.
            Phone.Device.Finish(this);
        }

        internal bool Destroyed { get; private set; }

        internal void PerformCreate()
        {
            // The saved state is always null here; Android passes a Bundle when it re-creates an
            // activity.
            OnCreate(null);
        }

        internal void PerformStart()
        {
            OnStart();
        }

        /// <summary>
        /// As on Android, the activity's fragments are detached, so their Activity is null after it.
        /// </summary>
        internal void PerformDestroy()
        {
            Destroyed = true;
            OnDestroy();
            foreach (var fragment in PendingFragments)
            {
                fragment.Activity = null;
            }
        }

        public void SetContentView(int layoutResId)
        {
            ContentView = LayoutInflater.Inflate(layoutResId, null, false);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return ContentView == null ? null : ContentView.FindViewById<T>(id);
        }

        public void StartActivity(Intent intent)
        {
            Phone.Device.StartActivity(intent);
        }

        public void RunOnUiThread(Action action)
        {
            Phone.Device.RunOnUiThread(action);
        }
    }

    public class Fragment
    {
        public Activity Activity { get; internal set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }
    }

    public enum ActionBarNavigationMode
    {
        Standard,
        List,
        Tabs
    }

    /// <summary>
    /// The first tab added is selected; Select() selects another.
    /// </summary>
    public class ActionBar
    {
        public class TabEventArgs : EventArgs
        {
        }

        public class Tab
        {
            internal ActionBar Bar;

            public event EventHandler<TabEventArgs> TabSelected;

            public string Text { get; private set; }

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            public void Select()
            {
                if (Bar.SelectedTab == this)
                {
                    return;
                }
                Bar.SelectedTab = this;
                if (TabSelected != null)
                {
                    TabSelected(this, new TabEventArgs());
                }
            }
        }

        public readonly List<Tab> Tabs = new List<Tab>();

        public ActionBarNavigationMode NavigationMode { get; set; }
        public Tab SelectedTab { get; private set; }

        public Tab NewTab()
        {
            return new Tab { Bar = this };
        }

        public void AddTab(Tab tab)
        {
            Tabs.Add(tab);
            if (Tabs.Count == 1)
            {
                tab.Select();
            }
        }
    }

    /// <summary>
    /// A dialog belongs to the activity that showed it; its buttons run their handlers.
    /// </summary>
    public class Dialog
    {
        private readonly Activity _owner;
        private bool _cancelable = true;

        public Dialog(Context context)
        {
            // A context that is not an Activity makes this cast throw, whereas Android's Dialog
            // accepts any Context.
            _owner = (Activity)context;
        }

        public bool IsShowing { get { return _owner.Dialogs.Contains(this); } }

        public void SetCancelable(bool flag)
        {
            // The flag is stored but never read, so "back" never checks it, unlike Android, where
            // a dialog that is not cancelable ignores the back key.
            _cancelable = flag;
        }

        public void Show()
        {
            if (_owner.Destroyed)
            {
                // Android throws WindowManager.BadTokenException in this case, not
                // InvalidOperationException.
                throw new InvalidOperationException("Unable to add window -- is your activity running?");
            }
            if (!IsShowing)
            {
                _owner.Dialogs.Add(this);
            }
        }

        public void Dismiss()
        {
            _owner.Dialogs.Remove(this);
        }

        public void Hide()
        {
            // Hide removes the dialog here, as Dismiss does; Android's hide only makes it
            // invisible and keeps it attached for a later Show.
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        public class Builder
        {
            private readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public AlertDialog Create()
            {
                // Every call returns the same dialog, whereas Android's Builder.create makes a new
                // dialog each time.
                return _dialog;
            }

            public Builder SetTitle(string title)
            {
                _dialog.SetTitle(title);
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.SetMessage(message);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.SetButton(text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.SetButton2(text, handler);
                return this;
            }

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }

        public readonly List<Button> Buttons = new List<Button>();

        public AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; private set; }
        public string Message { get; private set; }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void SetMessage(string message)
        {
            Message = message;
        }

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            AddButton(text, handler, -1);
        }

        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler)
        {
            AddButton(text, handler, -2);
        }

        private void AddButton(string text, EventHandler<DialogClickEventArgs> handler, int which)
        {
            var button = new Button(null) { Text = text };
            // The dialog closes when one of its buttons is pressed, as on Android.
            button.Click += (sender, e) =>
            {
                Dismiss();
                // A null handler throws here after the dialog is dismissed; Android accepts a null
                // listener and just closes the dialog.
                handler(this, new DialogClickEventArgs(which));
            };
            // Each call adds another button, whereas Android replaces the button already set for
            // that slot.
            Buttons.Add(button);
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner,
        Horizontal
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }

        /// <summary>
        /// The style is ignored, so a horizontal dialog prints as a spinner just as any other
        /// ProgressDialog does.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style)
        {
        }
    }
}
