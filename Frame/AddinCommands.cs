/*
 * Gives the console frame commands to list add-ins, open their Tools menu dialogs and start them
 * as applications. LoadAddins scans the DLLs beside the frame once, creates each concrete
 * clsPWBaseAddin subclass and gives it its own AddinUIKernel; the commands then work on that
 * cached list. AddinUIKernel shows the control an add-in names in a modal form. ModalWindowShown
 * lets the frame act once such a form is visible.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using PWBaseAddin.BaseClasses;
using PWID;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;

namespace Frame
{
    public static partial class Program
    {
        /// <summary>
        /// Null until the first LoadAddins call, then the same list for all later commands.
        /// </summary>
        private static List<clsPWBaseAddin> s_Addins;

        /// <summary>
        /// Called with each modal window once it is shown; by default it closes the window when the frame's
        /// input is not a console, so a piped frame does not wait on it.
        /// </summary>
        public static Action<Form> ModalWindowShown = Console.IsInputRedirected ? (Action<Form>)(form => form.Close()) : null;

        [Command("addins", "lists the add-ins beside the frame and their Tools menu entries (U1)")]
        private static void Addins(string[] args)
        {
            foreach (clsPWBaseAddin addin in LoadAddins())
            {
                Console.WriteLine("{0} {1} '{2}'", addin.AddinId, addin.Name, addin.Description);
                foreach (QuaneVelMenuItem item in addin.GetMenu(QuaneVelEnumMenuTyp.Tools, null))
                {
                    Console.WriteLine("  Tools: '{0}'", item.Caption);
                }
            }
        }

        [Command("menu", "<entry text>  chooses an add-in's Tools menu entry and opens its dialog (U1)")]
        private static void Menu(string[] args)
        {
            // The arguments are joined with single spaces, so an entry text containing spaces can
            // be typed unquoted; it must then equal the caption exactly, including case.
            string caption = string.Join(" ", args);
            // The first add-in in load order with a matching entry wins, and the command returns
            // once its dialog has closed.
            foreach (clsPWBaseAddin addin in LoadAddins())
            {
                QuaneVelMenuItem item = addin.GetMenu(QuaneVelEnumMenuTyp.Tools, null).FirstOrDefault(i => i.Caption == caption);
                if (item != null)
                {
                    ((AddinUIKernel)addin.UIKernel).ShowModal(caption, addin.GetUserInterface(item.UserinterfaceType, item.Typinfo));
                    return;
                }
            }
            Console.WriteLine("error: no Tools menu entry '{0}'", caption);
        }

        [Command("start-addin", "<id> [<ui type>]  starts an add-in as an application (type UpdateManagerAddin if none) (U2)")]
        private static void StartAddin(string[] args)
        {
            // The id is compared ignoring case; with no arguments, args[0] throws.
            clsPWBaseAddin addin = LoadAddins().FirstOrDefault(a => string.Equals(a.AddinId, args[0], StringComparison.OrdinalIgnoreCase));
            if (addin == null)
            {
                Console.WriteLine("error: no add-in {0}", args[0]);
                return;
            }
            // The type name is parsed case-sensitively, and a name that is not in the enum throws.
            var typ = args.Length > 1 ? (QuaneVelEnumUserinterfaceType)Enum.Parse(typeof(QuaneVelEnumUserinterfaceType), args[1]) : QuaneVelEnumUserinterfaceType.UpdateManagerAddin;
            Console.WriteLine("window key '{0}'", addin.StartApplication(typ, ""));
        }

        /// <summary>
        /// Creates each add-in found in the assemblies beside the frame once, with its own UI kernel.
        /// </summary>
        private static List<clsPWBaseAddin> LoadAddins()
        {
            if (s_Addins != null)
            {
                return s_Addins;
            }
            s_Addins = new List<clsPWBaseAddin>();
            string baseAddin = typeof(clsPWBaseAddin).Assembly.GetName().Name;
            // Files are sorted by path, so add-ins load in the same order on each run.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(Program).Assembly.Location), "*.dll").OrderBy(f => f))
            {
                Assembly assembly = Assembly.LoadFrom(file);
                // Assemblies that do not reference the base add-in assembly by name are skipped
                // before their types are read.
                if (!assembly.GetReferencedAssemblies().Any(a => a.Name == baseAddin))
                {
                    continue;
                }
                foreach (Type type in assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(clsPWBaseAddin)) && !t.IsAbstract))
                {
                    // Each add-in needs a public parameterless constructor, and its kernel is set
                    // before it joins the list.
                    var addin = (clsPWBaseAddin)Activator.CreateInstance(type);
                    addin.UIKernel = new AddinUIKernel(addin);
                    s_Addins.Add(addin);
                }
            }
            return s_Addins;
        }
    }

    /// <summary>
    /// The frame's UI kernel for one add-in: shows the controls the add-in names in modal windows.
    /// </summary>
    internal class AddinUIKernel : IQuaneVelUIKernel
    {
        private readonly clsPWBaseAddin m_Addin;

        public AddinUIKernel(clsPWBaseAddin addin)
        {
            m_Addin = addin;
        }

        public IAsyncResult BeginShowModalWindow(string windowKey, IQuaneVelUIKernel owner, QuaneVelEnumUserinterfaceType typ, string typinfo,
            IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            // The window is shown synchronously, so the dialog is already closed when this
            // returns. The result is an already completed task whose AsyncState is state, and
            // callback runs before the method returns.
            ShowModal(windowKey, m_Addin.GetUserInterface(typ, typinfo));
            var shown = new TaskCompletionSource<object>(state);
            shown.SetResult(null);
            callback?.Invoke(shown.Task);
            return shown.Task;
        }

        /// <summary>
        /// Shows the control <paramref name="ui"/> names in a modal window; the window stays empty when it names none.
        /// </summary>
        public void ShowModal(string title, QuaneVelUserInterfaceInformation ui)
        {
            using (var form = new Form { Text = title, StartPosition = FormStartPosition.CenterScreen })
            {
                if (!string.IsNullOrEmpty(ui.ControlTypeName))
                {
                    // The control type is looked up in the add-in's own assembly, and a missing
                    // type throws rather than giving null.
                    Type type = m_Addin.GetType().Assembly.GetType(ui.ControlTypeName, true);
                    var control = (Control)Activator.CreateInstance(type);
                    // The form first takes the control's size, then the control is docked to fill
                    // it.
                    form.ClientSize = control.Size;
                    control.Dock = DockStyle.Fill;
                    form.Controls.Add(control);
                }
                // With redirected input, the default hook closes the form as soon as it is shown,
                // so ShowDialog returns at once.
                form.Shown += (s, e) => Program.ModalWindowShown?.Invoke(form);
                Console.WriteLine("{0} window '{1}' shows {2}", ui.DisplayTyp, title, ui.ControlTypeName ?? "no control");
                form.ShowDialog();
            }
        }
    }
}
