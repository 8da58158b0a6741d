using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// WPF counterpart of ControlInstructions: an "Instructions" expander showing the Document of
    /// the InstructionsViewModel set as DataContext.
    /// </summary>
    public class InstructionsControl : UserControl
    {
        public event EventHandler Expanded;
        public event EventHandler Collapsed;

        public InstructionsControl()
        {
            var viewer = new FlowDocumentScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            viewer.SetBinding(FlowDocumentScrollViewer.DocumentProperty, new Binding("Document"));
            var expander = new Expander { Header = "Instructions", Content = viewer };
            expander.Expanded += (s, e) => Expanded?.Invoke(this, EventArgs.Empty);
            expander.Collapsed += (s, e) => Collapsed?.Invoke(this, EventArgs.Empty);
            Content = expander;
        }
    }
}
