/*
 * Declares an FDT1 DTM list item that exposes a ProgID string and requests for the tag and bus
 * address.
 */
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime
{
    public interface IDtmRuntimeListItemFdt1 : ILoggingAspectProvider, IDtmRuntimeListItem, IDTMListItem, IFdt1DTMListItem
    {
        string DtmProgId { get; }

        void RequestTagFromDtm();

        void RequestBusAddressFromDtm();
    }
}
