/*
 * Shows a price estimate for one print job: the job name, the colour and mono page counts, and a
 * table of per-printer costs parsed from a newline-separated string. The constructor only stores
 * its arguments. All text, columns and rows are filled in by OnShow when the form is first shown.
 * The height set there raises Resize, and OnResize then fits the list above the docked bottom
 * panel. The owner reads DialogResult: OK for the black-and-white button, Retry for the colour
 * button, and Cancel otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Dialogs
{
    public class PriceEstimationDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private Button printBW;
        private Button cancel;
        private Button printColor;
        private ListView listView;
        private Label jobTitle;
        private Label colorPagesInfo;
        private Label monoPagesInfo;
        private Label calculatedCost;
        private Label jobInfo;
        private Label notice1;
        private Label notice2;
        private Panel panel;
        private readonly string jobName;
        /// <summary>
        /// Flat list of table cells, one per line, row after row: the printer name, the
        /// black-and-white price, then the colour price when the Color column exists. It is not
        /// readonly because OnShow trims one trailing newline from it.
        /// </summary>
        private string priceValues;
        /// <summary>
        /// A value of 0 hides the colour print button, and only the ColorSupported value adds a
        /// third, colour column.
        /// </summary>
        private readonly int color;
        private readonly int colorPages;
        private readonly int monoPages;
        private readonly string windowTitle;


        public PriceEstimationDialog(string jobName, String priceValues, int color, int colorPages, int monoPages,
                                     string windowTitle)
        {
            this.jobName = jobName;
            this.priceValues = priceValues;
            this.color = color;
            this.colorPages = colorPages;
            this.monoPages = monoPages;
            this.windowTitle = windowTitle;
            Program.UpdateDialogRightToLeftAlignment(this);

            InitializeComponent();
        }


        /// <summary>
        /// With OwnerDraw on, only each cell's text is painted; no background or selection
        /// highlight is drawn.
        /// </summary>
        private void lv_DrawSubItem(object sender, DrawListViewSubItemEventArgs e) {
            e.DrawText();
        }

        private void lv_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            Rectangle r = e.Bounds;
            r.Offset(10, 1);
            // Captions are shifted 10 px right and 1 px down inside the header bounds, and the
            // third column's caption is drawn red to match the red colour print button.
            if (e.ColumnIndex == 2) // Color header
                e.Graphics.DrawString(e.Header.Text, listView.Font, Brushes.Red, r);
            else
                e.Graphics.DrawString(e.Header.Text, listView.Font, SystemBrushes.WindowText, r);

             //add a 3D type Border to column header
             e.Graphics.TranslateClip(1, 1);
             // Dark lines on the bottom and right edges, with light lines one pixel outside them,
             // give a raised look; the pens are created for each header paint and disposed at the
             // end.
             Rectangle rect = e.Bounds;
             Pen DarkPen = new Pen(SystemBrushes.ControlDark);
             e.Graphics.DrawLine(DarkPen, rect.Left, rect.Bottom - 2, rect.Right, rect.Bottom - 2);
             e.Graphics.DrawLine(DarkPen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 2);
             Pen LightPen = new Pen(SystemBrushes.ControlLightLight);
             e.Graphics.DrawLine(LightPen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
             e.Graphics.DrawLine(LightPen, rect.Right, rect.Top, rect.Right, rect.Bottom - 1);
             DarkPen.Dispose();
             LightPen.Dispose();
        }

        private void OnShow(object sender, EventArgs e)
        {
            if (color == 0)
                printColor.Hide();

            Text = Resource.ResourceManager.GetString("SafeQPriceEstimation");
            // An empty windowTitle keeps the localized default caption; null is not accepted here.
            if (windowTitle.Length > 0)
                Text = windowTitle;
       
            jobInfo.Text = Resource.ResourceManager.GetString("JobInfo") + ":";
            printBW.Text = Resource.ResourceManager.GetString("PrintBW");
            printColor.Text = Resource.ResourceManager.GetString("PrintColor");
            cancel.Text = Resource.ResourceManager.GetString("Cancel");

            jobTitle.Text = Resource.ResourceManager.GetString("Job") + ": " + jobName;
            colorPagesInfo.Text = colorPages + " " + Resource.ResourceManager.GetString("ColorPagesInfo");
            monoPagesInfo.Text = monoPages + " " + Resource.ResourceManager.GetString("MonoPagesInfo");

            // setup list
            calculatedCost.Text = Resource.ResourceManager.GetString("CalculatedCost") + ":";
            notice1.Text = Resource.ResourceManager.GetString("EstCostNotice1");
            notice2.Text = Resource.ResourceManager.GetString("EstCostNotice2");

            listView.Columns.Add(Resource.ResourceManager.GetString("Printer"), 180);
            listView.Columns.Add(Resource.ResourceManager.GetString("BlackWhite"), 150);

            int nColumns = 2;
            if (color == (int) Printer.ColorSetting.ColorSupported)
            {
                listView.Columns.Add(Resource.ResourceManager.GetString("Color"), 150);
                nColumns = 3;
            }

            // Only one trailing newline is removed, so Split does not add an empty extra cell. An
            // empty string still splits into one empty element, which becomes a single blank row.
            if (priceValues.Length > 0 && priceValues[priceValues.Length-1] == '\n')
                priceValues = priceValues.Substring(0, priceValues.Length-1);
            var elements = priceValues.Split('\n');

            int i = 0;
            ListViewItem parent = null;
            foreach (var element in elements)
            {
                // Every nColumns-th element starts a new row, and the elements after it become
                // that row's subitems. Example with three columns: cells P1, A, B, P2, C, D give
                // rows P1 (A, B) and P2 (C, D).
                switch (i % nColumns)
                {
                    case 0:
                        parent = listView.Items.Add(element);
                        break;
                    default:
                        if (parent != null)
                        {
                            parent.SubItems.Add(element);
                        }
                        break;
                }
                ++i;
            }

            int rowCount = listView.Items.Count;
            if (rowCount > 10) rowCount = 10; // Grow the dialog for at most 10 rows

            // The height is a base plus 18 px per row. With 3 rows the form becomes 287 + 54 = 341
            // px, and from 10 rows on it stays at 467 px.
            Height = 287 + rowCount*18;

            Program.MySetForegroundWindow(this.Handle);
            TopMost = true;
        }
        private void OnResize(object sender, EventArgs e)
        {
            // Subtracts the 100 px bottom panel and 160 px for the labels above the list, so a
            // height of 341 gives the list 81 px.
            listView.Height = Height - panel.Height - 160;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PriceEstimationDialog));
            printBW = new Button();
            cancel = new Button();
            printColor = new Button();
            listView = new ListView();
            jobTitle = new Label();
            colorPagesInfo = new Label();
            monoPagesInfo = new Label();
            calculatedCost = new Label();
            jobInfo = new Label();
            notice1 = new Label();
            notice2 = new Label();
            panel = new Panel();
            panel.SuspendLayout();
            SuspendLayout();
            // 
            // printBW
            // 
            printBW.DialogResult = DialogResult.OK;
            printBW.Location = new Point(247, 60);
            printBW.Name = "printBW";
            printBW.Size = new Size(75, 23);
            printBW.TabIndex = 2;
            printBW.UseVisualStyleBackColor = true;
            // 
            // cancel
            // 
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(409, 60);
            cancel.Name = "cancel";
            cancel.Size = new Size(75, 23);
            cancel.TabIndex = 3;
            cancel.UseVisualStyleBackColor = true;
            // 
            // printColor
            // 
            printColor.DialogResult = DialogResult.Retry;
            printColor.ForeColor = Color.Red;
            printColor.Location = new Point(328, 60);
            printColor.Name = "printColor";
            printColor.Size = new Size(75, 23);
            printColor.TabIndex = 4;
            printColor.UseVisualStyleBackColor = true;
            // 
            // listView
            // 
            listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listView.Location = new Point(12, 120);
            listView.Name = "listView";
            listView.OwnerDraw = true;
            listView.Scrollable = false;
            listView.Size = new Size(476, 97);
            listView.TabIndex = 6;
            listView.UseCompatibleStateImageBehavior = false;
            listView.View = View.Details;
            listView.DrawColumnHeader += lv_DrawColumnHeader;
            listView.DrawSubItem += lv_DrawSubItem;
            // 
            // jobTitle
            // 
            jobTitle.Location = new Point(12, 32);
            jobTitle.Name = "jobTitle";
            jobTitle.Size = new Size(476, 20);
            jobTitle.TabIndex = 5;
            // 
            // colorPagesInfo
            // 
            colorPagesInfo.Location = new Point(12, 54);
            colorPagesInfo.Name = "colorPagesInfo";
            colorPagesInfo.Size = new Size(476, 20);
            colorPagesInfo.TabIndex = 4;
            // 
            // monoPagesInfo
            // 
            monoPagesInfo.Location = new Point(12, 76);
            monoPagesInfo.Name = "monoPagesInfo";
            monoPagesInfo.Size = new Size(476, 20);
            monoPagesInfo.TabIndex = 3;
            // 
            // calculatedCost
            // 
            calculatedCost.Location = new Point(12, 98);
            calculatedCost.Name = "calculatedCost";
            calculatedCost.Size = new Size(476, 20);
            calculatedCost.TabIndex = 2;
            // 
            // jobInfo
            // 
            jobInfo.Location = new Point(12, 10);
            jobInfo.Name = "jobInfo";
            jobInfo.Size = new Size(476, 20);
            jobInfo.TabIndex = 1;
            // 
            // notice1
            // 
            notice1.Location = new Point(12, 6);
            notice1.Name = "notice1";
            notice1.Size = new Size(476, 20);
            notice1.TabIndex = 0;
            // 
            // notice2
            // 
            notice2.Location = new Point(12, 28);
            notice2.Name = "notice2";
            notice2.Size = new Size(476, 20);
            notice2.TabIndex = 1;
            // 
            // panel
            // 
            panel.Controls.Add(notice1);
            panel.Controls.Add(notice2);
            panel.Controls.Add(printBW);
            panel.Controls.Add(cancel);
            panel.Controls.Add(printColor);
            panel.Dock = DockStyle.Bottom;
            panel.Location = new Point(0, 161);
            panel.Name = "panel";
            panel.Size = new Size(500, 100);
            panel.TabIndex = 0;
            // 
            // PriceEstimationDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(500, 261);
            Controls.Add(panel);
            Controls.Add(jobInfo);
            Controls.Add(calculatedCost);
            Controls.Add(monoPagesInfo);
            Controls.Add(colorPagesInfo);
            Controls.Add(jobTitle);
            Controls.Add(listView);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            Name = "PriceEstimationDialog";
            SizeGripStyle = SizeGripStyle.Hide;
            Shown += OnShow;
            Resize += OnResize;
            panel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
