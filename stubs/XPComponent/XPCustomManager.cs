// Stands in for the add-on component library XPComponent (CustomSDK1Manager) that a DTM adds to its
// component list; the DTM only holds it there.
namespace XPComponent.CustomSDK1Manager
{
    public class XPCustomManager
    {
    }
}
