/*
 * Reads a desktop calendar program's saved data for import. It finds the program's data folder
 * from a settings XML file and turns Infragistics or stored appearance values into IAppearance
 * objects. It finds calendar owners and appointment IDs through the serializable data kept in each
 * Tag. ImportCategories prefers a Protocol Buffers categories file over an older XML one, and asks
 * the user for a folder when neither file is in the found folder. LoadCalendarInfo asks a running
 * copy of the program to save, polls the newer of two data files until its write time changes, and
 * then loads a temporary copy into the UltraCalendarInfo.
 */
using Infragistics.Win.UltraWinSchedule;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.Applications.Vueminder.Data;
using HorizontalAlignment = Pribedex.PrintableCal.Interfaces.HorizontalAlignment;

namespace Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource
{
    public class VueMinderUtils
    {
        /// <summary>
        /// Static cache shared by every call through DefaultVueMinderDataFolder. An empty string
        /// means no folder has been found yet, so the settings file is read again on each access
        /// until a non-empty value turns up.
        /// </summary>
        private static string _saveDataLocation = "";

        public VueMinderUtils()
        {
        }

        public static string DefaultVueMinderDataFolder
        {
            get
            {
                if (_saveDataLocation.Length == 0)
                {
                    // The settings file sits at a fixed path under the user's local application
                    // data folder. If it is missing, the property returns the empty cached string.
                    string settingsFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        @"PribeDex\VueMinder\ProgramSettings.xml");

                    if (File.Exists(settingsFile))
                    {
                        using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(settingsFile))
                        {
                            // With a null XmlResolver the reader fetches no external resources,
                            // such as DTDs, named by the file.
                            reader.XmlResolver = null;
                            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;

                            while (reader.Read())
                            {
                                // Scans each node's attributes. The first attribute named
                                // SaveDataLocation with a non-empty value, anywhere in the
                                // document, is kept, and the loop condition stops further scanning
                                // once it is set.
                                while (reader.MoveToNextAttribute() && _saveDataLocation.Length == 0)
                                {
                                    if (reader.Name == "SaveDataLocation")
                                    {
                                        // ReadAttributeValue moves into the attribute's text node,
                                        // whose Value is the attribute text. An empty value leaves
                                        // the cache empty, and the search goes on.
                                        reader.ReadAttributeValue();
                                        _saveDataLocation = reader.Value;
                                    }
                                }
                                // Ends the outer read loop as soon as a value is found, so the
                                // rest of the file is not read.
                                if (_saveDataLocation.Length > 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                return _saveDataLocation;
            }
        }

        /// <summary>
        /// Only DefaultableBoolean.True sets a font flag, so Default and False both become false.
        /// BackColor2 becomes the border color. Convert.ToInt32 rounds the float point size to the
        /// nearest integer, with halves going to the even neighbour, so 10.5 gives 10 and 11.5
        /// gives 12.
        /// </summary>
        public static IAppearance AppearanceSettingsFromAppearance(Infragistics.Win.AppearanceBase appearance)
        {
            Common.Appearance appearanceSettings = new Common.Appearance()
            {
                BackgroundColor =  appearance.BackColor,
                BorderColor = appearance.BackColor2,
                ForeColor = appearance.ForeColor,
                IsBold = appearance.FontData.Bold == Infragistics.Win.DefaultableBoolean.True,
                IsItalic = appearance.FontData.Italic == Infragistics.Win.DefaultableBoolean.True,
                IsUnderline = appearance.FontData.Underline == Infragistics.Win.DefaultableBoolean.True,
                FontName = appearance.FontData.Name,
                FontSize = Convert.ToInt32(appearance.FontData.SizeInPoints),
                HorizontalAlignment = ConvertToHorizontalAlignment(appearance.TextHAlign)
            };

            return appearanceSettings;
        }

        /// <summary>
        /// Builds an Appearance from stored ARGB integers. As in the Infragistics overload, the
        /// second back color serves as the border color.
        /// </summary>
        public static IAppearance AppearanceSettingsFromAppearance(AppearanceData appearance)
        {
            Common.Appearance appearanceSettings = new Common.Appearance()
            {
                BackgroundColor = System.Drawing.Color.FromArgb(appearance.BackColorArgb1),
                BorderColor = System.Drawing.Color.FromArgb(appearance.BackColorArgb2),
                ForeColor = System.Drawing.Color.FromArgb(appearance.FontColorArgb),
                IsBold = appearance.Bold,
                IsItalic = appearance.Italic,
                IsUnderline = appearance.Underline,
                FontName = appearance.FontName,
                FontSize = appearance.FontSize,
                HorizontalAlignment = ConvertToHorizontalAlignment(appearance.TextAlign)
            };

            return appearanceSettings;
        }

        /// <summary>
        /// Default and any HAlign value not listed in the switch map to Left.
        /// </summary>
        public static HorizontalAlignment ConvertToHorizontalAlignment(Infragistics.Win.HAlign hAlign)
        {
            HorizontalAlignment textAlign = HorizontalAlignment.Left;
            switch (hAlign)
            {
                case Infragistics.Win.HAlign.Center:
                    textAlign = HorizontalAlignment.Center;
                    break;
                case Infragistics.Win.HAlign.Default:
                case Infragistics.Win.HAlign.Left:
                    textAlign = HorizontalAlignment.Left;
                    break;
                case Infragistics.Win.HAlign.Right:
                    textAlign = HorizontalAlignment.Right;
                    break;
            }

            return textAlign;
        }

        /// <summary>
        /// Values not listed keep the Left default.
        /// </summary>
        public static HorizontalAlignment ConvertToHorizontalAlignment(TextAlignment hAlign)
        {
            HorizontalAlignment textAlign = HorizontalAlignment.Left;
            switch (hAlign)
            {
                case TextAlignment.LEFT:
                    textAlign = HorizontalAlignment.Left;
                    break;
                case TextAlignment.CENTER:
                    textAlign = HorizontalAlignment.Center;
                    break;
                case TextAlignment.RIGHT:
                    textAlign = HorizontalAlignment.Right;
                    break;
            }

            return textAlign;
        }

        /// <summary>
        /// Searches in two passes. The first pass matches the CalendarID inside an event, task or
        /// note calendar Tag, in collection order. The second pass runs only when the first finds
        /// nothing, and compares each owner's Key. A Tag match wins even if another owner has
        /// calendarId as its Key. The method returns null when neither pass matches.
        /// </summary>
        public static Owner GetCalendar(UltraCalendarInfo calendarInfo, string calendarId)
        {
            Owner calendar = null;
            foreach (Owner owner in calendarInfo.Owners)
            {
                if (owner.Tag is SerializableCalendarData &&
                ((SerializableCalendarData)owner.Tag).Data.CalendarID == calendarId)
                {
                    calendar = owner;
                    break;
                }
                else if (owner.Tag is SerializableTaskCalendarData &&
                ((SerializableTaskCalendarData)owner.Tag).Data.CalendarID == calendarId)
                {
                    calendar = owner;
                    break;
                }
                else if (owner.Tag is SerializableNoteCalendarData &&
                ((SerializableNoteCalendarData)owner.Tag).Data.CalendarID == calendarId)
                {
                    calendar = owner;
                    break;
                }
            }

            // This fallback catches owners whose Tag holds none of the three data types, or whose
            // Tag ID differs from the Key.
            if (calendar == null)
            {
                foreach (Owner owner in calendarInfo.Owners)
                {
                    if (owner.Key == calendarId)
                    {
                        calendar = owner;
                        break;
                    }
                }
            }

            return calendar;
        }

        /// <summary>
        /// Returns null for a null owner, or when the Tag is not event-calendar data, as with task
        /// and note calendars.
        /// </summary>
        public static CalendarData GetCalendarData(Infragistics.Win.UltraWinSchedule.Owner calendar)
        {
            CalendarData calendarData = null;
            if (calendar != null && calendar.Tag != null &&
                calendar.Tag is SerializableCalendarData)
            {
                calendarData = ((SerializableCalendarData)calendar.Tag).Data;
            }

            return calendarData;
        }

        /// <summary>
        /// Returns the UID from event, note or task data in the Tag. Any other Tag, including null,
        /// gives an empty string.
        /// </summary>
        public static string GetId(Appointment appointment)
        {
            string id = "";
            if (appointment.Tag is SerializableEventData)
            {
                id = ((SerializableEventData)appointment.Tag).Data.UID;
            }
            else if (appointment.Tag is SerializableNoteData)
            {
                id = ((SerializableNoteData)appointment.Tag).Data.UID;
            }
            else if (appointment.Tag is SerializableTaskData)
            {
                id = ((SerializableTaskData)appointment.Tag).Data.UID;
            }

            return id;
        }

        /// <summary>
        /// Returns null unless the owner's Tag holds note calendar data.
        /// </summary>
        public static NoteCalendarData GetNoteCalendarData(Infragistics.Win.UltraWinSchedule.Owner calendar)
        {
            NoteCalendarData calendarData = null;
            if (calendar != null && calendar.Tag != null &&
                calendar.Tag is SerializableNoteCalendarData)
            {
                calendarData = ((SerializableNoteCalendarData)calendar.Tag).Data;
            }

            return calendarData;
        }

        /// <summary>
        /// Returns null unless the owner's Tag holds task calendar data.
        /// </summary>
        public static TaskCalendarData GetTaskCalendarData(Infragistics.Win.UltraWinSchedule.Owner calendar)
        {
            TaskCalendarData calendarData = null;
            if (calendar != null && calendar.Tag != null &&
                calendar.Tag is SerializableTaskCalendarData)
            {
                calendarData = ((SerializableTaskCalendarData)calendar.Tag).Data;
            }

            return calendarData;
        }

        /// <summary>
        /// When neither categories file exists, the result depends on the dialog. A folder without
        /// either file shows a message and returns null. A cancelled dialog falls through and
        /// returns an empty list. An empty cached data folder makes both paths relative to the
        /// working directory.
        /// </summary>
        public static List<ICategory> ImportCategories()
        {
            string dataFolder = DefaultVueMinderDataFolder;
            string filename = Path.Combine(dataFolder, "categories.bin");
            string legacyFilename = Path.Combine(dataFolder, "categories.xml");

            // A folder picker is shown only when the configured folder lacks both files. The
            // chosen folder is used for this call and is not stored in the cache.
            if (!File.Exists(filename) && !File.Exists(legacyFilename))
            {
                using (var dialog = new FolderBrowserDialog())
                {
                    dialog.Description = "Select the VueMinder data folder. The path can be found in the Program Options of VueMinder.";
                    dialog.ShowNewFolderButton = false;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        var folder = dialog.SelectedPath;
                        filename = Path.Combine(folder, "categories.bin");
                        legacyFilename = Path.Combine(folder, "categories.xml");
                        if (!File.Exists(filename) && !File.Exists(legacyFilename))
                        {
                            MessageBox.Show("VueMinder data was not found in the specified folder. The folder needs to contain a file named \"categories.bin\". Please try again.", "Unable to Open VueMinder Data");
                            return null;
                        }
                    }
                }
            }
            // The binary file takes precedence. The XML file is read only when no binary file
            // exists.
            if (File.Exists(filename))
            {
                return ImportCategoriesFromVueMinder(filename);
            }
            else if (File.Exists(legacyFilename))
            {
                return ImportCategoriesFromVueMinderLegacy(legacyFilename);
            }
            else
            {
                return new List<ICategory>();
            }
        }

        /// <summary>
        /// Returns false when dataFolder holds neither data file, and true after loading otherwise.
        /// The result is true even if calendarInfo is null and nothing is loaded. Load reads a
        /// temporary copy, never the original data file.
        /// </summary>
        public static bool LoadCalendarInfo(UltraCalendarInfo calendarInfo, CalendarInfoCategories data, string dataFolder)
        {
            bool success = false;
            string filename = GetDataFileName(dataFolder);

            // GetDataFileName returns an empty string when neither file exists, and File.Exists of
            // an empty string is false.
            if (!File.Exists(filename))
            {
                return false;
            }

            // Wait for auto-save if VueMinder is running.
            FileInfo fileInfo = new FileInfo(filename);

            if (fileInfo.Exists)
            {
                // Both times start equal, so the loop below runs until the chosen file's write
                // time changes or the time limit passes.
                DateTime lastModTimeBefore = fileInfo.LastWriteTime;
                DateTime lastModTimeAfter = fileInfo.LastWriteTime;

                // The save request is sent only while a process with this name is running. It is
                // the text SaveData written to a commands file in local application data, and it
                // replaces any earlier content of that file.
                if (Process.GetProcessesByName("VueMinder")?.Any() ?? false)
                {
                    File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        @"PribeDex\VueMinder\Commands.txt"), "SaveData");

                    // count adds up the time slept, in 100 ms steps. The loop breaks on the poll
                    // that takes count past 6000, so at most 61 sleeps (6100 ms) happen before
                    // loading goes ahead with the current file.
                    int count = 0;
                    int wait = 100;
                    // The newer of the two data files is chosen again on each poll, so a save that
                    // writes either file ends the wait and that file is loaded.
                    while (lastModTimeBefore == lastModTimeAfter)
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        Thread.Sleep(wait);
                        string latestFile = GetDataFileName(dataFolder);
                        // An empty name means both files have vanished. The previous file and its
                        // FileInfo are then kept.
                        if (latestFile.Length > 0)
                        {
                            filename = latestFile;
                            fileInfo = new FileInfo(filename);
                        }
                        // Refresh rereads the file's state from disk, so LastWriteTime shows a
                        // write made since the FileInfo was built.
                        fileInfo.Refresh();
                        lastModTimeAfter = fileInfo.LastWriteTime;
                        count += wait;
                        if (count > 6000) // timeout after 6 seconds
                        {
                            break;
                        }
                    }
                }

                // Resets the cursor whether or not the wait loop ran.
                Cursor.Current = System.Windows.Forms.Cursors.Default;

                // GetTempFileName creates an empty file, which the copy overwrites. The copy is
                // deleted once Load returns.
                string tempFile = System.IO.Path.GetTempFileName();
                File.Copy(filename, tempFile, true);
                calendarInfo?.Load(tempFile, data);
                File.Delete(tempFile);

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Returns the newer of the autosave file and the main data file by last write time,
        /// choosing the autosave on a tie. If only one exists, that one is returned. If neither
        /// exists, the result is an empty string.
        /// </summary>
        private static string GetDataFileName(string folder)
        {
            string filename = "";
            string autosave = Path.Combine(folder, "CalendarInfo.autosave");
            string dataFile = Path.Combine(folder, "CalendarInfo.bin");

            FileInfo fileInfoAuto = new FileInfo(autosave);
            FileInfo fileInfoData = new FileInfo(dataFile);

            if (fileInfoAuto.Exists && fileInfoData.Exists)
            {
                if (fileInfoAuto.LastWriteTime >= fileInfoData.LastWriteTime)
                {
                    filename = autosave;
                }
                else
                {
                    filename = dataFile;
                }
            }
            else if (fileInfoAuto.Exists)
            {
                filename = autosave;
            }
            else if (fileInfoData.Exists)
            {
                filename = dataFile;
            }

            return filename;
        }

        /// <summary>
        /// Deserializes a Protocol Buffers CategoryDataList. Each entry's name and converted
        /// appearance become one Category, in file order.
        /// </summary>
        private static List<ICategory> ImportCategoriesFromVueMinder(string filename)
        {
            List<ICategory> importedCategories = new List<ICategory>();

            using (FileStream categoriesFile = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                var categoryList = ProtoBuf.Serializer.Deserialize<CategoryDataList>(categoriesFile);
                foreach (var cat in categoryList.Categories)
                {
                    Common.Category newCategory = new Common.Category(cat.Name, AppearanceSettingsFromAppearance(cat.Appearance));
                    importedCategories.Add(newCategory);
                }
                categoriesFile.Close();
            }

            return importedCategories;
        }

        /// <summary>
        /// Reads the older XML layout. Each child of /CategoryList/CategoryValues is one category,
        /// and its child elements carry the name, color channels, font and alignment. Element names
        /// not in the switch are ignored.
        /// </summary>
        private static List<ICategory> ImportCategoriesFromVueMinderLegacy(string filename)
        {
            List<ICategory> importedCategories = new List<ICategory>();

            // Load the file.
            var doc = new System.Xml.XmlDocument();
            doc.Load(filename);

            // Get data from the file.
            var categories = doc.DocumentElement?.SelectSingleNode("/CategoryList/CategoryValues");
            if (categories == null)
            {
                // A missing node path throws, instead of returning an empty list. The exception
                // reaches ImportCategories' caller.
                throw new InvalidOperationException("Unable to import categories from VueMinder. The categories.xml file might be corrupted.");
            }

            foreach (System.Xml.XmlNode categoryNode in categories.ChildNodes)
            {
                Common.Category newCategory = new Common.Category();
                Common.Appearance newCategoryAppearance = new Common.Appearance();
                // These are the values used when an element is missing: an opaque white background
                // and black text.
                int a = 255;
                int r = 255;
                int g = 255;
                int b = 255;
                int forecolorR = 0;
                int forecolorG = 0;
                int forecolorB = 0;

                foreach (System.Xml.XmlNode node in categoryNode.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "Name":
                            newCategory.Name = node.InnerText;
                            break;
                        case "BackColorA":
                            // Text that is not numeric makes Convert.ToInt32 throw, which aborts
                            // the import of every category.
                            a = Convert.ToInt32(node.InnerText);
                            break;
                        case "BackColorR":
                            r = Convert.ToInt32(node.InnerText);
                            break;
                        case "BackColorG":
                            g = Convert.ToInt32(node.InnerText);
                            break;
                        case "BackColorB":
                            b = Convert.ToInt32(node.InnerText);
                            break;
                        case "ForeColorR":
                            forecolorR = Convert.ToInt32(node.InnerText);
                            break;
                        case "ForeColorG":
                            forecolorG = Convert.ToInt32(node.InnerText);
                            break;
                        case "ForeColorB":
                            forecolorB = Convert.ToInt32(node.InnerText);
                            break;
                        case "FontName":
                            newCategoryAppearance.FontName = node.InnerText;
                            break;
                        case "FontSize":
                            newCategoryAppearance.FontSize = Convert.ToInt32(node.InnerText);
                            break;
                        case "FontBold":
                            // Only the text true, in any letter case, sets the flag. Anything else
                            // clears it.
                            newCategoryAppearance.IsBold = node.InnerText.ToLower() == "true" ? true : false;
                            break;
                        case "FontItalic":
                            newCategoryAppearance.IsItalic = node.InnerText.ToLower() == "true" ? true : false;
                            break;
                        case "FontUnderline":
                            newCategoryAppearance.IsUnderline = node.InnerText.ToLower() == "true" ? true : false;
                            break;
                        // The alignment flags are applied in document order, so the last true one
                        // wins. If none is true, the value set by the Appearance constructor is
                        // kept.
                        case "TextLeft":
                            if (node.InnerText.ToLower() == "true")
                            {
                                newCategoryAppearance.HorizontalAlignment = HorizontalAlignment.Left;
                            }
                            break;
                        case "TextCenter":
                            if (node.InnerText.ToLower() == "true")
                            {
                                newCategoryAppearance.HorizontalAlignment = HorizontalAlignment.Center;
                            }
                            break;
                        case "TextRight":
                            if (node.InnerText.ToLower() == "true")
                            {
                                newCategoryAppearance.HorizontalAlignment = HorizontalAlignment.Right;
                            }
                            break;
                    }
                }

                // FromArgb throws ArgumentException for any channel outside 0 to 255. The text
                // color has no alpha element, so it is built fully opaque.
                System.Drawing.Color backColor = System.Drawing.Color.FromArgb(a, r, g, b);
                System.Drawing.Color foreColor = System.Drawing.Color.FromArgb(forecolorR, forecolorG, forecolorB);
                newCategoryAppearance.BackgroundColor = backColor;
                newCategoryAppearance.ForeColor = foreColor;
                // The XML holds no border color, so one is derived from the background through
                // RGBHSL.ModifyBrightness with a factor of 0.6.
                newCategoryAppearance.BorderColor = RGBHSL.ModifyBrightness(backColor, 0.6);

                newCategory.Appearance = newCategoryAppearance;

                importedCategories.Add(newCategory);
            }

            return importedCategories;
        }
    }
}
