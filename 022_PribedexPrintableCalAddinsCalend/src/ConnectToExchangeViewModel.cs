/*
 * Holds the settings and state for connecting to Exchange and runs the connection attempt. The
 * constructor prefills the mailbox, credentials and domain from the existing Exchange sources in
 * the calendar collection. ConnectCommand calls ExchangeServiceManager.Connect on a pool thread,
 * choosing an overload by whether default credentials are used and whether a server URL is known.
 * On success it stores the service and its URL and sets IsConnected. Failures become messages, and
 * some of them switch AutoDiscover off so the URL field can be shown. Other view models read
 * ExchangeService and MailboxName once connected.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Exchange.WebServices.Data;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    public class ConnectToExchangeViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts true and is turned off only after a failed attempt that asks for the Exchange Web
        /// Services URL.
        /// </summary>
        private bool _autoDiscover = true;
        private ICommand _connectCommand;
        private string _domain;
        private string _exchangeServerUrl;
        private bool _isConnected;
        private bool _isConnecting;
        private string _mailboxName;
        private string _password;
        private bool _useDefaultCredentials;
        private string _username;

        public ConnectToExchangeViewModel(ICalendarCollection calendars)
        {
            string mailboxName = "";
            bool useDefaultCredentials = true;
            string username = "";
            System.Security.SecureString password = null;
            string domain = "";

            // Every matching source overwrites the locals, so the last one in enumeration order
            // wins. With none, the defaults are default credentials, empty strings and a null
            // password.
            foreach (ExchangeSource calendar in calendars.Where(c => c.SourceName == ExchangeSource.SOURCE_NAME))
            {
                mailboxName = calendar.MailboxName;
                useDefaultCredentials = calendar.UseDefaultLogin;
                username = calendar.Username;
                password = calendar.Password;
                domain = calendar.Domain;
            }

            this.MailboxName = mailboxName;
            this.UseDefaultCredentials = useDefaultCredentials;
            this.Username = username;
            this.Password = password.ToInsecureString();
            this.Domain = domain;
        }

        public bool AutoDiscover
        {
            get => _autoDiscover;
            set
            {
                if (_autoDiscover != value)
                {
                    _autoDiscover = value;
                    RaisePropertyChanged(nameof(AutoDiscover));
                }
            }
        }

        /// <summary>
        /// Created on first access and then reused. The code before the await runs on the UI
        /// thread, the connect runs on a pool thread, and the code after the await resumes on the
        /// UI thread to reset the cursor and show messages.
        /// </summary>
        public ICommand ConnectCommand => _connectCommand ?? (_connectCommand = new RelayCommand(async () =>
            {
                bool showUrlField = false;
                string error = "";

                this.IsConnecting = true;
                Mouse.OverrideCursor = Cursors.Wait;

                await System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        if (this.UseDefaultCredentials)
                        {
                            this.ExchangeService = ExchangeServiceManager.Connect(this.MailboxName, this.MinExchangeVersion);
                        }
                        else
                        {
                            // With explicit credentials, no URL and a mailbox containing
                            // "onmicrosoft.com", the Office 365 EWS endpoint is filled in, so the
                            // URL overload below is used.
                            if (string.IsNullOrEmpty(this.ExchangeServerUrl) && this.MailboxName.Contains("onmicrosoft.com"))
                                ExchangeServerUrl = "https://outlook.office365.com/EWS/Exchange.asmx";

                            if (!string.IsNullOrEmpty(this.ExchangeServerUrl))
                            {
                                this.ExchangeService = ExchangeServiceManager.Connect(this.MailboxName, this.ExchangeServerUrl,
                                    this.Username, this.Password, this.Domain, this.MinExchangeVersion);
                            }
                            else
                            {
                                // Without a URL, the overload that takes no server address is
                                // used.
                                this.ExchangeService = ExchangeServiceManager.Connect(this.MailboxName, this.Username,
                                    this.Password, this.Domain, this.MinExchangeVersion);
                            }
                        }

                        // If Connect returns null, nothing is stored, IsConnected is unchanged and
                        // no error message is produced.
                        if (ExchangeService != null)
                        {
                            // Storing the resolved URL means a later attempt with explicit
                            // credentials takes the URL overload.
                            this.ExchangeServerUrl = ExchangeService.Url.AbsoluteUri;
                            IsConnected = true;
                        }
                    }
                    catch (Microsoft.Exchange.WebServices.Autodiscover.AutodiscoverRemoteException exception)
                    {
                        error = "An error occurred while attempting to connect to Microsoft Exchange:\n" +
                                "AutodiscoverRemoteException\n" + exception.Message + "\n\n" + exception.StackTrace;
                    }
                    catch (Microsoft.Exchange.WebServices.Autodiscover.AutodiscoverResponseException
                        exception)
                    {
                        error = "An error occurred while attempting to connect to Microsoft Exchange:\n" +
                                "AutodiscoverResponseException\n" + exception.Message + "\n\n" + exception.StackTrace;
                    }
                    catch (AutodiscoverLocalException)
                    {
                        error = "The Exchange Server could not be determined based on the specified mailbox name. Please enter the Exchange Web Services URL. Contact your system administrator for the URL.";
                        // Turning default credentials off moves the next attempt onto the
                        // explicit-credential path, and showUrlField later turns AutoDiscover off.
                        this.UseDefaultCredentials = false;
                        showUrlField = true;
                    }
                    catch (Exception exception)
                    {
                        // With explicit credentials and AutoDiscover on, the user is pointed to
                        // the URL field. Otherwise the box is shown straight away and error stays
                        // empty, so no second box appears below.
                        if (this.AutoDiscover && !this.UseDefaultCredentials)
                        {
                            error = "An error occurred while attempting to connect to Microsoft Exchange:\n" + exception.Message + "\n\nYou might be able to solve the problem by entering the Exchange Web Services URL. Contact your system administrator for the URL.";
                            showUrlField = true;
                        }
                        else
                        {
                            MessageBox.Show("An error occurred while attempting to connect to Microsoft Exchange:\n" + exception.Message,
                                "Error Connecting to Microsoft Exchange", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                });

                // Every exception is caught inside the task, so these lines always run after the
                // attempt.
                Mouse.OverrideCursor = null;
                this.IsConnecting = false;

                if (!string.IsNullOrEmpty(error))
                {
                    MessageBox.Show(error, "Error Connecting to Microsoft Exchange", MessageBoxButton.OK, MessageBoxImage.Information);
                }

                // Done after the message box, so the URL field appears once the user has read why
                // it is needed.
                if (showUrlField)
                    this.AutoDiscover = false;
            },
            () =>
            {
                // With default credentials only a mailbox is needed. Otherwise a username and a
                // non-empty password are also required, while Domain may stay empty.
                if (this.UseDefaultCredentials)
                    return !String.IsNullOrEmpty(this.MailboxName);

                return !String.IsNullOrEmpty(this.MailboxName) && !String.IsNullOrEmpty(this.Username) &&
                       this.Password?.Length > 0;
            }));

        public string Domain
        {
            get => _domain;
            set
            {
                if (_domain != value)
                {
                    _domain = value;
                    RaisePropertyChanged(nameof(Domain));
                }
            }
        }

        public string ExchangeServerUrl
        {
            get => _exchangeServerUrl;
            set
            {
                if (_exchangeServerUrl != value)
                {
                    _exchangeServerUrl = value;
                    RaisePropertyChanged(nameof(ExchangeServerUrl));
                }
            }
        }

        /// <summary>
        /// Null until a connection succeeds. It is assigned from the pool thread inside
        /// ConnectCommand.
        /// </summary>
        public ExchangeService ExchangeService { get; private set; }

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                if (_isConnected != value)
                {
                    _isConnected = value;
                    RaisePropertyChanged(nameof(IsConnected));
                }
            }
        }

        public bool IsConnecting
        {
            get => _isConnecting;
            set
            {
                if (_isConnecting != value)
                {
                    _isConnecting = value;
                    RaisePropertyChanged(nameof(IsConnecting));
                }
            }
        }

        public string MailboxName
        {
            get => _mailboxName;
            set
            {
                if (_mailboxName != value)
                {
                    _mailboxName = value;
                    RaisePropertyChanged(nameof(MailboxName));
                }
            }
        }

        /// <summary>
        /// Passed to every Connect overload. ConnectToExchangeWindow sets it, and otherwise it
        /// keeps the enum's default value.
        /// </summary>
        public ExchangeVersion MinExchangeVersion { get; set; }

        /// <summary>
        /// Held as a plain string so it can be bound and passed to Connect.
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                if (_password != value)
                {
                    _password = value;
                    RaisePropertyChanged(nameof(Password));
                }
            }
        }

        public bool UseDefaultCredentials
        {
            get => _useDefaultCredentials;
            set
            {
                if (_useDefaultCredentials != value)
                {
                    _useDefaultCredentials = value;
                    RaisePropertyChanged(nameof(UseDefaultCredentials));
                }
            }
        }

        public string Username
        {
            get => _username;
            set
            {
                if (_username != value)
                {
                    _username = value;
                    RaisePropertyChanged(nameof(Username));
                }
            }
        }
    }
}
