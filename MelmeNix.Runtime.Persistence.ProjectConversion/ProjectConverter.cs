using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Persistence.ProjectConversion;

// provides conversion of databases to different storage implementation
internal sealed class ProjectConverter : IDbAdapterConverter
{
    readonly IDbAdapterConverterFactory m_converterFactory;
    readonly IRuntimeFrame              m_frame;
    readonly TypeBindingPolicy          m_typeBindingPolicy;
    readonly IBaseAspects               m_aspectProvider;
    string                              m_orgProjectId;

    /*Conversion from >= FDT2  over DBADapter Callbacks**/
    IReadOnlyList<string>               m_orgProjectIds;
    IDBAdapter2                         m_orgCallBackAdapter;


    string                              m_destinationProjectId;
    IDBAdapter2                         m_destinationCallbackAdapter;
    IDBAdapter                          m_orgNoCallbackAdapter;

    ConversionResult                    m_conversionResult;
    bool                                m_IsSuccess;
    int                                 m_calcCounter;
    int                                 m_countAll;
    /**
     * Constructor of ProjectConverter
     */
    public ProjectConverter(IRuntimeFrame frame, TypeBindingPolicy policy)
    {
        m_frame = frame;
        m_typeBindingPolicy = policy;

        m_converterFactory = new DbAdapterConverterFactory(m_typeBindingPolicy);

        m_aspectProvider = frame as IBaseAspects;

    }

    // determine wich binding policy was used at implementing this converter
    TypeBindingPolicy IDbAdapterConverter.BindingPolicy
    {
        get { return m_typeBindingPolicy; }
    }

    /// <summary>
    /// Initialize the converter for work
    /// </summary>
    /// <param name="destinationProjectId">the destination project id</param>
    /// <param name="destinationCallbackAdapter">the destination DB adapter</param>
    void IDbAdapterConverter.Initialize(string destinationProjectId, IDBAdapter2 destinationCallbackAdapter)
    {
        m_destinationProjectId = destinationProjectId;
        m_destinationCallbackAdapter = destinationCallbackAdapter;
    }

    /// <summary>
    /// Start load and convert all data from origin DB to destination DB
    /// </summary>
    /// <param name="orgProjectId">the origin project id</param>
    /// <param name="orgNoCallbackAdapter">the DB adapter without callback based methods.</param>
    /// <param name="progressCallback">progress callback for async operation</param>
    /// <param name="callback">completly callback for async operation</param>
    /// <param name="wait">for internal use.</param>
    IAsyncResult IDbAdapterConverter.BeginConvertFdt1DbAdapter(string orgProjectId, IDBAdapter orgNoCallbackAdapter, Fdt.ProgressCallback progressCallback, AsyncCallback callback, object wait)
    {
        m_orgProjectId = orgProjectId;
        m_orgNoCallbackAdapter = orgNoCallbackAdapter;


        // Conversion state lives in instance fields, so starting a second conversion on the same
        // converter replaces the result and counters of any run still in progress.
        m_conversionResult = new ConversionResult(wait, progressCallback, callback);


        //------- start a single thread for do the converter work ---------
        var thread = new Thread(HandleConvertFdt1AdapterRunner)
        {
            Name = "ProjectConverter_Thread",
            IsBackground = true,
            CurrentUICulture = Thread.CurrentThread.CurrentUICulture
        };

        thread.Start();
        //------------------------------------------------------------------
        return m_conversionResult;
    }

    /// <summary>
    /// Start load and convert all data from origin DB to destination DB
    /// </summary>
    /// <param name="orgProjectIds">the origin project id</param>
    /// <param name="orgCallbackAdapter">the DB adapter with callback based methods.</param>
    /// <param name="progressCallback">progress callback for async operation</param>
    /// <param name="callback">completly callback for async operation</param>
    /// <param name="wait">for internal use.</param>
    IAsyncResult IDbAdapterConverter.BeginConvertFdt2DbAdapter(IReadOnlyList<string> orgProjectIds, IDBAdapter2 orgCallbackAdapter, Fdt.ProgressCallback progressCallback, AsyncCallback callback, object wait)
    {
        m_orgProjectIds = orgProjectIds;
        m_orgCallBackAdapter = orgCallbackAdapter;

        m_conversionResult = new ConversionResult(wait, progressCallback, callback);


        //------- start a single thread for do the converter work ---------
        var thread = new Thread(HandleConvertFdt2AdapterRunner)
        {
            Name = "ProjectConverter_Thread",
            IsBackground = true,
            CurrentUICulture = Thread.CurrentThread.CurrentUICulture
        };

        thread.Start();
        //------------------------------------------------------------------

        return m_conversionResult;
    }

