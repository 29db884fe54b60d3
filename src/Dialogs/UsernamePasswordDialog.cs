/*
 * Asks for a login and password for a print job and can remember them for the current Windows user
 * under a registry subkey. OnShow fills the fields from any saved values. okButton_Click checks
 * that both boxes are filled, then saves or deletes the stored values according to the Remember me
 * box, and closes with OK. The password is stored as a DPAPI blob bound to the current user, and
 * UnprotectPassword turns a stored value back into text.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using SafeQUIClient.Resources;
using Microsoft.Win32;

namespace SafeQUIClient.Dialogs
{
    public class UsernamePasswordDialog : BaseDialog
    {
        private IContainer components;
        private Label label1;
        private Label jobLabel;
        private Label label3;
        private TextBox loginTextBox;
        private Label label4;
        private Button okButton;
        private Button cancelButton;
        private MaskedTextBox passwordTextBox;
        private Label userMessageLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private CheckBox remember;

        public String Login
        {
            get { return loginTextBox.Text; }
        }

        public String Password
        {
            get { return passwordTextBox.Text; }
        }

        public UsernamePasswordDialog(String job, String login, String userMessage, TimeSpan timeout)
            : base(timeout)
        {
            InitializeComponent();

            this.jobLabel.Text = job;
            this.loginTextBox.Text = login;
            this.userMessageLabel.Text = userMessage;

            Console.WriteLine("JOB: " + job + " by " + login + " with message(optional): " + userMessage + " on " + DateTime.Now.ToString());
        } 

        private void OnShow(object sender, EventArgs e)
        {
            this.Text = Resource.ResourceManager.GetString("SafeClientString");
            label1.Text = Resource.ResourceManager.GetString("Job");
            label3.Text = Resource.ResourceManager.GetString("User");
            label4.Text = Resource.ResourceManager.GetString("Password");
            cancelButton.Text = Resource.ResourceManager.GetString("Cancel");
            okButton.Text = Resource.ResourceManager.GetString("OK");
         
            Program.MySetForegroundWindow( this.Handle );
            TopMost = true;

            // Load username if available
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\PrintersF");
            // A saved username replaces the login passed to the constructor.
            String savedLogin = (String)key.GetValue("username");
            if (savedLogin != null)
                loginTextBox.Text = savedLogin;
            // Becomes null when no password is stored or the stored one cannot be decrypted.
            passwordTextBox.Text = UnprotectPassword(key.GetValue("password"));
            key.Close();

            // Remember me is ticked whenever a login is present, whether it was saved or passed
            // in.
            if (!String.IsNullOrEmpty(loginTextBox.Text))
            {
                remember.Checked = true;
            }
        }
       
        private void okButton_Click(object sender, EventArgs e)
        {
            // Each check flags an empty box through the error provider. Returning keeps the dialog
            // open, because okButton sets no DialogResult of its own.
            if (FormValidator.IsTextBoxEmpty(errorProvider, loginTextBox) ||
                FormValidator.IsTextBoxEmpty(errorProvider, passwordTextBox))
                return;

            if (remember.Checked)
            {
                // Save username;
                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\PrintersF");
                key.SetValue("username", loginTextBox.Text);
                // Encrypted with DPAPI in current-user scope and stored as raw bytes, so only this
                // Windows user can decrypt it.
                key.SetValue("password",
                    ProtectedData.Protect(Encoding.UTF8.GetBytes(passwordTextBox.Text), null, DataProtectionScope.CurrentUser),
                    RegistryValueKind.Binary);
                key.Close();
            }
            else {
                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\PrintersF");
                // Each value is deleted only if present, since DeleteValue throws for a missing
                // name.
                if (key.GetValue("username") != null)
                {
                    key.DeleteValue("username");
                }
                if (key.GetValue("password") != null)
                {
                    key.DeleteValue("password");
                }
                key.Close();
            }


            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }

        private static String UnprotectPassword(object value)
        {
            // A non-binary value is returned as a string, or as null when it is absent or of
            // another type. A blob that fails to decrypt, such as one written by another user,
            // also yields null.
            byte[] data = value as byte[];
            if (data == null)
                return value as String;
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser));
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private void loginTextBox_TextChanged(object sender, EventArgs e)
        {
            // Shows or clears the error mark as the user types.
            FormValidator.IsTextBoxEmpty(errorProvider, loginTextBox);
        }

        private void passwordTextBox_TextChanged(object sender, EventArgs e)
        {
            FormValidator.IsTextBoxEmpty(errorProvider, passwordTextBox);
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsernamePasswordDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.jobLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.loginTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.passwordTextBox = new System.Windows.Forms.MaskedTextBox();
            this.userMessageLabel = new System.Windows.Forms.Label();
            this.remember = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();


            this.remember.Name = "checkbox1";
            this.remember.Text = "Remember me";
            this.remember.Location = new System.Drawing.Point(5,160);

            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // jobLabel
            // 
            this.jobLabel.AutoEllipsis = true;
            resources.ApplyResources(this.jobLabel, "jobLabel");
            this.jobLabel.Name = "jobLabel";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // loginTextBox
            // 
            resources.ApplyResources(this.loginTextBox, "loginTextBox");
            this.loginTextBox.Name = "loginTextBox";
            this.loginTextBox.TextChanged += new System.EventHandler(this.loginTextBox_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.cancelButton.CausesValidation = false;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.TextChanged += new System.EventHandler(this.passwordTextBox_TextChanged);
            // 
            // userMessageLabel
            // 
            resources.ApplyResources(this.userMessageLabel, "userMessageLabel");
            this.userMessageLabel.Name = "userMessageLabel";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // LoginPasswdDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.userMessageLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.loginTextBox);
            this.Controls.Add(this.jobLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.remember);
            this.Name = "LoginPasswdDialog";
            this.Shown += new System.EventHandler(this.OnShow);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.jobLabel, 0);
            this.Controls.SetChildIndex(this.loginTextBox, 0);
            this.Controls.SetChildIndex(this.passwordTextBox, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.okButton, 0);
            this.Controls.SetChildIndex(this.cancelButton, 0);
            this.Controls.SetChildIndex(this.userMessageLabel, 0);
            this.Controls.SetChildIndex(this.remember, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

            this.pictureBox1.Size = new System.Drawing.Size(this.Width, 59);

        }
    }
}
