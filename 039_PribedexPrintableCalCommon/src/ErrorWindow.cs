/*
 * WPF window that shows the given error message and closes when its close button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// Interaction logic for ErrorWindow.xaml
    /// </summary>
    public partial class ErrorWindow : Window
    {
        public ErrorWindow(string errorText)
        {
            // Must run first, because it creates the XAML-declared ErrorTextBlock that the next
            // line uses.
            InitializeComponent();

            ErrorTextBlock.Text = errorText;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
