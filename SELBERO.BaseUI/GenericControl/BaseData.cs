/*
 * Links the watched data items and bound controls of one GUI container to a DtmVariableSource. The
 * constructor subscribes to the source's change and connection events. Displays watch variables
 * through AddUIDataItem, and controls join through Register; both lists sit behind one lock. On a
 * variable change, the manager rereads each matching watched item and calls back only for the
 * attributes that now differ, then refreshes each control bound to that name. On a connection
 * change, it refreshes every registered control before raising its own ConnectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELBERO.BaseUI.Classes;
using SELBERO.Language;

namespace SELBERO.BaseUI.GenericControl.BaseData
{
    /// <summary>
    /// A control that shows a DTM variable and is told when it changes.
    /// </summary>
    internal interface IBoundControl
    {
        /// <summary>
        /// Source_VariableChanged matches these names against the changed variable, and a control
        /// is refreshed only when its list contains that name.
        /// </summary>
        IEnumerable<string> BoundVariables { get; }

        void Bind(DisplayManager manager);

        /// <summary>
        /// Called from the source's event handlers, which run on whichever thread the source raises
        /// its events.
        /// </summary>
        void UpdateFromSource();
    }

    /// <summary>
    /// Connects the displays and controls of one GUI container with the DTM's variables.
    /// </summary>
    public class DisplayManager
    {
        private readonly List<Registration> m_Items = new List<Registration>();
        private readonly List<IBoundControl> m_Controls = new List<IBoundControl>();
        /// <summary>
        /// Guards both lists. Callbacks and refreshes run outside the lock, on arrays copied under
        /// it, so a callback that registers or unregisters does not change a list being walked.
        /// </summary>
        private readonly object m_Lock = new object();

        public DisplayManager(DtmVariableSource source)
        {
            Source = source;
            // Wraps the source's label lookup, so DianavLoc.GetLabel falls back to its defaultText
            // wherever the table holds no text.
            DianavLoc = new DianavLoc(source.GetLabel);
            source.VariableChanged += Source_VariableChanged;
            source.ConnectionChanged += Source_ConnectionChanged;
        }

        public DtmVariableSource Source { get; }

        public DianavLoc DianavLoc { get; }

        public string LanguageId => Source.LanguageId;

        public bool Connected => Source.Connected;

        /// <summary>
        /// Raised when a display asks to close its GUI.
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// Raised when the DTM goes online or offline.
        /// </summary>
        public event Action<bool> ConnectionChanged;

        /// <summary>
        /// Watches a variable: the callback gets each of the attributes asked for now and again on a change.
        /// A label is only reported when the language table holds one.
        /// </summary>
        public UIDataItem AddUIDataItem(enumDataset dataset, string variableName, SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute> callback,
                                        params enumVarAttribute[] attributes)
        {
            // The item is read before any callback, so the first callbacks already see the current
            // value, label and items.
            var item = new UIDataItem(variableName);
            ReadItem(item);
            // Distinct drops repeated attributes, and aliases share a value: (Value, Varin) are
            // both 0, so they become one entry and one callback.
            var registration = new Registration { Item = item, Callback = callback, Attributes = attributes.Distinct().ToArray() };
            lock (m_Lock)
            {
                m_Items.Add(registration);
            }
            foreach (enumVarAttribute attribute in registration.Attributes)
            {
                // With no label in the language table, a requested Label callback is skipped,
                // while Value and Variant callbacks always run.
                if (attribute != enumVarAttribute.Label || !string.IsNullOrEmpty(item.Label))
                {
                    callback(item, attribute);
                }
            }
            return item;
        }

        public void WriteVariable(string variableName, object value)
        {
            Source.SetValue(variableName, value);
        }

        public void CloseUI()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        internal void Register(IBoundControl control)
        {
            lock (m_Lock)
            {
                if (!m_Controls.Contains(control))
                {
                    m_Controls.Add(control);
                }
            }
        }

        internal void Unregister(IBoundControl control)
        {
            lock (m_Lock)
            {
                m_Controls.Remove(control);
            }
        }

        /// <summary>
        /// The label of a variable, else the designer text without its '#' marks.
        /// </summary>
        internal string GetLabel(string variableName, string designerText)
        {
            // An empty variable name skips the lookup. With no label, designer text "#Help#"
            // yields "Help".
            string label = string.IsNullOrEmpty(variableName) ? null : Source.GetLabel(variableName);
            return string.IsNullOrEmpty(label) ? (designerText ?? "").Trim('#') : label;
        }

        private void ReadItem(UIDataItem item)
        {
            item.Value = Source.Exists(item.VariableName) ? Source.GetValue(item.VariableName) : "";
            item.Label = Source.GetLabel(item.VariableName);
            item.EnumItemList = Source.GetEnumItems(item.VariableName);
        }

        private void Source_VariableChanged(string name)
        {
            Registration[] items;
            IBoundControl[] controls;
            lock (m_Lock)
            {
                items = m_Items.Where(r => r.Item.VariableName == name).ToArray();
                controls = m_Controls.Where(c => c.BoundVariables.Contains(name)).ToArray();
            }
            foreach (Registration registration in items)
            {
                object oldValue = registration.Item.Value;
                string oldLabel = registration.Item.Label;
                // ReadItem replaces the item list with a new object, so the old and new lists are
                // compared as flattened "key=text|..." strings.
                string oldItems = string.Join("|", registration.Item.EnumItemList.Select(e => e.Key + "=" + e.Text));
                ReadItem(registration.Item);
                foreach (enumVarAttribute attribute in registration.Attributes)
                {
                    // Values are compared with Equals, so two equal boxed numbers count as
                    // unchanged. Every attribute other than Value and Label compares the
                    // enumeration-item strings.
                    bool changed = attribute == enumVarAttribute.Value ? !Equals(oldValue, registration.Item.Value)
                        : attribute == enumVarAttribute.Label ? oldLabel != registration.Item.Label
                        : oldItems != string.Join("|", registration.Item.EnumItemList.Select(e => e.Key + "=" + e.Text));
                    if (changed)
                    {
                        registration.Callback(registration.Item, attribute);
                    }
                }
            }
            // Controls refresh only after all data-item callbacks have run.
            foreach (IBoundControl control in controls)
            {
                control.UpdateFromSource();
            }
        }

        private void Source_ConnectionChanged(bool connected)
        {
            IBoundControl[] controls;
            lock (m_Lock)
            {
                controls = m_Controls.ToArray();
            }
            foreach (IBoundControl control in controls)
            {
                control.UpdateFromSource();
            }
            // Raised after the controls have refreshed, so subscribers such as the status panel
            // see controls already updated.
            ConnectionChanged?.Invoke(connected);
        }

        private class Registration
        {
            public UIDataItem Item;
            public SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute> Callback;
            public enumVarAttribute[] Attributes;
        }
    }
}
