/*
 * Value struct holding one update check's result: availability, both versions, error text.
 */
using System;

namespace Pribedex.PrintableCal.Data.Utilities
{
    public struct UpdateInfo
    {
        public bool UpdateIsAvailable;
        public Version AvailableVersion;
        public Version CurrentVersion;
        public string ErrorMessage;
    }
}
