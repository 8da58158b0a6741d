/*
 * Checks that several named cells each lie on the required side of one named cell, or in line with
 * it. Validate finds the named cell, then tests each other name in order with Lies. It reports
 * only the first cell out of place, worded by Describe. If the named cell is missing, the whole
 * rule passes, and any other cell that is missing is skipped.
 */
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common.Validation
{
    /// <summary>
    /// Checks that each of the other named cells lies in the given direction from the named cell
    /// (see Direction). Cells that are not in the workbook are left to NamedCellValidation.
    /// </summary>
    public class CellPositionValidation : IValidationRule
    {
        private readonly string _name;
        private readonly Direction _direction;
        private readonly string[] _otherNames;
        private readonly string _description;
        private readonly ValidationResultType _type;

        public CellPositionValidation(string name, Direction direction, string[] otherNames, string description, ValidationResultType type = ValidationResultType.Error)
        {
            _name = name;
            _direction = direction;
            _otherNames = otherNames;
            _description = description;
            _type = type;
        }

        public ValidationResult Validate(Workbook workbook)
        {
            var cell = ExcelUtils.GetNamedRange(workbook.Names, _name);
            if (cell != null)
            {
                // The loop stops at the first cell out of place, so a later misplaced cell is
                // reported only once this one has been moved.
                foreach (var otherName in _otherNames)
                {
                    var other = ExcelUtils.GetNamedRange(workbook.Names, otherName);
                    if (other != null && !Lies(other.Row - cell.Row, other.Column - cell.Column, _direction))
                    {
                        return new ValidationResult(_type,
                            "The cell named \"" + otherName + "\" must be " + Describe(_direction) + " the cell named \"" + _name + "\".",
                            _description, "Move the names so that the cells are in the order described.");
                    }
                }
            }

            // This is also reached when the named cell is missing or the list of other names is
            // empty. The message lists every other name, whether it was found or not.
            return new ValidationResult(ValidationResultType.Passed, "The cells named \"" + _name + "\" and \"" +
                string.Join("\", \"", _otherNames) + "\" are in order.", _description, "");
        }

        /// <summary>
        /// Whether a cell <paramref name="down"/> rows below and <paramref name="right"/> columns
        /// right of the named cell lies in the direction.
        /// </summary>
        internal static bool Lies(int down, int right, Direction direction)
        {
            // The bounds are inclusive, so a cell on the same row counts as both above and below.
            // For Below, a cell 2 rows up (down = -2) fails. Any direction not listed needs both
            // steps to be zero or more.
            switch (direction)
            {
                case Direction.Above: return down <= 0;
                case Direction.Below: return down >= 0;
                case Direction.Left: return right <= 0;
                case Direction.Right: return right >= 0;
                case Direction.SameRow: return down == 0;
                case Direction.SameColumn: return right == 0;
                default: return down >= 0 && right >= 0;
            }
        }

        /// <summary>
        /// Each phrase matches the test in Lies, so a message reads, for example, "must be on or
        /// below the row of the cell named ...".
        /// </summary>
        internal static string Describe(Direction direction)
        {
            switch (direction)
            {
                case Direction.Above: return "on or above the row of";
                case Direction.Below: return "on or below the row of";
                case Direction.Left: return "in or left of the column of";
                case Direction.Right: return "in or right of the column of";
                case Direction.SameRow: return "on the same row as";
                case Direction.SameColumn: return "in the same column as";
                default: return "on or below the row, and in or right of the column, of";
            }
        }
    }
}
