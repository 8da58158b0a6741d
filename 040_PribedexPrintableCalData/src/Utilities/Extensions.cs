/*
 * Writes program settings and the calendar list to disk as protocol buffer files, creating the
 * target folder first. Settings go to the roaming data folder and are tried twice, with any second
 * failure swallowed. Calendars go to the local data folder in a single attempt, so their I/O
 * errors reach the caller.
 */
using System.IO;
using System.Threading.Tasks;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Data.Utilities
{
    public static class Extensions
    {

        public static void Save(this ProgramSettings settings)
        {
            try
            {
                SaveProgramSettings(settings);
            }
            catch
            {
                try
                {
                    // Blocks the calling thread for 500 ms before the one retry.
                    Task.Delay(500).GetAwaiter().GetResult();
                    SaveProgramSettings(settings);
                }
                catch
                {
                    // Oh, well, failed the second time, so just give up.
                }
            }
        }

        public static void Save(this Calendars calendars)
        {
            // Save the calendars file in the local data folder.

            if (!Directory.Exists(FileUtils.LocalDataPath))
            {
                Directory.CreateDirectory(FileUtils.LocalDataPath);
            }

            // Opening with append false truncates any existing file. protobuf writes straight to
            // BaseStream, so the writer's own buffer holds nothing of the data.
            using (StreamWriter sw = new StreamWriter(FileUtils.CalendarsDataFile, false))
            {
                ProtoBuf.Serializer.Serialize<Calendars>(sw.BaseStream, calendars);
                sw.Flush();
                sw.Close();
            }
        }

        private static void SaveProgramSettings(ProgramSettings settings)
        {
            // Save the settings file in the roaming data folder.
            if (!Directory.Exists(FileUtils.RoamingDataPath))
            {
                Directory.CreateDirectory(FileUtils.RoamingDataPath);
            }

            using (StreamWriter sw = new StreamWriter(FileUtils.SettingsDataFile, false))
            {
                ProtoBuf.Serializer.Serialize<ProgramSettings>(sw.BaseStream, settings);
                sw.Flush();
                sw.Close();
            }
        }

    }
}
