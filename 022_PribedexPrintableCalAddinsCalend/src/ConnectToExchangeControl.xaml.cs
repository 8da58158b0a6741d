/*
 * Hosts the Exchange connection form and reports Cancel clicks and the view model's connection
 * changes to its host through two events. WPF's PasswordBox.Password can't be data-bound, so the
 * password is synced by hand in both directions: typed edits go into the view model, and the view
 * model's Password changes come back into the box. Each handler casts DataContext to
 * ConnectToExchangeViewModel, so any other DataContext makes it throw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pribedex.PrintableCal.Common;
using System.ComponentModel;
using System.Windows.Threading;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    /// <summary>
    /// Interaction logic for ConnectToExchangeControl.xaml
    /// </summary>
    public partial class ConnectToExchangeControl : UserControl
    {
        public ConnectToExchangeControl()
        {
            InitializeComponent();
        }

        public event EventHandler Cancelled;

        public event EventHandler Connected;

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Cancelled?.Invoke(this, null);
        }

        private void ConnectToExchangeViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Password")
            {
                ConnectToExchangeViewModel thisViewModel = (ConnectToExchangeViewModel)DataContext;
                // Writing the box raises PasswordChanged, which copies the same value back into
                // the view model.
                PasswordBox.Password = thisViewModel.Password;
            }
            else if (e.PropertyName == "IsConnected")
            {
                // Fires on every IsConnected notification, whether the value became true or false.
                Connected?.Invoke(this, null);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            ProcessUtils.OpenWebPage(((System.Windows.Documents.Hyperlink)sender).NavigateUri.AbsoluteUri);
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ConnectToExchangeViewModel thisViewModel = (ConnectToExchangeViewModel)DataContext;
            thisViewModel.Password = PasswordBox.Password;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ConnectToExchangeViewModel thisViewModel = (ConnectToExchangeViewModel)DataContext;
            thisViewModel.PropertyChanged += ConnectToExchangeViewModel_PropertyChanged;
            // Seeds the box with any password the new view model already holds.
            PasswordBox.Password = thisViewModel.Password;
        }
    }
}
