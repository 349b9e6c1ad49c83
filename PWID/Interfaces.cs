using System;
using PWID.Enumerations;

namespace PWID.Interfaces
{
    /// <summary>
    /// A node of the frame's project tree.
    /// </summary>
    public interface IQuaneVelProjectNode
    {
    }

    /// <summary>
    /// The frame's UI kernel as an add-in sees it.
    /// </summary>
    public interface IQuaneVelUIKernel
    {
        /// <summary>
        /// Opens the window the add-in names for <paramref name="typ"/> modally, under <paramref name="windowKey"/>.
        /// </summary>
        IAsyncResult BeginShowModalWindow(string windowKey, IQuaneVelUIKernel owner, QuaneVelEnumUserinterfaceType typ, string typinfo,
            IQuaneVelProjectNode node, AsyncCallback callback, object state);
    }
}
