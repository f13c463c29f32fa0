namespace AngebotWorkflow.Workflow1
{
    partial class Workflow1
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            this.taskChanged = new Microsoft.SharePoint.WorkflowActions.OnTaskChanged();
            this.logWorkflowEnd = new Microsoft.SharePoint.WorkflowActions.LogToHistoryListActivity();
            this.completeTask = new Microsoft.SharePoint.WorkflowActions.CompleteTask();
            this.whileActivity1 = new System.Workflow.Activities.WhileActivity();
            this.createTask = new Microsoft.SharePoint.WorkflowActions.CreateTaskWithContentType();
            this.ensureTaskContentType = new System.Workflow.Activities.CodeActivity();
            this.logWorkflowStart = new Microsoft.SharePoint.WorkflowActions.LogToHistoryListActivity();
            this.workflowActivated = new Microsoft.SharePoint.WorkflowActions.OnWorkflowActivated();
            // 
            // taskChanged
            // 
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            activitybind1.Name = "Workflow1";
            activitybind1.Path = "taskChanged_AfterProperties";
            this.taskChanged.BeforeProperties = null;
            System.Workflow.Runtime.CorrelationToken correlationtoken1 = new System.Workflow.Runtime.CorrelationToken();
            correlationtoken1.Name = "CreateQuoteTaskToken";
            correlationtoken1.OwnerActivityName = "Workflow1";
            this.taskChanged.CorrelationToken = correlationtoken1;
            this.taskChanged.Executor = null;
            this.taskChanged.Name = "taskChanged";
            System.Workflow.ComponentModel.ActivityBind activitybind9 = new System.Workflow.ComponentModel.ActivityBind();
            activitybind9.Name = "Workflow1";
            activitybind9.Path = "createTask_TaskId";
            this.taskChanged.Invoked += new System.EventHandler<System.Workflow.Activities.ExternalDataEventArgs>(this.ExecuteTaskChanged);
            this.taskChanged.SetBinding(Microsoft.SharePoint.WorkflowActions.OnTaskChanged.AfterPropertiesProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
            this.taskChanged.SetBinding(Microsoft.SharePoint.WorkflowActions.OnTaskChanged.TaskIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind9)));
            // 
            // logWorkflowEnd
            // 
            this.logWorkflowEnd.Duration = System.TimeSpan.Parse("-10675199.02:48:05.4775808");
            this.logWorkflowEnd.EventId = Microsoft.SharePoint.Workflow.SPWorkflowHistoryEventType.WorkflowComment;
            this.logWorkflowEnd.HistoryDescription = "";
            System.Workflow.ComponentModel.ActivityBind activitybind7 = new System.Workflow.ComponentModel.ActivityBind();
            activitybind7.Name = "Workflow1";
            activitybind7.Path = "WorkflowResult";
            this.logWorkflowEnd.Name = "logWorkflowEnd";
            this.logWorkflowEnd.OtherData = "";
            this.logWorkflowEnd.UserId = -1;
            this.logWorkflowEnd.SetBinding(Microsoft.SharePoint.WorkflowActions.LogToHistoryListActivity.HistoryOutcomeProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind7)));
            // 
            // completeTask
            // 
            this.completeTask.CorrelationToken = correlationtoken1;
            this.completeTask.Name = "completeTask";
            System.Workflow.ComponentModel.ActivityBind activitybind8 = new System.Workflow.ComponentModel.ActivityBind();
            activitybind8.Name = "Workflow1";
            activitybind8.Path = "createTask_TaskId";
            this.completeTask.TaskOutcome = null;
            this.completeTask.SetBinding(Microsoft.SharePoint.WorkflowActions.CompleteTask.TaskIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind8)));
            // 
            // whileActivity1
            // 
            this.whileActivity1.Activities.Add(this.taskChanged);
            System.Workflow.Activities.CodeCondition codecondition1 = new System.Workflow.Activities.CodeCondition();
            codecondition1.Condition += new System.EventHandler<System.Workflow.Activities.ConditionalEventArgs>(this.notFinished);
            this.whileActivity1.Condition = codecondition1;
            this.whileActivity1.Name = "whileActivity1";
            // 
            // createTask
            // 
            this.createTask.ContentTypeId = "0x010801003D18A8461BA146668191C7DE39C6ED7C";
            this.createTask.CorrelationToken = correlationtoken1;
            this.createTask.ListItemId = -1;
            this.createTask.Name = "createTask";
            this.createTask.SpecialPermissions = null;
            System.Workflow.ComponentModel.ActivityBind activitybind4 = new System.Workflow.ComponentModel.ActivityBind();
            activitybind4.Name = "Workflow1";
            activitybind4.Path = "createTask_TaskId";
            System.Workflow.ComponentModel.ActivityBind activitybind5 = new System.Workflow.ComponentModel.ActivityBind();
            activitybind5.Name = "Workflow1";
            activitybind5.Path = "createTask_TaskProperties";
            this.createTask.MethodInvoking += new System.EventHandler(this.ExecuteCreateTask);
            this.createTask.SetBinding(Microsoft.SharePoint.WorkflowActions.CreateTaskWithContentType.TaskIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind4)));
            this.createTask.SetBinding(Microsoft.SharePoint.WorkflowActions.CreateTaskWithContentType.TaskPropertiesProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind5)));
            // 
            // ensureTaskContentType
            // 
            this.ensureTaskContentType.Name = "ensureTaskContentType";
            this.ensureTaskContentType.ExecuteCode += new System.EventHandler(this.ExecuteEnsureTaskContentType);
            // 
            // logWorkflowStart
            // 
            this.logWorkflowStart.Duration = System.TimeSpan.Parse("-10675199.02:48:05.4775808");
            this.logWorkflowStart.EventId = Microsoft.SharePoint.Workflow.SPWorkflowHistoryEventType.WorkflowComment;
            this.logWorkflowStart.HistoryDescription = "";
            this.logWorkflowStart.HistoryOutcome = "Der Workflow wurde gestartet";
            this.logWorkflowStart.Name = "logWorkflowStart";
            this.logWorkflowStart.OtherData = "";
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            activitybind2.Name = "Workflow1";
            activitybind2.Path = "workflowProperties.OriginatorUser.ID";
            this.logWorkflowStart.SetBinding(Microsoft.SharePoint.WorkflowActions.LogToHistoryListActivity.UserIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind2)));
            // 
            // workflowActivated
            // 
            System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
            activitybind3.Name = "Workflow1";
            activitybind3.Path = "workflowId";
            System.Workflow.Runtime.CorrelationToken correlationtoken2 = new System.Workflow.Runtime.CorrelationToken();
            correlationtoken2.Name = "workflowToken";
            correlationtoken2.OwnerActivityName = "Workflow1";
            this.workflowActivated.CorrelationToken = correlationtoken2;
            this.workflowActivated.EventName = "OnWorkflowActivated";
            this.workflowActivated.Name = "workflowActivated";
            System.Workflow.ComponentModel.ActivityBind activitybind6 = new System.Workflow.ComponentModel.ActivityBind();
            activitybind6.Name = "Workflow1";
            activitybind6.Path = "workflowProperties";
            this.workflowActivated.SetBinding(Microsoft.SharePoint.WorkflowActions.OnWorkflowActivated.WorkflowIdProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind3)));
            this.workflowActivated.SetBinding(Microsoft.SharePoint.WorkflowActions.OnWorkflowActivated.WorkflowPropertiesProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind6)));
            // 
            // Workflow1
            // 
            this.Activities.Add(this.workflowActivated);
            this.Activities.Add(this.logWorkflowStart);
            this.Activities.Add(this.ensureTaskContentType);
            this.Activities.Add(this.createTask);
            this.Activities.Add(this.whileActivity1);
            this.Activities.Add(this.completeTask);
            this.Activities.Add(this.logWorkflowEnd);
            this.Name = "Workflow1";
            this.CanModifyActivities = false;

        }

        #endregion

        private System.Workflow.Activities.WhileActivity whileActivity1;
        private System.Workflow.Activities.CodeActivity ensureTaskContentType;
        private Microsoft.SharePoint.WorkflowActions.CompleteTask completeTask;
        private Microsoft.SharePoint.WorkflowActions.LogToHistoryListActivity logWorkflowEnd;
        private Microsoft.SharePoint.WorkflowActions.OnTaskChanged taskChanged;
        private Microsoft.SharePoint.WorkflowActions.LogToHistoryListActivity logWorkflowStart;
        private Microsoft.SharePoint.WorkflowActions.CreateTaskWithContentType createTask;
        private Microsoft.SharePoint.WorkflowActions.OnWorkflowActivated workflowActivated;

    }
}
