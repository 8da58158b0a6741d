using System;
using System.IO;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace Pribedex.PrintableCal.Data
{
    /// <summary>
    /// A template file (*.xltp): a protobuf TemplateData holding the template's style (Type),
    /// title, description and the .xlsx layout that a template fills.
    /// </summary>
    public class TemplateFile : IDisposable
    {
        private TemplateData _data = new TemplateData();

        public TemplateFile()
        {
        }

        /// <summary>
        /// Reads the file; one that can't be read or holds no layout is left invalid.
        /// </summary>
        public TemplateFile(string path)
        {
            Filename = path;
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    _data = ProtoBuf.Serializer.Deserialize<TemplateData>(stream);
                }
                IsValid = _data.Template != null && _data.Template.Length > 0;
            }
            catch
            {
                IsValid = false;
            }
        }

        public string Description
        {
            get { return _data.Description; }
            set { _data.Description = value; }
        }

        public string Filename { get; private set; }

        public bool IsValid { get; set; }

        public string Title
        {
            get { return _data.Title; }
            set { _data.Title = value; }
        }

        /// <summary>
        /// The style of the template that fills this layout.
        /// </summary>
        public string Type
        {
            get { return _data.Type; }
            set { _data.Type = value; }
        }

        /// <summary>
        /// Writes the layout to path as an .xlsx workbook for Excel to open.
        /// </summary>
        public void CreateWorkbook(string path)
        {
            File.WriteAllBytes(path, _data.Template);
        }

        public void Delete()
        {
            File.Delete(Filename);
        }

        public void Dispose()
        {
            _data.Template = null;
            _data.Thumbnail = null;
        }

        /// <summary>
        /// Copies the template file to a place the user picks; false if the user cancels.
        /// </summary>
        public bool Export()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.DefaultExt = "xltp";
                dialog.Filter = "Template Files (*.xltp)|*.xltp";
                dialog.FileName = Path.GetFileName(Filename);
                dialog.Title = "Export Template";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                File.Copy(Filename, dialog.FileName, true);
                return true;
            }
        }

        /// <summary>
        /// Takes the workbook as the layout (saved as .xlsx to a temporary file) and writes the
        /// template file to path.
        /// </summary>
        public void Save(string path, Excel.Workbook workbook)
        {
            // Excel keeps the file it saved to open, so the temporary file stays behind.
            string tempFile = Path.GetTempFileName() + ".xlsx";
            workbook.SaveAs(tempFile, Excel.XlFileFormat.xlOpenXMLWorkbook);
            _data.Template = File.ReadAllBytes(tempFile);

            using (FileStream stream = File.Create(path))
            {
                ProtoBuf.Serializer.Serialize(stream, _data);
            }
            Filename = path;
        }
    }
}
