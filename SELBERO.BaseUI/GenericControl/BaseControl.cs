using System;
using System.Windows.Forms;
using SELBERO.BaseUI.GenericControl.BaseData;

namespace SELBERO.BaseUI.GenericControl
{
    /// <summary>
    /// A control inside a GUI container: reaches the container's display manager and writes variables.
    /// </summary>
    public class BaseControl : UserControl
    {
        private DisplayManager m_DisplayManager;

        /// <summary>
        /// The display manager this control was bound to, else the one of the control it sits in.
        /// </summary>
        public DisplayManager DisplayManager
        {
            get
            {
                if (m_DisplayManager != null)
                {
                    return m_DisplayManager;
                }
                for (Control parent = Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is BaseControl control && control.m_DisplayManager != null)
                    {
                        return control.m_DisplayManager;
                    }
                }
                return null;
            }
        }

        public void WriteVariable(enumDataset dataset, string displayName, string variableName, object value)
        {
            DisplayManager?.WriteVariable(variableName, value);
        }

        internal void SetDisplayManager(DisplayManager manager)
        {
            m_DisplayManager = manager;
        }

        /// <summary>
        /// Binds every variable-bound control below the given control, then initialises the displays.
        /// </summary>
        internal static void BindChildren(Control control, DisplayManager manager)
        {
            foreach (Control child in control.Controls)
            {
                BindControl(child, manager);
            }
        }

        /// <summary>
        /// Binds a control and those below it; a display not yet bound is initialised afterwards.
        /// </summary>
        internal static void BindControl(Control control, DisplayManager manager)
        {
            if (control is IBoundControl bound)
            {
                bound.Bind(manager);
            }
            if (control is BaseControl baseControl && baseControl.m_DisplayManager == null)
            {
                baseControl.m_DisplayManager = manager;
                BindChildren(control, manager);
                baseControl.OnBound();
            }
            else
            {
                BindChildren(control, manager);
            }
        }

        internal virtual void OnBound()
        {
        }

        /// <summary>
        /// Runs an update on the control's thread.
        /// </summary>
        internal static void OnUiThread(Control control, Action action)
        {
            if (control.IsDisposed)
            {
                return;
            }
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action);
                return;
            }
            action();
        }
    }
}
