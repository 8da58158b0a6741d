/*
 * Dialog that builds a ConnectToExchangeViewModel from the calendar collection and a minimum
 * Exchange version, binds it, and closes with true when the connect control reports a connection
 * or false when it is cancelled. Callers read ConnectToExchange afterwards to reach the connected
 * service.
 */
using System;
using Microsoft.Exchange.WebServices.Data;
using System.Windows;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    /// <summary>
    /// Interaction logic for ConnectToExchangeWindow.xaml
    /// </summary>
    public partial class ConnectToExchangeWindow : Window
    {
        public ConnectToExchangeWindow(ICalendarCollection calendars, ExchangeVersion minVersion)
        {
            InitializeComponent();
            this.ConnectToExchange = new ConnectToExchangeViewModel(calendars);
            // Must be set before the connect command runs, because each Connect overload receives
            // it.
            this.ConnectToExchange.MinExchangeVersion = minVersion;
            this.DataContext = this.ConnectToExchange;
        }

        private void ConnectControl_Cancelled(object sender, EventArgs e)
        {
            // Dispatcher.Invoke lets these handlers run correctly even if the control raises its
            // events from a non-UI thread. On the UI thread the delegate runs directly.
            this.Dispatcher.Invoke(() =>
            {
                this.DialogResult = false;
                this.Close();
            });
        }

        private void ConnectControl_Connected(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.DialogResult = true;
                this.Close();
            });
        }

        public ConnectToExchangeViewModel ConnectToExchange { get; }
    }
}
