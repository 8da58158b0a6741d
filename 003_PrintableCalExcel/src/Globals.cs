namespace PrintableCalExcel {
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
    internal sealed partial class Globals {
        private static Microsoft.Office.Tools.Excel.ApplicationFactory _factory;
        private static ThisAddIn _ThisAddIn;
        private static ThisRibbonCollection _ThisRibbonCollection;

        // Private to prevent instantiation.
        private Globals() { }

        internal static ThisAddIn ThisAddIn {
            get {
                return _ThisAddIn;
            }
            set {
                if (_ThisAddIn == null) {
                    _ThisAddIn = value;
                } else {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        internal static Microsoft.Office.Tools.Excel.ApplicationFactory Factory {
            get {
                return _factory;
            }
            set {
                if (_factory == null) {
                    _factory = value;
                } else {
                    throw new System.NotSupportedException();
                }
            }
        }

        internal static ThisRibbonCollection Ribbons {
            get {
                if (_ThisRibbonCollection == null) {
                    _ThisRibbonCollection = new ThisRibbonCollection(Factory.GetRibbonFactory());
                }

                return _ThisRibbonCollection;
            }
        }
    }

    internal sealed partial class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase {
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : base(factory) { }

        internal PrintableCalRibbon Ribbon1 {
            get { return this.GetRibbon<PrintableCalRibbon>(); }
        }
    }
}
