/*
 * A tray-resident form that starts disabled and minimized and offers a tray menu for version, log
 * file, support page and quit. Its ServerThread runs on a background thread. It refuses to start
 * when a lock file sits beside the executable, otherwise runs the pipe server loop, and then ends
 * the message loop that Main started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using SafeQUIClient.CommandHandlers;
using SafeQUIClient.Parsers;
using System.Windows.Forms;

using System.ComponentModel;
using SafeQUIClient.NamedPipes.Server;
using System.Security.AccessControl;

namespace SafeQUIClient
{
    public partial class MainForm : Form
    {
    	
    	public MainForm()
    	{
    		InitializeComponent();
			this.WindowState = FormWindowState.Minimized;
		}
		
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
		  // Messages with code 19 return here without reaching the base handler, so the form never
		  // gets default processing for them.
		  if (m.Msg == 19)
		  {
		    return;
		  }
		  base.WndProc(ref m);
		}

        /// <summary>
        /// Turns off the visibility of the app's systray icon
        /// </summary>
    	public void DisableSystrayIcon(){
    		mainIcon.Visible = false;
    	}
    	
        /// <summary>
        /// The field initializer runs during form construction, so the server's global stop event
        /// is created or opened as soon as a MainForm exists.
        /// </summary>
        private readonly PipeServer server = new PipeServer();
        
        public void ServerThread(object data)
        {
        	try
        	{
        	    Program.ReduceMemoryConsumption();
                Thread.Sleep(TimeSpan.FromSeconds(1));  // Give SafeQClient.exe some time to start
                // The lock file is looked for in the folder holding the executing assembly; its
                // presence alone, not its contents, blocks the server.
                var lockFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\lock";
                if (File.Exists(lockFile))
                {
                	Console.WriteLine("Client start is prohibited by existing lock file: {0}", lockFile);
                    Application.Exit();
                }
                else
                {
	            	Console.WriteLine("Starting pipe server...");
	                // Start blocks this thread until the stop event is signalled, so the Exit
	                // below follows only after the server loop ends.
	                server.Start();
	            }
	        }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: " + ex);
            }
        	// Reached after the lock-file path, the finished server loop or a logged exception,
        	// ending the message loop run by Main.
        	Application.Exit();
        }

    	
        private string GetClientVersion()
        {	
        	var Version = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return String.Format("{0}.{1}",Version.FileMajorPart, Version.FileMinorPart);        	
        }
        protected override void Dispose(bool disposing)
	    {
	      if (disposing)
	      {
	        if (components != null)
	        {
	          components.Dispose();
	        }
	      }
	      base.Dispose(disposing);
	    }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.versionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.supportGardaTraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainIcon
            // 
            this.mainIcon.ContextMenuStrip = this.contextMenuStrip1;
            this.mainIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("mainIcon.Icon")));
            this.mainIcon.Text = "TorleTec SafeQ Client GardaTra";
            this.mainIcon.Visible = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.versionToolStripMenuItem,
            this.showLogToolStripMenuItem,
            this.supportGardaTraToolStripMenuItem,
            this.quitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(138, 114);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // versionToolStripMenuItem
            // 
            this.versionToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.versionToolStripMenuItem.Name = "versionToolStripMenuItem";
            this.versionToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.versionToolStripMenuItem.Text = "Version";
            this.versionToolStripMenuItem.Click += new System.EventHandler(this.versionToolStripMenuItem_Click);
            // 
            // showLogToolStripMenuItem
            // 
            this.showLogToolStripMenuItem.Name = "showLogToolStripMenuItem";
            this.showLogToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.showLogToolStripMenuItem.Text = "Show log file";
            this.showLogToolStripMenuItem.Click += new System.EventHandler(this.showLogToolStripMenuItem_Click);
            // 
            // supportGardaTraToolStripMenuItem
            // 
            this.supportGardaTraToolStripMenuItem.Name = "supportGardaTraToolStripMenuItem";
            this.supportGardaTraToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.supportGardaTraToolStripMenuItem.Text = "Support GardaTra";
            this.supportGardaTraToolStripMenuItem.Click += new System.EventHandler(this.supportGardaTraToolStripMenuItem_Click);
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.quitToolStripMenuItem.Text = "Quit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(184, 58);
            this.Enabled = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TorleTec SafeQ Client";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem versionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem supportGardaTraToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.NotifyIcon mainIcon;

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        	versionToolStripMenuItem.Text = "Version: " + GetClientVersion();
        }

        private void versionToolStripMenuItem_Click(object sender, EventArgs e)
        {
        	MessageBox.Show("Version "+ GetClientVersion() + " by GardaTra", "Version information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void supportGardaTraToolStripMenuItem_Click(object sender, EventArgs e)
        {
        	Process.Start("https://support.example/hc/en-us/sections/115001403585-Print-scan-and-copy");
        }

        private void showLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
        	// Opens, with its associated program, the same log file that Main redirects console
        	// output to under the user's temp path.
        	Process.Start(Path.GetTempPath() + "GardaTra\\Printers\\SafeQClientUI.log");
        }
        void MainForm_Load(object sender, EventArgs e)
        {
           
        }
        void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
        	// Environment.Exit ends the whole process at once, so the server thread still blocked
        	// in Start cannot keep it running.
        	Environment.Exit(0);
        }
    }
};
