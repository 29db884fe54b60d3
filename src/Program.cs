/*
 * The entry point redirects console output to a log file under the temp folder, starts the main
 * form's server thread, and runs a message loop with no form until Application.Exit is called. The
 * same class holds Win32 helpers. They force a window to the foreground by briefly joining input
 * queues, trim the working set on a background thread, apply right-to-left layout for RTL
 * cultures, and show message boxes with a temporary owner window when none is given.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SafeQUIClient.CommandHandlers;
using SafeQUIClient.Parsers;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using SafeQUIClient.NamedPipes.Server;
using System.Security.AccessControl;

namespace SafeQUIClient
{
    static class Program
    {
        [DllImport("user32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool SetForegroundWindow(IntPtr hwnd);
        
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetWindowThreadProcessId(System.Runtime.InteropServices.HandleRef handle, out int processId);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetForegroundWindow();
        
        [DllImport("user32", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int AttachThreadInput(int idAttach, int idAttachTo, int fAttach);
        
        [DllImport("KERNEL32.DLL", EntryPoint = "SetProcessWorkingSetSize", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool SetProcessWorkingSetSize(IntPtr pProcess, int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);
        [DllImport("KERNEL32.DLL", EntryPoint="GetCurrentProcess", SetLastError=true, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GetCurrentProcess();

        public static void MySetForegroundWindow(IntPtr windowHandle)
        {
        	var windowhandleRef = new System.Runtime.InteropServices.HandleRef(null, windowHandle);
        	var foregroundHandleRef = new System.Runtime.InteropServices.HandleRef(null, GetForegroundWindow());
        	
        	int lpdwProcessId;
        	
        	// The thread ids of the target and the current foreground window decide whether input
        	// queues must be joined.
        	int windowThreadId = GetWindowThreadProcessId(windowhandleRef, out lpdwProcessId);
        	int foregroundThreadId = GetWindowThreadProcessId(foregroundHandleRef, out lpdwProcessId);
        
        	if (windowThreadId == foregroundThreadId)
            {
                SetForegroundWindow(windowHandle);
                return;
            }
        	
        	// The foreground thread's input is attached to the target's thread around
        	// SetForegroundWindow and detached right after.
        	AttachThreadInput(foregroundThreadId, windowThreadId, 1);
            SetForegroundWindow(windowHandle);
            AttachThreadInput(foregroundThreadId, windowThreadId, 0);
        }

        public static void ReduceMemoryConsumption()
        {
            // Returns at once; the trim runs on its own thread after a short delay.
            Thread newThread = new Thread(ReduceMemoryConsumptionInternal);
            newThread.Start();
        }

        public static void UpdateDialogRightToLeftAlignment(Form Window)
        {
            // Left-to-right cultures leave the form unchanged; right-to-left ones need both
            // properties to mirror the layout.
            if (!System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft) return;            
            Window.RightToLeft = RightToLeft.Yes;
            Window.RightToLeftLayout = true;                
        }

        public static DialogResult MessageBoxShow(System.Windows.Forms.IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            IWin32Window targetOwner = owner;
            Form localMainForm = null;
            bool ownerNull = false;
            // Without an owner, a temporary MainForm is shown and brought to the foreground so the
            // box appears in front; it is closed after the box returns.
            if (targetOwner == null)
            {
            	localMainForm = new MainForm();
            	localMainForm.Show();
				ownerNull = true;
	            MySetForegroundWindow(localMainForm.Handle);	            
	            targetOwner = localMainForm;
            }
            
            MessageBoxOptions options = 0;
            // RtlReading is added only for right-to-left UI cultures; otherwise no options are
            // passed.
            if (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                options |= MessageBoxOptions.RtlReading;

            DialogResult mbRetVal = MessageBox.Show(targetOwner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, options);
            if (ownerNull) localMainForm.Close();
            
            return mbRetVal;
        }

        private static void ReduceMemoryConsumptionInternal()
        {
            Thread.Sleep(TimeSpan.FromMilliseconds(100));
            GC.Collect();
            // Passing -1 for both sizes asks Windows to trim the process working set, after the
            // collection above has freed managed memory.
            SetProcessWorkingSetSize(GetCurrentProcess(), -1, -1);
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Directory.CreateDirectory(Path.GetTempPath() + "GardaTra\\Printers");
            
            try
            {            
                // FileMode.Create truncates the log on each start; AutoFlush writes every line at
                // once so the log survives an abrupt exit.
                Console.SetOut(new StreamWriter(new FileStream(Path.GetTempPath() + "GardaTra\\Printers\\SafeQClientUI.log", FileMode.Create))
            {
                AutoFlush = true
            });
            } 
            catch (Exception ex)
            {            
                // If the log cannot be opened, the error goes to the original console output and
                // startup goes on.
                Console.WriteLine(ex);
            }
            Console.WriteLine("SafeQ Client is starting....");
            try
            {
                // Set the current known directory to the folder where the EXE
                // is located
                Environment.CurrentDirectory = Application.StartupPath;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);                

                Application.ThreadException += Application_ThreadException;
                MainForm form = new MainForm();
                // Start blocks, so the server gets its own thread, which also ends the message
                // loop below when it finishes.
                new Thread(form.ServerThread).Start();                
                
                // Runs with no form, so only Application.Exit ends it, called from ServerThread or
                // from CreateGlobalEvent.
                Application.Run();
                
                // Hides the tray icon after the loop ends so it does not stay behind.
                form.DisableSystrayIcon();       
            }
            catch (Exception ex)
            {
            	Console.WriteLine("Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Logs unhandled Windows Forms thread exceptions.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
        	Console.WriteLine("Unhandled Thread Exception");
            Console.WriteLine(e.Exception.Message);
            Console.WriteLine(e.Exception.StackTrace);
        }
    }
};
