/*
 * Passes when ExcelUtils.GetNamedRange finds the name among the workbook's names. Otherwise it
 * returns a result of the configured type, which is Error unless the caller chose another,
 * together with advice on creating the name in the Name Box.
 */
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common.Validation
{
    /// <summary>
    /// Checks that the workbook has a cell with the given name.
    /// </summary>
    public class NamedCellValidation : IValidationRule
    {
        private readonly string _name;
        private readonly string _description;
        private readonly ValidationResultType _type;

        public NamedCellValidation(string name, string description, ValidationResultType type = ValidationResultType.Error)
        {
            _name = name;
            _description = description;
            _type = type;
        }

        public ValidationResult Validate(Workbook workbook)
        {
            // The offset and position rules skip missing cells, so this is the rule that reports
            // them.
            if (ExcelUtils.GetNamedRange(workbook.Names, _name) != null)
            {
                return new ValidationResult(ValidationResultType.Passed, "The cell named \"" + _name + "\" was found.", _description, "");
            }

            return new ValidationResult(_type, "No cell is named \"" + _name + "\".", _description,
                "Select the cell where this belongs and type " + _name + " in the Name Box.");
        }
    }
}
