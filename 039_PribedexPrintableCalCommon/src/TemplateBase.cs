using System.Collections.Generic;
using System.Drawing;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// Base of every template: holds its options, validation rules and Word options. Each
    /// template adds its options and rules in its constructor and generates the calendar itself.
    /// </summary>
    public abstract class TemplateBase : ITemplate
    {
        protected TemplateBase(string style)
        {
            Style = style;
        }

        public string Style { get; }

        public List<ITemplateOption> TemplateOptions { get; } = new List<ITemplateOption>();

        public List<IValidationRule> ValidationRules { get; } = new List<IValidationRule>();

        public IWordOutputOptions WordOptions { get; } = new WordOutputOptions();

        public abstract Image Icon { get; }

        public abstract void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status);

        /// <summary>
        /// Returns the current value of the option with the given label, or null if there is none.
        /// </summary>
        public object GetTemplateOption(string label)
        {
            var option = TemplateOptions.Find(o => o.Label == label);
            return option?.Value;
        }

        /// <summary>
        /// Runs every validation rule. Fails when a rule reports a warning or an error;
        /// informational results don't fail.
        /// </summary>
        public bool Validate(Workbook workbook, out List<ValidationResult> results)
        {
            results = new List<ValidationResult>();
            foreach (var rule in ValidationRules)
            {
                results.Add(rule.Validate(workbook));
            }

            return !results.Exists(r => r.Type == ValidationResultType.Warning || r.Type == ValidationResultType.Error);
        }
    }
}
