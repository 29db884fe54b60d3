/*
 * Shows a project picker preselected with ProjectId and, if it closes with OK, replaces ProjectId
 * with the user's choice.
 */
using System.Collections.Generic;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class SelectProject : Command
    {
        private CommandResult result;
        /// <summary>
        /// Keyed by project id, with display text as the value, as built by the SelectProject
        /// handler.
        /// </summary>
        private readonly Dictionary<int, string> projects;
        private readonly int noProjectOption;

        public override CommandResult Result
        {
            get { return result; }
        }

        public int ProjectId
        {
            get { return projectId; }
            set { projectId = value; }
        }
        private int projectId;

        public SelectProject(Dictionary<int, string> projects, int projectId, int noProjectOption) 
        {
            this.projects = projects;
            ProjectId = projectId;
            this.noProjectOption = noProjectOption;
        }

        public override void Execute()
        {
            using( ProjectsDialog projectForm = new ProjectsDialog(projects, ProjectId, noProjectOption) )
            {
                result = ConvertFromDialogToCommandResult(projectForm.ShowDialog());
                // On cancel, ProjectId keeps the preselected value passed to the constructor.
                if (result != CommandResult.OK)
                    return;

                ProjectId = projectForm.SelectedProject;
            }
        }
    }
}
