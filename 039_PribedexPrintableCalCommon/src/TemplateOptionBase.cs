using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// An option of a template; the subclasses set Label, Value and the dependency in their
    /// constructors.
    /// </summary>
    public class TemplateOptionBase : ITemplateOption
    {
        /// <summary>
        /// DefaultValue is fixed here and only subclasses can change it; IsDefault and ResetValue
        /// both compare or copy against it.
        /// </summary>
        public TemplateOptionBase(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public string Label { get; set; }

        public object Value { get; set; }

        public object DefaultValue { get; protected set; }

        public bool IsPersistent { get; set; }

        public string DependencyLabel { get; set; }

        public object DependencyValue { get; set; }

        /// <summary>
        /// object.Equals compares boxed values by value, so a Value of a boxed true matches a boxed
        /// default of true; null equals null.
        /// </summary>
        public virtual bool IsDefault
        {
            get { return Equals(DefaultValue, Value); }
        }

        public virtual void ResetValue()
        {
            Value = DefaultValue;
        }
    }

    public class TemplateOptionCheckbox : TemplateOptionBase
    {
        /// <summary>
        /// Value starts at the default, so a new option reports IsDefault.
        /// </summary>
        public TemplateOptionCheckbox(string label, bool defaultValue = true, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue)
        {
            Label = label;
            Value = defaultValue;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }

        /// <summary>
        /// For a dependent option that is always persistent.
        /// </summary>
        public TemplateOptionCheckbox(string label, bool defaultValue, string dependencyLabel, object dependencyValue) :
            this(label, defaultValue, true, dependencyLabel, dependencyValue) { }
    }

    public class TemplateOptionDate : TemplateOptionBase
    {
        public TemplateOptionDate(string label, System.DateTime defaultValue, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue)
        {
            Label = label;
            Value = defaultValue;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }
    }
}
