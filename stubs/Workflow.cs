// Stands in for the Windows Workflow Foundation 3 engine (System.Workflow.ComponentModel, System.Workflow.Activities),
// which .NET 10 lacks, and for the part of WorkflowServiceHost that runs a workflow for a contract call. It runs a
// workflow in one go on the caller's thread: sequences, while loops, if-else (a branch without condition is the else)
// and code activities; an activity bind is resolved by its path on the root workflow. No designer, validation or persistence.
namespace System.Workflow.ComponentModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    public sealed class DependencyProperty
    {
        private static readonly Dictionary<(Type, string), DependencyProperty> registered = new Dictionary<(Type, string), DependencyProperty>();

        public string Name { get; private set; }
        internal object DefaultValue { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            var property = new DependencyProperty { Name = name, DefaultValue = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null };
            lock (registered)
            {
                registered[(ownerType, name)] = property;
            }
            return property;
        }

        public static DependencyProperty FromName(string name, Type ownerType)
        {
            for (var type = ownerType; type != null; type = type.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                lock (registered)
                {
                    if (registered.TryGetValue((type, name), out var property))
                    {
                        return property;
                    }
                }
            }
            return null;
        }
    }

    public sealed class ActivityBind
    {
        /// <summary>
        /// Name is stored but never read here. In WF3 it names the activity that Path starts from,
        /// whereas this stub always starts at the root.
        /// </summary>
        public string Name { get; set; }
        public string Path { get; set; }

        internal object GetRuntimeValue(Activity root)
        {
            object value = root;
            foreach (var name in Path.Split('.'))
            {
                value = value == null ? null : Access(value, name, false, null);
            }
            return value;
        }

        internal void SetRuntimeValue(Activity root, object value)
        {
            var names = Path.Split('.');
            object target = root;
            for (var i = 0; i < names.Length - 1; i++)
            {
                target = Access(target, names[i], false, null);
            }
            Access(target, names[names.Length - 1], true, value);
        }

        private static object Access(object target, string name, bool set, object value)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var property = target.GetType().GetProperty(name, flags);
            var field = property == null ? target.GetType().GetField(name, flags) : null;
            if (property == null && field == null)
            {
                throw new InvalidOperationException("No member " + name + " on " + target.GetType().Name + ".");
            }
            if (set)
            {
                if (property != null)
                {
                    property.SetValue(target, value);
                }
                else
                {
                    field.SetValue(target, value);
                }
                return null;
            }
            return property != null ? property.GetValue(target) : field.GetValue(target);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public void SetValue(DependencyProperty property, object value)
        {
            values[property] = value;
        }

        public void SetBinding(DependencyProperty property, ActivityBind bind)
        {
            values[property] = bind;
        }

        public object GetValue(DependencyProperty property)
        {
            if (!values.TryGetValue(property, out var value))
            {
                return property.DefaultValue;
            }
            var bind = value as ActivityBind;
            return bind == null ? value : bind.GetRuntimeValue((this as Activity)?.Root);
        }

        internal ActivityBind GetBinding(DependencyProperty property)
        {
            values.TryGetValue(property, out var value);
            return value as ActivityBind;
        }
    }

    public class Activity : DependencyObject
    {
        public string Name { get; set; }
        public CompositeActivity Parent { get; internal set; }

        internal Activity Root
        {
            get { return Parent == null ? this : Parent.Root; }
        }

        protected internal virtual void Execute()
        {
        }
    }

    public class ActivityCollection : Collection<Activity>
    {
        private readonly CompositeActivity owner;

        internal ActivityCollection(CompositeActivity owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Activity item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class CompositeActivity : Activity
    {
        public CompositeActivity()
        {
            Activities = new ActivityCollection(this);
        }

        public ActivityCollection Activities { get; private set; }
        /// <summary>
        /// This is only stored here: adding to Activities works whatever its value, while WF3
        /// throws when the collection is changed while it is false.
        /// </summary>
        protected bool CanModifyActivities { get; set; }

        protected internal override void Execute()
        {
            foreach (var activity in Activities)
            {
                activity.Execute();
            }
        }
    }

    public sealed class WorkflowParameterBinding : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(WorkflowParameterBinding));

        public string ParameterName { get; set; }
    }
}