    /// <summary>
    /// interface IDbAdapterConverter.CancelConvert
    /// </summary>
    /// <param name="asyncResult">async result for identify cancel operation.</param>
    void IDbAdapterConverter.CancelConvert(IAsyncResult asyncResult)
    {
        // The result object is used as the lock. The worker thread reads the flag through
        // GetCancelFlag without taking this lock. The cast throws if the result was not created by
        // this converter.
        lock (asyncResult)
        {
            ((ConversionResult)asyncResult).SetCancelFlag(true);
        }
    }

    /// <summary>
    /// interface IDbAdapterConverter.EndConvert
    /// </summary>
    /// <param name="asyncResult">async result for identify async operation</param>
    bool IDbAdapterConverter.EndConvert(IAsyncResult asyncResult)
    {
        if (asyncResult == null)
        {
            throw new ArgumentNullException("asyncResult");
        }

        // This blocks the calling thread until FinishConvert signals the wait handle, which
        // happens on both the success path and the exception path.
        asyncResult.AsyncWaitHandle.WaitOne();

        // The cast assumes the result came from one of the Begin methods of this converter.
        return ((ConversionResult)asyncResult).Result;
    }

    // handle conversion from <fdt2 to fdt2.
    void HandleConvertFdt1AdapterRunner()
    {
        var text = "Conversion started at " + DateTime.Now.ToShortDateString() + "-" +
                   DateTime.Now.ToLongTimeString();
        Log(LogEventTypeEnum.Information, text);

        // Any exception ends the whole conversion with failure. It is logged, and then the
        // completion below still runs, so EndConvert never blocks forever.
        try
        {
            var userIdent = new UserInformation();

            //Reset the progress again
            m_calcCounter = 0;
            HandleProgress(m_calcCounter);

            //Load the project record from the DbAdapter
            using (var orgProjectRecord = m_orgNoCallbackAdapter.GetProjectRecord(m_orgProjectId, userIdent, DataAccessModeEnum.Modify, out _))
            {
                // A single converter built for FDT200 data is used for every DTM, node and project
                // blob in this path. The callback path instead chooses a converter per blob from
                // its detected version.
                var engineeringDataConverter = m_converterFactory.CreateEngineeringDataConverter(m_frame, EngineeringDataVersions.FDT200);

                // Total work units for the progress bar: one per DTM record, one per topology
                // node, plus two extra. The node and DTM loops each add one per item, and the
                // project step adds one, so the counter ends one short of the total. The final
                // check below then reports 100 explicitly. Example: 3 DTMs and 2 nodes give 7
                // units, and the counter stops at 6, so the last regular report is 85.
                m_countAll = orgProjectRecord.DTMTable.Count() + orgProjectRecord.TopologyTable.Count() + 2; // +2 for project engineering data and custom attributes

                //Create a new project record in the destination database
                using (var destinationProjectRecord = m_destinationCallbackAdapter.CreateNewProjectRecord(m_destinationProjectId, userIdent))
                {
                    // convert DTM data
                    ConvertNoCallbackAdapterDTMItems(orgProjectRecord, destinationProjectRecord, userIdent, engineeringDataConverter);

                    // convert topology node data
                    if (!m_conversionResult.GetCancelFlag())
                        ConvertNoCallbackAdapterTopologyNodeItems(orgProjectRecord, destinationProjectRecord, userIdent, engineeringDataConverter);

                    // convert project engineering data and custom attributes
                    if (!m_conversionResult.GetCancelFlag())
                    {
                        // the project data is counted as one, so increment progress first
                        m_calcCounter++;
                        // The project step counts as one unit, reported before the work starts.
                        var progress = (m_calcCounter * 100) / m_countAll;
                        HandleProgress(progress);

                        ConvertAndWriteProject(orgProjectRecord, destinationProjectRecord, userIdent, engineeringDataConverter);
                    }

                    // completed after all (report completed)
                    if (!m_conversionResult.GetCancelFlag())
                    {
                        m_IsSuccess = true;

                        // On success the counter normally stops below the total, so this forces a
                        // final 100 report. When cancelled, no 100 is reported and the success
                        // flag stays false.
                        if (m_calcCounter != m_countAll)
                        {
                            HandleProgress(100);
                        }
                    }
                }
            } 
        }
        catch (Exception ex)
        {
            m_IsSuccess = false;
            ProcessErrorAndLog(ex);
        }

        text = string.Format("Conversion ended at {0}-{1}, success: {2}", DateTime.Now.ToShortDateString(),
            DateTime.Now.ToLongTimeString(), m_IsSuccess);

        Log(LogEventTypeEnum.Information, text);

        FinishConvert();
    }

