using System.Windows.Forms;
using SELBERO.BaseUI;
using SELBERO.BaseUI.GenericControl;

namespace SELBERO.PF.BaseUi.UI.Display
{
    /// <summary>
    /// A page of a GUI container: set going once the container is connected to its DTM.
    /// </summary>
    public class ctrlBaseDisplayControl : BaseControl
    {
        public ctrlBaseDisplayControl(string displayName)
        {
        }

        public string HelpContextId { get; set; } = "";

        public bool SupportDifferentStateIcon { get; set; }

        public bool ShowBorder
        {
            get { return BorderStyle == BorderStyle.FixedSingle; }
            set { BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None; }
        }

        public enumDataset Dataset => enumDataset.DefaultDataSet;

        /// <summary>
        /// Called once the display's controls are bound to the DTM's variables.
        /// </summary>
        protected virtual void OnInitialised()
        {
        }

        /// <summary>
        /// Called when the DTM goes online or offline, and once after OnInitialised.
        /// </summary>
        protected virtual void OnConnectionStatusChange(bool connected)
        {
        }

        internal override void OnBound()
        {
            OnInitialised();
            DisplayManager.ConnectionChanged += connected => OnUiThread(this, () => OnConnectionStatusChange(connected));
            OnConnectionStatusChange(DisplayManager.Connected);
        }
    }
}
