/*
 * Excel automation for the layer names spreadsheet. WriteNamesSpreadsheet starts Excel through COM
 * interop, fills the first sheet from the Layer elements of the serialized map XML via
 * writeExcelRows, saves it as .xlsx and opens the saved file. ApplyNamesSpreadsheet opens that
 * file again, and updateLayers walks its rows from row 2, sending each row whose new name, credits
 * or description differ from the current values to MapUtilities.changeLayerValues. The column
 * pairs A/B, C/D and E/F are the contract between writer and reader: the current value is on the
 * left and the editable value on the right.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;

namespace XRay_ArcMap.Serialization.Utilities
{
    class ExcelUtilities
    {
        public static bool WriteNamesSpreadsheet(string xmlPath, string filePath)
        {
            bool rslt = false;

            // Missing.Value stands for each optional COM argument left at Excel's default.
            object missing = System.Reflection.Missing.Value;

            object format = Excel.XlFileFormat.xlOpenXMLWorkbook; //51 = .xlsx, 56 = .xls
            try
            {
                // A new Excel instance is started on each call and quit after the save below.
                Excel.Application xApp = new Excel.ApplicationClass();

                Excel.Workbook xWB = xApp.Workbooks.Add(missing);

                Excel._Worksheet xLayerSheet = (Excel._Worksheet)xWB.ActiveSheet;

                // A failure while filling rows is reported but does not stop the save, so a partly
                // filled workbook can still be written and opened.
                try { writeExcelRows(xmlPath, xLayerSheet); }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    rslt = false;
                }

                Excel.XlSaveAsAccessMode excelXlNoChange = Excel.XlSaveAsAccessMode.xlNoChange;
                Excel.XlSaveConflictResolution excelXlLocalSessionChanges = Excel.XlSaveConflictResolution.xlLocalSessionChanges;
                try
                {
                    //kludge: there's a strange error here that can generally be overcome by deleting an existing file first.
                    FileInfo outputXlsx = new FileInfo(filePath);     //output file
                    if (outputXlsx.Exists) { outputXlsx.Delete(); }

                    // Saves as an Open XML workbook; in Excel's SaveAs signature the trailing true
                    // is AddToMru and the final false is Local.
                    xWB.SaveAs(filePath,
                        format,
                        missing, missing, missing, missing,
                        excelXlNoChange,
                        excelXlLocalSessionChanges,
                        true,
                        missing, missing, false);

                    // Closed without saving again, since SaveAs already wrote the file; Excel is
                    // then quit before the file is reopened through the shell.
                    xWB.Close(false, missing, missing);
                    xApp.Quit();

                    // openDoc hands the saved path to the system, which opens it in the
                    // application registered for .xlsx files.
                    openDoc(filePath);
                    rslt = true;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    rslt = false;
                }
                finally
                {
                    //clean up references
                    xLayerSheet = null;
                    xWB = null;
                    xApp = null;

                    // Dropping the references and running collection and finalization twice lets
                    // the runtime release its COM wrappers for Excel, so the Excel process started
                    // above can exit.
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                rslt = false;
            }
            return rslt;
        }

        private static bool writeExcelRows(string xmlPath, Excel._Worksheet sheet)
        {
            bool rslt = false;
            // With XmlResolver cleared, the reader resolves no external resources while reading
            // the map XML.
            XmlTextReader reader = new XmlTextReader(xmlPath);
            reader.XmlResolver = null;
            try
            {
                // Positions the reader inside the Layers element; the Layer elements are then
                // found in document order by ReadToFollowing.
                reader.ReadToDescendant("Layers");

                sheet.Cells[1, 1] = "Current Layer Name";
                sheet.Cells[1, 2] = "New Layer Name";
                sheet.Cells[1, 3] = "Current Credits";
                sheet.Cells[1, 4] = "New Credits";
                sheet.Cells[1, 5] = "Current Description";
                sheet.Cells[1, 6] = "New Description";

                // Makes the header row bold across all six columns, then widens columns A and B
                // for names.
                Excel.Range theseCells = sheet.get_Range("A1", "F1");
                theseCells.Font.Bold = true;

                theseCells = sheet.get_Range("A1", "B1");
                theseCells.EntireColumn.ColumnWidth = 30;

                // Starts with 256 rows and doubles them whenever another Layer element needs more.
                string[,] vals = new string[256, 6];
                int i = 0;
                reader.ReadToFollowing("Layer");

                // ReadToFollowing leaves the reader at end of file when no Layer remains; there
                // Name is empty, which ends the loop.
                while (reader.Name != "")
                {
                    // Doubling example: when the 257th layer arrives, i is 256, so a 512-row array
                    // is made and Array.Copy moves the 256×6 values in row order. This keeps each
                    // row intact because the column count does not change.
                    if (i == vals.GetLength(0)) { string[,] more = new string[2 * i, 6]; Array.Copy(vals, more, vals.Length); vals = more; }
                    // Each of the three attributes is copied into both its current and its new
                    // column, so an unedited row compares equal in updateLayers and is skipped.
                    reader.MoveToAttribute("layername");
                    string s = reader.ReadContentAsString();
                    vals[i, 0] = s;
                    vals[i, 1] = s;

                    reader.MoveToAttribute("credits");
                    s = reader.ReadContentAsString();
                    vals[i, 2] = s;
                    vals[i, 3] = s;

                    reader.MoveToAttribute("description");
                    s = reader.ReadContentAsString();
                    vals[i, 4] = s;
                    vals[i, 5] = s;

                    reader.ReadToFollowing("Layer");
                    i++;
                }

                if (i > 0)
                {
                    // Moves past the header row. For example, 3 layers fill A2:F4. The whole
                    // array is assigned to that range, and Excel keeps only the part that fits.
                    i++;
                    string xRng1 = "A2";
                    string xRng2 = "F" + i.ToString();
                    sheet.get_Range(xRng1, xRng2).Value2 = vals;
                    theseCells = sheet.get_Range(xRng1, xRng2);
                    theseCells.EntireColumn.AutoFit();

                    // Columns C to F get a fixed width of 40 with wrapping for long credits and
                    // descriptions; A and B keep their AutoFit width.
                    theseCells = sheet.get_Range("C1", xRng2);
                    theseCells.EntireColumn.ColumnWidth = 40;
                    theseCells.WrapText = true;
                }

                reader.Close();

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                reader.Close();
                rslt = false;
            }
            return rslt;

        }

        public static bool ApplyNamesSpreadsheet(string filePath)
        {

            bool rslt = false;
            Excel.Workbook xWB;
            object missing = System.Reflection.Missing.Value;
            try
            {
                Excel.Application xApp = new Excel.ApplicationClass();

                // Opens the workbook at the path XRayEditNames computed; _Open takes every
                // optional argument explicitly.
                xWB = xApp.Workbooks._Open(filePath, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);

                Excel._Worksheet xLayerSheet = (Excel._Worksheet)xWB.ActiveSheet;

                // The workbook is closed unsaved afterwards, so the edits are only read and never
                // written back to the file.
                try { rslt = updateLayers(xLayerSheet); }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    rslt = false;
                }

                xWB.Close(false, missing, missing);
                xApp.Quit();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                rslt = false;
            }
            return rslt;
        }

        private static bool updateLayers(Excel._Worksheet sheet)
        {
            bool rslt = true;
            // Row 1 is the header, so reading starts at row 2.
            int i = 2;
            int changeCount = 0;
            // Any non-empty seed lets the loop start; it ends at the first row whose column A
            // shows as empty.
            string currentName = "atest";
            while (currentName != "")
            {
                string currentCell = "A" + i.ToString();
                string newCell = "B" + i.ToString();
                Excel.Range theseCells = sheet.get_Range(currentCell, currentCell);
                // Text is the cell's displayed text, so values are compared as Excel shows them.
                currentName = theseCells.Text.ToString();
                if (currentName != "")
                {
                    theseCells = sheet.get_Range(newCell, newCell);
                    string newName = theseCells.Text.ToString();
                    currentCell = "C" + i.ToString();
                    newCell = "D" + i.ToString();
                    theseCells = sheet.get_Range(currentCell, currentCell);
                    string currentCredits = theseCells.Text.ToString();
                    theseCells = sheet.get_Range(newCell, newCell);
                    string newCredits = theseCells.Text.ToString();
                    currentCell = "E" + i.ToString();
                    newCell = "F" + i.ToString();
                    theseCells = sheet.get_Range(currentCell, currentCell);
                    string currentDescription = theseCells.Text.ToString();
                    theseCells = sheet.get_Range(newCell, newCell);
                    string newDescription = theseCells.Text.ToString();

                    // Rows where all three pairs match are left alone and not counted. The row is
                    // passed as i - 1, so row 2 becomes 1 and row 3 becomes 2, its position among
                    // the data rows.
                    if (currentName != newName || currentCredits != newCredits || currentDescription != newDescription)
                    {
                        // rslt stays false once any change has failed.
                        if (MapUtilities.changeLayerValues(i - 1, currentName, newName, currentCredits, newCredits, currentDescription, newDescription)) { changeCount++; }
                        else { rslt = false; }
                    }
                    i++;
                }

            }
            // The message uses the singular for one layer, as in "1 layer updated", and the plural
            // for more.
            if (changeCount > 0)
            {
                MapUtilities.RefreshTOC();
                string lr = "layer";
                if (changeCount > 1) { lr += "s"; }
                MessageBox.Show(changeCount.ToString() + " " + lr + " updated\nSave your map document to keep changes");
            }
            else { MessageBox.Show("No layers updated in your map,\nPlease edit the Descriptions spreadsheet first"); }
            return rslt;
        }

        public static bool openDoc(string fName)
        {
            try
            {
                // Works like xslt.openDoc but attaches an Exited handler, which only fires because
                // EnableRaisingEvents is set before Start.
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo pi = new System.Diagnostics.ProcessStartInfo();
                pi.FileName = fName;
                process.EnableRaisingEvents = true;
                process.StartInfo = pi;
                process.Exited += new EventHandler(processExited);
                process.Start();

                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error:" + e.Message);
                return false;
            }
        }

        private static void processExited(object sender, EventArgs e)
        {
            // Runs when the started process exits. It checks up to 100 times, 2 seconds apart,
            // disposes the Process object once HasExited is true, and ignores any error from a
            // check.
            Process process = (Process)sender;
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    if (process.HasExited != true)
                    {
                        process.Refresh();
                        System.Threading.Thread.Sleep(2000);
                    }
                    else
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        process.Dispose();
                        break;
                    }
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }
    }
}
