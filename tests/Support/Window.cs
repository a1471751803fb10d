using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Controller;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Gui.Forms;

namespace CaltaTor.MicomTool.Update.Tests.Support
{
    /// <summary>
    /// Runs an entry method of <see cref="UpdateController"/> on the window thread, as the program
    /// does, and drives its window: the elements of its pages and its dialogs.
    /// </summary>
    internal sealed class Window : IDisposable
    {
        /// <summary>
        /// The static events the controller subscribes to; a test run has several controllers, so
        /// each one's handlers are taken off again when it is done.
        /// </summary>
        private static readonly FieldInfo[] staticEvents =
            typeof(ReceivedUpdateEntityCollection).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
            .Concat(typeof(PrivilegedInstallClient).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)).ToArray();

        /// <summary>
        /// The one window thread of the test run: under Mono, asynchronous work started on a
        /// window thread is handed back to the first window thread, as in the program, which has one.
        /// </summary>
        private static readonly BlockingCollection<Action> windowJobs = startWindowThread();

        private readonly Dictionary<FieldInfo, object> handlers = staticEvents.ToDictionary(f => f, f => f.GetValue(null));
        private readonly ManualResetEvent ended = new ManualResetEvent(false);

        public Window(Action<UpdateController> entry)
        {
            this.Controller = new UpdateController();
            windowJobs.Add(() =>
            {
                try
                {
                    entry(this.Controller);
                }
                finally
                {
                    this.ended.Set();
                }
            });
            WaitFor(() => this.Form != null && this.Form.IsHandleCreated);
        }

        public UpdateController Controller { get; private set; }

        public FormUpdateManager Form
        {
            get
            {
                return this.Controller.Gui == null ? null : (FormUpdateManager)typeof(GuiController)
                    .GetField("formUpdateManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.Controller.Gui);
            }
        }

        /// <summary>
        /// Starts the foreground check as the program does without device options.
        /// </summary>
        public static Window Foreground()
        {
            return new Window(controller => controller.CheckForUpdates(new DeviceFilter()));
        }

        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (end < DateTime.Now)
                {
                    throw new TimeoutException();
                }
                Thread.Sleep(50);
            }
        }

        private static BlockingCollection<Action> startWindowThread()
        {
            var jobs = new BlockingCollection<Action>();
            var thread = new Thread(() =>
            {
                foreach (Action job in jobs.GetConsumingEnumerable())
                {
                    job();
                }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return jobs;
        }

        public T Get<T>(Func<T> query)
        {
            return (T)this.Form.Invoke(query);
        }

        public void Do(Action action)
        {
            this.Form.Invoke(action);
        }

        /// <summary>
        /// Gets the document of the main area, or of the menu; null while it (re)loads.
        /// </summary>
        public HtmlDocument Document(bool menu = false)
        {
            return this.Form.Controls.OfType<WebBrowser>().Single(b => (b.Dock == DockStyle.Left) == menu).Document;
        }

        /// <summary>
        /// Gets an element of the main area, or of the menu; null while the document (re)loads.
        /// </summary>
        public HtmlElement Element(string id, bool menu = false)
        {
            HtmlDocument document = this.Document(menu);
            return document == null ? null : document.GetElementById(id);
        }

        public string Text(string id, bool menu = false)
        {
            return this.Get(() => { HtmlElement e = this.Element(id, menu); return e == null ? null : e.InnerText; });
        }

        public void Click(string id, bool menu = false)
        {
            this.Do(() => this.Element(id, menu).RaiseEvent("onclick"));
        }

        /// <summary>
        /// Waits until the main area holds the text and the checking dialog is gone, as a user would.
        /// </summary>
        public void WaitForText(string text)
        {
            WaitFor(() => (this.Text("divMain") ?? string.Empty).Contains(text) && this.Get(() => typeof(GuiController)
                .GetField("formCheckingUpdates", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.Controller.Gui) == null));
        }

        /// <summary>
        /// Waits for a dialog other than the progress dialogs.
        /// </summary>
        public static Form Dialog()
        {
            Form dialog = null;
            WaitFor(() => (dialog = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.Modal
                && !(f is FormCheckingUpdates) && !(f is FormUpdateProgress))) != null);
            return dialog;
        }

        /// <summary>
        /// Waits for a dialog other than the progress dialogs, types the texts as a user does, into
        /// the box that has the focus and then each box that Tab reaches, answers it and returns its text.
        /// </summary>
        public static string Answer(DialogResult result, params string[] texts)
        {
            Form dialog = Dialog();
            return (string)dialog.Invoke((Func<string>)(() =>
            {
                // Mono's message box keeps its text in a field rather than in a control.
                FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                string text = dialog.Text + "\n" + (message != null ? message.GetValue(dialog)
                    : string.Join("\n", dialog.Controls.Cast<Control>().Select(c => c.Text)));
                foreach (string typed in texts)
                {
                    // The box must be one the user sees: no other control covers its middle.
                    Control box = dialog.ActiveControl;
                    if (!(box is TextBox) || dialog.GetChildAtPoint(box.Location + new Size(box.Width / 2, box.Height / 2)) != box)
                    {
                        throw new InvalidOperationException("No visible box has the focus for \"" + typed + "\".");
                    }
                    box.Text = typed;
                    dialog.SelectNextControl(box, true, true, true, true);
                }
                dialog.DialogResult = result;
                return text;
            }));
        }

        /// <summary>
        /// Runs a call of the program on the window thread, where it may open dialogs, without
        /// waiting for it.
        /// </summary>
        public static Task<T> Run<T>(Func<T> call)
        {
            var result = new TaskCompletionSource<T>();
            windowJobs.Add(() =>
            {
                try
                {
                    result.SetResult(call());
                }
                catch (Exception e)
                {
                    result.SetException(e);
                }
            });
            return result.Task;
        }

        /// <summary>
        /// Clicks an element of the main area whose handler opens a dialog, answers the dialog and
        /// returns its text.
        /// </summary>
        public string ClickAndAnswer(string id, DialogResult result, params string[] texts)
        {
            this.Form.BeginInvoke((Action)(() => this.Element(id).RaiseEvent("onclick")));
            return Answer(result, texts);
        }

        /// <summary>
        /// Clicks an element of the main area that opens the folder dialog, and chooses the folder.
        /// </summary>
        public void ClickAndChooseFolder(string id, string folder)
        {
            this.Form.BeginInvoke((Action)(() => this.Element(id).RaiseEvent("onclick")));
            Form dialog = Dialog();
            this.Do(() =>
            {
                // Mono's folder dialog keeps the choice of its tree of folders in the dialog object.
                Control tree = dialog.Controls.Cast<Control>().Single(c => c.GetType().Name == "FolderBrowserTreeView");
                object browser = tree.GetType().GetField("parentDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tree);
                typeof(FolderBrowserDialog).GetField("selectedPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(browser, folder);
                dialog.DialogResult = DialogResult.OK;
            });
        }

        public void Dispose()
        {
            if (!this.ended.WaitOne(0))
            {
                // A dialog that a failed test left open is closed first.
                this.Do(() =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    {
                        dialog.DialogResult = DialogResult.Cancel;
                    }
                });
                this.Do(() => this.Form.Close());
                this.ended.WaitOne(TimeSpan.FromSeconds(30));
            }
            foreach (KeyValuePair<FieldInfo, object> handler in this.handlers)
            {
                handler.Key.SetValue(null, handler.Value);
            }
        }
    }
}
