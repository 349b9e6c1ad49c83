using System.Collections.Generic;
using System.Drawing;

using PWID;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;

namespace PWBaseAddin.BaseClasses
{
    /// <summary>
    /// Base of the frame's add-ins: the frame asks it for the add-in's menu entries and user interfaces
    /// and starts it as an application; the add-in overrides the protected hooks.
    /// </summary>
    public abstract class clsPWBaseAddin
    {
        protected clsPWBaseAddin(string addinId)
        {
            AddinId = addinId;
        }

        public string AddinId { get; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// The frame's UI kernel; the frame sets it when it loads the add-in.
        /// </summary>
        public IQuaneVelUIKernel UIKernel { get; set; }

        public List<QuaneVelMenuItem> GetMenu(QuaneVelEnumMenuTyp typ, IQuaneVelProjectNode node)
        {
            List<QuaneVelMenuItem> menu = new List<QuaneVelMenuItem>();
            SetMenu(menu, typ, node);
            return menu;
        }

        public QuaneVelUserInterfaceInformation GetUserInterface(QuaneVelEnumUserinterfaceType typ, string typinfo)
        {
            return GetUserInterfaceControlName(typ, typinfo);
        }

        /// <summary>
        /// Starts the add-in as an application; gives back the key of the window it opened, or "".
        /// </summary>
        public string StartApplication(QuaneVelEnumUserinterfaceType typ, string typinfo)
        {
            return OnStartApplication(typ, typinfo);
        }

        protected void SetQuaneVelInformation(string name, string description, Image icon, string association, string helpFile)
        {
            Name = name;
            Description = description;
        }

        protected virtual void SetMenu(List<QuaneVelMenuItem> menu, QuaneVelEnumMenuTyp typ, IQuaneVelProjectNode node)
        {
        }

        protected virtual QuaneVelUserInterfaceInformation GetUserInterfaceControlName(QuaneVelEnumUserinterfaceType typ, string typinfo)
        {
            return new QuaneVelUserInterfaceInformation();
        }

        protected virtual string OnStartApplication(QuaneVelEnumUserinterfaceType typ, string typinfo)
        {
            return "";
        }
    }
}
