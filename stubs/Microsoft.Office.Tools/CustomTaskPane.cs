// Stand-in for the Office add-in runtime's custom task panes (Microsoft.Office.Tools): the runtime
// comes with Office, which can't be had here. A pane holds the add-in's control for one host window;
// a host docks the visible panes' controls beside its document view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Tools
{
    public class CustomTaskPane : IDisposable
    {
        private bool m_visible;

        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
            Width = control.Width;
        }

        public event EventHandler VisibleChanged;

        public UserControl Control { get; }
        public string Title { get; }
        public object Window { get; }
        public int Width { get; set; }

        public bool Visible
        {
            get { return m_visible; }
            set
            {
                if (m_visible == value)
                    return;
                m_visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose() { VisibleChanged = null; }
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
    {
        private readonly List<CustomTaskPane> m_panes = new List<CustomTaskPane>();
        private readonly Func<object> m_activeWindow;

        internal CustomTaskPaneCollection(Func<object> activeWindow) { m_activeWindow = activeWindow; }

        public int Count { get { return m_panes.Count; } }
        public CustomTaskPane this[int index] { get { return m_panes[index]; } }

        // A new pane is hidden, and belongs to the given window or else the host's active one.
        public CustomTaskPane Add(UserControl control, string title, object window = null)
        {
            var pane = new CustomTaskPane(control, title, window ?? m_activeWindow());
            m_panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane)
        {
            customTaskPane.Dispose();
            return m_panes.Remove(customTaskPane);
        }

        public void RemoveAt(int index) { Remove(m_panes[index]); }

        public void BeginInit() { }
        public void EndInit() { }

        public void Dispose()
        {
            foreach (CustomTaskPane pane in m_panes)
                pane.Dispose();
            m_panes.Clear();
        }

        public IEnumerator<CustomTaskPane> GetEnumerator() { return m_panes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    // Smart tags are not used by the add-ins; the collection only takes part in the start sequence.
    public class SmartTagCollection : IDisposable
    {
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { }
    }
}
