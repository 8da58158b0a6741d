namespace Pribedex.PrintableCal.Addins.CalendarSources.ToodledoSource.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Pribedex.PrintableCal.Addins.CalendarSources.ToodledoSource.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap enable_subscriptions {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("enable_subscriptions", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap copy_link {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("copy_link", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap toodledo {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("toodledo", resourceCulture)));
            }
        }
    }
}
