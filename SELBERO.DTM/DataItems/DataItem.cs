using System;
using System.Collections.Generic;
using System.Globalization;
using SELBERO.DTM.BusinessObject;

namespace SELBERO.DTM.DataItems
{
    /// <summary>
    /// When a data item may be changed; the names used by the DTMs for one rule share one value.
    /// </summary>
    public enum enumReadOnlyHandling
    {
        NeverReadOnly,
        Always = NeverReadOnly,
        ReadOnlyWhenOffline,
        NotAllowed = ReadOnlyWhenOffline,
        ReadOnlyWhenNoCommDtm,
        InDevice = ReadOnlyWhenNoCommDtm
    }

    /// <summary>
    /// FDT value a data item stands for beside its own value.
    /// </summary>
    public enum enumExtensionVariable
    {
        None,
        Tag,
        Online = Tag
    }

    /// <summary>
    /// One variable of the DTM's data set, identified by its VAR member. A changed value runs
    /// OnItemChanged and then notifies ValueChanged (the bound UI) and the business object.
    /// </summary>
    public abstract class DataItem
    {
        #region Fields
        private bool m_IsVisible = true;
        private bool m_IsEnabledOffline = true;
        #endregion

        protected DataItem(Enum variable, bool persistent)
        {
            Name = variable.ToString();
            ObjectId = Convert.ToInt32(variable, CultureInfo.InvariantCulture);
            IsPersistent = persistent;
        }

        #region Events
        /// <summary>The value changed.</summary>
        public event EventHandler ValueChanged;

        /// <summary>Visibility or enabled state changed.</summary>
        public event EventHandler AttributeChanged;
        #endregion

        #region Properties
        public string Name { get; private set; }

        public int ObjectId { get; private set; }

        /// <summary>Saved in the DTM's FDT parameter XML.</summary>
        public bool IsPersistent { get; private set; }

        public BaseBo BOModule { get; internal set; }

        public bool IsVisible
        {
            get { return m_IsVisible; }
            set { SetAttribute(ref m_IsVisible, value); }
        }

        public bool IsEnabledOffline
        {
            get { return m_IsEnabledOffline; }
            set { SetAttribute(ref m_IsEnabledOffline, value); }
        }

        public bool IsDeviceVariable { get; set; }

        public enumReadOnlyHandling ReadOnlyOffline { get; set; }

        public enumExtensionVariable ExtensionVariable { get; set; }

        /// <summary>Goes back to its default value when the DTM goes offline.</summary>
        public bool ResetOfflineValueOnDisconnect { get; set; }

        public string Unit { get; set; }

        public abstract object ObjectValue { get; }

        public string ValueString
        {
            get { return Convert.ToString(ObjectValue, CultureInfo.InvariantCulture); }
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Runs after the value changed; frompersistentdata is true when it was loaded from the
        /// saved data set.
        /// </summary>
        public virtual void OnItemChanged(bool frompersistentdata)
        {
        }

        /// <summary>
        /// Runs after a write from the UI (or frame) changed the value.
        /// </summary>
        public virtual void OnUIItemChanged()
        {
        }
        #endregion

        #region Internal
        /// <summary>
        /// Sets the value from text or any convertible object; true when it changed, or always when
        /// always is set (a write from the UI acts even with the value it already has).
        /// </summary>
        internal abstract bool SetObjectValue(object value, bool frompersistentdata, bool always = false);

        internal abstract void ResetToDefault();

        /// <summary>
        /// Tells the bound UI and the business object; a saved value changed by the user or the DTM
        /// asks the frame to save the data set.
        /// </summary>
        protected void NotifyValueChanged(bool frompersistentdata)
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
            if (BOModule != null)
            {
                BOModule.NotifyDataItemChanged(this, IsPersistent && !frompersistentdata);
            }
        }

        private void SetAttribute(ref bool field, bool value)
        {
            if (field != value)
            {
                field = value;
                AttributeChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
    }

    /// <summary>
    /// Data item holding a value of type T (string or int); only a different value counts as a change,
    /// unless the write says it always acts.
    /// </summary>
    public class DataItem<T> : DataItem
    {
        private readonly object m_Lock = new object();
        private readonly T m_Default;
        private T m_Value;

        public DataItem(Enum variable, T value)
            : this(variable, value, false)
        {
        }

        public DataItem(Enum variable, T value, bool persistent)
            : base(variable, persistent)
        {
            m_Value = value;
            m_Default = value;
        }

        public T Value
        {
            get { return m_Value; }
            set { Change(value, false); }
        }

        public override object ObjectValue
        {
            get { return m_Value; }
        }

        internal override bool SetObjectValue(object value, bool frompersistentdata, bool always = false)
        {
            return Change((T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture), frompersistentdata, always);
        }

        internal override void ResetToDefault()
        {
            Change(m_Default, false);
        }

        private bool Change(T value, bool frompersistentdata, bool always = false)
        {
            lock (m_Lock)
            {
                if (!always && EqualityComparer<T>.Default.Equals(m_Value, value))
                {
                    return false;
                }
                m_Value = value;
            }
            OnItemChanged(frompersistentdata);
            NotifyValueChanged(frompersistentdata);
            return true;
        }
    }

    /// <summary>
    /// The help file the DTM chose for the current language (the device descriptor's language help file).
    /// </summary>
    public class DataItemHelpFileName : DataItem
    {
        private readonly BaseBo m_Bo;

        public DataItemHelpFileName(Enum variable, BaseBo bo)
            : base(variable, false)
        {
            m_Bo = bo;
        }

        public override object ObjectValue
        {
            get { return m_Bo.DeviceDescriptor.LanguageHelpFilename; }
        }

        internal override bool SetObjectValue(object value, bool frompersistentdata, bool always = false)
        {
            return false;
        }

        internal override void ResetToDefault()
        {
        }
    }
}
