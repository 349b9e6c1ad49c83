// Stand-in for the DevExpress WinForms utility and data types (DevExpress.Utils, DevExpress.Data) the
// two DTMs' grids use: alignments, sort orders, appearances and the tooltip controller.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Object }

    public enum ColumnSortOrder { None, Ascending, Descending }
}

namespace DevExpress.Utils
{
    public enum HorzAlignment { Near, Center }

    public enum WordWrap { Wrap }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }

        public WordWrap WordWrap { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }

        public bool UseTextOptions { get; set; }
    }

    public class AppearanceObject
    {
        public AppearanceObject()
        {
            TextOptions = new TextOptions();
            Options = new AppearanceOptions();
        }

        public Color BackColor { get; set; }

        public Font Font { get; set; }

        public TextOptions TextOptions { get; }

        public AppearanceOptions Options { get; }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point position)
        {
            SelectedControl = control;
            ControlMousePosition = position;
        }

        public ToolTipControlInfo Info { get; set; }

        public Control SelectedControl { get; }

        public Point ControlMousePosition { get; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>
    /// Asks its handlers for the tooltip of the object under a point of a control.
    /// </summary>
    public class ToolTipController : Component
    {
        public ToolTipController(IContainer container)
        {
            container?.Add(this);
        }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        /// <summary>
        /// The tooltip text for the point of the control, or null when no handler gives one.
        /// </summary>
        internal string GetToolTipText(Control control, Point position)
        {
            var e = new ToolTipControllerGetActiveObjectInfoEventArgs(control, position);
            GetActiveObjectInfo?.Invoke(this, e);
            return e.Info?.Text;
        }
    }
}