namespace System.Workflow.Activities
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Workflow.ComponentModel;

    public class SequenceActivity : CompositeActivity
    {
    }

    public class SequentialWorkflowActivity : SequenceActivity
    {
    }

    public class CodeActivity : Activity
    {
        public event EventHandler ExecuteCode;

        protected internal override void Execute()
        {
            ExecuteCode?.Invoke(this, EventArgs.Empty);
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
            var e = new ConditionalEventArgs();
            Condition?.Invoke(activity, e);
            return e.Result;
        }
    }

    public class IfElseBranchActivity : SequenceActivity
    {
        public CodeCondition Condition { get; set; }
    }

    public class IfElseActivity : CompositeActivity
    {
        protected internal override void Execute()
        {
            Activities.Cast<IfElseBranchActivity>().FirstOrDefault(b => b.Condition == null || b.Condition.Evaluate(b))?.Execute();
        }
    }

    public class WhileActivity : CompositeActivity
    {
        public CodeCondition Condition { get; set; }

        protected internal override void Execute()
        {
            while (Condition.Evaluate(this))
            {
                base.Execute();
            }
        }
    }

    public class TypedOperationInfo
    {
        public Type ContractType { get; set; }
        public string Name { get; set; }
    }

    public class WorkflowServiceAttributes
    {
        public string ConfigurationName { get; set; }
        public string Name { get; set; }
    }

    public class ReceiveActivity : SequenceActivity
    {
        public static readonly DependencyProperty WorkflowServiceAttributesProperty = DependencyProperty.Register("WorkflowServiceAttributes", typeof(WorkflowServiceAttributes), typeof(ReceiveActivity));

        public bool CanCreateInstance { get; set; }
        public TypedOperationInfo ServiceOperationInfo { get; set; }
        public List<WorkflowParameterBinding> ParameterBindings { get; } = new List<WorkflowParameterBinding>();
    }
}

namespace System.ServiceModel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;

    /// <summary>
    /// Here this is a static helper that builds a DispatchProxy for a contract. In .NET Framework,
    /// WorkflowServiceHost is a ServiceHostBase subclass that opens endpoints and has no
    /// GetContractType or CreateService.
    /// </summary>
    public static class WorkflowServiceHost
    {
        public static Type GetContractType(Type workflowType)
        {
            return typeof(Activity).IsAssignableFrom(workflowType)
                ? Receives((Activity)Activator.CreateInstance(workflowType)).Select(r => r.ServiceOperationInfo?.ContractType).FirstOrDefault(c => c != null)
                : null;
        }

        public static object CreateService(Type workflowType, Type contractType)
        {
            var service = DispatchProxy.Create(contractType, typeof(WorkflowServiceProxy));
            ((WorkflowServiceProxy)service).WorkflowType = workflowType;
            return service;
        }

        internal static IEnumerable<ReceiveActivity> Receives(Activity activity)
        {
            var composite = activity as CompositeActivity;
            var children = composite == null ? Enumerable.Empty<ReceiveActivity>() : composite.Activities.SelectMany(Receives);
            return activity is ReceiveActivity receive ? new[] { receive }.Concat(children) : children;
        }
    }

    public class WorkflowServiceProxy : DispatchProxy
    {
        internal Type WorkflowType { get; set; }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var workflow = (Activity)Activator.CreateInstance(WorkflowType);
            var receive = WorkflowServiceHost.Receives(workflow).First(r => r.CanCreateInstance && r.ServiceOperationInfo.Name == method.Name);
            var parameters = method.GetParameters();
            for (var i = 0; i < parameters.Length; i++)
            {
                receive.ParameterBindings.FirstOrDefault(b => b.ParameterName == parameters[i].Name)?.GetBinding(WorkflowParameterBinding.ValueProperty).SetRuntimeValue(workflow, args[i]);
            }
            workflow.Execute();
            var result = receive.ParameterBindings.FirstOrDefault(b => b.ParameterName == "(ReturnValue)");
            return result?.GetBinding(WorkflowParameterBinding.ValueProperty).GetRuntimeValue(workflow);
        }
    }
}
