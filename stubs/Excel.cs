// Excel stand-in: the Microsoft.Office.Interop.Excel members that the add-in calls. A workbook is one
// sheet of cell texts; SaveAs writes them as a small XML file of cells, which a user may edit in a
// text editor, and _Open reads it back. Formatting is taken and not kept.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat { xlOpenXMLWorkbook = 51 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public enum XlSaveConflictResolution { xlLocalSessionChanges = 2 }

    public interface Application
    {
        Workbooks Workbooks { get; }
        void Quit();
    }

    public class ApplicationClass : Application
    {
        private readonly Workbooks workbooks = new Workbooks();

        public Workbooks Workbooks { get { return workbooks; } }
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Add(object template) { return new Workbook(); }

        // Only the file name is used; the other arguments are Excel's opening options.
        public Workbook _Open(string filename, params object[] options)
        {
            Workbook book = new Workbook();
            foreach (XElement cell in XDocument.Load(filename).Root.Elements("Cell"))
            {
                int[] at = _Worksheet.ParseCell((string)cell.Attribute("ref"));
                book.Sheet.Cells[at[0], at[1]] = cell.Value;
            }
            return book;
        }
    }

    public class Workbook
    {
        internal readonly _Worksheet Sheet = new _Worksheet();

        public object ActiveSheet { get { return Sheet; } }

        // Only the file name is used; the other arguments are Excel's saving options.
        public void SaveAs(object filename, params object[] options)
        {
            new XElement("Workbook", Sheet.Texts
                .OrderBy(c => c.Key.Item1).ThenBy(c => c.Key.Item2)
                .Select(c => new XElement("Cell", new XAttribute("ref", _Worksheet.CellName(c.Key.Item1, c.Key.Item2)), c.Value)))
                .Save((string)filename);
        }

        public void Close(object saveChanges, object filename, object routeWorkbook) { }
    }

    public class _Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, string> Texts = new Dictionary<Tuple<int, int>, string>();

        public Range Cells { get { return new Range(this, 1, 1, int.MaxValue, int.MaxValue); } }

        public Range get_Range(object cell1, object cell2)
        {
            int[] from = ParseCell((string)cell1), to = ParseCell((string)cell2);
            return new Range(this, from[0], from[1], to[0], to[1]);
        }

        /// <summary>"B12" as { 12, 2 }: row, then column.</summary>
        internal static int[] ParseCell(string name)
        {
            int column = 0, i = 0;
            for (; char.IsLetter(name[i]); i++) { column = column * 26 + char.ToUpper(name[i]) - 'A' + 1; }
            return new[] { int.Parse(name.Substring(i)), column };
        }

        internal static string CellName(int row, int column)
        {
            string letters = "";
            for (; column > 0; column = (column - 1) / 26) { letters = (char)('A' + (column - 1) % 26) + letters; }
            return letters + row;
        }
    }

    public class Font
    {
        public object Bold { get; set; }
    }

    public class Range
    {
        private readonly _Worksheet sheet;
        private readonly int top, left, bottom, right;

        internal Range(_Worksheet sheet, int top, int left, int bottom, int right)
        {
            this.sheet = sheet;
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
        }

        /// <summary>The cell at a row and column counted from the range's first cell, 1-based.</summary>
        public object this[object row, object column]
        {
            set { sheet.Texts[Tuple.Create(top + (int)row - 1, left + (int)column - 1)] = Convert.ToString(value); }
        }

        /// <summary>Takes a 2-D array and keeps the part that fits the range.</summary>
        public object Value2
        {
            set
            {
                Array values = (Array)value;
                for (int r = 0; r < values.GetLength(0) && top + r <= bottom; r++)
                    for (int c = 0; c < values.GetLength(1) && left + c <= right; c++)
                        this[r + 1, c + 1] = values.GetValue(r, c);
            }
        }

        /// <summary>The text of the range's first cell; "" when it is empty.</summary>
        public object Text
        {
            get
            {
                string text;
                return sheet.Texts.TryGetValue(Tuple.Create(top, left), out text) ? text : "";
            }
        }

        public Font Font { get { return new Font(); } }
        public Range EntireColumn { get { return this; } }
        public object ColumnWidth { get; set; }
        public object WrapText { get; set; }
        public object AutoFit() { return true; }
    }
}
