using System;
using System.Drawing;
using System.Windows.Forms;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// Waits for a card. The card reader types the card number as keys and then Enter, which
    /// presses OK.
    /// </summary>
    public class CardDialog : BaseDialog
    {
        private Label label1;
        private TextBox cardTextBox;
        private Button okButton;
        private Button cancelButton;
        private ErrorProvider errorProvider;

        /// <summary>
        /// PasswordChar only masks the display; Text returns the digits exactly as the reader typed
        /// them.
        /// </summary>
        public String CardCode
        {
            get { return cardTextBox.Text; }
        }

        public CardDialog(TimeSpan timeout)
            : base(timeout)
        {
            InitializeComponent();
        }

        private void OnShow(object sender, EventArgs e)
        {
            Text = Resource.ResourceManager.GetString("SafeClientString");
            label1.Text = Resource.ResourceManager.GetString("SwipeCard");
            cancelButton.Text = Resource.ResourceManager.GetString("Cancel");
            okButton.Text = Resource.ResourceManager.GetString("OK");

            // Brings the dialog forward and focuses the box so the reader's keystrokes go into it
            // and its Enter reaches the OK button.
            Program.MySetForegroundWindow(Handle);
            TopMost = true;
            cardTextBox.Focus();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Enter with no card number leaves the dialog open.
            if (FormValidator.IsTextBoxEmpty(errorProvider, cardTextBox))
                return;
            // Enter also lands here, because okButton is the AcceptButton.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            cardTextBox = new TextBox();
            okButton = new Button();
            cancelButton = new Button();
            errorProvider = new ErrorProvider();
            SuspendLayout();
            // 
            // label1, cardTextBox
            // 
            label1.Location = new Point(12, 70);
            label1.Size = new Size(266, 15);
            cardTextBox.Location = new Point(12, 92);
            cardTextBox.Name = "cardTextBox";
            cardTextBox.PasswordChar = '*';
            cardTextBox.Size = new Size(246, 20);
            cardTextBox.TabIndex = 0;
            // 
            // okButton, cancelButton
            // 
            okButton.Location = new Point(122, 126);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 1;
            okButton.Click += okButton_Click;
            cancelButton.CausesValidation = false;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(203, 126);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 2;
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // CardDialog
            // 
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(290, 161);
            Controls.AddRange(new Control[] { label1, cardTextBox, okButton, cancelButton });
            Name = "CardDialog";
            Shown += OnShow;
            ResumeLayout(false);
            PerformLayout();

            pictureBox1.Size = new Size(Width, 59);
        }
    }
}
