/*
 * Keeps one running instance per user session and opens the main window from a configuration file
 * path given as the only argument. OnStartup takes a named mutex and registers a window message
 * under the same name. A later instance broadcasts that message and shuts down, and the first
 * instance's hook on its main window restores and raises it. Dispose releases the mutex owned
 * since startup.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using WelviTia.Utils;
using log4net;

namespace WelviTia {
	public partial class App : Application {
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private Mutex mutex;
		private int mutexMessage;

		private IntPtr HandleMessages(IntPtr handle, int message, IntPtr wParameter, IntPtr lParameter, ref bool handled) {
			if (message == mutexMessage) {
				if (MainWindow.WindowState == WindowState.Minimized) {
					MainWindow.WindowState = WindowState.Normal;
				}
				// Turning Topmost on and then back to its old value brings the window to the front
				// without leaving it always on top.
				bool topmost = MainWindow.Topmost;
				MainWindow.Topmost = true;
				MainWindow.Topmost = topmost;
			}
			return IntPtr.Zero;
		}

		private void Dispose(bool disposing) {
			if (disposing && mutex != null) {
				mutex.ReleaseMutex();
				mutex.Close();
				mutex = null;
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected override void OnStartup(StartupEventArgs e) {
			try {
				Assembly assembly = Assembly.GetExecutingAssembly();
				// Doubled braces emit literal braces, so the name reads Local\{guid}{name}.
				string mutexString = string.Format(CultureInfo.InvariantCulture, @"Local\{{{0}}}{{{1}}}", assembly.GetType().GUID, assembly.GetName().Name);
				bool createdNew;
				mutex = new Mutex(true, mutexString, out createdNew);
				mutexMessage = NativeMethods.RegisterWindowMessage(mutexString);
				if (!createdNew) {
					// Clearing the field keeps Dispose from releasing a mutex this instance does
					// not own.
					mutex = null;
					NativeMethods.PostMessage((IntPtr)0xFFFF, mutexMessage, IntPtr.Zero, IntPtr.Zero);
					Current.Shutdown();
				} else {
					log.InfoFormat("Start application {0} version {1}",
							  Assembly.GetExecutingAssembly().GetName().Name,
							  Assembly.GetExecutingAssembly().GetName().Version);

					if (e.Args.Length != 1) {
						throw new Exception(WelviTia.Properties.Resources.App_NoStartingParameter);
					} else if (!File.Exists(e.Args[0])) {
						throw new Exception(WelviTia.Properties.Resources.App_ConfigFileNotFound);
					} else {
						MainWindow = new Views.MainWindow(e.Args[0]);
						MainWindow.Show();
						// The hook can only be attached once Show has created a native handle.
						if (new WindowInteropHelper(MainWindow).Handle != IntPtr.Zero) {
							HwndSource.FromHwnd(new WindowInteropHelper(MainWindow).Handle).AddHook(HandleMessages);
						}
					}
				}
			} catch (Exception ex) {
				Messages.MsgError(WelviTia.Properties.Resources.App_ErrorWhileStartingApp_Part1 + " - " + ex.Message + ". " + WelviTia.Properties.Resources.App_ErrorWhileStartingApp_Part2);
				log.Error("Error while startin app - " + ex.Message);
				if (MainWindow != null) {
					MainWindow.Close();
				} else {
					Shutdown();
				}
			}
			base.OnStartup(e);
		}
	}
}
