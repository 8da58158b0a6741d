// Stand-in for Word's Application (Microsoft.Office.Interop.Word): Word is a host program that
// can't be had here. It holds the open documents and their windows, and raises the application
// events the add-in subscribes to, with Word's delegate shapes.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public delegate void ApplicationEvents4_NewDocumentEventHandler(Document Doc);
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_WindowActivateEventHandler(Document Doc, Window Wn);
    public delegate void ApplicationEvents4_DocumentChangeEventHandler();

    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
            Windows = new Windows();
        }

        public event ApplicationEvents4_NewDocumentEventHandler NewDocument;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;

        /// <summary>
        /// A fixed value in this stub; Word reports its installed version.
        /// </summary>
        public string Version { get { return "16.0"; } }
        public WdAlertLevel DisplayAlerts { get; set; } = WdAlertLevel.wdAlertsAll;
        public Options Options { get; } = new Options();
        public Documents Documents { get; }
        public Windows Windows { get; }

        /// <summary>
        /// Null here when no document is open; Word throws a COMException instead.
        /// </summary>
        public Document ActiveDocument { get; internal set; }
        public Window ActiveWindow { get { return ActiveDocument?.ActiveWindow; } }
        public Selection Selection { get { return ActiveWindow?.Selection; } }

        internal void Activate(Document doc)
        {
            ActiveDocument = doc;
            if (doc != null)
                WindowActivate?.Invoke(doc, doc.ActiveWindow);
            DocumentChange?.Invoke();
        }

        internal void RaiseNewDocument(Document doc) { NewDocument?.Invoke(doc); }

        internal bool RaiseDocumentBeforeClose(Document doc)
        {
            bool cancel = false;
            DocumentBeforeClose?.Invoke(doc, ref cancel);
            return cancel;
        }
    }

    public class Documents : IEnumerable<Document>
    {
        private readonly Application m_application;
        private readonly List<Document> m_documents = new List<Document>();
        private int m_created;

        internal Documents(Application application) { m_application = application; }

        public int Count { get { return m_documents.Count; } }

        // A new blank document becomes the active one; Word raises NewDocument, then the
        // window's activation and DocumentChange.
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            // Template, NewTemplate, DocumentType and Visible are ignored here. Word bases the new
            // document on Template and hides its window when Visible is false.
            var doc = new Document(m_application, "Document" + (++m_created));
            m_documents.Add(doc);
            m_application.Windows.List.Add(doc.ActiveWindow);
            m_application.ActiveDocument = doc;
            m_application.RaiseNewDocument(doc);
            m_application.Activate(doc);
            return doc;
        }

        internal void Remove(Document doc)
        {
            m_documents.Remove(doc);
            m_application.Windows.List.Remove(doc.ActiveWindow);
            if (m_application.ActiveDocument == doc)
                m_application.Activate(m_documents.Count > 0 ? m_documents[m_documents.Count - 1] : null);
        }

        public IEnumerator<Document> GetEnumerator() { return m_documents.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Windows : IEnumerable<Window>
    {
        internal readonly List<Window> List = new List<Window>();

        public IEnumerator<Window> GetEnumerator() { return List.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Window
    {
        internal Window(Document document)
        {
            Document = document;
            Selection = new Selection(document);
        }

        public Document Document { get; }
        public Selection Selection { get; }
        public View View { get; } = new View();
        public bool Active { get { return Document.Application.ActiveWindow == this; } }
    }

    public class View
    {
        public bool TableGridlines { get; set; } = true;
    }

    public class Options
    {
        public bool Overtype { get; set; }
        public bool ReplaceSelection { get; set; } = true;
    }
}
