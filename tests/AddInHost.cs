using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace PrintableCal.Tests
{
    /// <summary>
    /// What the add-in tests' hosts share, as examples/ExcelHost and WordHost do it: the add-in
    /// started as the Office runtime starts it, its ribbon clicked, and the pane a click shows
    /// docked in a window.
    /// </summary>
    internal abstract class AddInHost : IServiceProvider, IDisposable
    {
        private readonly Microsoft.Office.Tools.Factory m_factory;
        private IEntryPoint m_addIn;
        private readonly Form m_window = new Form { Width = 500, Height = 800 };

        protected AddInHost(Microsoft.Office.Tools.Factory factory)
        {
            m_factory = factory;
        }

        /// <summary>
        /// The Office runtime's sequence: Initialize, InitializeDataBindings, FinishInitialization.
        /// </summary>
        protected void Start(IEntryPoint addIn)
        {
            m_addIn = addIn;
            m_addIn.Initialize(this);
            m_addIn.InitializeDataBindings();
            m_addIn.FinishInitialization();
            m_window.Show();
        }

        protected Microsoft.Office.Tools.CustomTaskPaneCollection Panes => m_factory.CustomTaskPanes;

        /// <summary>
        /// The pane to dock after a click, if any is visible.
        /// </summary>
        protected abstract Microsoft.Office.Tools.CustomTaskPane VisiblePane { get; }

        public abstract object GetService(Type serviceType);

        public RibbonBase RibbonBase => m_factory.GetRibbonFactory().Ribbons.Single();

        private IEnumerable<RibbonGroup> Groups => m_factory.GetRibbonFactory().Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups);

        public RibbonControl Ribbon(string name) => Groups.SelectMany(g => g.Items).First(c => c.Name == name);

        public string GroupLabel(string name) => Groups.First(g => g.Name == name).Label;

        /// <summary>
        /// A ribbon click; then the visible pane is docked in the window.
        /// </summary>
        public void Click(string name)
        {
            ((RibbonButton)Ribbon(name)).PerformClick();
            Microsoft.Office.Tools.CustomTaskPane pane = VisiblePane;
            if (pane != null && pane.Control.Parent != m_window)
            {
                m_window.Controls.Clear();
                pane.Control.Dock = DockStyle.Fill;
                m_window.Controls.Add(pane.Control);
            }
            Application.DoEvents();
        }

        public void ClickInPane(string text)
        {
            Find<Button>(b => b.Visible && b.Enabled && b.Text == text).PerformClick();
            Application.DoEvents();
        }

        public T Find<T>(Func<T, bool> match) where T : Control => Find(m_window, match);

        public static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                T found = child is T c && match(c) ? c : Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void Dispose()
        {
            m_addIn.OnShutdown();
            m_window.Dispose();
        }
    }
}
