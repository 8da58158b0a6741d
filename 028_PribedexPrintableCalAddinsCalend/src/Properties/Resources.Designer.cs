namespace Pribedex.PrintableCal.Addins.CalendarSources.RememberTheMilkSource.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("Pribedex.PrintableCal.Addins.CalendarSources.RememberTheMilkSource.Properties.Resources", typeof(Resources).Assembly);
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

        internal static System.Drawing.Bitmap select_task_list {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("select_task_list", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap copy_address {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("copy_address", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap icalendar_button {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icalendar_button", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap remember_the_milk {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("remember_the_milk", resourceCulture)));
            }
        }
    }
}
