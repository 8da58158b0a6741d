// Stand-in for Outlook's folders and item collections (Microsoft.Office.Interop.Outlook): Outlook is
// a host program that can't be had here. A folder holds its subfolders and items in memory;
// Items.Restrict filters with Outlook's filter syntax (see ItemFilter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class MAPIFolder
    {
        internal readonly List<object> ItemList = new List<object>();

        internal MAPIFolder(Store store, string name, OlItemType defaultItemType)
        {
            Store = store;
            Name = name;
            DefaultItemType = defaultItemType;
            Folders = new Folders(this);
        }

        public string EntryID { get; } = Guid.NewGuid().ToString("N").ToUpperInvariant();

        public string Name { get; set; }

        public OlItemType DefaultItemType { get; }

        public Store Store { get; }

        public Folders Folders { get; }

        public Items Items => new Items(this, ItemList);

        public CalendarSharing GetCalendarExporter()
        {
            if (DefaultItemType != OlItemType.olAppointmentItem)
                throw new COMException("The selected folder is not a calendar.");
            return new CalendarSharing(this);
        }
    }

    public class Folders : IEnumerable
    {
        private readonly MAPIFolder m_parent;
        private readonly List<MAPIFolder> m_list = new List<MAPIFolder>();

        internal Folders(MAPIFolder parent)
        {
            m_parent = parent;
        }

        public int Count => m_list.Count;

        public MAPIFolder this[object Index] => Collection.At(m_list, Index, f => f.Name);

        /// <summary>Type is the kind of default folder the new one is like; by default, its parent's kind.</summary>
        public MAPIFolder Add(string Name, object Type = null)
        {
            OlItemType itemType = m_parent.DefaultItemType;
            if (Type != null)
                itemType = (OlDefaultFolders)Convert.ToInt32(Type) == OlDefaultFolders.olFolderTasks ? OlItemType.olTaskItem : OlItemType.olAppointmentItem;
            var folder = new MAPIFolder(m_parent.Store, Name, itemType);
            m_list.Add(folder);
            return folder;
        }

        public IEnumerator GetEnumerator() => m_list.GetEnumerator();
    }

    public class Items : IEnumerable
    {
        private readonly MAPIFolder m_folder;
        private readonly List<object> m_list;

        internal Items(MAPIFolder folder, List<object> list)
        {
            m_folder = folder;
            m_list = list;
        }

        public int Count => m_list.Count;

        /// <summary>Adds a new item of the given OlItemType (by default the folder's) to the folder.</summary>
        public object Add(object Type = null)
        {
            var itemType = Type == null ? m_folder.DefaultItemType : (OlItemType)Convert.ToInt32(Type);
            object item = itemType == OlItemType.olTaskItem ? new TaskItem() : (object)new AppointmentItem();
            m_folder.ItemList.Add(item);
            return item;
        }

        /// <summary>The items that match a filter such as "[Start] &lt;= '1/31/2024' AND [End] &gt;= '1/1/2024'".</summary>
        public Items Restrict(string Filter)
        {
            Func<object, bool> match = ItemFilter.Parse(Filter);
            return new Items(m_folder, m_list.Where(match).ToList());
        }

        public IEnumerator GetEnumerator() => m_list.GetEnumerator();
    }
}
