/*
 * Measures how far the second named cell lies from the first along the chosen direction, and fails
 * when that distance is less than the required offset. Both cells are looked up by name in the
 * workbook. If either cell is missing, the rule passes, so that only NamedCellValidation reports
 * the missing name. A failure carries the configured result type, while a pass is always Passed.
 */
using System;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common.Validation
{
    /// <summary>
    /// Checks that the other named cell lies at least the given number of rows (or columns) away
    /// from the named cell in the given direction. DownAndToTheRight needs both. A missing cell is
    /// left to NamedCellValidation.
    /// </summary>
    public class CellOffsetValidation : IValidationRule
    {
        private readonly string _name;
        private readonly int _offset;
        private readonly Direction _direction;
        private readonly string _otherName;
        private readonly string _description;
        private readonly ValidationResultType _type;

        public CellOffsetValidation(string name, int offset, Direction direction, string otherName, string description, ValidationResultType type = ValidationResultType.Error)
        {
            _name = name;
            _offset = offset;
            _direction = direction;
            _otherName = otherName;
            _description = description;
            _type = type;
        }

        public ValidationResult Validate(Workbook workbook)
        {
            var cell = ExcelUtils.GetNamedRange(workbook.Names, _name);
            var other = ExcelUtils.GetNamedRange(workbook.Names, _otherName);
            if (cell != null && other != null)
            {
                // These are the signed row and column steps from the named cell to the other cell,
                // taken from the top-left cell of each range.
                int down = other.Row - cell.Row, right = other.Column - cell.Column;
                int distance;
                // Each case turns the steps into a distance that is positive in the wanted
                // direction. For example, with the named cell on row 5 and the other on row 8, the
                // distance is 3 for Below and -3 for Above. Any direction not listed takes the
                // smaller of the two steps, so a move of 4 rows down and 1 column right counts as
                // 1.
                switch (_direction)
                {
                    case Direction.Above: distance = -down; break;
                    case Direction.Below: distance = down; break;
                    case Direction.Left: distance = -right; break;
                    case Direction.Right: distance = right; break;
                    default: distance = Math.Min(down, right); break;
                }

                // A distance equal to the offset passes. With an offset of 2, a distance of 1
                // fails.
                if (distance < _offset)
                {
                    return new ValidationResult(_type,
                        "The cell named \"" + _otherName + "\" must be at least " + _offset + " cells " +
                        _direction.ToString().ToLower() + " from the cell named \"" + _name + "\".",
                        _description, "Move the names, or insert rows or columns between them.");
                }
            }

            return new ValidationResult(ValidationResultType.Passed, "The cells named \"" + _name + "\" and \"" + _otherName +
                "\" are far enough apart.", _description, "");
        }
    }
}
