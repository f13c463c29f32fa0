// Stand-in for the workflow runtime (WF3; Mono's System.Workflow assemblies are empty) and for
// SharePoint's workflow activities. A workflow runs its activities in sequence on a thread of its
// own, bindings resolved against the workflow; at OnTaskChanged it waits, in the host's memory,
// until SPWorkflowTask.AlterTask changes its task. Tasks and history entries go to the lists that
// the item's list names in its taskList and historyList attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using Microsoft.SharePoint.Workflow;

namespace System.Workflow.ComponentModel
{
    public enum ActivityExecutionStatus
    {
        Closed
    }

    public sealed class DependencyProperty
    {
        /// <summary>
        /// In this stub, Register ignores the name, the property type and the owner and records
        /// nothing. WF's Register records the property under its name and owner.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return new DependencyProperty();
        }
    }

    public class ActivityBind
    {
        public string Name { get; set; }
        public string Path { get; set; }
    }

    public class ActivityExecutionContext : IServiceProvider
    {
        readonly object service;

        internal ActivityExecutionContext(object service)
        {
            this.service = service;
        }

        public object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(service) ? service : null;
        }
    }

    public class Activity
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        readonly Dictionary<DependencyProperty, ActivityBind> bindings = new Dictionary<DependencyProperty, ActivityBind>();
        internal Activity Root;
        internal Guid InstanceId;

        public string Name { get; set; }
        public Guid WorkflowInstanceId { get { return Root.InstanceId; } }

        public void SetBinding(DependencyProperty dependencyProperty, ActivityBind bind)
        {
            bindings[dependencyProperty] = bind;
        }

        public object GetValue(DependencyProperty dependencyProperty)
        {
            ActivityBind bind;
            object value;
            if (bindings.TryGetValue(dependencyProperty, out bind))
                return Follow(bind.Path, false, null);
            return values.TryGetValue(dependencyProperty, out value) ? value : null;
        }

        public void SetValue(DependencyProperty dependencyProperty, object value)
        {
            ActivityBind bind;
            if (bindings.TryGetValue(dependencyProperty, out bind))
                Follow(bind.Path, true, value);
            else
                values[dependencyProperty] = value;
        }

        internal T Get<T>(DependencyProperty dependencyProperty)
        {
            object value = GetValue(dependencyProperty);
            return value == null ? default(T) : (T)value;
        }

        // Follows a path such as workflowProperties.OriginatorUser.ID through the workflow's fields
        // and properties; with set, it sets the last one.
        object Follow(string path, bool set, object value)
        {
            // In this stub, bind.Name is ignored, and every path starts at the workflow root. In
            // WF, Name first picks the activity that Path is then followed from.
            object target = Root;
            string[] names = path.Split('.');
            for (int i = 0; i < names.Length; i++)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo field = target.GetType().GetField(names[i], flags);
                PropertyInfo property = target.GetType().GetProperty(names[i], flags);
                if (set && i == names.Length - 1)
                {
                    if (field != null) field.SetValue(target, value);
                    else property.SetValue(target, value, null);
                    return null;
                }
                target = field != null ? field.GetValue(target) : property.GetValue(target, null);
            }
            return target;
        }

        internal virtual void SetRoot(Activity root)
        {
            Root = root;
        }

        protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }

        protected internal virtual ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
        {
            return ActivityExecutionStatus.Closed;
        }
    }

    public class CompositeActivity : Activity
    {
        public List<Activity> Activities { get; } = new List<Activity>();
        public bool CanModifyActivities { get; set; }

        internal override void SetRoot(Activity root)
        {
            base.SetRoot(root);
            foreach (Activity activity in Activities)
                activity.SetRoot(root);
        }

        /// <summary>
        /// Children are called directly, one after another on this thread, and Closed is returned
        /// at once. In WF, a composite schedules its children through the execution context and the
        /// runtime runs them.
        /// </summary>
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            foreach (Activity activity in Activities)
                activity.Execute(executionContext);
            return ActivityExecutionStatus.Closed;
        }
    }
}

namespace System.Workflow.Runtime
{
    public class CorrelationToken
    {
        public string Name { get; set; }
        public string OwnerActivityName { get; set; }
    }
}

namespace System.Workflow.Activities
{
    public class SequentialWorkflowActivity : CompositeActivity
    {
    }

