/*
 * Hosts the Exchange calendar picker dialog. It binds an AddExchangeSourceViewModel built from the
 * given calendars and this window's dispatcher, and closes with DialogResult true on OK and false
 * on Cancel or a cancelled connection.
 */
using System;
using System.Windows;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    /// <summary>
    /// Interaction logic for AddExchangeSourceWindow.xaml
    /// </summary>
    public partial class AddExchangeSourceWindow : Window
    {
        public AddExchangeSourceWindow(ICalendarCollection calendars)
        {
            InitializeComponent();
            // The window's own Dispatcher is passed so that tree nodes marshal their collection
            // changes onto this window's UI thread.
            AddExchangeSourceViewModel model = new AddExchangeSourceViewModel(calendars, Dispatcher);
            this.DataContext = model;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ConnectControl_Cancelled(object sender, EventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ConnectControl_Connected(object sender, EventArgs e)
        {
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
