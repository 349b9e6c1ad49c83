/*
 * Adds JSON messaging to DTM UI messaging: events for DTM-specific messages and committed
 * transactions, and a Begin/End asynchronous send of an FdtFitsRequest that can be cancelled.
 */
using System;
using Fdt.Dtm;
using Fdt.Fits;

namespace MelmeNix.DtmRuntime.Ui
{
  public interface IDtmUiMessagingJson : IDtmUiMessaging
  {
    event Action<DtmWebUiMessage[]> DtmSpecificEventOccuredJson;
    event Action<FdtFitsDataSubSetInfo[]> TransactionCommittedJson;

    IAsyncResult BeginSendMessagesJson(FdtFitsRequest request,
      AsyncCallback callback, object asyncState);
    void CancelSendMessagesJson(IAsyncResult asyncResult);

    FdtFitsResponse EndSendMessagesJson(IAsyncResult asyncResult);
  }
}
