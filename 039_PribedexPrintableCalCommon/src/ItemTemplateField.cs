/*
 * An immutable pair of a field name and its description, both set only by the constructor,
 * unchecked.
 */
namespace Pribedex.PrintableCal.Common
{
    public class ItemTemplateField
    {
        public ItemTemplateField(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name
        {
            get;
        }

        public string Description
        {
            get;
        }
    }
}
