/*
 * Picks the browser control the program uses: WebView2Browser when a one-time probe shows it can
 * start a navigation, otherwise a wrapper around the WinForms WebBrowser. The choice is cached in
 * _useBackup for all later calls, and the type name of the first browser created is reported once
 * as a configuration event. Both wrappers take a container control in Initialize and marshal their
 * work onto its thread, queued behind an _init task. WinInetHelper sets WinInet options through
 * the native InternetSetOption call.
 */
using SELRABEX.Common.Helpers;
using Core.Services;
using GUI.Controls;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GUI.Controls.Browser
{
	class BrowserFactory : IBrowserFactory
	{
		public IBrowser CreateBrowser()
		{
			IBrowser browser = InternalCreateBrowser();
			// Only the first browser created is reported; later calls skip tracking.
			if (_browserType == null)
			{
				_browserType = browser.GetType().Name;
				TorlafenMetricaService.Instance.TrackEvent("Configuration", "Browser", _browserType, null);
			}
			return browser;
		}

		/// <summary>
		/// Resolves _useBackup on the first call, then calls itself once to build the browser from
		/// the cached answer, so the recursion always ends. If WebView2Browser fails to construct
		/// or fails its probe, every later call gets WebBrowser. A passing probe leads to a fresh
		/// WebView2Browser, not the probed one.
		/// </summary>
		IBrowser InternalCreateBrowser()
		{
			if (_useBackup != null)
			{
				return _useBackup.Value == false
					? CreateBrowserInstance()
					: new WebBrowser();
			}
			IBrowser primary = null;
			try
			{
				primary = CreateBrowserInstance();
			}
			catch
			{
				_useBackup = true;
			}
			if (_useBackup == null)
				_useBackup = !Verify(primary);
			return InternalCreateBrowser();
		}

		IBrowser CreateBrowserInstance() =>
			new WebView2Browser();

		/// <summary>
		/// Blocks the caller until a probe on its own STA thread either starts a navigation (true)
		/// or throws during Initialize or Load, or reports the navigation failed (false).
		/// </summary>
		static bool Verify(IBrowser browser)
		{
			var result = new TaskCompletionSource<bool>();
			// The probe runs a hidden, borderless, off-screen form under its own message loop, so
			// the browser's events can fire while the calling thread waits.
			var thread = new Thread(() =>
			{
				var form = new Form
				{
					Size = new System.Drawing.Size(0, 0),
					StartPosition = FormStartPosition.Manual,
					Visible = false,
					Location = new System.Drawing.Point(-10000, -10000),
					ShowIcon = false,
					ShowInTaskbar = false,
					FormBorderStyle = FormBorderStyle.None,
				};
				// The first of three outcomes settles the result: a navigation starting, a failed
				// navigation completion, or an exception from Initialize or Load.
				form.Load += (s, e) =>
				{
					form.Hide();
					void BeforeNavigationHandler(Uri uri)
					{
						result.SetResult(true);
						UnInitialize();
					};
					void AfterNavigationHandler(bool success, Uri uri)
					{
						// A failed load of the probe's page after its navigation started is no answer.
						if (success || result.Task.IsCompleted)
							return;
						result.SetResult(false);
						UnInitialize();
					};
					browser.BeforeNavigationHandler += BeforeNavigationHandler;
					browser.AfterNavigationHandler += AfterNavigationHandler;
					try
					{
						browser.Initialize(form);
						// Only whether a navigation begins matters; the page content is never
						// used.
						browser.Load(new Uri("http://localhost/"));
					}
					catch
					{
						result.SetResult(false);
						UnInitialize();
					}

					void UnInitialize()
					{
						browser.Deinitialize();
						form.Close();
						Thread.CurrentThread.Interrupt();
					}
				};
				Application.Run(form);
			});
			// WinForms forms and browser controls need a single-threaded apartment.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			return result.Task.Result;
		}

		bool? _useBackup;
		string _browserType;
	}

	/// <summary>
	/// Wraps the WinForms WebBrowser; work that must run on the UI thread is chained onto _init and
	/// marshalled through the container.
	/// </summary>
	class WebBrowser : IBrowser
	{
		public System.Windows.Forms.Control Control => _webView;

		public Action<Uri> BeforeNavigationHandler { get; set; }
		public Action<bool, Uri> AfterNavigationHandler { get; set; }
		public Action<int> KeyboardHandler { get; set; }

		public void Load(Uri uri)
		{
			if (_webView == null)
				return;
			// Chaining onto _init keeps queued navigations and cookie calls in the order they were
			// requested.
			_init = _init.ContinueWith(_ =>
			{
				Invoke(() => _webView.Navigate(uri));
			});
		}

		public void Initialize(ContainerControl container)
		{
			if (_webView != null)
				return;
			_container = container ?? throw new ArgumentNullException(nameof(container));
			_webView = new System.Windows.Forms.WebBrowser { ScriptErrorsSuppressed = true, IsWebBrowserContextMenuEnabled = false };
			_webView.Navigating += OnNavigating;
			_webView.Navigated += OnNavigated;
			_webView.PreviewKeyDown += OnPreviewKeyDown;
		}

		/// <summary>
		/// Uses neither uri nor name; the call applies the WinInet cookie option set by
		/// SupressCookiePersist.
		/// </summary>
		public void DeleteCookies(Uri uri, string name)
		{
			_init = _init.ContinueWith(_ =>
			{
				Invoke(() => GUI.WinInetHelper.SupressCookiePersist());
			});
		}

		/// <summary>
		/// Runs on the container's thread; a missing document or a non-string result gives null.
		/// </summary>
		public string InvokeScript(string script, params string[] arguments)
		{
			Func<object> func = () => _webView.Document?.InvokeScript(script, arguments.Cast<object>().ToArray());
			return _container.Invoke(func) as string;
		}

		/// <summary>
		/// Runs synchronously and wraps the result in a completed task.
		/// </summary>
		public Task<string> InvokeScriptAsync(string script, params string[] arguments)
		{
			return Task.FromResult(InvokeScript(script, arguments));
		}

		/// <summary>
		/// Hides and stops the control but does not dispose it; once the container is cleared,
		/// later queued actions are skipped and Load returns early.
		/// </summary>
		public void Deinitialize()
		{
			_container = null;
			if (_webView == null)
				return;
			_webView.Visible = false;
			_webView.Stop();
			_webView = null;
		}

		public void Dispose()
		{
			_webView?.Dispose();
			_webView = null;
			// A task can only be disposed once it has completed, hence the check.
			if (_init.IsCompleted)
				_init.Dispose();
			_init = Task.CompletedTask;
		}

		void Invoke(Action action)
		{
			if (action == null)
				return;
			_container?.Invoke(action);
		}

		void OnNavigating(object s, WebBrowserNavigatingEventArgs e) => BeforeNavigationHandler?.Invoke(e.Url);
		void OnNavigated(object s, WebBrowserNavigatedEventArgs e) => AfterNavigationHandler?.Invoke(true, e.Url);
		void OnNavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel) => AfterNavigationHandler?.Invoke(false, new Uri(url as string ?? ""));
		void OnPreviewKeyDown(object s, PreviewKeyDownEventArgs e) => KeyboardHandler?.Invoke(e.KeyValue);

		System.Windows.Forms.WebBrowser _webView;
		ContainerControl _container;
		Task _init = Task.CompletedTask;
	}

	/// <summary>
	/// Wraps the WebView2 control; its asynchronous setup lives in _init, and every UI action waits
	/// on that task through Invoke.
	/// </summary>
	class WebView2Browser : IBrowser
	{
		public System.Windows.Forms.Control Control => _webView;

		public Action<Uri> BeforeNavigationHandler { get; set; }
		public Action<bool, Uri> AfterNavigationHandler { get; set; }
		public Action<int> KeyboardHandler { get; set; }

		public void Load(Uri uri)
		{
			if (_webView == null)
				return;
			// After a failed initialization no navigation can start, so it is reported as failed.
			Invoke(() =>
			{
				if (_init.IsFaulted)
					AfterNavigationHandler?.Invoke(false, uri);
				else
					_webView.Source = uri;
			});
		}

		public void DeleteCookies(Uri uri, string name)
		{
			Invoke(() => _webView.CoreWebView2.CookieManager.DeleteCookiesWithDomainAndPath(name, uri.Host, null));
		}

		/// <summary>
		/// Blocks the caller until the script result arrives.
		/// </summary>
		public string InvokeScript(string script, params string[] arguments) => InvokeScriptAsync(script, arguments).Result;

		public async Task<string> InvokeScriptAsync(string script, params string[] arguments)
		{
			// Each argument is quoted and the quoted arguments are joined into one eval call, so
			// arguments a and b give eval("a", "b"); the result is the JSON text that WebView2
			// returns.
			var args = string.Join(", ", arguments.Select(s => $"\"{s}\""));
			return await _webView.ExecuteScriptAsync($"eval({args})");
		}

		public void Initialize(ContainerControl container)
		{
			if (_webView != null)
				return;
			_container = container ?? throw new ArgumentNullException(nameof(container));
			_webView = new WebView2();
			_init = Initialize();

			async Task Initialize()
			{
				// The browser's user data goes to a Cache subfolder of the folder that
				// ApplicationPaths provides.
				var env = await CoreWebView2Environment.CreateAsync(null, Path.Combine(ApplicationPaths.ElteRexDataFolder, "Cache"), null);
				await _webView.EnsureCoreWebView2Async(env);
				Invoke(() =>
				{
					// If the control was deinitialized before setup finished, no settings or
					// handlers are applied.
					if (_webView?.CoreWebView2 == null)
						return;
					_webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
					_webView.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;
					_webView.CoreWebView2.Settings.AreDevToolsEnabled = false;
					_webView.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = false;
					_webView.CoreWebView2.Settings.IsStatusBarEnabled = false;
					_webView.CoreWebView2.Settings.IsZoomControlEnabled = false;
					_webView.CoreWebView2.NavigationCompleted += (s, e) => AfterNavigationHandler?.Invoke(e.IsSuccess, _webView.Source);
					_webView.CoreWebView2.NavigationStarting += (s, e) => BeforeNavigationHandler?.Invoke(new Uri(e.Uri));
					_webView.KeyDown += (s, e) => KeyboardHandler?.Invoke(e.KeyValue);
				});
			}
		}

		/// <summary>
		/// Unlike the WinForms wrapper, this one also disposes the control, so a later Dispose
		/// finds nothing left.
		/// </summary>
		public void Deinitialize()
		{
			_container = null;
			if (_webView == null)
				return;
			_webView.Visible = false;
			_webView.Stop();
			_webView.Dispose();
			_webView = null;
		}

		public void Dispose()
		{
			_webView?.Dispose();
			_webView = null;
			if (_init.IsCompleted)
				_init.Dispose();
			_init = Task.CompletedTask;
		}

		void Invoke(Action action)
		{
			if (action == null)
				return;
			// A fault already known at this point is thrown to the caller. A fault that happens
			// later reaches the action through the continuation, which is why Load checks
			// IsFaulted again.
			if (_init.IsFaulted && _init.Exception != null)
				throw _init.Exception;
			// The continuation runs after _init finishes and marshals the action onto the
			// container's thread; without a container the action is dropped.
			_init.ContinueWith(_ => _container?.Invoke(action));
		}

		WebView2 _webView;
		ContainerControl _container;
		Task _init = Task.CompletedTask;
	}

	public static class WinInetHelper
	{
		[DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
		static extern bool InternetSetOption(
			int hInternet,
			int dwOption,
			IntPtr lpBuffer,
			int dwBufferLength);

		public static bool SupressCookiePersist() => SetOption(81, 3);
		public static bool EndBrowserSession() => SetOption(42, null);

		/// <summary>
		/// When an option value is given, it is written into a four-byte unmanaged buffer;
		/// otherwise a zero pointer and zero length are passed. The zero handle makes the option
		/// global, and the buffer is freed after the call.
		/// </summary>
		static bool SetOption(int settingCode, int? option)
		{
			IntPtr optionPtr = IntPtr.Zero;
			int length = 0;
			if (option != null)
			{
				length = sizeof(int);
				optionPtr = Marshal.AllocCoTaskMem(length);
				Marshal.WriteInt32(optionPtr, option.Value);
			}
			bool returnValue = InternetSetOption(
				0,
				settingCode,
				optionPtr,
				length);
			if (optionPtr != IntPtr.Zero)
				Marshal.FreeCoTaskMem(optionPtr);
			return returnValue;
		}
	}
}
