/*
 * Hosts the add-source dialog and binds it to the view model. It closes with a true result on OK
 * and switches between two fixed heights as the instructions panel expands or collapses.
 */
using System.Windows;

namespace Pribedex.PrintableCal.Addins.CalendarSources.RememberTheMilkSource
{
    /// <summary>
    /// Interaction logic for AddRtmSourceWindow.xaml
    /// </summary>
    public partial class AddRtmSourceWindow : Window
    {
        public AddRtmSourceWindow(AddRtmSourceViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // A caller using ShowDialog receives true and can then read the view model's Url.
            DialogResult = true;
            Close();
        }

        private void InstructionsControl_Expanded(object sender, System.EventArgs e)
        {
            // The fixed height makes room for the expanded instructions.
            Height = 700;
        }

        private void InstructionsControl_Collapsed(object sender, System.EventArgs e)
        {
            Height = 220;
        }
    }
}
