/*
 * WPF control that hosts a CefSharp browser showing a packaged device web UI, above a bar of
 * audit-trail notifications. Initialize deploys the package locally, wires the browser to
 * FdtWebFrame and the function wrapper, and navigates through the custom fits scheme.
 * SubscribeEvent then attaches the shared event bus. Messages needing confirmation wait in a
 * locked queue and are shown one at a time with a count. Other messages appear briefly and vanish
 * after a delay based on their length. Confirming publishes a delete event, and this control's
 * delete handler removes the matching entry when the bus delivers it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CefSharp;
using CefSharp.Event;
using CefSharp.Wpf;
using Fdt.Fits;
using FdtRuntime.OcxDtmSupport;
using Microsoft.Win32;
using MelmeNix.Runtime.Callbacks;
using WELMELOR.WebUIHost.Classes;
using WELMELOR.WebUIHost.Messages;
using PWUtil5;

namespace WELMELOR.WebUIHost
{
	internal partial class WebUiHostControl : UserControl, IDtmWebUiHost, IDisposable, IUserNotification
	{
		/// <summary>
		/// Stays 0 until IDisposable.Dispose runs; Interlocked.Exchange on it lets only the first
		/// call clean up.
		/// </summary>
		private int m_Disposed;

		/// <summary>
		/// Read once in the static constructor; when true, every instance shows the debug panel.
		/// </summary>
		private static bool m_DeveloperMode;

		/// <summary>
		/// A fresh GUID per control, handed to FdtWebFrame as this frame's id.
		/// </summary>
		private string _webFrameId;

		private FdtWebFrame _fdtWebFrame;

		private DtmWebUiFunctionWrapper _dtmWebUiFunctionWrapper;

		/// <summary>
		/// Root shared by all deployed UIs, not one UI's folder; the open-folder button combines it
		/// with _indexFileRelativePath.
		/// </summary>
		private string _webFileRootFolder;

		private string _indexFileRelativePath;

		/// <summary>
		/// Identifies this instance on the bus; delete events carrying another tag are ignored.
		/// </summary>
		private string _dtmSystemTag;

		private IDtmWebUiEvent _dtmWebUiEvent;

		/// <summary>
		/// Pending confirmations as (id, text) pairs, oldest first, whose head is the one
		/// displayed. Bus handlers and dispatcher callbacks both touch it, so every access takes
		/// _confirmationMessagesLock.
		/// </summary>
		private readonly Queue<Tuple<string, string>> _confirmationMessages = new Queue<Tuple<string, string>>();

		private readonly object _confirmationMessagesLock = new object();

		/// <summary>
		/// Runs once per process before the first instance, because CefSharp allows Cef.Initialize
		/// only once. The registry flag defaults to "NO" and is upper-cased, so "yes" also enables
		/// developer mode.
		/// </summary>
		static WebUiHostControl()
		{
			Trace("static WebUiHostControl");
			InitializeCef();
			m_DeveloperMode = clsRegistry.GetRegValueString(Registry.LocalMachine, "SOFTWARE\\QuaneVel\\QuaneVel 6.0\\VELVIFEN\\{D9E8F758-745C-4729-B2A4-27BB838FA48D}", "", "FDT3DEVELOPERMODE", "NO").ToUpper() == "YES";
		}

		public WebUiHostControl()
		{
			_webFrameId = Guid.NewGuid().ToString("D");
			InitializeComponent();
			// Must follow InitializeComponent, since DebugPanel exists only after the XAML loads.
			DebugPanel.Visibility = (m_DeveloperMode ? Visibility.Visible : Visibility.Collapsed);
		}

		~WebUiHostControl()
		{
			// Dispose(false) does no work, so the finalizer releases nothing itself.
			Dispose(disposing: false);
		}

		/// <summary>
		/// Null until Initialize has run, like DtmWebUiMessageEvents.
		/// </summary>
		public IDtmWebUiFunction DtmWebUiFunction
		{
			get
			{
				return _dtmWebUiFunctionWrapper;
			}
		}

		public IDtmWebUiMessageEvents DtmWebUiMessageEvents
		{
			get
			{
				return _dtmWebUiFunctionWrapper;
			}
		}

		void IDisposable.Dispose()
		{
			// Exchange returns the previous value, so any later call sees 1 and does nothing.
			if (Interlocked.Exchange(ref m_Disposed, 1) == 0 && Dispose(true))
			{
				GC.SuppressFinalize(this);
			}
		}

		private bool Dispose(bool disposing)
		{
			if (disposing)
			{
				Trace("Dispose Browser");
				// Handlers leave the bus before the browser goes, so no bus event reaches a
				// disposed browser.
				UnsubscribeAuditTrailUserNotificationEvent();
				UninitializeMessageHandling();
				Browser.Dispose();
			}
			return true;
		}

		/// <summary>
		/// Order matters: the UI is deployed and the resource handler installed before Address
		/// starts the first request.
		/// </summary>
		public void Initialize(string webUiPackagePath, string startPage, string dtmSystemTag, Guid dtmTypeId)
		{
			_dtmSystemTag = dtmSystemTag;
			// Machine-wide root under CommonApplicationData, shared by every DTM type's deployed
			// UI.
			string localUiRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QuaneVel Consortium e.V\\QuaneVel 6.0\\", "FDT3LocalUi");
			clsWebUiPathInfo webUiPathInfo = new clsWebUiPathInfo(localUiRoot, dtmTypeId, webUiPackagePath, startPage);
			webUiPathInfo.DeployWebUiToLocal();
			// A missing start page is only traced; navigation still goes ahead.
			if (!File.Exists(webUiPathInfo.IndexHtmlFullPath))
			{
				Trace("UI file \"" + webUiPackagePath + "\" does not contain the start page " + startPage);
			}
			InitializeWebBrowser(localUiRoot);
			_indexFileRelativePath = webUiPathInfo.IndexHtmlFitsUrl;
			Trace("Start to load Web page [" + _indexFileRelativePath + "]");
			// Setting Address starts navigation, so the trace after it records the request rather
			// than a finished page.
			Browser.Address = FitsSchemeHandlerFactory.FormatFitsUrl(_indexFileRelativePath);
			Trace("Web page loaded [" + _indexFileRelativePath + "]");
		}

		private static bool IsShiftPressed()
		{
			// Read at CEF start-up: holding Shift when the first control is created makes CEF
			// logging verbose.
			return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
		}

		private static void InitializeCef()
		{
			string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			CefSettings cefSettings = new CefSettings
			{
				LogSeverity = (IsShiftPressed() ? LogSeverity.Verbose : LogSeverity.Default),
				CachePath = Path.GetTempPath(),
				BrowserSubprocessPath = Path.Combine(directoryName, "CefSharp.BrowserSubprocess.exe"),
				LocalesDirPath = Path.Combine(directoryName, "locales"),
				Locale = "en-US"
			};
			cefSettings.RegisterScheme(new CefCustomScheme
			{
				SchemeName = "fits",
				SchemeHandlerFactory = new FitsSchemeHandlerFactory()
			});
			Cef.Initialize(cefSettings);
			Trace("After Cef.Initialize");
		}

		private static void Trace(string message)
		{
			System.Diagnostics.Trace.WriteLine("#FITS# WebUiHostControl: " + message);
		}

		private void InitializeWebBrowser(string webFileRootFolder)
		{
			_webFileRootFolder = webFileRootFolder;
			_dtmWebUiFunctionWrapper = new DtmWebUiFunctionWrapper(Browser);
			_fdtWebFrame = new FdtWebFrame(Browser, _webFrameId, Array.Empty<string>());
			// The wrapper learns through this event when the frame is ready.
			_fdtWebFrame.Initialized += _dtmWebUiFunctionWrapper.OnFrameInitialized;
			Browser.ResourceHandlerFactory = new FitsResourceHandlerFactory(webFileRootFolder);
			// Empties every context menu so the page shows none.
			Browser.MenuHandler = new ContextMenuDisabler();
			Browser.JavascriptObjectRepository.ObjectBoundInJavascript += delegate(object sender, JavascriptBindingCompleteEventArgs e)
			{
				Trace("Object " + e.ObjectName + " was bound successfully.");
			};
		}

		private void InitializeMessageHandling()
		{
			SubscribeDeleteDtmConfirmationMessageEvent();
		}

		private void UninitializeMessageHandling()
		{
			UnsubscribeDeleteDtmConfirmationMessageEvent();
		}

		private void SubscribeAuditTrailUserNotificationEvent()
		{
			// The null-conditional makes this and the other bus calls do nothing until
			// SubscribeEvent supplies a bus.
			_dtmWebUiEvent?.Subscribe<AuditTrailUserNotificationEventArgs>(HandleAuditTrailUserNotificationEvent);
		}

		private void UnsubscribeAuditTrailUserNotificationEvent()
		{
			_dtmWebUiEvent?.Unsubscribe<AuditTrailUserNotificationEventArgs>(HandleAuditTrailUserNotificationEvent);
		}

		private void HandleAuditTrailUserNotificationEvent(AuditTrailUserNotificationEventArgs eventArgs)
		{
			// Confirmation messages go to the queue; others are shown briefly and forgotten.
			if (eventArgs.NeedsConfirmation)
			{
				AddConfirmationMessage(eventArgs.MessageId, eventArgs.Message);
				UpdateConfirmationMessageArea();
				return;
			}
			DisplayNormalMessage(eventArgs.Message);
		}

		private void AddConfirmationMessage(string id, string message)
		{
			lock (_confirmationMessagesLock)
			{
				// Blank ids or texts are dropped, so every queued entry can be matched by id and
				// displayed.
				if (!string.IsNullOrWhiteSpace(id) && !string.IsNullOrWhiteSpace(message))
				{
					_confirmationMessages.Enqueue(new Tuple<string, string>(id, message));
				}
			}
		}

		private void SubscribeDeleteDtmConfirmationMessageEvent()
		{
			_dtmWebUiEvent?.Subscribe<DeleteDtmConfirmationMessageEventArgs>(HandleDeleteDtmConfirmationMessageEvent);
		}

		private void UnsubscribeDeleteDtmConfirmationMessageEvent()
		{
			_dtmWebUiEvent?.Unsubscribe<DeleteDtmConfirmationMessageEventArgs>(HandleDeleteDtmConfirmationMessageEvent);
		}

		/// <summary>
		/// Publishes only the head's id; the entry stays queued until the delete handler removes
		/// it. An empty queue publishes nothing.
		/// </summary>
		private void DeleteFirstConfirmationMessage()
		{
			string messageId = string.Empty;
			lock (_confirmationMessagesLock)
			{
				if (_confirmationMessages.Any<Tuple<string, string>>())
				{
					messageId = _confirmationMessages.First<Tuple<string, string>>().Item1;
				}
			}
			if (!string.IsNullOrWhiteSpace(messageId))
			{
				PublishConfirmationMessageDeletedEvent(messageId);
			}
		}

		private void PublishConfirmationMessageDeletedEvent(string messageId)
		{
			_dtmWebUiEvent?.Publish(new DeleteDtmConfirmationMessageEventArgs(_dtmSystemTag, messageId));
		}

		private void HandleDeleteDtmConfirmationMessageEvent(DeleteDtmConfirmationMessageEventArgs eventArgs)
		{
			string dtmId = eventArgs.DtmId;
			string messageId = eventArgs.MessageId;
			// Events for another DTM tag, or without an id, are ignored.
			if (string.IsNullOrWhiteSpace(dtmId) || !dtmId.Equals(_dtmSystemTag, StringComparison.Ordinal) || string.IsNullOrWhiteSpace(messageId))
			{
				return;
			}
			lock (_confirmationMessagesLock)
			{
				// Queue has no remove-by-id, so it is rebuilt in order, dropping every entry with
				// that id, duplicates included.
				List<Tuple<string, string>> queuedMessages = _confirmationMessages.ToList<Tuple<string, string>>();
				_confirmationMessages.Clear();
				foreach (Tuple<string, string> queuedMessage in queuedMessages)
				{
					if (!messageId.Equals(queuedMessage.Item1, StringComparison.Ordinal))
					{
						_confirmationMessages.Enqueue(queuedMessage);
					}
				}
			}
			UpdateConfirmationMessageArea();
		}

		private void UpdateConfirmationMessageArea()
		{
			// Callers may run on any thread; BeginInvoke moves the UI work to the dispatcher,
			// which takes the lock again to read the queue.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
			{
				lock (_confirmationMessagesLock)
				{
					if (!_confirmationMessages.Any<Tuple<string, string>>())
					{
						HideConfirmationMessageArea();
					}
					else
					{
						string message = _confirmationMessages.First<Tuple<string, string>>().Item2;
						ConfirmationMessageContent.Text = ((!string.IsNullOrWhiteSpace(message)) ? message : string.Empty);
						int count = _confirmationMessages.Count;
						// The count shows only when more than one message waits; with 3 queued,
						// the head's text appears beside "3".
						NumberOfConfirmationMessages.Text = ((count > 1) ? count.ToString("D") : string.Empty);
						NumberOfConfirmationMessages.Visibility = ((count > 1) ? Visibility.Visible : Visibility.Collapsed);
						ConfirmationMessageArea.Visibility = Visibility.Visible;
					}
				}
			}), Array.Empty<object>());
		}

		private void HideConfirmationMessageArea()
		{
			ConfirmationMessageContent.Text = string.Empty;
			NumberOfConfirmationMessages.Text = string.Empty;
			NumberOfConfirmationMessages.Visibility = Visibility.Collapsed;
			ConfirmationMessageArea.Visibility = Visibility.Collapsed;
		}

		private void DisplayNormalMessage(string message)
		{
			if (string.IsNullOrWhiteSpace(message))
			{
				return;
			}
			// The async delegate lets the dispatcher keep running during the delay; each message
			// gets its own TextBlock, with the newest on top.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async delegate()
			{
				TextBlock messageBlock = new TextBlock
				{
					Text = message,
					Padding = new Thickness(5.0, 0.0, 5.0, 0.0),
					VerticalAlignment = VerticalAlignment.Center
				};
				NormalMessageArea.Children.Insert(0, messageBlock);
				NormalMessageArea.Visibility = Visibility.Visible;
				await Task.Delay(TimeSpan.FromSeconds(DetermineMessageDisplayDuration(message)));
				NormalMessageArea.Children.Remove(messageBlock);
				// The area hides only once the last message has timed out.
				NormalMessageArea.Visibility = ((NormalMessageArea.Children.Count > 0) ? Visibility.Visible : Visibility.Collapsed);
			}), Array.Empty<object>());
		}

		/// <summary>
		/// Seconds a message stays: 5 up to 30 characters and 30 from 200 on. Between those, it is
		/// 6 plus one second per full 10 characters beyond 30, so 75 characters gives 5 + 4 + 1 =
		/// 10.
		/// </summary>
		private double DetermineMessageDisplayDuration(string message)
		{
			if (string.IsNullOrWhiteSpace(message))
			{
				return 5.0;
			}
			int length = message.Length;
			if (length <= 30)
			{
				return 5.0;
			}
			if (length >= 200)
			{
				return 30.0;
			}
			return Math.Min(Math.Max(5.0 + (int)((length - 30) / 10.0) + 1.0, 5.0), 30.0);
		}

		private void HandleConfirmationMessageClick(object sender, MouseButtonEventArgs e)
		{
			// Reading the field once keeps the check and the publish on the same instance.
			IDtmWebUiEvent dtmWebUiEvent = _dtmWebUiEvent;
			if (dtmWebUiEvent == null)
			{
				return;
			}
			dtmWebUiEvent.Publish(new ShowUnconfirmedMessagesEventArgs(_dtmSystemTag));
		}

		private void HandleConfirmationClick(object sender, RoutedEventArgs e)
		{
			// Removal happens in the delete handler; this update refreshes the display meanwhile.
			DeleteFirstConfirmationMessage();
			UpdateConfirmationMessageArea();
		}

		private void HandleShowDevToolsClick(object sender, RoutedEventArgs e)
		{
			Browser.ShowDevTools();
		}

		private void HandleInitClick(object sender, RoutedEventArgs e)
		{
			_dtmWebUiFunctionWrapper.ReCallInitAsync();
		}

		private void HandleRefreshClick(object sender, RoutedEventArgs e)
		{
			_fdtWebFrame.RegisterLoadingStateChanged();
			// Reloads the same start page through the fits scheme.
			Browser.Address = FitsSchemeHandlerFactory.FormatFitsUrl(_indexFileRelativePath);
		}

		private void HandleShowIdentAreaChecked(object sender, RoutedEventArgs e)
		{
			// The wrapper exists only after Initialize, but the debug check box can change
			// earlier.
			if (_dtmWebUiFunctionWrapper != null)
			{
				_dtmWebUiFunctionWrapper.ShowIdentArea = true;
			}
		}

		private void HandleShowIdentAreaUnchecked(object sender, RoutedEventArgs e)
		{
			if (_dtmWebUiFunctionWrapper != null)
			{
				_dtmWebUiFunctionWrapper.ShowIdentArea = false;
			}
		}

		private void HandleOpenLocalUiFolderClick(object sender, RoutedEventArgs e)
		{
			if (!Directory.Exists(_webFileRootFolder))
			{
				MessageBox.Show("The target Local Web UI folder does not exist: [" + _webFileRootFolder + "]", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}
			// Rebuilds the deployed start page's file path, since the relative path uses
			// backslashes.
			string indexFilePath = Path.Combine(_webFileRootFolder, _indexFileRelativePath);
			if (File.Exists(indexFilePath))
			{
				// Opens Explorer with the start page selected; if that file is absent, the root
				// folder opens instead.
				Process.Start("explorer.exe", "/select, " + indexFilePath);
				return;
			}
			Process.Start(_webFileRootFolder);
		}

		private void HandleSendNormalMessageClick(object sender, RoutedEventArgs e)
		{
			if (_dtmWebUiEvent != null)
			{
				// Debug-panel test that publishes on the bus, so it takes the same path as a real
				// notification.
				string message = string.Format("Normal message sent at {0}.", DateTime.Now);
				AuditTrailUserNotificationEventArgs eventArgs = new AuditTrailUserNotificationEventArgs(message, needsConfirmation: false);
				_dtmWebUiEvent.Publish(eventArgs);
			}
		}

		private void HandleSendConfirmationMessageClick(object sender, RoutedEventArgs e)
		{
			if (_dtmWebUiEvent != null)
			{
				string message = string.Format("Confirmation message sent at {0}.", DateTime.Now);
				AuditTrailUserNotificationEventArgs eventArgs = new AuditTrailUserNotificationEventArgs(message, needsConfirmation: true);
				_dtmWebUiEvent.Publish(eventArgs);
			}
		}

		public void SubscribeEvent(IDtmWebUiEvent dtmWebUiEvent)
		{
			// Dispose later unsubscribes both handlers from this stored bus.
			_dtmWebUiEvent = dtmWebUiEvent;
			SubscribeAuditTrailUserNotificationEvent();
			InitializeMessageHandling();
		}

		/// <summary>
		/// OnBeforeContextMenu clears the menu model so no items remain; the other members return
		/// false and add nothing.
		/// </summary>
		private class ContextMenuDisabler : IContextMenuHandler
		{
			public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
			{
				model.Clear();
			}

			public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
			{
				return false;
			}

			public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
			{
			}

			public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
			{
				return false;
			}
		}
	}
}
