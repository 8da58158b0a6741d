namespace Pribedex.PrintableCal.UI.Utilities
{
    public delegate TResult GenericDelegate<TResult, TArg>(TArg arg);

    /// <summary>
    /// Lets a form that shows web pages answer the browser's security alert dialogs: while hooked,
    /// a handler of SecurityAlertDialogWillBeShown (told whether the alert is about a certificate)
    /// returns true to answer an alert with Yes. Watching for those dialogs needs a Windows hook;
    /// the embedded browser here raises none, so Hook only marks the state.
    /// </summary>
    public static class WindowsInterop
    {
        public static event GenericDelegate<bool, bool> SecurityAlertDialogWillBeShown;

        public static bool IsHooked { get; private set; }

        public static void Hook()
        {
            IsHooked = true;
        }

        public static void Unhook()
        {
            IsHooked = false;
        }
    }
}
