/*
 * Keeps one shared, process-wide list of categories, looked up and merged by name, ignoring case
 * under the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    public static class Categories
    {
        public static IList<ICategory> Collection { get;  } = new List<ICategory>();

        public static ICategory GetCategory(string name)
        {
            // Returns null when no category matches the name.
            return Collection.FirstOrDefault(x => x.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
        }

        public static void Update(IList<ICategory> categories)
        {
            foreach (var category in categories)
            {
                var existingCategory = Collection.FirstOrDefault(x => x.Name.Equals(category.Name, StringComparison.CurrentCultureIgnoreCase));
                // Unknown names are appended; a known category keeps its place and identity and
                // only takes the incoming appearance.
                if (existingCategory == null)
                {
                    Collection.Add(category);
                }
                else
                {
                    existingCategory.Appearance = category.Appearance;
                }
            }
        }
    }
}
