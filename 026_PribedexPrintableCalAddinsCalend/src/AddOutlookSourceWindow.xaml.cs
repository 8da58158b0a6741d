/*
 * Dialog that lists Outlook calendars for selection. Its constructor builds
 * AddOutlookSourceViewModel, passing the window's Dispatcher; that view model connects to Outlook
 * and fills the tree before the window binds to it. OK and Cancel set DialogResult to true or
 * false and close. The hyperlink handler opens the link's absolute URI through ProcessUtils.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Pribedex.PrintableCal.Addins.CalendarSources.OutlookSource;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookSource;

/// <summary>
/// Interaction logic for AddOutlookSourceWindow.xaml
/// </summary>
public partial class AddOutlookSourceWindow : Window
{

    public AddOutlookSourceWindow(ICalendarCollection calendars, StringBuilder logBuilder, ICalendarSource? reconnect = null)
    {
        InitializeComponent();


        // Outlook is queried here, inside the constructor, so the window is not shown until the
        // tree is built or an error message is set.
        var model = new AddOutlookSourceViewModel(calendars, reconnect, Dispatcher, logBuilder);
        DataContext = model;


    }


    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        ProcessUtils.OpenWebPage(((Hyperlink)sender).NavigateUri.AbsoluteUri);

    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }
}
