/*
 * Code-behind for the dialog: it binds the supplied view model, reports acceptance through
 * DialogResult, and resizes the window when the instructions expand or collapse.
 */
using System.Windows;

namespace Pribedex.PrintableCal.Addins.CalendarSources.YahooCalendarSource
{
    public partial class AddYahooCalendarSourceWindow
    {
        public AddYahooCalendarSourceWindow(AddYahooCalendarSourceViewModel viewModel)
        {
            // DataContext is assigned before InitializeComponent, so bindings created while the
            // markup loads already resolve against the view model.
            DataContext = viewModel;

            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;

            Close();
        }

        private void InstructionsControl_Expanded(object sender, System.EventArgs e)
        {
            Height = 700;
        }

        private void InstructionsControl_Collapsed(object sender, System.EventArgs e)
        {
            Height = 300;
        }
    }
}
