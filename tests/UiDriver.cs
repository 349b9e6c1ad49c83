using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using SELBERO.BaseUI.GenericControl;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the windows the frame shows through their controls.
    /// </summary>
    internal static class UiDriver
    {
        /// <summary>
        /// Runs frame commands; each window the frame shows goes to the next driver, then closes.
        /// </summary>
        public static string Run(string[] lines, params Action<Form>[] drivers)
        {
            var queue = new Queue<Action<Form>>(drivers);
            Exception failure = null;
            Action<Form> saved = Frame.Program.ModalWindowShown;
            Frame.Program.ModalWindowShown = form =>
            {
                try
                {
                    if (queue.Count > 0)
                    {
                        queue.Dequeue()(form);
                    }
                }
                catch (Exception ex)
                {
                    failure = failure ?? ex;
                }
                form.Close();
            };
            string output;
            try
            {
                output = FrameRun.Commands(lines);
            }
            finally
            {
                Frame.Program.ModalWindowShown = saved;
            }
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
            Assert.Empty(queue);
            return output;
        }

        /// <summary>
        /// Pumps the window messages until the condition holds; fails after 30 s.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static IEnumerable<Control> All(Control root)
        {
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        public static T Get<T>(Control root, string name) where T : Control
        {
            return All(root).OfType<T>().First(c => c.Name == name && c.Parent.Visible);
        }

        public static Control Editor(Control root, string name)
        {
            return Get<ctrlVariableControl>(root, name).Editor;
        }

        public static void ShowPage(Form form, string key)
        {
            TreeView tree = Get<TreeView>(form, "treePages");
            tree.SelectedNode = tree.Nodes.Find(key, true)[0];
        }

        public static DataGridView Grid(Form form)
        {
            return All(form).OfType<DataGridView>().First(g => g.Visible);
        }

        public static void Choose(Control combo, string text)
        {
            var box = (ComboBox)combo;
            box.SelectedItem = box.Items.Cast<object>().First(i => i.ToString() == text);
        }

        /// <summary>
        /// Types the text into a variable's editor and leaves it, so the value is taken.
        /// </summary>
        public static void Enter(Form form, string name, string text)
        {
            Control editor = Editor(form, name);
            editor.Focus();
            editor.Text = text;
            Get<TreeView>(form, "treePages").Focus();
            Application.DoEvents();
        }

        /// <summary>
        /// Raises a grid's cell event (OnCellClick, OnCellContentClick) for the first cell of the row.
        /// </summary>
        public static void ClickCell(DataGridView grid, string handler, int row)
        {
            typeof(DataGridView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, row) });
        }
    }
}