    public class CodeActivity : Activity
    {
        public event EventHandler ExecuteCode;

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            ExecuteCode?.Invoke(this, EventArgs.Empty);
            return ActivityExecutionStatus.Closed;
        }
    }

    public class ConditionalEventArgs : EventArgs
    {
        public bool Result { get; set; }
    }

    public class CodeCondition
    {
        public event EventHandler<ConditionalEventArgs> Condition;

        internal bool Evaluate(Activity activity)
        {
            ConditionalEventArgs e = new ConditionalEventArgs();
            Condition?.Invoke(activity, e);
            return e.Result;
        }
    }

    public class WhileActivity : CompositeActivity
    {
        public CodeCondition Condition { get; set; }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // Each pass runs every child in order, whereas WF's WhileActivity holds a single child
            // activity.
            while (Condition.Evaluate(this))
                base.Execute(executionContext);
            return ActivityExecutionStatus.Closed;
        }
    }

    public class ExternalDataEventArgs : EventArgs
    {
    }
}

namespace Microsoft.SharePoint.Workflow
{
    public enum SPWorkflowHistoryEventType
    {
        WorkflowComment = 11
    }

    public class SPWorkflowActivationProperties
    {
        public SPWeb Web { get; internal set; }
        public SPListItem Item { get; internal set; }
        public SPList TaskList { get; internal set; }
        public Guid TaskListId { get; internal set; }
        public string Originator { get; internal set; }
        public SPUser OriginatorUser { get; internal set; }
    }

    public class SPWorkflowTaskProperties
    {
        public string AssignedTo { get; set; }
        public string Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public Hashtable ExtendedProperties { get; } = new Hashtable();
    }

    public interface ISharePointService
    {
        void LogToHistoryList(Guid workflowId, SPWorkflowHistoryEventType eventId, int userId, TimeSpan duration, string outcome, string description, string otherData);
    }

    public static class SPWorkflowTask
    {
        // Writes the values to the task and hands the change, keyed by field id, to the workflow
        // that waits for it; with fSynchronous, returns once the workflow has taken it.
        public static bool AlterTask(SPListItem task, Hashtable htData, bool fSynchronous)
        {
            Hashtable change = new Hashtable();
            foreach (DictionaryEntry entry in htData)
            {
                task[(string)entry.Key] = entry.Value;
                SPField field = task.ParentList.Fields.Find((string)entry.Key);
                change[field != null ? field.Id : entry.Key] = entry.Value;
            }
            task.Update();
            return SPWorkflow.Resume(new Guid((string)task["TaskId"]), change, fSynchronous);
        }
    }

    // A running workflow: the runtime's instance, and the service its activities log through.
    internal class SPWorkflow : ISharePointService
    {
        static readonly Dictionary<Guid, SPWorkflow> Waiting = new Dictionary<Guid, SPWorkflow>();
        readonly AutoResetEvent idle = new AutoResetEvent(false);
        readonly AutoResetEvent resumed = new AutoResetEvent(false);
        Hashtable change;
        internal SPWorkflowActivationProperties Properties;
        Guid historyListId;

        // Starts the workflow on the item as the current user, in the site's locale; returns once it
        // waits or has ended.
        internal static void Start(SPListItem item, Type workflowType)
        {
            SPWeb web = item.ParentList.ParentWeb;
            SPWorkflow workflow = new SPWorkflow();
            SPList tasks = AssociatedList(item.ParentList, "taskList", web);
            workflow.historyListId = AssociatedList(item.ParentList, "historyList", web).ID;
            workflow.Properties = new SPWorkflowActivationProperties
            {
                Web = web, Item = item, TaskList = tasks, TaskListId = tasks.ID,
                Originator = web.CurrentUser.LoginName, OriginatorUser = web.CurrentUser
            };
            Activity root = (Activity)Activator.CreateInstance(workflowType);
            root.SetRoot(root);
            root.InstanceId = Guid.NewGuid();
            CultureInfo culture = CultureInfo.CurrentCulture;
            new Thread(() => { Thread.CurrentThread.CurrentCulture = culture; workflow.Run(root); }) { IsBackground = true }.Start();
            workflow.idle.WaitOne();
        }

        internal static SPList AssociatedList(SPList list, string association, SPWeb web)
        {
            return web.Lists.TryGetList((string)list.Element.Attribute(association));
        }

