using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;
using Pribedex.PrintableCal.Addins.CalendarSources.IcsFileSource;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrintableCal.Tests
{
    /// <summary>
    /// What the template tests share: a template run as the add-in runs it.
    /// </summary>
    internal static class TemplateRun
    {
        /// <summary>
        /// Finds the template by its Style among the exports of its assembly, sets its options,
        /// opens its default template file through the Excel stand-in, validates, and generates
        /// with one iCalendar File source per calendar (name, events), licensed for more than one.
        /// Every rule must pass (or only inform, where `informationPasses`). Returns the workbook
        /// as generated.
        /// </summary>
        public static Excel.Workbook Generate(string assembly, string style, string file, (string Name, string Events)[] calendars,
            bool informationPasses, params object[] options)
        {
            var catalog = new AssemblyCatalog(Assembly.Load("Pribedex.PrintableCal.Addins.Templates." + assembly));
            var template = new CompositionContainer(catalog).GetExports<ITemplate, ITemplateType>()
                .Single(e => e.Metadata.Style == style).Value;
            for (int i = 0; i < options.Length; i += 2)
            {
                template.TemplateOptions.Single(o => o.Label == (string)options[i]).Value = options[i + 1];
            }

            string dir = Path.Combine(Path.GetTempPath(), "templates-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var templateFile = new TemplateFile(Path.Combine(Path.GetDirectoryName(new Uri(typeof(TemplateRun).Assembly.CodeBase).LocalPath), file));
            Assert.True(templateFile.IsValid);
            Assert.Equal(style, templateFile.Type);
            templateFile.CreateWorkbook(Path.Combine(dir, "in.xlsx"));
            Excel.Workbook workbook = new Excel.Application().Workbooks.Open(Path.Combine(dir, "in.xlsx"));

            bool valid = template.Validate(workbook, out List<ValidationResult> results);
            Assert.Empty(results.Where(r => r.Type != ValidationResultType.Passed && !(informationPasses && r.Type == ValidationResultType.Informational))
                .Select(r => r.Summary));
            Assert.True(valid);

            var collection = new CalendarCollection(new ProgramSettings());
            foreach (var calendar in calendars)
            {
                string ics = Path.Combine(dir, calendar.Name + ".ics");
                File.WriteAllText(ics, "BEGIN:VCALENDAR\r\nVERSION:2.0\r\n" + calendar.Events + "END:VCALENDAR\r\n");
                collection.Add(new IcsFileSource
                {
                    CalendarName = calendar.Name, CalendarId = calendar.Name, DataLocation = ics,
                    ItemAppearance = new Pribedex.PrintableCal.Common.Appearance { BackgroundColor = Color.LightBlue, BorderColor = Color.Blue }
                });
            }

            LicenseType licence = LicenseValidator.Instance.LicenseType;
            LicenseValidator.Instance.LicenseType = LicenseType.Standard;
            try
            {
                template.Generate(workbook, collection, new Status());
            }
            finally
            {
                LicenseValidator.Instance.LicenseType = licence;
            }
            return workbook;
        }

        /// <summary>
        /// The generated workbook as saved, read back.
        /// </summary>
        public static XLWorkbook Saved(Excel.Workbook workbook)
        {
            string path = Path.Combine(Path.GetTempPath(), "templates-" + Guid.NewGuid().ToString("N") + ".xlsx");
            workbook.SaveAs(path);
            return new XLWorkbook(path);
        }
    }
}
