/*
 * Binds one named variable of a DisplayManager's source to three parts: a side label, an optional
 * units label and an editor control chosen at binding time. Bind runs once. It registers the
 * control with the manager, resolves the label text and the unit, reads the item list and builds
 * the editor, and ShowValue then fills the editor. ShowValue runs again on each UpdateFromSource
 * and sets m_Updating around its own changes, so the editor's change events do not write those
 * changes back. User input reaches the manager through Write, which is called by the Enter key, by
 * leaving the text box, by each text change in OnValueChanged mode, by a combo selection or by a
 * button press.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SELBERO.BaseUI.Classes;
using SELBERO.BaseUI.GenericControl.BaseData;

namespace SELBERO.BaseUI.GenericControl
{
    /// <summary>
    /// A labelled editor of one DTM variable: shows its value, writes what the user enters, and follows
    /// the variable's visibility and read-only state.
    /// </summary>
    public class ctrlVariableControl : UserControl, IBoundControl
    {
        private readonly Label m_Label;
        private readonly Label m_Units;
        private readonly BoundState m_State = new BoundState();
        private Control m_Editor;
        private DisplayManager m_Manager;
        private List<EnumItem> m_Items = new List<EnumItem>();
        /// <summary>
        /// True while ShowValue changes the editor, so SelectedIndexChanged and TextChanged raised
        /// by those changes do not write the value back.
        /// </summary>
        private bool m_Updating;
        /// <summary>
        /// Last read-only state set by the manager; Write drops every value while it is set.
        /// </summary>
        private bool m_ReadOnly;
        /// <summary>
        /// The value last shown or written; WriteText compares the text box with it so that
        /// unchanged text is not written again.
        /// </summary>
        private string m_Shown = "";

        public ctrlVariableControl()
        {
            // Added before the label, the units dock right and the label docks left; the editor
            // added later fills the space between them.
            m_Units = new Label { Dock = DockStyle.Right, Width = 50, TextAlign = ContentAlignment.MiddleLeft, Visible = false };
            m_Label = new Label { Dock = DockStyle.Left, Width = 150, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(m_Units);
            Controls.Add(m_Label);
        }

        #region Properties

        public string VariableName { get; set; } = "";

        public string WriteVariableName { get; set; } = "";

        public string ValidationVariableName { get; set; } = "";

        /// <summary>
        /// A variable whose value lists the combo box items as "key=text|...".
        /// </summary>
        public string ComboBoxItemVariable { get; set; } = "";

        public bool ShowToBeWrittenState { get; set; }

        public enumStatusVisibilty StatusVisible { get; set; }

        public ComboBoxStyle DropDownStyle { get; set; } = ComboBoxStyle.DropDownList;

        public enumSDKShowEnumItems ShowEnumItems { get; set; }

        public enumVariableControlType VariableControlType { get; set; }

        public enumWriteValueMode WriteValueMode { get; set; }

        public EnumBaseLabelType LabelType { get; set; }

        public int MaxLength { get; set; } = 32767;

        public string ValidCharacters { get; set; } = "";

        public string UnitsValue
        {
            get { return m_Units.Text; }
            set { m_Units.Text = value; }
        }

        public bool UnitsVisible
        {
            get { return m_Units.Visible; }
            set { m_Units.Visible = value; }
        }

        public bool LabelVisible
        {
            get { return m_Label.Visible; }
            set { m_Label.Visible = value; }
        }

        public int LabelWidth
        {
            get { return m_Label.Width; }
            set { m_Label.Width = value; }
        }

        public ContentAlignment LabelTextAlign
        {
            get { return m_Label.TextAlign; }
            set { m_Label.TextAlign = value; }
        }

        public override string Text
        {
            get { return m_Label.Text; }
            set { m_Label.Text = value; }
        }

        /// <summary>
        /// The editor made for the variable: a ComboBox, TextBox, Label or Button.
        /// </summary>
        public Control Editor => m_Editor;

        #endregion

        IEnumerable<string> IBoundControl.BoundVariables => new[] { VariableName, ComboBoxItemVariable };

        void IBoundControl.Bind(DisplayManager manager)
        {
            // A second Bind is ignored, so the control registers only once.
            if (m_Manager != null)
            {
                return;
            }
            // A missing variable hides the control and leaves m_Manager unset, so a later Bind
            // call can still succeed.
            if (!manager.Source.Exists(VariableName))
            {
                Visible = false;
                return;
            }
            m_Manager = manager;
            manager.Register(this);
            // The text set on the control beforehand is passed as the fallback label.
            m_Label.Text = manager.GetLabel(VariableName, m_Label.Text);
            string unit = manager.Source.GetUnit(VariableName);
            if (!string.IsNullOrEmpty(unit))
            {
                m_Units.Text = unit;
            }
            // Items are read before the editor is made because CreateEditor uses them to choose
            // between a combo box and a text box.
            m_Items = ReadItems();
            CreateEditor();
            ShowValue();
        }

        void IBoundControl.UpdateFromSource()
        {
            // ShowValue changes the editor, so it is handed to BaseControl.OnUiThread instead of
            // being run directly.
            BaseControl.OnUiThread(this, ShowValue);
        }

        protected override void Dispose(bool disposing)
        {
            // Unregisters only if Bind got as far as registering.
            m_Manager?.Unregister(this);
            base.Dispose(disposing);
        }

        private List<EnumItem> ReadItems()
        {
            if (!string.IsNullOrEmpty(ComboBoxItemVariable) && m_Manager.Source.Exists(ComboBoxItemVariable))
            {
                // The item variable holds its list as one string in the "key=text|..." form,
                // parsed by EnumItem.Parse; when it is set and present, it takes precedence over
                // the variable's own enum items.
                return EnumItem.Parse(Convert.ToString(m_Manager.Source.GetValue(ComboBoxItemVariable)));
            }
            return m_Manager.Source.GetEnumItems(VariableName);
        }

        private void CreateEditor()
        {
            // An item variable counts even when its list is empty now, so a combo box is made and
            // ShowValue can fill it when items arrive.
            bool hasItems = m_Items.Count > 0 || !string.IsNullOrEmpty(ComboBoxItemVariable);
            switch (VariableControlType)
            {
                case enumVariableControlType.BUTTON:
                    var button = new Button { Text = m_Label.Text, UseVisualStyleBackColor = true };
                    button.Click += Button_Click;
                    m_Editor = button;
                    // The button carries the label text itself, so the side label is hidden.
                    m_Label.Visible = false;
                    break;
                case enumVariableControlType.Label:
                    m_Editor = new Label { TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
                    break;
                case enumVariableControlType.TextBox:
                    // A TextBox-type editor only displays; ShowValue keeps it read-only whatever
                    // state the manager reports.
                    m_Editor = new TextBox { ReadOnly = true };
                    break;
                default:
                    if (hasItems)
                    {
                        var combo = new ComboBox { DropDownStyle = DropDownStyle };
                        combo.SelectedIndexChanged += Combo_SelectedIndexChanged;
                        m_Editor = combo;
                    }
                    else
                    {
                        var text = new TextBox { MaxLength = MaxLength };
                        text.KeyDown += Text_KeyDown;
                        text.KeyPress += Text_KeyPress;
                        text.Leave += (s, e) => WriteText();
                        text.TextChanged += Text_TextChanged;
                        m_Editor = text;
                    }
                    break;
            }
            if (LabelType == EnumBaseLabelType.LABEL_LEFTALIGN_BOLD)
            {
                m_Editor.Font = new Font(Font, FontStyle.Bold);
            }
            m_Editor.Dock = DockStyle.Fill;
            Controls.Add(m_Editor);
            // BringToFront puts the Fill-docked editor at the top of the z-order, so it is laid
            // out last and takes only the space left between the two labels.
            m_Editor.BringToFront();
        }

        /// <summary>
        /// Shows the variable's current value, items and state in the editor.
        /// </summary>
        private void ShowValue()
        {
            if (m_Manager == null || m_Editor == null || !m_Manager.Source.Exists(VariableName))
            {
                return;
            }
            m_Updating = true;
            string value = Convert.ToString(m_Manager.Source.GetValue(VariableName));
            m_Shown = value;
            if (m_Editor is ComboBox combo)
            {
                List<EnumItem> items = ReadItems();
                // Items are compared as "key=text" strings and the list is rebuilt only when it
                // differs, since clearing the items would also drop the current selection.
                if (!items.Select(i => i.Key + "=" + i.Text).SequenceEqual(m_Items.Select(i => i.Key + "=" + i.Text)) || combo.Items.Count != items.Count)
                {
                    m_Items = items;
                    combo.Items.Clear();
                    combo.Items.AddRange(items.ToArray());
                }
                // The item whose key equals the value is selected. With no match, a DropDownList,
                // which cannot show free text, loses its selection, and an editable combo shows
                // the raw value.
                EnumItem selected = m_Items.FirstOrDefault(i => i.Key == value);
                if (selected != null)
                {
                    combo.SelectedItem = selected;
                }
                else if (combo.DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    combo.SelectedIndex = -1;
                }
                else
                {
                    combo.Text = value;
                }
            }
            else if (!(m_Editor is Button))
            {
                // Labels and text boxes show the item text for a matching key, else the raw value;
                // a button keeps its label text. Example: with items 0=Off|1=On, the value "1"
                // shows "On".
                m_Editor.Text = m_Items.FirstOrDefault(i => i.Key == value)?.Text ?? value;
            }
            // Visibility and read-only state come from the manager; a read-only state makes a text
            // box read-only and disables any other editor.
            m_State.Apply(m_Manager, VariableName, v => Visible = v, r =>
            {
                m_ReadOnly = r;
                if (m_Editor is TextBox text)
                {
                    text.ReadOnly = r || VariableControlType == enumVariableControlType.TextBox;
                }
                else
                {
                    m_Editor.Enabled = !r;
                }
            });
            m_Updating = false;
        }

        private void Write(object value)
        {
            // Writes are dropped while the control is unbound or read-only.
            if (m_Manager == null || m_ReadOnly)
            {
                return;
            }
            m_Manager.WriteVariable(VariableName, value);
        }

        private void WriteText()
        {
            // Example: with "5" shown, the user types "7" and presses Enter. "7" is written and
            // stored in m_Shown, so the Leave that follows finds no change and writes nothing.
            if (!m_Updating && m_Editor is TextBox text && !text.ReadOnly && text.Text != m_Shown)
            {
                m_Shown = text.Text;
                Write(text.Text);
            }
        }

        private void Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The item key, not its text, is written.
            if (!m_Updating && ((ComboBox)m_Editor).SelectedItem is EnumItem item)
            {
                m_Shown = item.Key;
                Write(item.Key);
            }
        }

        private void Text_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                WriteText();
            }
        }

        private void Text_KeyPress(object sender, KeyPressEventArgs e)
        {
            // When a character list is set, any other printable character is swallowed; control
            // characters such as Backspace still pass.
            if (ValidCharacters.Length > 0 && !char.IsControl(e.KeyChar) && ValidCharacters.IndexOf(e.KeyChar) < 0)
            {
                e.Handled = true;
            }
        }

        private void Text_TextChanged(object sender, EventArgs e)
        {
            // In OnValueChanged mode each keystroke writes; otherwise only Enter or leaving the
            // box writes.
            if (WriteValueMode == enumWriteValueMode.OnValueChanged)
            {
                WriteText();
            }
        }

        /// <summary>
        /// A button variable is written (1) on each press; each write acts.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            Write(1);
        }
    }
}
