// Stand-in for the phone that runs the app: starts activities on one UI thread with a back stack,
// looks resources up in the app's Resource class and folders, prints the screen and takes touches.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    public class Phone
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly List<Activity> _backStack = new List<Activity>();
        private readonly Thread _uiThread;

        private Phone(Assembly app)
        {
            AppAssembly = app;
            AppFolder = Path.GetDirectoryName(new Uri(app.CodeBase).LocalPath);
            _uiThread = new Thread(() =>
            {
                foreach (var action in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception)
                    {
                        // A failing action is only recorded, and the UI thread goes on, whereas on
                        // Android an uncaught exception on the main thread ends the app.
                        Errors.Add(exception.GetBaseException().ToString());
                    }
                }
            }) { IsBackground = true, Name = "UI" };
            _uiThread.Start();
        }

        public static Phone Device { get; private set; }
        public Assembly AppAssembly { get; private set; }
        public string AppFolder { get; private set; }
        public readonly List<string> Errors = new List<string>();

        public Activity Top
        {
            get { return _backStack.LastOrDefault(); }
        }

        /// <summary>
        /// Starts the app's launcher activity, or for a link the activity whose intent filter takes
        /// the link's scheme, with the link as the Intent's Data.
        /// </summary>
        public static Phone Launch(Assembly app, string link = null)
        {
            if (Device != null)
            {
                Device._queue.CompleteAdding();
            }
            Device = new Phone(app);
            var data = link == null ? null : Net.Uri.Parse(link);
            // Only the data scheme is matched, not the filter's actions or categories as Android
            // does, and the first matching type wins. A link with no match throws from First.
            var activity = app.GetTypes().First(t => link == null
                ? t.GetCustomAttributes<ActivityAttribute>().Any(a => a.MainLauncher)
                : t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.DataScheme == data.Scheme));
            Device.StartActivity(new Intent { Component = activity, Data = data });
            return Device;
        }

        #region UI thread
        public void Post(Action action)
        {
            _queue.Add(action);
        }

        public void RunOnUiThread(Action action)
        {
            if (Thread.CurrentThread == _uiThread)
            {
                action();
            }
            else
            {
                Post(action);
            }
        }

        /// <summary>
        /// Runs the call on the UI thread and waits for its result.
        /// </summary>
        public T Invoke<T>(Func<T> call)
        {
            if (Thread.CurrentThread == _uiThread)
            {
                return call();
            }
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = call();
                    }
                    catch (Exception exception)
                    {
                        error = exception;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
            {
                throw new InvalidOperationException(error.GetBaseException().Message, error);
            }
            return result;
        }

        /// <summary>
        /// Lets the UI thread run until the condition holds; false when it did not within the time.
        /// </summary>
        public bool WaitUntil(Func<bool> condition, double seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!Invoke(condition))
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }
        #endregion

        #region Activities
        public void StartActivity(Intent intent)
        {
            Post(() => Open(intent));
        }

        private void Open(Intent intent)
        {
            var attribute = intent.Component.GetCustomAttribute<ActivityAttribute>();
            if (attribute != null && attribute.Theme != null)
            {
                CheckStyle(attribute.Theme.Substring("@style/".Length));
            }
            var below = Top;
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            _backStack.Add(activity);
            try
            {
                activity.PerformCreate();
                foreach (var fragment in activity.PendingFragments)
                {
                    fragment.OnActivityCreated(null);
                }
                activity.PerformStart();
            }
            catch
            {
                _backStack.Remove(activity);
                throw;
            }
            if (below != null && IsNoHistory(below))
            {
                Finish(below);
            }
        }

        internal void Finish(Activity activity)
        {
            RunOnUiThread(() =>
            {
                _backStack.Remove(activity);
                activity.PerformDestroy();
            });
        }

        private static bool IsNoHistory(Activity activity)
        {
            var attribute = activity.GetType().GetCustomAttribute<ActivityAttribute>();
            return attribute != null && attribute.NoHistory;
        }

        private void CheckStyle(string name)
        {
            var values = Path.Combine(AppFolder, "Resources", "values");
            var styles = Directory.Exists(values) ? Directory.GetFiles(values, "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements("style")) : Enumerable.Empty<XElement>();
            if (!styles.Any(s => (string)s.Attribute("name") == name))
            {
                throw new InvalidOperationException("Style not found: " + name);
            }
        }
        #endregion

        #region Resources
        private Type ResourceClass(string kind)
        {
            return AppAssembly.GetTypes().First(t => t.Name == kind && t.DeclaringType != null && t.DeclaringType.Name == "Resource");
        }

        public int ResourceId(string kind, string name)
        {
            var field = ResourceClass(kind).GetField(name);
            if (field == null)
            {
                throw new InvalidOperationException(string.Format("No resource {0}.{1}", kind, name));
            }
            return (int)field.GetValue(null);
        }

        public string ResourceName(string kind, int id)
        {
            var field = ResourceClass(kind).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id);
            if (field == null)
            {
                throw new InvalidOperationException(string.Format("No resource {0} with id {1}", kind, id));
            }
            return field.Name;
        }
        #endregion

        #region Screen and touches
        /// <summary>
        /// The screen as text: activity, tabs, visible views with id name and text, list rows,
        /// dialogs with their buttons, the spinner and errors.
        /// </summary>
        public string Screen()
        {
            return Invoke(() =>
            {
                var screen = new StringBuilder();
                var top = Top;
                if (top == null)
                {
                    return "(app closed)\n";
                }
                screen.AppendLine("=== " + top.GetType().Name);
                if (top.ActionBar.Tabs.Any())
                {
                    screen.AppendLine("tabs: " + string.Join(" | ", top.ActionBar.Tabs.Select(t => t == top.ActionBar.SelectedTab ? "[" + t.Text + "]" : t.Text)));
                }
                if (top.ContentView != null)
                {
                    Print(top.ContentView, 1, screen);
                }
                foreach (var dialog in top.Dialogs.OfType<AlertDialog>())
                {
                    screen.AppendLine(dialog is ProgressDialog
                        ? "spinner: " + dialog.Message
                        : string.Format("dialog \"{0}\": {1} {2}", dialog.Title, dialog.Message, string.Join(" ", dialog.Buttons.Select(b => "[" + b.Text + "]"))));
                }
                foreach (var error in Errors)
                {
                    screen.AppendLine("error: " + error);
                }
                return screen.ToString();
            });
        }

        private void Print(View view, int depth, StringBuilder screen)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            var line = Describe(view);
            if (line != null)
            {
                screen.Append(' ', 2 * depth).AppendLine(line);
            }
            var list = view as ListView;
            if (list != null)
            {
                for (var position = 0; position < list.Children.Count; position++)
                {
                    screen.Append(' ', 2 * depth + 2).Append("row " + position + ": ")
                          .AppendLine(string.Join(" | ", list.Children[position].Descendants().Where(v => v.IsShown).Select(Describe).Where(d => d != null)));
                }
            }
            else if (view is ViewGroup)
            {
                foreach (var child in ((ViewGroup)view).Children)
                {
                    Print(child, depth + 1, screen);
                }
            }
        }

        private string Describe(View view)
        {
            var description = view.Describe();
            if (view.Id == 0)
            {
                return description;
            }
            return ResourceName("Id", view.Id) + (description == null ? string.Empty : " " + description);
        }

        public T Find<T>(string id, View root = null) where T : View
        {
            var view = (root ?? Top.ContentView).FindViewById<T>(ResourceId("Id", id));
            if (view == null || !view.IsShown)
            {
                throw new InvalidOperationException("Not on the screen: " + id);
            }
            return view;
        }

        /// <summary>
        /// Carries out one touch command: tap ID, type ID TEXT, tab TEXT, press BUTTON,
        /// row LIST N [ID], start ACTIVITY, back, wait SECONDS.
        /// </summary>
        public void Run(string command)
        {
            var words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var rest = command.Trim().Contains(' ') ? command.Trim().Substring(command.Trim().IndexOf(' ') + 1) : string.Empty;
            switch (words.Length == 0 ? string.Empty : words[0])
            {
                case "tap":
                    Invoke(() => Find<View>(rest).PerformClick());
                    break;
                case "type":
                    Invoke(() => Find<EditText>(words[1]).Text = words.Length > 2 ? words[2] : string.Empty);
                    break;
                case "tab":
                    Invoke(() => { Top.ActionBar.Tabs.First(t => t.Text == rest).Select(); return true; });
                    break;
                case "press":
                    Invoke(() => Top.Dialogs.OfType<AlertDialog>().Last(d => d.Buttons.Any(b => b.Text == rest)).Buttons.First(b => b.Text == rest).PerformClick());
                    break;
                case "row":
                    var rowWords = rest.Split(' ');
                    Invoke(() =>
                    {
                        var list = Find<ListView>(rowWords[0]);
                        var position = int.Parse(rowWords[1]);
                        return rowWords.Length > 2 ? Find<View>(rowWords[2], list.Children[position]).PerformClick() : list.PerformItemClick(position);
                    });
                    break;
                case "start":
                    StartActivity(new Intent { Component = AppAssembly.GetTypes().First(t => t.Name == rest) });
                    break;
                case "back":
                    Invoke(() =>
                    {
                        // Back finishes the top activity even when a dialog is showing; Android
                        // first closes a cancelable dialog.
                        Finish(Top);
                        if (Top != null)
                        {
                            Top.PerformStart();
                        }
                        return true;
                    });
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest)));
                    break;
                default:
                    throw new ArgumentException("Unknown command: " + command);
            }
        }
        #endregion
    }
}
