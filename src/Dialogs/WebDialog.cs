/*
 * Hosts the custom browser control in an always-on-top form used by the web command's window
 * thread. The thread sizes the form, navigates, polls IsPageComplete and the navigation checks,
 * and then shows it. On close, the browser's Result is copied into the form's Result for the
 * thread to read.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Dialogs
{
    public class WebDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private MyWebBrowser webBrowser;

        public string Result
        {
            get { return result; }
            set { result = value; }
        }
        private string result = "";

        public WebDialog()
        {
            Program.UpdateDialogRightToLeftAlignment(this);
            InitializeComponent();

            webBrowser.ScrollBarsEnabled = false;
            webBrowser.Parent = this;
        }

        /// <summary>
        /// Zero leaves that side as it is, e.g. SetSize(800, 0) on the designed 370x550 gives
        /// 800x550.
        /// </summary>
        public void SetSize(int width, int height)
        {
            Size clientSize = ClientSize;
            if (width != 0) clientSize.Width = width;
            if (height != 0) clientSize.Height = height;
            ClientSize = clientSize;
            webBrowser.ClientSize = clientSize;
        }

        public void Navigate(string URL)
        {
            webBrowser.Navigate(URL);
        }

        public bool IsPageComplete()
        {
            return webBrowser.ReadyState == WebBrowserReadyState.Complete;
        }

        public bool IsNavigationSuccessfull()
        {
            return webBrowser.IsNavigationSuccessfull();
        }

        public bool IsDisplayBrowserEnabled()
        {
            return webBrowser.IsDisplayBrowserEnabled();
        }

        private void OnShow(object sender, EventArgs e)
        {
            Text = Resource.ResourceManager.GetString("TorleTecSafeQ");
            TopMost = true;
        }

        private void OnClose(object sender, FormClosedEventArgs e)
        {
            // Runs only after closing was allowed, so Result holds the browser's final value.
            result = webBrowser.Result;
        }

        /// <summary>
        /// Closing proceeds if the browser already asked to close. Otherwise the page's
        /// userRequestClose script receives its own name and must echo it back, or the close is
        /// cancelled. A COMException from the script call leaves Cancel false, so the form closes.
        /// </summary>
        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            if (webBrowser.IsCloseRequested())
                return;
            
            try
            {
                string js_function = "userRequestClose";
                object js_result = webBrowser.ExecuteScript(js_function, new object[] {js_function});
                if (js_result != null && js_result.ToString() == js_function)
                    return;

                e.Cancel = true;
            }
            catch(System.Runtime.InteropServices.COMException)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebDialog));
            this.webBrowser = new SafeQUIClient.Dialogs.MyWebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Parent = this;
            this.webBrowser.Result = "";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.Size = new System.Drawing.Size(370, 550);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // WebDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 550);
            this.Controls.Add(this.webBrowser);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "WebDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WebForm";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClose);
            this.Shown += new System.EventHandler(this.OnShow);
            this.ResumeLayout(false);

        }
    }
}