    // handle conversion from fdt2 to fdt2.
    void HandleConvertFdt2AdapterRunner()
    {
        var text = "Conversion started at " + DateTime.Now.ToShortDateString() + "-" + DateTime.Now.ToLongTimeString();
        Log(LogEventTypeEnum.Information, text);

        try
        {
            var userIdent = new UserInformation();
            
            m_calcCounter = 0;
            HandleProgress(m_calcCounter);

            // The progress total is one unit per project id, to which each opened project adds its
            // DTMs and topology nodes. With an empty id list this is zero and the loop is skipped,
            // so no division by zero can happen.
            m_countAll = m_orgProjectIds.Count;

            foreach (var orgProjectId in m_orgProjectIds)
            {
                // Load the project record
                using (var orgProjectRecord = m_orgCallBackAdapter.GetProjectRecord(orgProjectId, userIdent, DataAccessModeEnum.Modify, out _))
                {
                    m_countAll += orgProjectRecord.DTMTable.Count() + orgProjectRecord.TopologyTable.Count();
                    //Create a new project record in the destination database
                    using (var destinationProjectRecord = m_destinationCallbackAdapter.CreateNewProjectRecord(m_destinationProjectId, userIdent))
                    {
                        // Convert DTM data
                        if (!m_conversionResult.GetCancelFlag())
                            ConvertCallbackAdapterDTMItems(orgProjectRecord, destinationProjectRecord, userIdent);

                        // Convert topology node data
                        if (!m_conversionResult.GetCancelFlag())
                            ConvertCallbackAdapterTopologyNodeItems(orgProjectRecord, destinationProjectRecord, userIdent);

                        // Convert project engineering data and custom attributes
                        if (!m_conversionResult.GetCancelFlag())
                            ConvertCallbackAdapterRecord(orgProjectRecord, destinationProjectRecord, userIdent);

                        // after conversion process this project, increment the progress
                        m_calcCounter++;
                        // Integer division rounds down. Example: 2 of 3 projects gives 66. The
                        // steps still run through this point after a cancel, so progress keeps
                        // advancing even though nothing is converted.
                        var progress = (m_calcCounter * 100) / m_countAll;
                        HandleProgress(progress);
                    }
                }
            }

            // The cancel checks only skip the conversion steps and do not leave the loop, so a
            // cancelled run ends here too and must not count as a success.
            m_IsSuccess = !m_conversionResult.GetCancelFlag();

            if (m_calcCounter != m_countAll)
            {
                HandleProgress(100);
            }
        }
        catch (Exception ex)
        {
            m_IsSuccess = false;
            ProcessErrorAndLog(ex);
        }

        text = string.Format("Conversion ended at {0}-{1}, success: {2}", DateTime.Now.ToShortDateString(),
            DateTime.Now.ToLongTimeString(), m_IsSuccess);

        Log(LogEventTypeEnum.Information, text);

        FinishConvert();
    }

    /// <summary>
    /// Walks the whole InnerException chain so that the message and stack trace of every nested
    /// cause end up in one fatal log entry.
    /// </summary>
    void ProcessErrorAndLog(Exception ex)
    {
        var builder = new StringBuilder();

        builder.AppendLine("Exception:");

        for(var innerEx = ex; innerEx != null; innerEx = innerEx.InnerException)
        {
            builder.AppendLine(innerEx.Message);
            builder.AppendLine(innerEx.StackTrace);
            builder.AppendLine();
        }
        builder.AppendLine();

        Log(LogEventTypeEnum.Fatal, builder.ToString());
    }

