/*
 * Lets the user pick one project from a list and narrow that list by typing a case-insensitive
 * substring into a text box above it. The constructor builds the Project list and works out which
 * row to preselect, and OnShow applies that selection. The text box and the list box update each
 * other through two handlers that share the callback flag, so a change made by one does not bounce
 * back through the other. Closing with OK is refused while no project is selected, so
 * SelectedProject can then be read.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Dialogs
{
    public class ProjectsDialog : Form
    {

        /// <summary>
        /// Win32 message that turns a window's redrawing off (wParam 0) or back on (wParam 1).
        /// </summary>
        private const Int32 WM_SETREDRAW = 0x000B;

        /// <summary>
        /// Updated on every selection change, including those made while callback is set; null when
        /// nothing is selected.
        /// </summary>
        private Project selectedProject;
        /// <summary>
        /// The list currently bound to the list box: Projects itself, a filtered list of matches,
        /// or an empty list.
        /// </summary>
        private List<Project> currentDataSource;
        private readonly bool setSelected;
        private readonly int setSelectedItem;
        bool callback = false;

        private IContainer components;
        private Button okButton;
        private Button cancelButton;
        private TextBox projectTextBox;
        private ListBox projectsListBox;
        private Label label1;

        public int SelectedProject
        {
            get {
                // Throws when no project is selected; FormClosing blocks an OK close in that
                // state.
                return selectedProject.ID;
            }
        }

        private readonly List<Project> projects = new List<Project>();

        public List<Project> Projects
        {
            get { return projects; }
        }

        public ProjectsDialog()
        {
            Program.UpdateDialogRightToLeftAlignment(this);
            InitializeComponent();
        }

        public ProjectsDialog(Dictionary<int, String> projects, int projectID, int noProjectOption)
        {
            Program.UpdateDialogRightToLeftAlignment(this);
            InitializeComponent();

            // When offered, the no-project entry always sits at index 0 with ID 0.
            if (noProjectOption == (int)Printer.NoProjectOption.NoProjectSupported)
            {
                // Add no project as the first project
                this.projects.Add(new Project(0, Resource.ResourceManager.GetString("NoProjectString")));

                if (projectID == 0)
                {
                    setSelected = true;
                    setSelectedItem = 0;
                }
            }

            //Adding the projects to the list
            foreach (int i in projects.Keys)
            {
                this.projects.Add(new Project(i, projects[i]));

                // The match was just appended, so its index is Count - 1. Example: the no-project
                // entry plus keys 5 and 7 with projectID 7 gives rows [none, 5, 7] and preselects
                // index 2. Row order follows the dictionary's key enumeration.
                if (i == projectID)
                {
                    int projectIndex = Projects.Count;

                    if (projectIndex > 0)
                    {
                        setSelected = true;
                        setSelectedItem = projectIndex - 1;
                    }
                }
            }

            currentDataSource = Projects;
            projectsListBox.DataSource = currentDataSource;
            projectsListBox.DisplayMember = "Text";
        }

        public static void SuspendDrawing(Control control)
        {
            Message msgSuspendUpdate = Message.Create(control.Handle, WM_SETREDRAW, IntPtr.Zero,
                                                      IntPtr.Zero);

            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgSuspendUpdate);
        }

        public static void ResumeDrawing(Control control)
        {
            IntPtr wparam = new IntPtr(1);
            Message msgResumeUpdate = Message.Create(control.Handle, WM_SETREDRAW, wparam, IntPtr.Zero);

            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgResumeUpdate);

            // The message only re-enables redrawing; Invalidate forces a repaint of the changes
            // made while it was off.
            control.Invalidate();
        }

        private void UpdateDataSource()
        {
            // Refreshing the CurrencyManager makes the box re-read its items even when the list
            // assigned is the one already bound.
            projectsListBox.DataSource = currentDataSource;
            ((CurrencyManager)projectsListBox.BindingContext[currentDataSource]).Refresh();
        }

        private void projectsListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // With no ValueMember set, SelectedValue is the selected Project itself, or null when
            // nothing is selected.
            Project project = (Project) projectsListBox.SelectedValue;
            selectedProject = project;

            if (callback)
                return;
            // Setting the text raises TextChanged, which returns at once because callback is set,
            // so picking a row does not filter the list again.
            callback = true;
            if (project != null)
                projectTextBox.Text = project.Text;
            else
                projectTextBox.Text = "";
            callback = false;
        }

        private void projectTextBox_TextChanged(object sender, EventArgs e)
        {
            if (callback)
                return;
            SuspendDrawing(projectsListBox);
            callback = true;

            try
            {
                if (projectsListBox.Items.Count > 0)
                    projectsListBox.SetSelected(0, false);

                if (projectTextBox.Text.Length == 0)
                {
                    currentDataSource = Projects;
                    UpdateDataSource();
                    if (projectsListBox.Items.Count > 0)
                        projectsListBox.SetSelected(0, false);
                }
                else
                {
                    // Every entry in matches passes the predicate, so FindIndex returns 0 and the
                    // first match is selected. That selection updates selectedProject without
                    // rewriting the typed text.
                    var matches = Projects.FindAll(ContainsSearchString);
                    if (matches.Count > 0)
                    {
                        currentDataSource = matches;
                        UpdateDataSource();
                        int index = currentDataSource.FindIndex(ContainsSearchString);

                        if (index != -1)
                            projectsListBox.SetSelected(index, true);
                        else
                            projectsListBox.SetSelected(0, false);
                    }
                    else
                    {
                        // With no matches the list empties, the selection clears and
                        // selectedProject becomes null, so OK is refused until the filter matches
                        // something again.
                        currentDataSource = new List<Project>();
                        UpdateDataSource();
                        if (projectsListBox.Items.Count > 0)
                            projectsListBox.SetSelected(0, false);
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (IndexOutOfRangeException)
            {
            }

            ResumeDrawing(projectsListBox);
            callback = false;
        }

        private bool ContainsSearchString(Project p)
        {
            // A search text longer than the name cannot be contained in it, so the lowercase
            // comparison is skipped. Example: "alp" matches "Project Alpha".
            if (projectTextBox.Text.Length > p.Text.Length)
                return false;
            return p.Text.ToLower().Contains(projectTextBox.Text.ToLower());
        }

        private void OnShow(object sender, EventArgs e)
        {
            this.Text = Resource.ResourceManager.GetString("SafeQProject");
            label1.Text = Resource.ResourceManager.GetString("ChooseProject");
            cancelButton.Text = Resource.ResourceManager.GetString("Cancel");
            okButton.Text = Resource.ResourceManager.GetString("OK");

            projectTextBox.Focus();
            // SetSelected(0, false) needs at least one row, so the dialog expects a non-empty
            // project list.
            projectsListBox.SetSelected(0, false);
            if (setSelected)
            {
                // The guard keeps the preselected project's name out of the text box, so the box
                // stays empty and the full list stays shown.
                callback = true;
                projectsListBox.SetSelected(setSelectedItem, true);
                callback = false;
            }

            Program.MySetForegroundWindow(this.Handle);
            TopMost = true;
        }

        private void ProjectsDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // An OK close with no selection shows an error and cancels the close, keeping the
            // dialog open.
            if (DialogResult == DialogResult.OK && selectedProject == null)
            {

                Program.MessageBoxShow(this, Resource.ResourceManager.GetString("NoProjectSelected"),
                                Resource.ResourceManager.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                e.Cancel = true;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectsDialog));
            okButton = new Button();
            cancelButton = new Button();
            projectTextBox = new TextBox();
            projectsListBox = new ListBox();
            label1 = new Label();
            SuspendLayout();
            // 
            // okButton
            // 
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new System.Drawing.Point(116, 229);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 4;
            okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(197, 229);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 3;
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // projectTextBox
            // 
            projectTextBox.Location = new System.Drawing.Point(12, 35);
            projectTextBox.Name = "projectTextBox";
            projectTextBox.Size = new System.Drawing.Size(260, 20);
            projectTextBox.TabIndex = 2;
            projectTextBox.TextChanged += projectTextBox_TextChanged;
            // 
            // projectsListBox
            // 
            projectsListBox.FormattingEnabled = true;
            projectsListBox.Location = new System.Drawing.Point(12, 61);
            projectsListBox.Name = "projectsListBox";
            projectsListBox.Size = new System.Drawing.Size(260, 160);
            projectsListBox.TabIndex = 1;
            projectsListBox.SelectedValueChanged += projectsListBox_SelectedValueChanged;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(12, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(260, 23);
            label1.TabIndex = 0;
            // 
            // ProjectsDialog
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(284, 261);
            Controls.Add(label1);
            Controls.Add(projectsListBox);
            Controls.Add(projectTextBox);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            Name = "ProjectsDialog";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            TopMost = true;
            FormClosing += ProjectsDialog_FormClosing;
            Shown += OnShow;
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Immutable pair of ID and display name; the list box shows Text through its
        /// DisplayMember.
        /// </summary>
        public class Project
        {
            private readonly int id;
            public int ID {
                get { return id; }
            }

            private readonly String text;
            public String Text {
                get { return text; }
            }

            public Project(int id, string text)
            {
                this.id = id;
                this.text = text;
            }
        }
    }
}
