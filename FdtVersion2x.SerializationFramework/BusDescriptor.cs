/*
 * Holds a bus category and a list of physical layers as plain fields, exposed through get and set
 * method pairs that do no checks, so either value may be null.
 */
using Fdt;
using Fdt.Dtm.Network;

internal sealed class BusDescriptor
{
    private BusCategory busCategory;

    private FdtList<PhysicalLayer> physicalLayers;
    public BusCategory GetBusCategory()
    {
        return busCategory;
    }

    public void SetBusCategory(BusCategory value)
    {
        busCategory = value;
    }

    public FdtList<PhysicalLayer> GetPhysicalLayers()
    {
        return physicalLayers;
    }

    public void SetPhysicalLayers(FdtList<PhysicalLayer> value)
    {
        physicalLayers = value;
    }

    /// <summary>
    /// Turns a null or empty list into null and returns any list with items unchanged.
    /// </summary>
    private FdtList<T> NullIfEmpty<T>(FdtList<T> list) where T : FdtDatatype<T>
    {
        if (list == null || list.Count <= 0)
        {
            return null;
        }
        return list;
    }
}
