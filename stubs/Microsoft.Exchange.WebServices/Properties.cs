// Stand-in for property sets and schemas of Exchange Web Services (Microsoft.Exchange.WebServices.Data):
// the client library isn't served and a server can't be had here. The in-memory answers carry every
// property, so a PropertySet only records what was asked for.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum BasePropertySet
    {
        IdOnly,
        FirstClassProperties
    }

    public abstract class PropertyDefinitionBase
    {
        protected PropertyDefinitionBase(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    public sealed class PropertyDefinition : PropertyDefinitionBase
    {
        internal PropertyDefinition(string name) : base(name) { }
    }

    public sealed class PropertySet : IEnumerable<PropertyDefinitionBase>
    {
        private readonly List<PropertyDefinitionBase> _additional = new List<PropertyDefinitionBase>();

        public PropertySet(BasePropertySet basePropertySet)
        {
            BasePropertySet = basePropertySet;
        }

        public BasePropertySet BasePropertySet { get; }

        /// <summary>
        /// EWS throws on a null property and on a read-only set such as PropertySet.IdOnly; this
        /// stub checks neither and only skips a property that was already added.
        /// </summary>
        public void Add(PropertyDefinitionBase property)
        {
            if (!_additional.Contains(property))
                _additional.Add(property);
        }

        public IEnumerator<PropertyDefinitionBase> GetEnumerator() => _additional.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class FolderSchema
    {
        public static readonly PropertyDefinition DisplayName = new PropertyDefinition("DisplayName");
        public static readonly PropertyDefinition ChildFolderCount = new PropertyDefinition("ChildFolderCount");
        public static readonly PropertyDefinition ParentFolderId = new PropertyDefinition("ParentFolderId");
        public static readonly PropertyDefinition EffectiveRights = new PropertyDefinition("EffectiveRights");
    }

    public static class ItemSchema
    {
        public static readonly PropertyDefinition Subject = new PropertyDefinition("Subject");
        public static readonly PropertyDefinition Body = new PropertyDefinition("Body");
        public static readonly PropertyDefinition Categories = new PropertyDefinition("Categories");
    }

    public static class TaskSchema
    {
        public static readonly PropertyDefinition DueDate = new PropertyDefinition("DueDate");
        public static readonly PropertyDefinition StartDate = new PropertyDefinition("StartDate");
        public static readonly PropertyDefinition IsComplete = new PropertyDefinition("IsComplete");
        public static readonly PropertyDefinition IsRecurring = new PropertyDefinition("IsRecurring");
        public static readonly PropertyDefinition Recurrence = new PropertyDefinition("Recurrence");
    }
}
