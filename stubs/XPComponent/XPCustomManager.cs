// Stands in for the add-on component library XPComponent (CustomSDK1Manager) that a DTM adds to its
// component list; it only records the name it was added under.
namespace XPComponent.CustomSDK1Manager
{
    public class XPCustomManager
    {
        public string ComponentName { get; set; }
    }
}
