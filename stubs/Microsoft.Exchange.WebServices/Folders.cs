// Stand-in for the folders of Exchange Web Services (Microsoft.Exchange.WebServices.Data): the client
// library isn't served and a server can't be had here. A Folder is a node of a StandInExchangeServer's
// in-memory tree; the objects a service hands out are copies bound to that service, sharing the node's
// children, items and user configurations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum WellKnownFolderName
    {
        MsgFolderRoot,
        Calendar,
        Tasks,
        PublicFoldersRoot
    }

    public enum FolderTraversal
    {
        Shallow
    }

    public sealed class Mailbox
    {
        public Mailbox(string smtpAddress)
        {
            Address = smtpAddress;
        }

        public string Address { get; }
    }

    public sealed class FolderId
    {
        public FolderId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public FolderId(WellKnownFolderName folderName, Mailbox mailbox = null)
        {
            FolderName = folderName;
            Mailbox = mailbox;
        }

        public string UniqueId { get; }

        public WellKnownFolderName? FolderName { get; }

        public Mailbox Mailbox { get; }
    }

    public class Folder
    {
        private readonly List<Folder> _children = new List<Folder>();
        private readonly List<Item> _items = new List<Item>();
        private readonly Dictionary<string, byte[]> _configurations = new Dictionary<string, byte[]>();

        /// <summary>A new, unsaved folder; add it below another with AddFolder.</summary>
        public Folder()
        {
            Id = new FolderId(Guid.NewGuid().ToString("N"));
        }

        public ExchangeService Service { get; private set; }

        public FolderId Id { get; }

        public FolderId ParentFolderId { get; private set; }

        public string DisplayName { get; set; }

        public int ChildFolderCount => _children.Count;

        internal IEnumerable<Item> StoredItems => _items;

        public FindFoldersResults FindFolders(FolderView view)
        {
            Folder folder = Service.Resolve(Id);
            return new FindFoldersResults(folder._children.Select(f => f.BoundTo(Service)).ToList(), view.Offset, view.PageSize);
        }

        /// <summary>Stand-in set-up: adds a subfolder (Folder, CalendarFolder or TasksFolder) and returns it.</summary>
        public T AddFolder<T>(T folder) where T : Folder
        {
            folder.ParentFolderId = Id;
            _children.Add(folder);
            return folder;
        }

        /// <summary>Stand-in set-up: stores an item (Appointment, Task) in this folder and returns it.</summary>
        public T AddItem<T>(T item) where T : Item
        {
            item.ParentFolderId = Id;
            _items.Add(item);
            return item;
        }

        /// <summary>Stand-in set-up: stores the XML data of the folder's user configuration of that name.</summary>
        public void SetUserConfiguration(string name, byte[] xmlData)
        {
            _configurations[name] = xmlData;
        }

        internal byte[] GetUserConfiguration(string name)
        {
            return _configurations.TryGetValue(name, out byte[] data) ? data : null;
        }

        internal IEnumerable<Folder> Descendants()
        {
            return _children.SelectMany(c => c.Descendants().Prepend(c));
        }

        internal Folder BoundTo(ExchangeService service)
        {
            var bound = (Folder)MemberwiseClone();
            bound.Service = service;
            return bound;
        }
    }

    public class CalendarFolder : Folder
    {
        public static CalendarFolder Bind(ExchangeService service, FolderId id, PropertySet propertySet)
        {
            Folder folder = service.Resolve(id);
            if (!(folder is CalendarFolder calendar))
                throw new ServiceLocalException("The folder type returned by the service (" + folder.GetType().Name +
                                                ") isn't compatible with the requested folder type (CalendarFolder).");
            return calendar;
        }
    }

    public class TasksFolder : Folder
    {
    }

    public sealed class FolderView
    {
        public FolderView(int pageSize)
        {
            PageSize = pageSize;
        }

        public int PageSize { get; set; }

        public int Offset { get; set; }

        /// <summary>Which properties to return; the in-memory answers always carry them all.</summary>
        public PropertySet PropertySet { get; set; }

        public FolderTraversal Traversal { get; set; }
    }

    public sealed class FindFoldersResults : IEnumerable<Folder>
    {
        internal FindFoldersResults(IList<Folder> all, int offset, int pageSize)
        {
            Folders = new Collection<Folder>(all.Skip(offset).Take(pageSize).ToList());
            TotalCount = all.Count;
            MoreAvailable = offset + Folders.Count < all.Count;
            NextPageOffset = MoreAvailable ? offset + Folders.Count : (int?)null;
        }

        public Collection<Folder> Folders { get; }

        public bool MoreAvailable { get; }

        public int? NextPageOffset { get; }

        public int TotalCount { get; }

        public IEnumerator<Folder> GetEnumerator() => Folders.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