        internal static IEnumerable<SPListItem> ItemsOf(SPList list, SPListItem item)
        {
            return list.Items.Cast<SPListItem>().Where(i => (string)i["WorkflowItemId"] == item.ID.ToString());
        }

        // The list as the content file has it now.
        internal SPList Fresh(Guid listId)
        {
            return new SPSite(Properties.Web.Url).RootWeb.Lists[listId];
        }

        void Run(Activity root)
        {
            ActivityExecutionContext context = new ActivityExecutionContext(this);
            try
            {
                root.Execute(context);
            }
            catch (Exception fault)
            {
                try
                {
                    root.HandleFault(context, fault);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            idle.Set();
        }

        internal Hashtable WaitForChange(Guid taskId)
        {
            lock (Waiting)
                Waiting[taskId] = this;
            idle.Set();
            resumed.WaitOne();
            return change;
        }

        internal static bool Resume(Guid taskId, Hashtable change, bool wait)
        {
            SPWorkflow workflow;
            lock (Waiting)
            {
                if (!Waiting.TryGetValue(taskId, out workflow))
                    return false;
                Waiting.Remove(taskId);
            }
            workflow.change = change;
            workflow.resumed.Set();
            if (wait)
                workflow.idle.WaitOne();
            return true;
        }

        internal SPListItem AddItem(Guid listId)
        {
            SPListItem item = Fresh(listId).AddItem();
            item["WorkflowItemId"] = Properties.Item.ID;
            return item;
        }

        public void LogToHistoryList(Guid workflowId, SPWorkflowHistoryEventType eventId, int userId, TimeSpan duration, string outcome, string description, string otherData)
        {
            // Duration and otherData are accepted but not written to the entry, while SharePoint
            // stores both in the history item.
            SPListItem entry = AddItem(historyListId);
            entry["WorkflowInstance"] = workflowId;
            entry["EventType"] = eventId;
            entry["User"] = userId;
            entry["Outcome"] = outcome;
            entry["Description"] = description;
            entry.Update();
        }

        internal static SPWorkflow Of(ActivityExecutionContext context)
        {
            return (SPWorkflow)context.GetService(typeof(ISharePointService));
        }
    }
}

namespace Microsoft.SharePoint.WorkflowActions
{
    public class OnWorkflowActivated : Activity
    {
        public static DependencyProperty WorkflowIdProperty = DependencyProperty.Register("WorkflowId", typeof(Guid), typeof(OnWorkflowActivated));
        public static DependencyProperty WorkflowPropertiesProperty = DependencyProperty.Register("WorkflowProperties", typeof(SPWorkflowActivationProperties), typeof(OnWorkflowActivated));

        public CorrelationToken CorrelationToken { get; set; }
        public string EventName { get; set; }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            SetValue(WorkflowIdProperty, WorkflowInstanceId);
            SetValue(WorkflowPropertiesProperty, SPWorkflow.Of(executionContext).Properties);
            return ActivityExecutionStatus.Closed;
        }
    }

    public class LogToHistoryListActivity : Activity
    {
        public static DependencyProperty HistoryOutcomeProperty = DependencyProperty.Register("HistoryOutcome", typeof(string), typeof(LogToHistoryListActivity));
        public static DependencyProperty UserIdProperty = DependencyProperty.Register("UserId", typeof(int), typeof(LogToHistoryListActivity));

        public TimeSpan Duration { get; set; }
        public SPWorkflowHistoryEventType EventId { get; set; }
        public string HistoryDescription { get; set; }
        public string OtherData { get; set; }
        public string HistoryOutcome { get { return Get<string>(HistoryOutcomeProperty); } set { SetValue(HistoryOutcomeProperty, value); } }
        public int UserId { get { return Get<int>(UserIdProperty); } set { SetValue(UserIdProperty, value); } }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            SPWorkflow.Of(executionContext).LogToHistoryList(WorkflowInstanceId, EventId, UserId, Duration, HistoryOutcome, HistoryDescription, OtherData);
            return ActivityExecutionStatus.Closed;
        }
    }

    public class CreateTaskWithContentType : Activity
    {
        public static DependencyProperty TaskIdProperty = DependencyProperty.Register("TaskId", typeof(Guid), typeof(CreateTaskWithContentType));
        public static DependencyProperty TaskPropertiesProperty = DependencyProperty.Register("TaskProperties", typeof(SPWorkflowTaskProperties), typeof(CreateTaskWithContentType));

