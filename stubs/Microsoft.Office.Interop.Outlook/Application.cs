// Stand-in for Outlook's Application, NameSpace, stores and categories (Microsoft.Office.Interop.Outlook):
// Outlook is a host program that can't be had here. Like Outlook, one instance runs per user: every
// Application made in this process shares one profile (NameSpace), which starts with one store
// holding an empty Calendar and Tasks folder. A test or host adds stores, folders and items through
// AddStore, Folders.Add, Items.Add and Categories.Add; Quit ends the instance and its profile.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class Application
    {
        private static NameSpace s_session;

        public NameSpace Session => s_session ?? (s_session = new NameSpace());

        public NameSpace GetNamespace(string Type)
        {
            if (Type != "MAPI")
                throw new COMException("Unknown namespace type: " + Type);
            return Session;
        }

        public void Quit()
        {
            s_session = null;
        }
    }

    public class NameSpace
    {
        internal NameSpace()
        {
            AddStore("Outlook Data File");
        }

        public Stores Stores { get; } = new Stores();

        /// <summary>The default (first) store's folder of that type.</summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) => Stores[1][FolderType];

        /// <summary>Adds a store under the given display name, with its own Calendar and Tasks folders.</summary>
        public Store AddStore(object Store)
        {
            var store = new Store(Convert.ToString(Store));
            Stores.List.Add(store);
            return store;
        }
    }

    public class Stores : IEnumerable
    {
        internal readonly List<Store> List = new List<Store>();

        public int Count => List.Count;

        public Store this[object Index] => Collection.At(List, Index, s => s.DisplayName);

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public class Store
    {
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> m_defaultFolders = new Dictionary<OlDefaultFolders, MAPIFolder>();

        internal Store(string displayName)
        {
            DisplayName = displayName;
            m_defaultFolders[OlDefaultFolders.olFolderCalendar] = new MAPIFolder(this, "Calendar", OlItemType.olAppointmentItem);
            m_defaultFolders[OlDefaultFolders.olFolderTasks] = new MAPIFolder(this, "Tasks", OlItemType.olTaskItem);
        }

        public string DisplayName { get; }

        public Categories Categories { get; } = new Categories();

        /// <summary>
        /// The store's default folder of a type. The code reaches it late-bound, as a property
        /// taking the folder type (InvokeMember with GetProperty), so it is that property here.
        /// </summary>
        [IndexerName("GetDefaultFolder")]
        public MAPIFolder this[OlDefaultFolders FolderType] =>
            m_defaultFolders.TryGetValue(FolderType, out MAPIFolder folder) ? folder : throw new COMException("The store has no such default folder.");
    }

    public class Categories : IEnumerable
    {
        private readonly List<Category> m_list = new List<Category>();

        public int Count => m_list.Count;

        public Category this[object Index] => Collection.At(m_list, Index, c => c.Name);

        public Category Add(string Name, OlCategoryColor Color = OlCategoryColor.olCategoryColorNone)
        {
            var category = new Category { Name = Name, Color = Color };
            m_list.Add(category);
            return category;
        }

        public IEnumerator GetEnumerator() => m_list.GetEnumerator();
    }

    public class Category
    {
        internal Category() { }

        public string Name { get; set; }

        public OlCategoryColor Color { get; set; }
    }

    /// <summary>Outlook's collections count from 1 and take a position or a name.</summary>
    internal static class Collection
    {
        public static T At<T>(List<T> list, object index, Func<T, string> name)
        {
            if (index is string key)
                return list.Find(x => string.Equals(name(x), key, StringComparison.CurrentCultureIgnoreCase)) ?? throw new COMException("The object could not be found.");
            int position = Convert.ToInt32(index);
            if (position < 1 || position > list.Count)
                throw new COMException("Array index out of bounds.");
            return list[position - 1];
        }
    }
}
