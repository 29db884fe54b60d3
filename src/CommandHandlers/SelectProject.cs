/*
 * Collects project choices and the preselected id from the request, builds a project picker
 * command, and reports the chosen id as "projectId" once the dialog ends with OK.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace SafeQUIClient.CommandHandlers
{
    public class SelectProject : CommandHandler
    {
        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            Dictionary<int, string> projects = new Dictionary<int, string>();
            // The preselected project, from ProjectID.
            int projectId = 0;
            // Used when the request has no "NoProjectOption" entry, just as projectId stays 0
            // without "ProjectID".
            int noProjectOption = 1;

            foreach (string key in parameters.Keys)
            {
                if (key.StartsWith("project"))
                {
                    // Each "project..." value has the form id#name#code, e.g. "7#Print#P07"
                    // becomes id 7 labelled "Print (P07)". A value with fewer than three parts, or
                    // a non-numeric id, throws.
                    string[] data = parameters[key].Split('#');

                    int id = int.Parse(data[0]);

                    // For a repeated id, the entry the dictionary enumerates first is kept.
                    if (!projects.ContainsKey(id))
                        projects.Add(id, string.Format("{0} ({1})", data[1], data[2]));
                }

                // StartsWith is case-sensitive, so "ProjectID" never also matches the lowercase
                // "project" prefix above.
                if (key.StartsWith("ProjectID"))
                    projectId = int.Parse(parameters[key]);

                if (key.StartsWith("NoProjectOption"))
                    noProjectOption = int.Parse(parameters[key]);
            }

            return new global::SafeQUIClient.Commands.SelectProject(projects, projectId, noProjectOption);
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            var projectsCommand = command as global::SafeQUIClient.Commands.SelectProject;

            CheckResult(projectsCommand.Result);

            var response = new Dictionary<string, string>();
            response["projectId"] = projectsCommand.ProjectId.ToString();

            return response;
        }
    }
}
