using Microsoft.Office.Tools.Ribbon;

namespace PrintableCalWord
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class ThisRibbonCollection : RibbonCollectionBase
    {
        internal ThisRibbonCollection(RibbonFactory factory) : base(factory) { }

        internal PrintableCalRibbon PrintableCalRibbon
        {
            get { return this.GetRibbon<PrintableCalRibbon>(); }
        }
    }
}
