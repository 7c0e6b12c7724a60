using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace DataGateWay.Tests
{
    /// <summary>Runs windows on an STA thread under the X display, as a user would meet them.</summary>
    public static class Ui
    {
        /// <summary>The text of each MessageBox shown, in order.</summary>
        public static readonly List<string> Messages = new List<string>();

        /// <summary>
        /// Runs the action on a UI thread. While a modal loop runs, each MessageBox is recorded and
        /// closed, and each other window that appears is handed once to onForm.
        /// </summary>
        public static void Run(Action action, Action<Form> onForm = null)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray().Where(seen.Add))
                    {
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            Messages.Add(Get<string>(form, "msgbox_text"));
                            form.Close();
                        }
                        else if (onForm != null)
                        {
                            // After this tick, so that the dialogs the handler opens meet the timer again.
                            form.BeginInvoke((Action)(() =>
                            {
                                try
                                {
                                    onForm(form);
                                }
                                catch (Exception ex)
                                {
                                    error = error ?? ex;
                                    form.Close();
                                }
                            }));
                        }
                    }
                };
                timer.Start();
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error = error ?? ex;
                }
                timer.Dispose();
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    form.Close();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(120000))
            {
                throw new TimeoutException("the window did not close");
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Runs a window's event handler, as its menu item or button would.</summary>
        public static void Click(object owner, string handler)
        {
            try
            {
                owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { null, EventArgs.Empty });
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        public static void Focus(ListView list, int row)
        {
            list.FocusedItem = list.Items[row];
        }

        /// <summary>Presses a window's button.</summary>
        public static void Press(Form form, string button)
        {
            Get<Button>(form, button).PerformClick();
        }

        /// <summary>Clicks a window's menu item.</summary>
        public static void Menu(Form form, string item)
        {
            Get<ToolStripMenuItem>(form, item).PerformClick();
        }

        public static string[] Column(ListView list, int column)
        {
            return list.Items.Cast<ListViewItem>().Select(x => x.SubItems[column].Text).ToArray();
        }

        /// <summary>The object a dialog's property grid shows.</summary>
        public static T Grid<T>(Form form)
        {
            return (T)Get<PropertyGrid>(form, "propertyGrid1").SelectedObject;
        }
    }
}
