using System;
using System.Drawing;
using System.Windows.Forms;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// Shows the job and the server's message and asks for the user's code.
    /// </summary>
    public class UsernameDialog : BaseDialog
    {
        private Label label1;
        private Label jobLabel;
        private Label userMessageLabel;
        private Label label3;
        private MaskedTextBox codeTextBox;
        private Button okButton;
        private Button cancelButton;
        private ErrorProvider errorProvider;

        /// <summary>
        /// Returns the code as typed; PasswordChar only hides it on screen.
        /// </summary>
        public String Code
        {
            get { return codeTextBox.Text; }
        }

        public UsernameDialog(String userMessage, String job, TimeSpan timeout)
            : base(timeout)
        {
            InitializeComponent();

            jobLabel.Text = job;
            userMessageLabel.Text = userMessage;

            // Only the job and message are written to the console, since the code is not entered
            // yet.
            Console.WriteLine("JOB: " + job + " with message(optional): " + userMessage + " on " + DateTime.Now.ToString());
        }

        /// <summary>
        /// Texts are read when the dialog is shown, so ResourceManager picks them for the UI
        /// culture of that moment.
        /// </summary>
        private void OnShow(object sender, EventArgs e)
        {
            Text = Resource.ResourceManager.GetString("SafeClientString");
            label1.Text = Resource.ResourceManager.GetString("Job");
            label3.Text = Resource.ResourceManager.GetString("Password");
            cancelButton.Text = Resource.ResourceManager.GetString("Cancel");
            okButton.Text = Resource.ResourceManager.GetString("OK");

            Program.MySetForegroundWindow(Handle);
            TopMost = true;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // An empty code leaves the dialog open.
            if (FormValidator.IsTextBoxEmpty(errorProvider, codeTextBox))
                return;
            // Cancel needs no handler: its DialogResult closes the dialog, and CausesValidation
            // false lets it close with an empty code.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            jobLabel = new Label();
            userMessageLabel = new Label();
            label3 = new Label();
            codeTextBox = new MaskedTextBox();
            okButton = new Button();
            cancelButton = new Button();
            errorProvider = new ErrorProvider();
            SuspendLayout();
            // 
            // label1, jobLabel, userMessageLabel
            // 
            label1.Location = new Point(12, 68);
            label1.Size = new Size(70, 15);
            jobLabel.AutoEllipsis = true;
            jobLabel.Location = new Point(88, 68);
            jobLabel.Size = new Size(190, 15);
            userMessageLabel.Location = new Point(12, 88);
            userMessageLabel.Size = new Size(266, 30);
            // 
            // label3, codeTextBox
            // 
            label3.Location = new Point(12, 127);
            label3.Size = new Size(70, 15);
            codeTextBox.Location = new Point(88, 124);
            codeTextBox.Name = "codeTextBox";
            codeTextBox.PasswordChar = '*';
            codeTextBox.Size = new Size(170, 20);
            codeTextBox.TabIndex = 0;
            // 
            // okButton, cancelButton
            // 
            okButton.Location = new Point(122, 160);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 1;
            okButton.Click += okButton_Click;
            cancelButton.CausesValidation = false;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(203, 160);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 2;
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // UsernameDialog
            // 
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(290, 195);
            Controls.AddRange(new Control[] { label1, jobLabel, userMessageLabel, label3, codeTextBox, okButton, cancelButton });
            Name = "UsernameDialog";
            Shown += OnShow;
            ResumeLayout(false);
            PerformLayout();

            pictureBox1.Size = new Size(Width, 59);
        }
    }
}
