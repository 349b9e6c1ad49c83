using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SELBERO.BaseUI.GenericControl.BaseData;

namespace SELBERO.BaseUI.GenericControl
{
    /// <summary>
    /// What a bound control last took over from its variable's state, so that state changes reach it
    /// once and the screen's own code may set Visible and Enabled in between.
    /// </summary>
    internal class BoundState
    {
        private bool? m_Visible;
        private bool? m_ReadOnly;

        /// <summary>
        /// Calls the setters for a visibility or read-only state that differs from the last one seen.
        /// </summary>
        public void Apply(DisplayManager manager, string variableName, Action<bool> setVisible, Action<bool> setReadOnly)
        {
            if (!manager.Source.Exists(variableName))
            {
                return;
            }
            bool visible = manager.Source.IsVisible(variableName);
            if (m_Visible != visible)
            {
                m_Visible = visible;
                setVisible(visible);
            }
            bool readOnly = manager.Source.IsReadOnly(variableName);
            if (m_ReadOnly != readOnly)
            {
                m_ReadOnly = readOnly;
                setReadOnly(readOnly);
            }
        }
    }

    /// <summary>
    /// A button labelled by its variable, shown and enabled as the variable's state says; a click writes
    /// the variable (1) unless the button only observes its label.
    /// </summary>
    public class BaseButton : Button, IBoundControl
    {
        private readonly BoundState m_State = new BoundState();
        private DisplayManager m_Manager;

        public string VariableName { get; set; } = "";

        public Color ReadOnlyColor { get; set; }

        public Color ValueColor { get; set; }

        public bool UseValueColor { get; set; }

        public bool OnlyLabelObserver { get; set; }

        IEnumerable<string> IBoundControl.BoundVariables => new[] { VariableName };

        void IBoundControl.Bind(DisplayManager manager)
        {
            if (m_Manager != null)
            {
                return;
            }
            m_Manager = manager;
            manager.Register(this);
            Text = manager.GetLabel(VariableName, Text);
            ((IBoundControl)this).UpdateFromSource();
        }

        void IBoundControl.UpdateFromSource()
        {
            BaseControl.OnUiThread(this, () => m_State.Apply(m_Manager, VariableName, v => Visible = v, r => Enabled = !r));
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (!OnlyLabelObserver)
            {
                m_Manager?.WriteVariable(VariableName, 1);
            }
        }

        protected override void Dispose(bool disposing)
        {
            m_Manager?.Unregister(this);
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A label showing its variable's value; without a variable it shows its own text.
    /// </summary>
    public class BaseLabel : Label, IBoundControl
    {
        private readonly BoundState m_State = new BoundState();
        private DisplayManager m_Manager;

        public string VariableName { get; set; } = "";

        public enumWriteValueMode WriteValueMode { get; set; }

        public EnumBaseLabelType LabelType { get; set; }

        IEnumerable<string> IBoundControl.BoundVariables => new[] { VariableName };

        void IBoundControl.Bind(DisplayManager manager)
        {
            if (m_Manager != null)
            {
                return;
            }
            m_Manager = manager;
            manager.Register(this);
            Text = manager.GetLabel(null, Text);
            ((IBoundControl)this).UpdateFromSource();
        }

        void IBoundControl.UpdateFromSource()
        {
            BaseControl.OnUiThread(this, () =>
            {
                if (m_Manager.Source.Exists(VariableName))
                {
                    Text = Convert.ToString(m_Manager.Source.GetValue(VariableName));
                    m_State.Apply(m_Manager, VariableName, v => Visible = v, r => { });
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            m_Manager?.Unregister(this);
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A list that adds each new value of its variable as a line.
    /// </summary>
    public class BaseLogListBox : ListBox, IBoundControl
    {
        private DisplayManager m_Manager;
        private string m_LastLine = "";

        public string VariableName { get; set; } = "";

        public enumLabelUsage LabelUsage { get; set; }

        public bool UseValidity { get; set; }

        public enumWriteValueMode WriteValueMode { get; set; }

        IEnumerable<string> IBoundControl.BoundVariables => new[] { VariableName };

        void IBoundControl.Bind(DisplayManager manager)
        {
            if (m_Manager != null)
            {
                return;
            }
            m_Manager = manager;
            manager.Register(this);
            m_LastLine = manager.Source.Exists(VariableName) ? Convert.ToString(manager.Source.GetValue(VariableName)) : "";
        }

        void IBoundControl.UpdateFromSource()
        {
            if (!m_Manager.Source.Exists(VariableName))
            {
                return;
            }
            string line = Convert.ToString(m_Manager.Source.GetValue(VariableName));
            if (line.Length == 0 || line == m_LastLine)
            {
                return;
            }
            m_LastLine = line;
            BaseControl.OnUiThread(this, () => TopIndex = Items.Add(line));
        }

        protected override void Dispose(bool disposing)
        {
            m_Manager?.Unregister(this);
            base.Dispose(disposing);
        }
    }
}
