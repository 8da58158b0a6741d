// Stand-in for Telerik's WPF controls (Telerik.Windows.Controls): the library can't be had here.
// Each control is the WPF control it resembles, with the members the windows' XAML sets.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class RadButton : Button
    {
    }

    public class ComboBoxItem : System.Windows.Controls.ComboBoxItem
    {
    }

    /// <summary>Shows its content, covered by BusyContent while IsBusy is true.</summary>
    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(RadBusyIndicator));

        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register(nameof(BusyContent), typeof(object), typeof(RadBusyIndicator));

        public RadBusyIndicator()
        {
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            var busy = new FrameworkElementFactory(typeof(ContentPresenter));
            busy.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(BusyContentProperty));
            var overlay = new FrameworkElementFactory(typeof(Border));
            overlay.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)));
            // The overlay shows as soon as IsBusy turns true; Telerik's indicator first waits for
            // its DisplayAfter delay.
            overlay.SetBinding(VisibilityProperty, new Binding(nameof(IsBusy))
                { RelativeSource = RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter() });
            overlay.AppendChild(busy);
            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(content);
            grid.AppendChild(overlay);
            Template = new ControlTemplate(typeof(RadBusyIndicator)) { VisualTree = grid };
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public object BusyContent
        {
            get => GetValue(BusyContentProperty);
            set => SetValue(BusyContentProperty, value);
        }
    }

    /// <summary>A password field: PasswordBox is sealed, so this control hosts one.</summary>
    public class RadPasswordBox : ContentControl
    {
        public static readonly RoutedEvent PasswordChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(PasswordChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadPasswordBox));

        private readonly PasswordBox m_box = new PasswordBox();

        public RadPasswordBox()
        {
            Content = m_box;
            m_box.PasswordChanged += (s, e) =>
            {
                e.Handled = true;
                RaiseEvent(new RoutedEventArgs(PasswordChangedEvent, this));
            };
        }

        public event RoutedEventHandler PasswordChanged
        {
            add => AddHandler(PasswordChangedEvent, value);
            remove => RemoveHandler(PasswordChangedEvent, value);
        }

        public string Password
        {
            get => m_box.Password;
            set => m_box.Password = value;
        }
    }
}
