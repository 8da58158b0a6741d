using System;
using Pribedex.PrintableCal.Data;

namespace Pribedex.PrintableCal.UI.Controls
{
    /// <summary>
    /// Names the template file a command is for (e.g. the template to edit).
    /// </summary>
    public class TemplateEventArgs : EventArgs
    {
        public TemplateEventArgs(TemplateFile template)
        {
            Template = template;
        }

        public TemplateFile Template { get; private set; }
    }
}
