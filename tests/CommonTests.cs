/*
 * Tests template validation rules against real Excel workbooks built through interop. It also
 * tests template option defaults and reset, sheet naming and fit-to-page, and the licence
 * validator's unlicensed state. Workbook builds a workbook whose names point at given Sheet1
 * cells, and Check runs one rule and keeps only its result type. Template is a minimal
 * TemplateBase with an empty Generate, so its rule and option lists can be exercised. The shared
 * "LicenseValidator" collection makes xUnit run these tests apart from the data tests, which also
 * change the validator's single instance.
 */
using System.Collections.Generic;
using System.Drawing;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrintableCal.Tests
{
    /// <summary>
    /// Common's template base: validation rules on a workbook of named cells, option defaults,
    /// and the license validator of a fresh install.
    /// </summary>
    [Collection("LicenseValidator")]
    public class CommonTests
    {
        private class Template : TemplateBase
        {
            public Template() : base("Test") { }
            public override Image Icon => null;
            public override void Generate(Excel.Workbook workbook, ICalendarCollection calendars, IStatus status) { }
        }

        /// <summary>
        /// A one-sheet workbook with each name given as (name, cell).
        /// </summary>
        private static Excel.Workbook Workbook(params string[] names)
        {
            // Each call starts its own Excel application. The names come as (name, cell) pairs, so
            // the list must have an even length.
            var workbook = new Excel.Application().Workbooks.Add();
            for (int i = 0; i < names.Length; i += 2)
            {
                workbook.Names.Add(names[i], "=Sheet1!" + names[i + 1]);
            }
            return workbook;
        }

        private static ValidationResultType Check(IValidationRule rule, Excel.Workbook workbook) => rule.Validate(workbook).Type;

        [Fact]
        public void NamedCellRuleReportsAMissingNameAtItsType()
        {
            var rule = new NamedCellValidation("Date", "Where the date goes.", ValidationResultType.Warning);
            Assert.Equal(ValidationResultType.Passed, Check(rule, Workbook("Date", "$B$2")));
            Assert.Equal(ValidationResultType.Warning, Check(rule, Workbook("Title", "$B$2")));
            // A rule given no type reports Error for an absent name, so Error is its default
            // level.
            Assert.Equal(ValidationResultType.Error, Check(new NamedCellValidation("Date", "Where the date goes."), Workbook()));
        }

        [Fact]
        public void PositionAndOffsetRulesCheckWhereTheOtherCellsLie()
        {
            // DayName1 is B2, DayNumber1 is C2, AllDayRow1 is B3 and StartTime is B7. The listed
            // cells are judged against the first cell: C2 passes Right and, being on the same row,
            // Below too, but fails Left. B2 and B3, which lie above B7, fail Below.
            var workbook = Workbook("DayName1", "$B$2", "DayNumber1", "$C$2", "AllDayRow1", "$B$3", "StartTime", "$B$7");
            Assert.Equal(ValidationResultType.Passed, Check(new CellPositionValidation("DayName1", Direction.Right, new[] { "DayNumber1" }, ""), workbook));
            Assert.Equal(ValidationResultType.Passed, Check(new CellPositionValidation("DayName1", Direction.Below, new[] { "DayNumber1" }, ""), workbook));
            Assert.Equal(ValidationResultType.Error, Check(new CellPositionValidation("DayName1", Direction.Left, new[] { "DayNumber1" }, ""), workbook));
            Assert.Equal(ValidationResultType.Error, Check(new CellPositionValidation("StartTime", Direction.Below, new[] { "DayName1", "AllDayRow1" }, ""), workbook));
            // Cells the workbook doesn't name are left to the named-cell rules.
            Assert.Equal(ValidationResultType.Passed, Check(new CellPositionValidation("DayName1", Direction.Left, new[] { "Title" }, ""), workbook));

            // StartTime lies four rows under AllDayRow1 (B3 to B7). An offset of 3 passes and 5
            // fails, reported at the Warning level given.
            Assert.Equal(ValidationResultType.Passed, Check(new CellOffsetValidation("AllDayRow1", 3, Direction.Below, "StartTime", ""), workbook));
            Assert.Equal(ValidationResultType.Warning, Check(new CellOffsetValidation("AllDayRow1", 5, Direction.Below, "StartTime", "", ValidationResultType.Warning), workbook));
        }

        [Fact]
        public void WorksheetCountRuleAndTemplateValidate()
        {
            var workbook = Workbook("Date", "$A$1");
            var template = new Template();
            template.ValidationRules.Add(new NamedCellValidation("Date", ""));
            template.ValidationRules.Add(new NamedCellValidation("Title", "", ValidationResultType.Informational));
            template.ValidationRules.Add(new WorksheetCountValidation(1, "", ValidationResultType.Warning));

            // Validate gives one result per rule, in order. It returns true here although the
            // Title rule reports Informational. Once a second sheet is added, the count rule's
            // Warning makes it return false.
            Assert.True(template.Validate(workbook, out List<ValidationResult> results));
            Assert.Equal(new[] { ValidationResultType.Passed, ValidationResultType.Informational, ValidationResultType.Passed }, results.ConvertAll(r => r.Type).ToArray());

            workbook.Worksheets.Add();
            Assert.False(template.Validate(workbook, out results));
            Assert.Equal(ValidationResultType.Warning, results[2].Type);
        }

        [Fact]
        public void OptionsKeepTheirDefaultAndReset()
        {
            var template = new Template();
            // With these arguments the allowed values run from 2 to 10 in steps of 2, and the
            // value starts at 2.
            template.TemplateOptions.Add(new TemplateOptionComboBox("Number of weeks:", 2, 2, 10, 2));
            template.TemplateOptions.Add(new TemplateOptionCheckbox("Show locations"));
            var weeks = (TemplateOptionComboBox)template.TemplateOptions[0];

            Assert.Equal(new object[] { 2, 4, 6, 8, 10 }, weeks.AllowedValues);
            Assert.True(weeks.IsDefault);
            weeks.Value = 6;
            Assert.False(weeks.IsDefault);
            // GetTemplateOption finds an option by its label and returns its current value, or
            // null for a label no option has. A checkbox built with only a label reads true.
            Assert.Equal(6, template.GetTemplateOption("Number of weeks:"));
            weeks.ResetValue();
            Assert.Equal(2, template.GetTemplateOption("Number of weeks:"));
            Assert.Equal(true, template.GetTemplateOption("Show locations"));
            Assert.Null(template.GetTemplateOption("Missing"));
        }

        [Fact]
        public void SheetNamesClashIgnoringCaseAndFitToPagesTallScalesColumns()
        {
            var workbook = Workbook();
            Excel.Worksheet sheet = workbook.Worksheets.Add();
            // The workbook already has Sheet1. The clash is found despite the different case, so "
            // (2)" is appended.
            ExcelUtils.SetWorkSheetName(workbook, sheet, "SHEET1");
            Assert.Equal("SHEET1 (2)", sheet.Name);

            // One page tall, any number wide: Zoom reads False, so the columns are fitted.
            sheet.get_Range("A1:C40").Value = "x";
            sheet.PageSetup.FitToPagesWide = false;
            sheet.PageSetup.FitToPagesTall = 1;
            double width = sheet.get_Range("A1").EntireColumn.ColumnWidth;
            // Only a change in the first column's width is checked, not its new value.
            ExcelUtils.FitToPage(sheet);
            Assert.NotEqual(width, (double)sheet.get_Range("A1").EntireColumn.ColumnWidth);
        }

        [Fact]
        public void FreshInstallIsUnlicensedAndActivationIsRefused()
        {
            var validator = LicenseValidator.Instance;
            // On a fresh install the validator is neither evaluation nor valid and reports Lite,
            // and importing templates needs Standard. The validator's text is the licence name
            // that the notice uses.
            Assert.False(validator.IsEvaluation);
            Assert.False(validator.IsValid);
            Assert.Equal(LicenseType.Lite, validator.LicenseType);
            Assert.False(validator.IsFeatureAvailable(FeatureType.ImportTemplates));
            Assert.Equal(LicenseType.Standard, LicenseValidator.GetMinLicenseType(FeatureType.ImportTemplates));
            Assert.Equal("The ability is not available in PrintableCal Lite.", "The ability is not available in " + validator + ".");

            // A made-up key is refused with a non-empty message, and offline activation is refused
            // too. Neither changes the stored key or the licence type.
            Assert.False(validator.Activate("ABCD-EFGH", out string result));
            Assert.NotEmpty(result);
            Assert.False(validator.ActiveOffline("ABCD-EFGH", "another computer", out result));
            Assert.Equal("", validator.ActivationKey);
            Assert.Equal(LicenseType.Lite, validator.LicenseType);
        }
    }
}
