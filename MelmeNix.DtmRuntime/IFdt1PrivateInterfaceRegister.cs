/*
 * Declares a single-method contract for registering a private interface identified by a Guid.
 */
namespace MelmeNix.DtmRuntime
{
    public interface IFdt1PrivateInterfaceRegister
    {
        void RegisterPrivateInterface(System.Guid iid);
    }
}
