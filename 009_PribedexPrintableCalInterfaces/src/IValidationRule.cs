using Microsoft.Office.Interop.Excel;

namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents a base class for validation rules.
    /// </summary>
    public interface IValidationRule
    {
        /// <summary>
        /// Performs the validation.
        /// </summary>
        /// <param name="workbook">The excel workbook.</param>
        /// <returns>The result of the validation.</returns>
        ValidationResult Validate(Workbook workbook);
    }
}
