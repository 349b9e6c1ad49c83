/*
 * Console commands and helpers that show a DTM function's GUI in a modal WinForms dialog. open and
 * print find the DTM by its tag in FdtProject. OpenGui with a FunctionCall XML string takes the
 * functionId out of the XML and passes it to the integer overload. That overload looks up the
 * function and handles help functions by printing their file. It finds the GUI control type by
 * ProgId by scanning the DLLs next to the frame, then hosts an instance in a form until the user
 * closes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using SELBERO.BaseUI.Container;
using SELBERO.BaseUI.GenericControl.BaseData;
using SELBERO.DTM.Dtm;
using SELBERO.DTM.Functions;

namespace Frame
{
    public static partial class Program
    {
        [Command("open", "<tag> <functionId>  opens the GUI of a DTM function in a window; 190 names the help file (C7-C12)")]
        private static void Open(string[] args)
        {
            // int.Parse throws FormatException when the second argument is not a number.
            OpenGui(FindDtm(args[0]), int.Parse(args[1]));
        }

        [Command("print", "<tag>  prints the DTM's print tree: its information and configuration (C12)")]
        private static void Print(string[] args)
        {
            // Print returns the whole print tree as text, which is written without adding a
            // newline.
            Console.Write(FindDtm(args[0]).BOModule.Print());
        }

        private static CommDTM FindDtm(string tag)
        {
            // The project entry's FDT 1.x DTM object must be a CommDTM; any other type throws
            // InvalidCastException here.
            return (CommDTM)FdtProject.Find(tag).Fdt12XDtmObject;
        }

        /// <summary>
        /// Opens the GUI of the function a DTM asks for (FDT FunctionCall) as a dialog.
        /// </summary>
        internal static void OpenGui(CommDTM dtm, string functionCall)
        {
            // A null DTM opens nothing and reports nothing.
            if (dtm != null)
            {
                // For an input such as <FunctionCall functionId="5"/>, DescendantsAndSelf also
                // matches the root element, so the id is 5. If no FunctionCall element has a
                // functionId attribute, First throws InvalidOperationException.
                OpenGui(dtm, (int)XElement.Parse(functionCall).DescendantsAndSelf("FunctionCall").Attributes("functionId").First());
            }
        }

        /// <summary>
        /// Opens the GUI of a DTM function in a window of the frame until the window is closed.
        /// </summary>
        internal static void OpenGui(CommDTM dtm, int functionId)
        {
            // Null when the DTM has no function with this id; the checks below treat that as "no
            // GUI".
            BaseFunction function = dtm.BOModule.Functions.FirstOrDefault(f => f.Id == functionId);
            // Help functions are handled before the GUI lookup. They show nothing and only print
            // their help file.
            if (function is ActionShowHelp help)
            {
                Console.WriteLine("help file '{0}'", help.HelpFile);
                return;
            }
            // Both a missing function and a function without a GuiProgId give a null type, so the
            // DLL scan is skipped.
            Type type = function?.GuiProgId == null ? null : FindGuiType(function.GuiProgId);
            if (type == null)
            {
                Console.WriteLine("no GUI for function {0}", functionId);
                return;
            }
            // The cast holds because FindGuiType returns only types that can be assigned to
            // FDTGuiContainerControl. The type still needs a public parameterless constructor.
            var gui = (FDTGuiContainerControl)Activator.CreateInstance(type);
            // The form is the inner using, so it and the control in it are disposed before the
            // variable source the control was initialized with.
            using (var source = new DtmVariableSource(dtm.BOModule))
            using (var form = new Form { Text = dtm.SystemGuiLabel ?? dtm.SystemTag })
            {
                gui.Init(source);
                // The form's client size is taken from the control's size before the control is
                // docked. Once it fills the form, its size follows the form.
                form.ClientSize = gui.Size;
                gui.Dock = DockStyle.Fill;
                form.Controls.Add(gui);
                // Lets listeners such as automation code see the dialog once it is on screen.
                // Nothing happens when no handler is attached.
                form.Shown += (s, e) => ModalWindowShown?.Invoke(form);
                Console.WriteLine("function {0} shows {1}", functionId, type.FullName);
                // ShowDialog blocks until the window is closed, so OpenGui returns only after the
                // user has closed the GUI.
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The GUI control class with the ProgId among the assemblies beside the frame.
        /// </summary>
        private static Type FindGuiType(string progId)
        {
            // Only the folder of the assembly that holds Program is searched, and subfolders are
            // not.
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            // The first match in the order GetFiles returns wins, so two DLLs with the same ProgId
            // make the result depend on that order.
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                Type[] types;
                try
                {
                    // LoadFrom loads every scanned DLL into the process. A DLL that fails to load,
                    // or whose types cannot all be read, is skipped instead of ending the search.
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                // A type matches only if it derives from FDTGuiContainerControl and declares a
                // ProgIdAttribute itself (inherited ones are not checked) whose value equals
                // progId exactly, with case counting.
                Type type = types.FirstOrDefault(t => typeof(FDTGuiContainerControl).IsAssignableFrom(t)
                    && t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(a => a.Value == progId));
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
