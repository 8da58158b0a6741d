// Stand-in for the Office add-in runtime's factories (Microsoft.Office.Tools, .Excel, .Word): the
// runtime comes with Office, which can't be had here. A host creates the factory for its program and
// hands it to the add-in's constructor; the factory keeps the ribbon factory and the task-pane
// collection it made, so the host can reach the add-in's ribbons and panes.
using System;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public abstract class Factory
    {
        private readonly RibbonFactory m_ribbonFactory = new RibbonFactory();

        public CustomTaskPaneCollection CustomTaskPanes { get; private set; }

        public RibbonFactory GetRibbonFactory() { return m_ribbonFactory; }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider,
            string primaryCookie, string identifier, object containerComponent)
        {
            CustomTaskPanes = new CustomTaskPaneCollection(() => ActiveWindow((AddInBase)containerComponent));
            return CustomTaskPanes;
        }

        public SmartTagCollection CreateSmartTagCollection(IServiceProvider serviceProvider, object hostItemProvider,
            string primaryCookie, string identifier, object containerComponent)
        {
            return new SmartTagCollection();
        }

        // The host window a new task pane goes to.
        internal abstract object ActiveWindow(AddInBase addIn);
    }
}

namespace Microsoft.Office.Tools.Excel
{
    public class ApplicationFactory : Factory
    {
        internal override object ActiveWindow(AddInBase addIn)
        {
            return addIn.HostObject<Microsoft.Office.Interop.Excel.Application>()?.ActiveWindow;
        }
    }
}

namespace Microsoft.Office.Tools.Word
{
    public class ApplicationFactory : Factory
    {
        internal override object ActiveWindow(AddInBase addIn)
        {
            return addIn.HostObject<Microsoft.Office.Interop.Word.Application>()?.ActiveWindow;
        }
    }
}