        public event EventHandler MethodInvoking;
        public string ContentTypeId { get; set; }
        public CorrelationToken CorrelationToken { get; set; }
        public int ListItemId { get; set; }
        public HybridDictionary SpecialPermissions { get; set; }
        public Guid TaskId { get { return Get<Guid>(TaskIdProperty); } set { SetValue(TaskIdProperty, value); } }
        public SPWorkflowTaskProperties TaskProperties { get { return Get<SPWorkflowTaskProperties>(TaskPropertiesProperty); } set { SetValue(TaskPropertiesProperty, value); } }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            MethodInvoking?.Invoke(this, EventArgs.Empty);
            SPWorkflow workflow = SPWorkflow.Of(executionContext);
            // SpecialPermissions and TaskProperties.ExtendedProperties are not applied to the task
            // in this stub, whereas SharePoint sets the permissions and writes the extended
            // properties onto the new task.
            SPListItem task = workflow.AddItem(workflow.Properties.TaskListId);
            SPWorkflowTaskProperties properties = TaskProperties;
            task["TaskId"] = TaskId;
            task["ContentTypeId"] = task.ParentList.ContentTypes.BestMatch(new SPContentTypeId(ContentTypeId));
            task["Title"] = properties.Title;
            task["AssignedTo"] = properties.AssignedTo;
            task["StartDate"] = properties.StartDate.ToString("yyyy-MM-dd");
            task["DueDate"] = properties.DueDate.ToString("yyyy-MM-dd");
            task["Status"] = "Nicht begonnen";
            task.Update();
            ListItemId = task.ID;
            return ActivityExecutionStatus.Closed;
        }
    }

    public class OnTaskChanged : Activity
    {
        public static DependencyProperty AfterPropertiesProperty = DependencyProperty.Register("AfterProperties", typeof(SPWorkflowTaskProperties), typeof(OnTaskChanged));
        public static DependencyProperty TaskIdProperty = DependencyProperty.Register("TaskId", typeof(Guid), typeof(OnTaskChanged));

        public event EventHandler<ExternalDataEventArgs> Invoked;
        public SPWorkflowTaskProperties BeforeProperties { get; set; }
        public CorrelationToken CorrelationToken { get; set; }
        public string Executor { get; set; }
        public SPWorkflowTaskProperties AfterProperties { get { return Get<SPWorkflowTaskProperties>(AfterPropertiesProperty); } set { SetValue(AfterPropertiesProperty, value); } }
        public Guid TaskId { get { return Get<Guid>(TaskIdProperty); } set { SetValue(TaskIdProperty, value); } }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            Hashtable change = SPWorkflow.Of(executionContext).WaitForChange(TaskId);
            // Only ExtendedProperties is filled, keyed by field id where AlterTask found the
            // field. Title, AssignedTo and the dates stay at their defaults, and BeforeProperties
            // and Executor are never set, while SharePoint fills them from the task.
            SPWorkflowTaskProperties after = new SPWorkflowTaskProperties();
            foreach (DictionaryEntry entry in change)
                after.ExtendedProperties[entry.Key] = entry.Value;
            AfterProperties = after;
            Invoked?.Invoke(this, new ExternalDataEventArgs());
            return ActivityExecutionStatus.Closed;
        }
    }

    public class CompleteTask : Activity
    {
        public static DependencyProperty TaskIdProperty = DependencyProperty.Register("TaskId", typeof(Guid), typeof(CompleteTask));

        public CorrelationToken CorrelationToken { get; set; }
        public string TaskOutcome { get; set; }
        public Guid TaskId { get { return Get<Guid>(TaskIdProperty); } set { SetValue(TaskIdProperty, value); } }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            SPWorkflow workflow = SPWorkflow.Of(executionContext);
            SPListItem task = workflow.Fresh(workflow.Properties.TaskListId).Items.Cast<SPListItem>().First(i => (string)i["TaskId"] == TaskId.ToString());
            task["Status"] = "Abgeschlossen";
            task["TaskOutcome"] = TaskOutcome;
            task.Update();
            return ActivityExecutionStatus.Closed;
        }
    }
}
