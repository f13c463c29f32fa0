/*
 * Runs a sequential SharePoint workflow whose activity order is set in InitializeComponent:
 * activation, start log entry, ensuring the task content type on the task list, task creation, a
 * wait loop, task completion and an end log entry. ExecuteCreateTask fills the task ID and
 * properties that createTask is bound to. The same createTask_TaskId and correlation token tie
 * taskChanged and completeTask to that task. The loop repeats taskChanged while notFinished
 * reports true. ExecuteTaskChanged builds WorkflowResult and sets isFinished, which ends the loop.
 * HandleFault logs any exception to the history list.
 */
using System;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WorkflowActions;

namespace AngebotWorkflow.Workflow1
{
    public sealed partial class Workflow1 : SequentialWorkflowActivity
    {
        /// <summary>
        /// Bound to logWorkflowEnd's HistoryOutcome, so this text becomes the final history entry.
        /// </summary>
        public string WorkflowResult = null;
        public SPWorkflowActivationProperties workflowProperties = new SPWorkflowActivationProperties();
        public Guid createTask_TaskId = Guid.Empty;
        public SPWorkflowTaskProperties createTask_TaskProperties = new SPWorkflowTaskProperties();
        /// <summary>
        /// Filled through a binding by the taskChanged activity before ExecuteTaskChanged reads it.
        /// </summary>
        public SPWorkflowTaskProperties taskChanged_AfterProperties = new SPWorkflowTaskProperties();
        public Guid workflowId = default(System.Guid);

        public Workflow1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs as the ensureTaskContentType code activity, before createTask needs the content
        /// type.
        /// </summary>
        private void ExecuteEnsureTaskContentType(object sender, EventArgs e)
        {
            // use elevated privileges to ensure the task content type is in the task list
            Microsoft.SharePoint.SPSecurity.RunWithElevatedPrivileges(delegate()
            {
                AddContentTypeToTaskList();
            });
        }

        private void AddContentTypeToTaskList()
        {
            // A new SPSite opened inside the elevated delegate carries the elevated identity. The
            // objects on workflowProperties keep the original user's context.
            using (SPSite originalSite = new SPSite(this.workflowProperties.Web.Url))
            {
                // The web from OpenWeb is disposed at the end of the site's using block.
                using SPWeb web = originalSite.OpenWeb();
                SPList taskList = web.Lists[this.workflowProperties.TaskListId];
                String ContentTypeIdString = createTask.ContentTypeId;
                SPContentTypeId ContentTypeId = new SPContentTypeId(ContentTypeIdString);
                taskList.ContentTypesEnabled = true;
                // BestMatch returns the ID of the list content type closest to the requested one.
                SPContentTypeId bestMatch = taskList.ContentTypes.BestMatch(ContentTypeId);

                // if the best match doesn't have the right parent, we'll need to add the content type
                SPContentTypeId currentParentCtId = bestMatch.Parent;
                // A content type copied into a list gets a child ID whose Parent is the site
                // content type ID. A match therefore means the type is already on the list.
                Boolean parentsMatch = currentParentCtId.CompareTo(ContentTypeId) == 0;
                if (!parentsMatch)
                {
                    SPContentType expectedCt = taskList.ParentWeb.AvailableContentTypes[ContentTypeId];
                    if (expectedCt == null)
                    {
                        // If the web does not offer the content type, the list is left unchanged.
                        return;
                    }
                    else
                    {
                        taskList.ContentTypes.Add(expectedCt);
                        taskList.Update();
                    }
                }
            }
        }

        private void ExecuteCreateTask(object sender, EventArgs e)
        {
            // A fresh ID for each run. The same value identifies the task to taskChanged and
            // completeTask.
            createTask_TaskId = Guid.NewGuid();
            createTask_TaskProperties.AssignedTo = workflowProperties.Originator;
            createTask_TaskProperties.Title = "Neues Angebot :" + workflowProperties.Item.Title;
            createTask_TaskProperties.StartDate = DateTime.Today;
            // Due two days after creation, e.g. created on a Monday, due Wednesday.
            createTask_TaskProperties.DueDate = DateTime.Today.AddDays(2);
        }


        /// <summary>
        /// The while loop's condition. It stays true until ExecuteTaskChanged sets isFinished.
        /// </summary>
        private void notFinished(object sender, ConditionalEventArgs e)
        {
            e.Result = !isFinished;
        }

        private bool isFinished = false;
        /// <summary>
        /// ExtendedProperties is keyed by field Guid, so the field IDs are first looked up by
        /// internal name.
        /// </summary>
        private void ExecuteTaskChanged(object sender, ExternalDataEventArgs e)
        {
            // assess outcome of task
            var cols = workflowProperties.TaskList.Fields;
            Guid customerFieldId = cols.GetFieldByInternalName("Kundenname").Id;
            Guid priceFieldId = cols.GetFieldByInternalName("Angebotspreis").Id;
            var modifiedProperties = taskChanged_AfterProperties.ExtendedProperties;
            string customer = modifiedProperties[customerFieldId] as string;
            decimal totalOffered;
            // Parses with the current culture. On failure totalOffered stays 0, e.g. "abc" yields
            // "die Angebotssumme 0€".
            decimal.TryParse(modifiedProperties[priceFieldId] as string, out totalOffered);
            WorkflowResult = string.Format("Der Kunde ist '{0}', die Angebotssumme {1}€", customer, totalOffered);

            // flag workflow completion
            isFinished = true;
        }

        /// <summary>
        /// Writes the exception message and stack trace to the history list with user ID 0.
        /// Returning Closed finishes fault handling.
        /// </summary>
        protected override ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception ex)
        {
            ISharePointService sharepointService = (ISharePointService)executionContext.GetService(typeof(ISharePointService));
            sharepointService.LogToHistoryList(WorkflowInstanceId, SPWorkflowHistoryEventType.WorkflowComment, 0, TimeSpan.MinValue, ex.Message, ex.StackTrace, string.Empty);
            return ActivityExecutionStatus.Closed;
        }
    }
}