    // log a message by using the internal log file
    void Log(LogEventTypeEnum logType, string message)
    {
        // If the frame does not implement IBaseAspects, logging is silently skipped.
        m_aspectProvider?.EventLoggingAspect.LogEvent(new LogEvent { Type = logType, Source = m_aspectProvider.GetType().Name, Message = message });
    }

    // handle finish of asynchoronous operation
    void FinishConvert()
    {
        m_conversionResult.IsCompleted = true;
        m_conversionResult.Result = m_IsSuccess;

        ((EventWaitHandle)m_conversionResult.AsyncWaitHandle).Set();

        QueryCallback();
    }

    //Call the call back for finished operation
    void QueryCallback()
    {
        m_conversionResult.CompleteCallBack?.Invoke(m_conversionResult);
    }

    //Call the progress call back to notify the GUI
    void HandleProgress(int progress)
    {
        // Progress is reported synchronously on the worker thread, so any UI handler has to
        // marshal the call itself.
        m_conversionResult.ProgressCallback?.Invoke(new Fdt.ProgressInfo(progress), null);
    }

    // convert fdt2 based project using callback adapter
    void ConvertCallbackAdapterRecord(IProjectRecord2 orgProjectRecord, IProjectRecord2 destProjectRecord, UserInformation userIdent)
    {
        // convert project engineering data
        destProjectRecord.Lock(userIdent, out _);

        try
        {
            // Custom attributes are optional. Any failure here is swallowed, so the engineering
            // data is still converted.
            var customAttributes = orgProjectRecord.LoadCustomAttributes();

            if (customAttributes != null)
            {
                destProjectRecord.SaveCustomAttributes(customAttributes);
            }
        }
        catch (Exception)
        {
            // ignore errors
        }

        var engineeringData = orgProjectRecord.LoadEngineeringData();

        // The converter is chosen from the version detected in this project's own blob.
        var engineeringDataConverter = GetEngineeringDataConverterForProject(engineeringData);
        var convEngineeringData = engineeringDataConverter.ConvertProjectEngineeringData(engineeringData);

        destProjectRecord.SaveEngineeringData(convEngineeringData);

        destProjectRecord.Unlock();
    }

    // convert project engineering data and custom attributes
    void ConvertAndWriteProject(IProjectRecord orgProjectRecord, IProjectRecord2 destProjectRecord, UserInformation userIdent, IEngineeringDataConverter engDataConverter)
    {
        // convert project engineering data
        destProjectRecord.Lock(userIdent, out _);

        try
        {
            var customAttributes = orgProjectRecord.LoadCustomAttributes(orgProjectRecord.ProjectID);

            if (customAttributes != null)
            {
                destProjectRecord.SaveCustomAttributes(customAttributes);
            }
        }
        catch (Exception)
        {
            // ignore errors
        }

        var engineeringData = orgProjectRecord.LoadEngineeringData(orgProjectRecord.ProjectID);
        var convEngineeringData = engDataConverter.ConvertProjectEngineeringData(engineeringData);

        destProjectRecord.SaveEngineeringData(convEngineeringData);

        destProjectRecord.Unlock();
    }

