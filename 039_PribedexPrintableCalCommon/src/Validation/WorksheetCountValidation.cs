/*
 * Compares the workbook's worksheet count with a maximum and returns either Passed or a result of
 * the configured type, which is Error unless the caller chose another.
 */
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common.Validation
{
    /// <summary>
    /// Checks that the workbook has no more than the given number of worksheets.
    /// </summary>
    public class WorksheetCountValidation : IValidationRule
    {
        private readonly int _maxCount;
        private readonly string _description;
        private readonly ValidationResultType _type;

        public WorksheetCountValidation(int maxCount, string description, ValidationResultType type = ValidationResultType.Error)
        {
            _maxCount = maxCount;
            _description = description;
            _type = type;
        }

        public ValidationResult Validate(Workbook workbook)
        {
            int count = workbook.Worksheets.Count;
            // A count equal to the maximum passes. With a maximum of 1, one sheet passes and two
            // sheets fail. The Worksheets collection holds worksheets only, not chart sheets.
            if (count <= _maxCount)
            {
                return new ValidationResult(ValidationResultType.Passed, "The workbook has " + count + " worksheet(s).", _description, "");
            }

            return new ValidationResult(_type, "The workbook has " + count + " worksheets; the template uses " + _maxCount + ".",
                _description, "Delete the worksheets the template does not use.");
        }
    }
}
