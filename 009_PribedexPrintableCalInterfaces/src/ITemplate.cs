using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;

namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents a template for the output application (Excel, Word, etc.).
    /// </summary>
    public interface ITemplate : ITemplateType
    {
        /// <summary>
        /// Validates the specified Excel workbook to see if it conforms to the
        /// minimum requirements to ensure successful document generation.
        /// </summary>
        /// <param name="workbook">The workbook to validate.</param>
        /// <param name="results">On output, contains the list of validation results.</param>
        /// <returns>True if the workbook had no failed validation checks.</returns>
        bool Validate(Workbook workbook, out List<ValidationResult> results);

        /// <summary>
        /// Gets a list of all user-configurable template options.
        /// </summary>
        List<ITemplateOption> TemplateOptions { get; }

        /// <summary>
        /// Gets options that allow customization specific to Word usage.
        /// </summary>
        IWordOutputOptions WordOptions { get; }

        /// <summary>
        /// Generates a calendar into an Excel workbook.
        /// </summary>
        /// <param name="workbook">The Excel workbook.</param>
        /// <param name="calendars">The calendar collection from which to extract data.</param>
        /// <param name="status">The status object in which to report progress and status.</param>
        void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status);

        /// <summary>
        /// Gets an image that represents the template.
        /// </summary>
        System.Drawing.Image Icon { get; }
    }
}