    // convert topology items for fdt up to fdt200 and non callback based adapter
    void ConvertNoCallbackAdapterTopologyNodeItems(IProjectRecord orgProjectRecord, IProjectRecord2 destProjectRecord,
        UserInformation userIdent, IEngineeringDataConverter engDataConverter)
    {
        // convert device topology nodes
        var countTopologyNodeRecords = orgProjectRecord.TopologyTable.Count();

        for (var index = 0; index < countTopologyNodeRecords; index++)
        {
            if (m_conversionResult.GetCancelFlag())
                break;

            m_calcCounter++;
            var progress = (m_calcCounter * 100) / m_countAll;
            HandleProgress(progress);

            var orgTopologyNode = orgProjectRecord.TopologyTable[index];
            var nodeID = orgTopologyNode.NodeID;
            // The node keeps its origin id in the destination table.
            var destTopologyNode = destProjectRecord.TopologyTable.Add(nodeID);

            // Only the custom-attribute step is guarded. A failure while converting engineering
            // data leaves the node locked and aborts the whole conversion.
            destTopologyNode.Lock(userIdent, out _);

            //Convert the device topology node settings
            var engineeringData = orgTopologyNode.LoadEngineeringData(nodeID);
            var newEngineeringData = engDataConverter.ConvertTopologyNodeEngineeringData(engineeringData);

            // save the new engineering data.
            destTopologyNode.SaveEngineeringData(newEngineeringData);

            // convert optional custom attributes.
            try
            {
                var customAttributes = orgTopologyNode.LoadCustomAttributes(nodeID);

                if (customAttributes != null)
                {
                    destTopologyNode.SaveCustomAttributes(customAttributes);
                }
            }
            catch (Exception)
            {
                // ignore errors
            }

            destTopologyNode.Unlock();
        }
    }

    // convert topology items for fdt200 and callback based methods
    void ConvertCallbackAdapterTopologyNodeItems(IProjectRecord2 orgProjectRecord, IProjectRecord2 destProjectRecord,
        UserInformation userIdent)
    {
        // convert device topology nodes
        var countTopologyNodeRecords = orgProjectRecord.TopologyTable.Count();

        for (var index = 0; index < countTopologyNodeRecords; index++)
        {
            if (m_conversionResult.GetCancelFlag())
                break;

            m_calcCounter++;
            var progress = (m_calcCounter * 100) / m_countAll;
            HandleProgress(progress);

            var orgTopologyNode = orgProjectRecord.TopologyTable[index];
            var nodeID = orgTopologyNode.NodeID;
            var destTopologyNode = destProjectRecord.TopologyTable.Add(nodeID);

            destTopologyNode.Lock(userIdent, out _);

            //Convert the device topology node settings
            var engineeringData = orgTopologyNode.LoadEngineeringData();

            // Each node blob is converted by a converter matching its own detected version.
            var engineeringDataConverter = GetEngineeringDataConverterForTopologyNode(engineeringData);
            var newEngineeringData = engineeringDataConverter.ConvertTopologyNodeEngineeringData(engineeringData);

            // save the new engineering data.
            destTopologyNode.SaveEngineeringData(newEngineeringData);

            // convert optional custom attributes.
            try
            {
                var customAttributes = orgTopologyNode.LoadCustomAttributes();

                if (customAttributes != null)
                {
                    destTopologyNode.SaveCustomAttributes(customAttributes);
                }
            }
            catch (Exception)
            {
                // ignore errors
            }

            destTopologyNode.Unlock();
        }
    }

    // convert DTM data for fdt2.x and non callback adapter based.
    void ConvertNoCallbackAdapterDTMItems(IProjectRecord orgProjectRecord, IProjectRecord2 destProjectRecord,
        UserInformation userIdent, IEngineeringDataConverter engDataConverter)
    {
        // convert DTM records
        var countDTMRecords = orgProjectRecord.DTMTable.Count();

        for (var index = 0; index < countDTMRecords; index++)
        {
            if (m_conversionResult.GetCancelFlag())
                break;

            m_calcCounter++;
            var progress = (m_calcCounter * 100) / m_countAll;
            HandleProgress(progress);

            var orgDtmRecord = orgProjectRecord.DTMTable[index];
            var dtmId = orgDtmRecord.DTMID;
            // The DTM keeps its origin id, so references to it from topology data remain valid.
            var destDtmRecord = destProjectRecord.DTMTable.Add(dtmId);

            destDtmRecord.Lock(userIdent, out _);

            // convert DTM engineering data
            var engineeringData = orgDtmRecord.LoadEngineeringData(dtmId);
            var newEngineeringData = engDataConverter.ConvertDtmEngineeringData(engineeringData);
            destDtmRecord.SaveEngineeringData(newEngineeringData);

            // write new DTM instance data
            var dtmData = orgDtmRecord.LoadDTMData(dtmId);
            var destInstanceData = destDtmRecord.InstanceData;

            // The instance data is locked separately from the DTM record it belongs to, and it is
            // unlocked before that record is.
            destInstanceData.Lock(userIdent, out _);

            // use previous key value to store it to new data buffer
            destInstanceData.AddRecord("BACKWARD_COMPATIBLE_DTM_RECORD").WriteData(dtmData);

            destInstanceData.Unlock();

            // convert optional custom attributes.
            try
            {
                var customAttributes = orgDtmRecord.LoadCustomAttributes(dtmId);

                if (customAttributes != null)
                {
                    destDtmRecord.SaveCustomAttributes(customAttributes);
                }
            }
            catch (Exception)
            {
                // ignore errors
            }

            destDtmRecord.Unlock();
        }
    }

