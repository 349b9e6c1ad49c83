// Served by the web UI host as /FDT_CommonFiles/WebDataConnector.js. A DTM web UI page includes it and
// hands its UI function to FdtWebUi.setDtmUiFunction({ initAsync(args), closeAsync(invokeId) }), both
// returning promises. The host calls the global functions below; they reach the page's UI function and
// answer the host through the objects it binds (PrivateFdtWebFrameCallbacks, PrivateDtmWebUiFunctionCallback,
// PrivateFdtWebDataConnector, PrivateFdtWebTrace).
(function (global) {
    'use strict';

    var InitResult = { Succeeded: 0, Failed: 1 };
    var CloseResult = { Closed: 0, Cancelled: 1 };
    var TraceLevel = { Error: 0, Warning: 1, Info: 2, Verbose: 3 };

    var dtmUiFunction = null;
    var listeners = {};

    function bindObjects(names) {
        if (global.CefSharp && global.CefSharp.BindObjectAsync) {
            return global.CefSharp.BindObjectAsync.apply(global.CefSharp, names);
        }
        return Promise.resolve();
    }

    function trace(level, context, message, error) {
        return global.PrivateFdtWebTrace.Trace(level, context, message, error ? String(error) : '');
    }

    function raise(name, data) {
        (listeners[name] || []).forEach(function (listener) {
            listener(data);
        });
    }

    function FdtWebDataConnector() {
    }

    FdtWebDataConnector.prototype.init = function (wssUrl, systemTag, functionId, invokeId) {
        return global.PrivateFdtWebDataConnector.Init(wssUrl, systemTag, functionId, invokeId);
    };

    // request: { id, functionInvokeId, systemTag, serviceData: [{ messageIndex, messageType, messageData }] };
    // resolves with the frame's response { id, responseData, error }. The host drops requests sent before
    // initAsync has answered.
    FdtWebDataConnector.prototype.sendMessagesAsync = function (request) {
        return new Promise(function (resolve) {
            global.PrivateFdtWebDataConnector.SendMessagesAsync(request, function (response) {
                resolve(JSON.parse(response));
            });
        });
    };

    FdtWebDataConnector.prototype.cancelSendMessagesAsync = function (requestId) {
        return new Promise(function (resolve) {
            global.PrivateFdtWebDataConnector.CancelSendMessagesAsync(requestId, function (id, result) {
                resolve({ id: id, cancelled: result === 'True' });
            });
        });
    };

    global.FdtWebDataConnector = FdtWebDataConnector;

    global.InitFdtWebFrameAsync = function (webFrameId, extraJsObjectNames) {
        var names = ['PrivateFdtWebFrameCallbacks', 'PrivateDtmWebUiFunctionCallback'].concat(extraJsObjectNames || []);
        return bindObjects(names).then(function () {
            return global.PrivateFdtWebFrameCallbacks.OnFdtWebFrameInitialized(webFrameId);
        });
    };

    global.initAsync = function (mode, systemTag, functionId, initData, invokeId, showIdentificationArea,
        closeMeRequestHandler, asyncId, webDataConnector, uiMessaging, initCallback) {
        return bindObjects(['PrivateFdtWebDataConnector', 'PrivateFdtWebTrace']).then(function () {
            if (!dtmUiFunction) {
                throw new Error('The page has set no DTM UI function.');
            }
            return dtmUiFunction.initAsync({
                mode: mode,
                systemTag: systemTag,
                functionId: functionId,
                initData: initData,
                invokeId: invokeId,
                showIdentificationArea: showIdentificationArea,
                closeMeRequest: closeMeRequestHandler,
                webDataConnector: webDataConnector,
                uiMessaging: uiMessaging
            });
        }).then(function (initResult) {
            initCallback(asyncId, initResult === undefined ? InitResult.Succeeded : initResult);
        }, function (error) {
            trace(TraceLevel.Error, 'initAsync', 'DTM UI function init failed', error);
            initCallback(asyncId, InitResult.Failed);
        });
    };

    global.closeAsync = function (invokeId, asyncId, closeCallback) {
        var closing = dtmUiFunction && dtmUiFunction.closeAsync ? dtmUiFunction.closeAsync(invokeId) : null;
        return Promise.resolve(closing).then(function (result) {
            result = result || {};
            closeCallback(asyncId, result.closeResult === undefined ? CloseResult.Closed : result.closeResult, result.dialogResult || '');
        }, function (error) {
            trace(TraceLevel.Error, 'closeAsync', 'DTM UI function close failed', error);
            closeCallback(asyncId, CloseResult.Cancelled, '');
        });
    };

    global.UiMessageEvents = {
        addListener: function (name, listener) {
            (listeners[name] = listeners[name] || []).push(listener);
        },
        dtmSpecificEventOccured: function (messages) {
            raise('dtmSpecificEventOccured', messages);
        },
        transactionStarted: function () {
            raise('transactionStarted');
        },
        transactionCommitted: function (dataSubSetInfos) {
            raise('transactionCommitted', dataSubSetInfos);
        },
        transactionClosed: function () {
            raise('transactionClosed');
        }
    };

    global.FdtWebUi = {
        InitResult: InitResult,
        CloseResult: CloseResult,
        TraceLevel: TraceLevel,
        setDtmUiFunction: function (uiFunction) {
            dtmUiFunction = uiFunction;
        },
        trace: trace,
        isTraceLevelEnabled: function (level) {
            return global.PrivateFdtWebTrace.IsTraceLevelEnabled(level);
        }
    };
})(this);
