using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// Shows the server's title and text with one button for each text in buttons, in their
    /// order. buttonDefault is the 1-based number of the button that Enter presses.
    /// </summary>
    public class GenericDialog : Form
    {
        private Label bodyLabel;
        private FlowLayoutPanel buttonPanel;
        private int resultButton;

        public GenericDialog(string title, string body, List<string> buttons, int buttonDefault)
        {
            Program.UpdateDialogRightToLeftAlignment(this);
            InitializeComponent();

            Text = title;
            bodyLabel.Text = body;
            for (int i = 0; i < buttons.Count; i++)
            {
                Button button = new Button { AutoSize = true, Tag = i + 1, Text = buttons[i], TabIndex = i };
                button.Click += button_Click;
                buttonPanel.Controls.Add(button);
                if (i + 1 == buttonDefault)
                    AcceptButton = button;
            }
        }

        /// <summary>
        /// The 1-based number of the button pressed, or 0 when the dialog was closed without one.
        /// </summary>
        public int GetResultButton()
        {
            return resultButton;
        }

        private void button_Click(object sender, EventArgs e)
        {
            resultButton = (int)((Button)sender).Tag;
            DialogResult = DialogResult.OK;
        }

        private void OnShow(object sender, EventArgs e)
        {
            Program.MySetForegroundWindow(Handle);
            TopMost = true;
        }

        private void InitializeComponent()
        {
            bodyLabel = new Label();
            buttonPanel = new FlowLayoutPanel();
            SuspendLayout();
            // 
            // bodyLabel
            // 
            bodyLabel.Dock = DockStyle.Fill;
            bodyLabel.Name = "bodyLabel";
            bodyLabel.Padding = new Padding(12);
            // 
            // buttonPanel
            // 
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.LeftToRight;
            buttonPanel.Name = "buttonPanel";
            buttonPanel.Size = new Size(360, 40);
            // 
            // GenericDialog
            // 
            ClientSize = new Size(360, 160);
            Controls.Add(bodyLabel);
            Controls.Add(buttonPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "GenericDialog";
            StartPosition = FormStartPosition.CenterScreen;
            Shown += OnShow;
            ResumeLayout(false);
        }
    }
}
