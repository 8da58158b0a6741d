/*
 * Converts between the program's live objects (appearances, calendar sources, Word output options)
 * and their serializable data-store forms, and keeps the add-in and template folders stocked.
 * Appearance conversions turn colors into ARGB integers and map each enum case by case. Calendar
 * sources carry plug-in settings as a dictionary whose values are binary-serialized one by one
 * with ObjectToByteArray and restored with ByteArrayToObject. The deploy methods copy newer files
 * from this assembly's own folder into the install folders. GetTemplateFiles reads both the
 * default and user template folders, and ImportTemplate copies templates the user chooses into the
 * user folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Microsoft.Win32;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Interfaces;
using Appearance = Pribedex.PrintableCal.Common.Appearance;

namespace Pribedex.PrintableCal.Data.Utilities
{
    public static class DataUtils
    {
        /// <summary>
        /// Inverse of ObjectToByteArray: rebuilds an object from BinaryFormatter bytes. Null or
        /// empty input returns null rather than throwing, so an ExtendedOption saved from a null
        /// setting comes back as null. Bytes that do not deserialize make Deserialize throw to the
        /// caller.
        /// </summary>
        public static object ByteArrayToObject(byte[] array)
        {
            object obj = null;
            if (array != null && array.Length > 0)

            {
                using (MemoryStream memoryStream = new MemoryStream(array))

                {
                    BinaryFormatter bf = new BinaryFormatter();
                    memoryStream.Position = 0;
                    obj = bf.Deserialize(memoryStream);
                }
            }

            return obj;
        }

        /// <summary>
        /// Converts an appearance from the data-store format to the program's in-memory format.
        /// </summary>
        /// <param name="appearanceData">The AppearanceData to convert.</param>
        /// <returns>The converted appearance.</returns>
        public static IAppearance ConvertToAppearance(AppearanceData appearanceData)
        {
            // Colors are rebuilt from stored ARGB integers, so alpha is kept; e.g. -16777216
            // (0xFF000000) becomes opaque black.
            IAppearance a = new Appearance
            {
                BackgroundColor = Color.FromArgb(appearanceData.BackColor), BorderColor = Color.FromArgb(appearanceData.BorderColor),
                FontName = appearanceData.FontName, FontSize = appearanceData.FontSize,
                ForeColor = Color.FromArgb(appearanceData.ForeColorArgb), IsBold = appearanceData.IsBold,
                IsItalic = appearanceData.IsItalic, IsUnderline = appearanceData.IsUnderline
            };
            // An alignment value not listed here leaves the property as the new Appearance starts
            // it; the border thickness switch below works the same way.
            switch (appearanceData.HorizontalAlignment)
            {
                case HorizontalAlignment.CENTER:
                    a.HorizontalAlignment = Interfaces.HorizontalAlignment.Center;
                    break;
                case HorizontalAlignment.LEFT:
                    a.HorizontalAlignment = Interfaces.HorizontalAlignment.Left;
                    break;
                case HorizontalAlignment.RIGHT:
                    a.HorizontalAlignment = Interfaces.HorizontalAlignment.Right;
                    break;
            }

            switch (appearanceData.BorderThickness)
            {
                case BorderThicknessType.Thin:
                    a.BorderThickness = Interfaces.BorderThicknessType.Thin;
                    break;
                case BorderThicknessType.Medium:
                    a.BorderThickness = Interfaces.BorderThicknessType.Medium;
                    break;
                case BorderThicknessType.Thick:
                    a.BorderThickness = Interfaces.BorderThicknessType.Thick;
                    break;
            }

            return a;
        }

        /// <summary>
        /// Converts an appearance from the Vueminder data format to the program's in-memory format.
        /// </summary>
        /// <param name="appearanceData">The Vueminder AppearanceData to convert.</param>
        /// <returns>The converted appearance.</returns>
        public static IAppearance ConvertToAppearance(Applications.Vueminder.Data.AppearanceData appearanceData)
        {
            // The record's second background color fills BorderColor; colors, font, style flags
            // and text alignment are the only values read.
            IAppearance a = new Appearance()
            { BackgroundColor = Color.FromArgb(appearanceData.BackColorArgb1), 
                BorderColor = Color.FromArgb(appearanceData.BackColorArgb2),
                FontName = appearanceData.FontName, FontSize = appearanceData.FontSize,
                ForeColor = Color.FromArgb(appearanceData.FontColorArgb), IsBold = appearanceData.Bold,
                IsItalic = appearanceData.Italic, IsUnderline = appearanceData.Underline
            };
            switch (appearanceData.TextAlign)
            {
                case Applications.Vueminder.Data.TextAlignment.CENTER:
                    a.HorizontalAlignment = Interfaces.HorizontalAlignment.Center;
                    break;
                case Applications.Vueminder.Data.TextAlignment.LEFT:
                    a.HorizontalAlignment = Interfaces.HorizontalAlignment.Left;
                    break;
                case Applications.Vueminder.Data.TextAlignment.RIGHT:
                    a.HorizontalAlignment = Interfaces.HorizontalAlignment.Right;
                    break;
            }

            // Border thickness is always Thin here, since nothing in the source record is mapped
            // to it.
            a.BorderThickness = Interfaces.BorderThicknessType.Thin;

            return a;
        }

        /// <summary>
        /// Converts a IAppearance to a serializable AppearanceData object.
        /// </summary>
        /// <param name="appearance">The IAppearance</param>
        /// <returns>The converted AppearanceData object.</returns>
        public static AppearanceData ConvertToAppearanceData(IAppearance appearance)
        {
            // Inverse of the first ConvertToAppearance: colors are flattened with ToArgb, so a
            // named color and an unnamed color with the same ARGB value are stored identically.
            AppearanceData a = new AppearanceData()
            {
                BackColor = appearance.BackgroundColor.ToArgb(),
                BorderColor = appearance.BorderColor.ToArgb(), FontName = appearance.FontName,
                FontSize = appearance.FontSize, ForeColorArgb = appearance.ForeColor.ToArgb(),
                IsBold = appearance.IsBold, IsItalic = appearance.IsItalic, 
                IsUnderline = appearance.IsUnderline
            };
            switch (appearance.HorizontalAlignment)
            {
                case Interfaces.HorizontalAlignment.Center:
                    a.HorizontalAlignment = HorizontalAlignment.CENTER;
                    break;
                case Interfaces.HorizontalAlignment.Left:
                    a.HorizontalAlignment = HorizontalAlignment.LEFT;
                    break;
                case Interfaces.HorizontalAlignment.Right:
                    a.HorizontalAlignment = HorizontalAlignment.RIGHT;
                    break;
            }

            switch (appearance.BorderThickness)
            {
                case Interfaces.BorderThicknessType.Thin:
                    a.BorderThickness = BorderThicknessType.Thin;
                    break;
                case Interfaces.BorderThicknessType.Medium:
                    a.BorderThickness = BorderThicknessType.Medium;
                    break;
                case Interfaces.BorderThicknessType.Thick:
                    a.BorderThickness = BorderThicknessType.Thick;
                    break;
            }


            return a;
        }

        /// <summary>
        /// Converts a ICalendarSource to a serializable CalendarData object.
        /// </summary>
        /// <param name="source">The ICalendarSource.</param>
        /// <returns>The converted CalendarData object.</returns>
        public static CalendarData ConvertToCalendarData(ICalendarSource source)
        {
            // The appearance is built inline from source.ItemAppearance instead of through
            // ConvertToAppearanceData; the bold, italic and underline flags are set further down.
            CalendarData d = new CalendarData()
            {
                Appearance = new AppearanceData()
                {
                    BackColor = source.ItemAppearance.BackgroundColor.ToArgb(),
                    BorderColor = source.ItemAppearance.BorderColor.ToArgb(),
                    FontName = source.ItemAppearance.FontName, FontSize = source.ItemAppearance.FontSize,
                    ForeColorArgb = source.ItemAppearance.ForeColor.ToArgb()
                }
            };
            switch (source.ItemAppearance.HorizontalAlignment)
            {
                case Interfaces.HorizontalAlignment.Center:
                    d.Appearance.HorizontalAlignment = HorizontalAlignment.CENTER;
                    break;
                case Interfaces.HorizontalAlignment.Left:
                    d.Appearance.HorizontalAlignment = HorizontalAlignment.LEFT;
                    break;
                case Interfaces.HorizontalAlignment.Right:
                    d.Appearance.HorizontalAlignment = HorizontalAlignment.RIGHT;
                    break;
            }

            switch (source.ItemAppearance.BorderThickness)
            {
                case Interfaces.BorderThicknessType.Thin:
                    d.Appearance.BorderThickness = BorderThicknessType.Thin;
                    break;
                case Interfaces.BorderThicknessType.Medium:
                    d.Appearance.BorderThickness = BorderThicknessType.Medium;
                    break;
                case Interfaces.BorderThicknessType.Thick:
                    d.Appearance.BorderThickness = BorderThicknessType.Thick;
                    break;
            }

            d.Appearance.IsBold = source.ItemAppearance.IsBold;
            d.Appearance.IsItalic = source.ItemAppearance.IsItalic;
            d.Appearance.IsUnderline = source.ItemAppearance.IsUnderline;
            d.CalendarId = source.CalendarId;
            d.CalendarName = source.CalendarName;
            d.DataLocation = source.DataLocation;
            // SaveSettings lets the plug-in fill this dictionary. Each value is then
            // binary-serialized into its own ExtendedOption, so every value must be serializable
            // by BinaryFormatter or the call throws. A null value is stored as a null byte array.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            source.SaveSettings(dic);
            foreach (string key in dic.Keys)
            {
                ExtendedOption opt = new ExtendedOption() { Label = key, Value = DataUtils.ObjectToByteArray(dic[key]) };
                d.ExtendedOptions.Add(opt);
            }

            d.Prefix = source.ItemPrefix;
            d.Selected = source.IsSelected;
            // The source must also implement ICalendarSourceType or this cast throws
            // InvalidCastException; the SourceName stored here is the key ConvertToCalendarSource
            // matches later.
            d.SourceType = ((ICalendarSourceType)source).SourceName;
            return d;
        }

        /// <summary>
        /// Converts a stored CalendarData back to a live calendar source, the inverse of
        /// ConvertToCalendarData: a new source of the plug-in whose SourceName is the stored
        /// SourceType. Null when no such plug-in is loaded.
        /// </summary>
        public static ICalendarSource ConvertToCalendarSource(CalendarData data, IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes)
        {
            // Matches plug-in metadata by exact, case-sensitive SourceName, and the first match
            // wins if several share a name; reading Metadata does not instantiate the plug-in.
            Lazy<ICalendarSource, ICalendarSourceType> sourceType = sourceTypes.FirstOrDefault(t => t.Metadata.SourceName == data.SourceType);
            if (sourceType == null)
            {
                return null;
            }

            // sourceType.Value instantiates the plug-in on first use, and the source returned
            // comes from its Create method.
            ICalendarSource source = sourceType.Value.Create();
            source.CalendarId = data.CalendarId;
            source.CalendarName = data.CalendarName;
            source.DataLocation = data.DataLocation;
            source.IsSelected = data.Selected;
            source.ItemPrefix = data.Prefix;
            source.ItemAppearance = ConvertToAppearance(data.Appearance);
            // Rebuilds the dictionary that SaveSettings produced. If two options share a label,
            // the later one wins, and null or empty bytes become null values. LoadSettings runs
            // last, after the identity and appearance fields are already set on the source.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            foreach (ExtendedOption opt in data.ExtendedOptions)
            {
                dic[opt.Label] = DataUtils.ByteArrayToObject(opt.Value);
            }
            source.LoadSettings(dic);
            return source;
        }

        /// <summary>
        /// Converts a set of options from the data-store format to the output's format.
        /// </summary>
        /// <param name="fromOptions">The options to convert.</param>
        /// <returns>The converted options.</returns>
        public static OutputOptions ConvertToOutputOptions(IWordOutputOptions fromOptions)
        {
            // The ten layout values are copied unchanged, with no unit conversion.
            OutputOptions d = new OutputOptions();
            d.AutoFitToPageWidth = fromOptions.AutoFitToPageWidth;
            d.IsOrientationPortrait = fromOptions.IsOrientationPortrait;
            d.CellPaddingTopPts = fromOptions.CellPaddingTopPts;
            d.CellPaddingBottomPts = fromOptions.CellPaddingBottomPts;
            d.CellPaddingLeftPts = fromOptions.CellPaddingLeftPts;
            d.CellPaddingRightPts = fromOptions.CellPaddingRightPts;
            d.PageMarginTopPts = fromOptions.PageMarginTopPts;
            d.PageMarginBottomPts = fromOptions.PageMarginBottomPts;
            d.PageMarginLeftPts = fromOptions.PageMarginLeftPts;
            d.PageMarginRightPts = fromOptions.PageMarginRightPts;
            return d;
        }

        /// <summary>
        /// If the application is already installed, makes sure that the current
        /// version is deployed (by comparing file times). If the latest
        /// version has not been deployed, it copies it from the current directory.
        /// </summary>
        /// <returns>True if add-ins were deployed, False otherwise</returns>
        public static bool DeployAddins()
        {
            bool deployed = false;
            // Finds the folder this assembly was loaded from by turning its CodeBase URI into a
            // local path.
            Assembly a = Assembly.GetAssembly(typeof(DataUtils));
            string aname = a.Location;
            Uri uri = new Uri(a.CodeBase);
            string currPath = Path.GetDirectoryName(uri.LocalPath.ToString());
            string addinPath = FileUtils.AddinPath;
            
            DirectoryInfo currDir = new DirectoryInfo(currPath);
            DirectoryInfo addinDir = new DirectoryInfo(addinPath);
            // When the code already runs from the add-in folder there is nothing to copy; both
            // paths are lowered so the comparison ignores case.
            if (currPath.ToLower() == addinPath.ToLower()) return false;
            if (!addinDir.Exists)
            {
                addinDir.Create();
            }

            // Only top-level files matching the add-in name pattern are considered.
            FileInfo[] files = currDir.GetFiles("Pribedex.PrintableCal.Addins.*.dll", SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                FileInfo[] oldFiles = addinDir.GetFiles(file.Name);
                // Copies when the add-in is missing or the destination was last written earlier
                // (UTC). E.g. a source written at 10:05 replaces a copy from 10:00, while an equal
                // or newer copy is left alone. deployed turns true as soon as one file is copied.
                if (oldFiles.Length == 0 || oldFiles[0].LastWriteTimeUtc < file.LastWriteTimeUtc)
                {
                    file.CopyTo(Path.Combine(addinPath, file.Name), true);
                    deployed = true;
                }
            }

            return deployed;
        }

        /// <summary>
        /// If the application is already installed, makes sure that the current
        /// version is deployed (by comparing file times). If the latest
        /// version has not been deployed, it copies it from the current directory.
        /// </summary>
        /// <returns>True if templates were deployed, False otherwise</returns>
        public static bool DeployTemplates()
        {
            // Same steps as DeployAddins, for .xltp files and the default template folder; here
            // the same-folder check uses a culture-aware, case-insensitive comparison.
            bool deployed = false;
            Assembly a = Assembly.GetAssembly(typeof(DataUtils));
            string aname = a.Location;
            Uri uri = new Uri(a.CodeBase);
            string currPath = Path.GetDirectoryName(uri.LocalPath.ToString());
            string tplPath = FileUtils.TemplatePathDefault;

            DirectoryInfo currDir = new DirectoryInfo(currPath);
            DirectoryInfo tplDir = new DirectoryInfo(tplPath);
            if (string.Equals(currPath, tplPath, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }
            if (!tplDir.Exists)
            {
                tplDir.Create();
            }

            FileInfo[] files = currDir.GetFiles("*.xltp", SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                FileInfo[] oldFiles = tplDir.GetFiles(file.Name);
                if (oldFiles.Length == 0 || oldFiles[0].LastWriteTimeUtc < file.LastWriteTimeUtc)
                {
                    file.CopyTo(Path.Combine(tplPath, file.Name), true);
                    deployed = true;
                }
            }

            return deployed;
        }

        /// <summary>
        /// Collects valid templates keyed by file name, reading the default folder first and the
        /// user folder second, so a user template replaces a default one with the same file name.
        /// Files whose TemplateFile is not valid are skipped, and a missing folder adds nothing.
        /// The result is in dictionary order, not sorted.
        /// </summary>
        public static List<TemplateFile> GetTemplateFiles()
        {
            Dictionary<string, TemplateFile> tfs = new Dictionary<string, TemplateFile>();
            string defFolder = FileUtils.TemplatePathDefault;
            string userFolder = FileUtils.TemplatePathUserDefined;
            TemplateFile tf;

            if (Directory.Exists(defFolder))
            {
                DirectoryInfo dir = new DirectoryInfo(defFolder);
                FileInfo[] files = dir.GetFiles("*.xltp", SearchOption.TopDirectoryOnly);
                if (files.Length > 0)
                {
                    foreach (FileInfo file in files)
                    {
                        tf = new TemplateFile(file.FullName);
                        if (tf.IsValid)
                        {
                            tfs.Add(file.Name, tf);
                        }
                    }
                }
            }

            if (Directory.Exists(userFolder))
            {
                // Trial and Lite licenses get only the default templates; the user folder is not
                // read at all.
                if (LicenseValidator.Instance.IsTrial || LicenseValidator.Instance.LicenseType == LicenseType.Lite)
                {
                }
                else
                {
                    DirectoryInfo dir = new DirectoryInfo(userFolder);
                    FileInfo[] files = dir.GetFiles("*.xltp", SearchOption.TopDirectoryOnly);
                    if (files.Length > 0)
                    {
                        foreach (FileInfo file in files)
                        {
                            tf = new TemplateFile(file.FullName);
                            if (tf.IsValid)
                            {
                                // A user file named like a default one overrides it; e.g.
                                // Monthly.xltp in both folders leaves only the user copy in the
                                // result.
                                if (tfs.ContainsKey(file.Name))
                                {
                                    tfs[file.Name] = tf;
                                }
                                else
                                    tfs.Add(file.Name, tf);
                            }
                        }
                    }
                }
            }

            return tfs.Values.ToList();

        }

        /// <summary>
        /// Lets the user pick one or more .xltp files and copies each into the user template
        /// folder, overwriting any file with the same name. Returns false when the dialog is
        /// cancelled or any file fails. A failure shows a message box, and the loop goes on with
        /// the next file.
        /// </summary>
        public static bool ImportTemplate(ProgramSettings settings)
        {
            string userdir = FileUtils.TemplatePathUserDefined;
            bool isOk = true;
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.AddExtension = true;
                ofd.CheckFileExists = true;
                ofd.DefaultExt = "xltp";
                ofd.Filter = @"PrintableCal Templates (*.xltp)|*.xltp";
                ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                ofd.Multiselect = true;
                ofd.ShowHelp = false;
                ofd.Title = @"Import Template";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    DirectoryInfo dir = new DirectoryInfo(userdir);
                    int oldFilesCount = dir.GetFiles("*.xltp", SearchOption.TopDirectoryOnly).Length;
                    foreach (string fileFrom in ofd.FileNames)
                    {
                        try
                        {
                            FileInfo file = new FileInfo(fileFrom);
                            string fileTo = Path.Combine(userdir, file.Name);
                            // A file picked from inside the user folder is not copied onto itself;
                            // the paths are compared as plain, case-sensitive strings.
                            if (fileFrom != fileTo)
                            {
                                System.IO.File.Copy(fileFrom, fileTo, true);
                                TemplateFile tpl = new TemplateFile(fileTo);
                                // Each successful copy sets the default template title, so when
                                // several files are imported the last one copied wins.
                                settings.DefaultTemplateTitle = tpl.Title;
                            }
                        }
                        catch(Exception ex)
                        {
                            MessageBox.Show("An error occurred while importing the template at \"" + fileFrom + "\":\n" + ex.Message, "Error Importing Template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            isOk = false;
                        }
                    }
                }
                else
                {
                    isOk = false;
                }
            }
            
            return isOk;
        }


        /// <summary>
        /// Serializes with BinaryFormatter, so obj and everything it references must be
        /// serializable or Serialize throws. Null gives null, which ByteArrayToObject maps back to
        /// null.
        /// </summary>
        public static byte[] ObjectToByteArray(object obj)
        {
            byte[] array = null;
            if (obj != null)

            {
                BinaryFormatter bf = new BinaryFormatter();
                using (MemoryStream memoryStream = new MemoryStream())

                {
                    bf.Serialize(memoryStream, obj);
                    array = memoryStream.ToArray();
                }
            }

            return array;
        }

    }
}