    // convert DTM data for fdt200 and callback based methods
    void ConvertCallbackAdapterDTMItems(IProjectRecord2 orgProjectRecord, IProjectRecord2 destProjectRecord,
        UserInformation userIdent)
    {
        // convert DTM records
        var countDTMRecords = orgProjectRecord.DTMTable.Count();

        for (var index = 0; index < countDTMRecords; index++)
        {
            if (m_conversionResult.GetCancelFlag())
                break;

            m_calcCounter++;
            var progress = (m_calcCounter * 100) / m_countAll;
            HandleProgress(progress);

            var orgDtmRecord = orgProjectRecord.DTMTable[index];
            var dtmId = orgDtmRecord.DTMID;
            var destDtmRecord = destProjectRecord.DTMTable.Add(dtmId);

            destDtmRecord.Lock(userIdent, out _);

            // convert DTM engineering data and instance related data
            var engineeringData = orgDtmRecord.LoadEngineeringData();

            // Each DTM blob is converted by a converter matching its own detected version.
            var engineeringDataConverter = GetEngineeringDataConverterForDTM(engineeringData);
            var newEngineeringData = engineeringDataConverter.ConvertDtmEngineeringData(engineeringData);
            destDtmRecord.SaveEngineeringData(newEngineeringData);

            var orgInstData = orgDtmRecord.InstanceData;
            var destInstData = destDtmRecord.InstanceData;

            destInstData.Lock(userIdent, out _);

            // The format id is copied before any records are added, so the records are stored
            // under the origin's format.
            destInstData.FormatId = orgInstData.FormatId;

            for (var i = 0; i < orgInstData.Count(); i++)
            {
                var orgRecord = orgInstData[i];
                // Every instance record is copied with its key and descriptor. The data is written
                // only when it is non-null, so a record with no data keeps just its key and
                // descriptor.
                var destRecord = destInstData.AddRecord(orgRecord.Key);
                destRecord.Descriptor = orgRecord.Descriptor;
                var data = orgRecord.ReadData();

                if (data != null)
                {
                    destRecord.WriteData(data);
                }
            }

            destInstData.Unlock();

            // convert optional custom attributes.
            try
            {
                var customAttributes = orgDtmRecord.LoadCustomAttributes();

                if (customAttributes != null)
                {
                    destDtmRecord.SaveCustomAttributes(customAttributes);
                }
            }
            catch (Exception)
            {
                // ignore errors
            }

            destDtmRecord.Unlock();
        }
    }

    // get a new IEngineeringDataConverter for project based on version of engineering blob
    IEngineeringDataConverter GetEngineeringDataConverterForProject(byte[] engineeringData)
    {
        var version = m_converterFactory.GetProjectEngineeringDataVersion(engineeringData);

        // create a version dependent converter
        return m_converterFactory.CreateEngineeringDataConverter(m_frame, version);
    }

    // get a new IEngineeringDataConverter for topology node based on version of engineering blob
    IEngineeringDataConverter GetEngineeringDataConverterForTopologyNode(byte[] engineeringData)
    {
        var version = m_converterFactory.GetTopologyNodeEngineeringDataVersion(engineeringData);

        // create a version dependent converter
        return m_converterFactory.CreateEngineeringDataConverter(m_frame, version);
    }

    // get a new IEngineeringDataConverter for DTM based on version of engineering blob
    IEngineeringDataConverter GetEngineeringDataConverterForDTM(byte[] engineeringData)
    {
        var version = m_converterFactory.GetDtmEngineeringDataVersion(engineeringData);

        // create a version dependent converter
        return m_converterFactory.CreateEngineeringDataConverter(m_frame, version);
    }
}
