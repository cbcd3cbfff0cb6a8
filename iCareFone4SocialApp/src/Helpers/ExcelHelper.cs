/*
 * Converts DataTable objects to and from Excel workbooks through NPOI, and also builds a DataTable
 * from a JSON array and writes one as tab-separated text. Path overloads check arguments, open a
 * FileStream, pick .xls (HSSF) or .xlsx (XSSF) from the extension via IsCompatible, and pass the
 * stream on. The stream overloads build a workbook with CreateWorkbook, find the sheet by index or
 * name, delegate cell work to LoadDataTableFromSheet or SaveDataTableToSheet, and on their main
 * path close the given stream. Failures mostly surface as an empty or null table or false. The
 * remaining members work on NPOI objects directly: headers, properties, styles, formulas and sheet
 * copying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using Microsoft.Win32;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace iCareFone4SocialApp.Helpers
{
    internal class ExcelHelper
    {
        #region 转换

        /// <summary>
        /// Expects a JSON array of objects. Each key gets a column the first time it appears, typed by
        /// its first value (object when that is null), so a later value of a different type throws.
        /// That exception is caught, and the rows added up to that point are returned.
        /// </summary>
        internal static DataTable ToDataTable(string json)
        {
            DataTable dt = new DataTable();
            try
            {
                // The limit is raised to Int32.MaxValue so long JSON is not rejected by the
                // serializer's much smaller default length limit.
                var jss = new JavaScriptSerializer { MaxJsonLength = Int32.MaxValue };
                // JSON objects come back as Dictionary<string, object>; null or malformed input
                // throws, and the catch below turns that into an empty table.
                System.Collections.ArrayList list = jss.Deserialize<ArrayList>(json);
                if (list.Count > 0)
                {
                    // Each element is cast to a dictionary, so an element that is not a JSON
                    // object throws and the rows added before it are what gets returned.
                    foreach (Dictionary<string, object> item in list)
                    {
                        // An object with no keys ends the conversion at once; it and every later
                        // element are skipped, and the table built so far is returned.
                        if (item.Keys.Count() == 0)
                        {
                            return dt;
                        }
                        foreach (string item2 in item.Keys)
                        {
                            if (!dt.Columns.Contains(item2))
                            {
                                // The column type comes from the deserialized value: 5 gives
                                // Int32, "a" gives String, true gives Boolean, and null gives
                                // Object, which then accepts any later value.
                                dt.Columns.Add(item2, item[item2]?.GetType() ?? typeof(object));
                            }
                        }
                        // A key missing from this item leaves its column DBNull in this row; for
                        // example after {"a":1,"b":2}, the item {"a":3} yields a row with b empty.
                        DataRow row = dt.NewRow();
                        foreach (string item3 in item.Keys)
                        {
                            row[item3] = item[item3];
                        }

                        dt.Rows.Add(row);
                    }
                }
            }
            catch (Exception)
            {

            }
            return dt;
        }

        /// <summary>
        /// Writes tab-separated text with a header line of column names rather than a workbook,
        /// whatever the extension; FileMode.Create replaces an existing file and Encoding.Default
        /// is the system's default encoding.
        /// </summary>
        internal static void DataTableToExcel(DataTable table,string file)
        {
            string data = "";
            using (FileStream fs = new FileStream(file, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(new BufferedStream(fs), System.Text.Encoding.Default))
                {
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        data += table.Columns[i].ColumnName + "\t";
                    }
                    // The trailing tab is cut and a newline added, so columns A and B give
                    // "A\tB\n"; with no columns the string is empty and Substring(0, -1) throws.
                    data = data.Substring(0, data.Length - 1) + "\n";
                    sw.Write(data);
                    foreach (DataRow row in table.Rows)
                    {
                        string s = "";
                        for (int i = 0; i < table.Columns.Count; i++)
                        {
                            // Values are trimmed and written as they are, DBNull as an empty
                            // string; a row (1, " x ") becomes "1\tx\n".
                            s += row[i].ToString().Trim() + "\t";
                        }
                        s = s.Substring(0, s.Length - 1) + "\n";
                        sw.Write(s);
                    }

                }
            }
        }

        #endregion

        #region "I/O 方法"

        /// <summary>
        ///     将Excel工作簿转化为DataTable
        /// </summary>
        /// <param name="excelFilePath">Excel工作簿文件路径</param>
        /// <returns></returns>
        internal static DataTable LoadFromExcel(string excelFilePath)
        {
            // Reads the first sheet, taking row 0 as the header and starting at column 0.
            return LoadFromExcel(excelFilePath, 0, 0, 0);
        }

        /// <summary>
        ///     将Excel工作簿转化为DataTable
        /// </summary>
        /// <param name="excelFilePath">Excel工作簿文件路径</param>
        /// <param name="sheetIndex">工作簿索引（大于等于零）</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <returns></returns>
        internal static DataTable LoadFromExcel(string excelFilePath, int sheetIndex, int headerRowIndex, int headerColIndex)
        {
            DataTable dataTable = new DataTable();
            try
            {
                // A missing file returns the empty table before anything is opened.
                if (
                    string.IsNullOrEmpty(excelFilePath) ||
                    !File.Exists(excelFilePath)
                    )
                {
                    return dataTable;
                }

                // FileShare.Write lets the open succeed while another handle already has the file
                // open for writing; the overload by sheet name below does not allow that.
                using (
                    FileStream excelFileStream = File.Open(
                        excelFilePath,
                        FileMode.Open,
                        FileAccess.Read,
                        FileShare.Read | FileShare.Write | FileShare.Inheritable
                        )
                    )
                {
                    bool isCompatible = IsCompatible(excelFilePath);
                    // The inner call's result is returned as is, so a sheetIndex past the last
                    // sheet gives null here, while any exception gives the empty table below.
                    return LoadFromExcel(excelFileStream, sheetIndex, headerRowIndex, headerColIndex, isCompatible);
                }
            }
            catch (Exception)
            {
            }

            return dataTable;
        }

        /// <summary>
        ///     将Excel工作簿转化为DataTable（使用工作簿名称方式）
        /// </summary>
        /// <param name="excelFilePath">Excel工作簿文件路径</param>
        /// <param name="sheetName">工作簿名称，文本（使用工作簿名称方式）</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <returns></returns>
        internal static DataTable LoadFromExcel(string excelFilePath, string sheetName, int headerRowIndex,
            int headerColIndex)
        {
            DataTable dataTable = new DataTable();
            try
            {
                if (
                    string.IsNullOrEmpty(excelFilePath) ||
                    !File.Exists(excelFilePath)
                    )
                {
                    return dataTable;
                }

                using (
                    FileStream excelFileStream = File.OpenRead(excelFilePath)
                    )
                {
                    // File.OpenRead shares only reading, so a file another handle holds open for
                    // writing throws here and the caller gets the empty table.
                    bool isCompatible = IsCompatible(excelFilePath);
                    return LoadFromExcel(excelFileStream, sheetName, headerRowIndex, headerColIndex, isCompatible);
                }
            }
            catch (Exception)
            {
            }

            return dataTable;
        }

        /// <summary>
        ///     将DataTable转化为Excel工作簿
        /// </summary>
        /// <param name="excelFilePath">Excel工作簿文件路径</param>
        /// <param name="dataTable">数据表(可以为空,但必须有列头信息,并且与参数"columnsName"相同)</param>
        /// <returns>是否成功将DataTable转化为Excel工作簿</returns>
        internal static bool SaveToExcel(DataTable dataTable, string excelFilePath)
        {
            // Writes to the first sheet with the column names in cell A1.
            return SaveToExcel(dataTable, excelFilePath, 0, 0, 0);
        }

        /// <summary>
        ///     将DataTable转化为Excel工作簿
        /// </summary>
        /// <param name="excelFilePath">Excel工作簿文件路径</param>
        /// <param name="dataTable">数据表(可以为空,但必须有列头信息,并且与参数"columnsName"相同)</param>
        /// <param name="sheetIndex">工作簿索引（大于等于零）</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <returns>是否成功将DataTable转化为Excel工作簿</returns>
        internal static bool SaveToExcel(DataTable dataTable, string excelFilePath, int sheetIndex, int headerRowIndex,
            int headerColIndex)
        {
            try
            {
                // Negative indexes are rejected before the file is touched, so an existing file is
                // left as it was.
                if (
                    string.IsNullOrEmpty(excelFilePath) ||
                    sheetIndex < 0 ||
                    headerColIndex < 0 ||
                    headerRowIndex < 0
                    )
                {
                    return false;
                }

                // FileMode.Create empties any existing file before IsCompatible and the stream
                // overload run, so the workbook is built from empty content and earlier sheets in
                // the file are not kept.
                using (
                    FileStream excelFileStream = File.Open(
                        excelFilePath,
                        FileMode.Create,
                        FileAccess.ReadWrite,
                        FileShare.Read | FileShare.Inheritable
                        )
                    )
                {
                    bool isCompatible = IsCompatible(excelFilePath);
                    return SaveToExcel(dataTable, excelFileStream, sheetIndex, headerRowIndex, headerColIndex, isCompatible);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// 将DataTable转化为Excel工作簿
        /// </summary>
        /// <param name="dataTable">数据表(可以为空,但必须有列头信息,并且与参数"columnsName"相同)</param>
        /// <param name="excelFilePath">Excel工作簿文件路径</param>
        /// <param name="sheetName">工作簿名称，文本（使用工作簿名称方式）</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <returns></returns>
        internal static bool SaveToExcel(DataTable dataTable, string excelFilePath, string sheetName, int headerRowIndex,
            int headerColIndex)
        {
            try
            {
                // Only the path is checked here; the sheet name and indexes are left to the stream
                // overload and SaveDataTableToSheet.
                if (
                    string.IsNullOrEmpty(excelFilePath)
                    )
                {
                    return false;
                }

                // The file is opened for reading and writing without truncation. The stream is
                // then read to build the workbook.
                using (
                    FileStream excelFileStream = File.Open(excelFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite)
                    )
                {
                    bool isCompatible = IsCompatible(excelFilePath);
                    return SaveToExcel(dataTable, excelFileStream, sheetName, headerRowIndex, headerColIndex, isCompatible);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        ///     用于Web前台打开Excel文件
        /// </summary>
        /// <returns></returns>
        internal static string GetOpenFilePath(string title = "")
        {
            try
            {
                // CheckFileExists and CheckPathExists make the dialog itself refuse names of files
                // or folders that do not exist.
                var open = new OpenFileDialog
                {
                    Filter = "Excel Office 2003(*.xls)|*.xls|Excel Office 2007及以上(*.xlsx)|*.xlsx",
                    FilterIndex = 0,
                    Title = string.IsNullOrEmpty(title) ? "打开" : title,
                    CheckFileExists = true,
                    CheckPathExists = true,
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer),
                };

                // A cancelled dialog returns null while an exception returns an empty string, so
                // callers have to treat both as no file.
                string filePath = null;
                bool? value = open.ShowDialog();
                if (value == true)
                    filePath = open.FileName;
                return filePath;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        ///     用于Web前台保存Excel文件
        /// </summary>
        /// <returns></returns>
        internal static string GetSaveFilePath(string title = "")
        {
            try
            {
                // .xlsx is listed first here, the reverse of the open dialog, and DefaultExt
                // supplies .xlsx when the user types a name without an extension.
                var save = new SaveFileDialog
                {
                    Filter = "Excel Office 2007及以上(*.xlsx)|*.xlsx|Excel Office 2003(*.xls)|*.xls",
                    FilterIndex = 0,
                    Title = string.IsNullOrEmpty(title) ? "另存为" : title,
                    CheckFileExists = false,
                    CheckPathExists = false,
                    DefaultExt = ".xlsx",
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer),
                };
                // As with the open dialog, cancel gives null and an exception gives an empty
                // string.
                string filePath = null;
                bool? input = save.ShowDialog();
                if (input == true)
                    filePath = save.FileName;
                return filePath;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        ///     将Excel工作簿转化为DataTable
        /// </summary>
        /// <param name="excelFileStream">Excel工作簿数据流</param>
        /// <param name="sheetIndex">工作簿索引（大于等于零）</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <param name="isCompatible">bool型，兼容标记位，符合—>.xls；不符合—>.xlsx</param>
        /// <returns></returns>
        internal static DataTable LoadFromExcel(Stream excelFileStream, int sheetIndex, int headerRowIndex,
            int headerColIndex, bool isCompatible)
        {
            // Invalid arguments return an empty table without closing the stream; past this point
            // the stream is closed below.
            if (excelFileStream == null || sheetIndex < 0 || headerColIndex < 0 || headerColIndex < 0)
            {
                return new DataTable();
            }

            // A stream that fails to parse in the chosen format yields a blank workbook with no
            // sheets, so the sheet test below fails and null is returned.
            IWorkbook workbook = CreateWorkbook(isCompatible, excelFileStream);
            DataTable dataTable = null;

            if (workbook.NumberOfSheets > sheetIndex)
            {
                dataTable = LoadDataTableFromSheet(workbook.GetSheetAt(sheetIndex), headerRowIndex, headerColIndex);
            }

            // The caller's stream is closed here, so it cannot be read again after this call.
            if (excelFileStream != null)
            {
                excelFileStream.Close();
            }
            if (workbook != null)
            {
                workbook.Close();
            }
            workbook = null;
            return dataTable;
        }

        /// <summary>
        ///     将Excel工作簿转化为DataTable（使用工作簿名称方式）
        /// </summary>
        /// <param name="excelFileStream">Excel工作簿数据流</param>
        /// <param name="sheetName">工作簿名称，文本（使用工作簿名称方式）</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <param name="isCompatible">bool型，兼容标记位，符合—>.xls；不符合—>.xlsx</param>
        /// <returns></returns>
        internal static DataTable LoadFromExcel(Stream excelFileStream, string sheetName, int headerRowIndex,
            int headerColIndex, bool isCompatible)
        {
            if (excelFileStream == null || string.IsNullOrEmpty(sheetName) || headerColIndex < 0 || headerColIndex < 0)
            {
                return new DataTable();
            }

            IWorkbook workbook = CreateWorkbook(isCompatible, excelFileStream);
            ISheet sheet = null;
            int sheetIndex = -1;
            // A sheet name that parses as an integer is used as a zero-based index: "1" selects
            // the second sheet, not a sheet named "1".
            if (int.TryParse(sheetName, out sheetIndex))
            {
                sheet = workbook.GetSheetAt(sheetIndex);
            }
            else
            {
                sheet = workbook.GetSheet(sheetName);
            }

            DataTable dataTable = null;

            // An unknown sheet name gives a null sheet and the method returns null.
            if (sheet != null)
            {
                dataTable = LoadDataTableFromSheet(sheet, headerRowIndex, headerColIndex);
            }
            excelFileStream.Close();
            workbook.Close();
            workbook = null;
            sheet = null;
            return dataTable;
        }

        /// <summary>
        ///     将工作簿中的表格数据转化为DataTable
        /// </summary>
        /// <param name="sheet">工作表对象</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <returns></returns>
        internal static DataTable LoadDataTableFromSheet(ISheet sheet, int headerRowIndex, int headerColIndex)
        {
            DataTable dataTable = new DataTable();
            try
            {
                if (sheet == null || headerColIndex < 0 || headerColIndex < 0)
                {
                    return dataTable;
                }
                // The header row sets the columns. Reading stops at the first missing or blank
                // header cell, and that position becomes the column limit for every data row. A
                // header cell that is not text is read by its string form, so a year such as
                // 2020 becomes the column name "2020".
                IRow headerRow = sheet.GetRow(headerRowIndex);

                // LastCellNum is one past the last cell index, so cells A to C give 3, and it is
                // -1 for a row with no cells.
                int lastCellNum = headerRow.LastCellNum;

                for (int j = headerColIndex; j < lastCellNum; j++)
                {
                    if (headerRow.GetCell(j) == null || headerRow.GetCell(j).ToString().Trim() == "")
                    {
                        lastCellNum = j;
                        break;
                    }
                    var column = new DataColumn(headerRow.GetCell(j).ToString());
                    dataTable.Columns.Add(column);

                }

                // Reading ends at the first missing row: with data in rows 1, 2 and 4, row 3 is
                // absent and row 4 is never read.
                for (int i = headerRowIndex + 1; i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);

                    if (row == null)
                    {
                        break;
                    }

                    int length = row.LastCellNum;

                    // A row that ends before headerColIndex is skipped and the loop moves on.
                    if (row != null && row.LastCellNum > headerColIndex)
                    {
                        // A row whose cell at headerColIndex is missing or empty is skipped, but
                        // unlike a missing row it does not stop reading.
                        if (!string.IsNullOrEmpty(row.GetCell(headerColIndex)?.ToString()))
                        {
                            DataRow dataRow = dataTable.NewRow();
                            int y = 0;

                            for (int j = headerColIndex; j < lastCellNum; j++)
                            {
                                // length counts down once per column read: with headerColIndex 0,
                                // a row whose LastCellNum is 3 under a five-column header fills
                                // columns 0 to 2 from its cells and 3 and 4 with null.
                                dataRow[y] = length <= 0
                                    ? null
                                    : row.GetCell(j)?.ToString();
                                --length;
                                ++y;
                            }

                            dataTable.Rows.Add(dataRow);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any exception, such as a missing header row making headerRow null, leaves whatever
            // columns and rows were added before it.
            return dataTable;
        }

        /// <summary>
        ///     将DataTable转化为Excel工作簿
        /// </summary>
        /// <param name="excelFileStream">Excel工作簿数据流</param>
        /// <param name="dataTable">数据表(可以为空,但必须有列头信息,并且与参数"columnsName"相同)</param>
        /// <param name="sheetIndex">工作簿索引（大于等于零）</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <param name="isCompatible">bool型，兼容标记位，符合—>.xls；不符合—>.xlsx</param>
        /// <returns>是否成功将DataTable转化为Excel工作簿</returns>
        internal static bool SaveToExcel(DataTable dataTable, Stream excelFileStream, int sheetIndex, int headerRowIndex,
            int headerColIndex, bool isCompatible)
        {
            if (excelFileStream == null)
            {
                return false;
            }

            bool isSuccess = false;

            // When called from the path overload, the stream holds the freshly emptied file, so
            // this yields a blank workbook.
            IWorkbook workbook = CreateWorkbook(isCompatible, excelFileStream);
            ISheet sheet = null;

            // Missing sheets up to sheetIndex are created in order and the last one is kept: on a
            // blank workbook, sheetIndex 2 creates Sheet1, Sheet2 and Sheet3 and writes to Sheet3.
            for (int i = 0; i <= sheetIndex; i++)
            {
                if (workbook.NumberOfSheets <= i)
                {
                    sheet = workbook.CreateSheet(string.Format(_defaultSheetNameFormat, (i + 1)));
                }
                else
                {
                    sheet = workbook.GetSheetAt(i);
                }
            }
            if (workbook.NumberOfSheets > sheetIndex)
            {
                isSuccess = SaveDataTableToSheet(dataTable, sheet, headerRowIndex, headerColIndex);
                if (isSuccess)
                {
                    // The workbook is written to the stream only when the table was copied into
                    // the sheet; on false nothing is written.
                    workbook.Write(excelFileStream);
                }
            }

            // Closed whether or not the write happened, so the caller's stream is unusable
            // afterwards.
            excelFileStream.Close();

            if (workbook != null)
            {
                workbook.Close();
            }
            workbook = null;
            sheet = null;
            return isSuccess;
        }

        /// <summary>
        ///     将DataTable转化为Excel工作簿
        /// </summary>
        /// <param name="excelFileStream">Excel工作簿数据流</param>
        /// <param name="dataTable">数据表(可以为空,但必须有列头信息,并且与参数"columnsName"相同)</param>
        /// <param name="sheetName">工作簿名称，文本（使用工作簿名称方式）</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <param name="isCompatible">bool型，兼容标记位，符合—>.xls；不符合—>.xlsx</param>
        /// <returns>是否成功将DataTable转化为Excel工作簿</returns>
        internal static bool SaveToExcel(DataTable dataTable, Stream excelFileStream, string sheetName, int headerRowIndex,
            int headerColIndex, bool isCompatible)
        {
            // NPOI closes the stream it reads from, so the workbook is read from a copy and the
            // stream stays open for the write below.
            var readStream = new MemoryStream();
            excelFileStream.CopyTo(readStream);
            readStream.Position = 0;
            IWorkbook workbook = CreateWorkbook(isCompatible, readStream);
            ISheet sheet;
            int sheetIndex = 0;
            // As in the loading overload, a numeric sheetName is taken as a zero-based index.
            if (int.TryParse(sheetName, out sheetIndex))
            {
                sheet = workbook.GetSheetAt(sheetIndex);
            }
            else
            {
                // Sheets are only looked up here, never created, so a name the workbook lacks
                // gives null, no write and a false result.
                sheet = workbook.GetSheet(sheetName);
            }

            bool isSuccess = false;
            // On success the workbook replaces the stream's contents from the start.
            if (sheet != null)
            {
                isSuccess = SaveDataTableToSheet(dataTable, sheet, headerRowIndex, headerColIndex);
                if (isSuccess)
                {
                    if (excelFileStream.CanSeek)
                    {
                        excelFileStream.Position = 0;
                        excelFileStream.SetLength(0);
                    }
                    workbook.Write(excelFileStream);
                }
            }
            // The caller's stream is closed and disposed here, so it cannot be used after this
            // call.
            excelFileStream.Close();
            excelFileStream.Dispose();
            workbook.Close();
            return isSuccess;
        }

        /// <summary>
        ///     将DataTable中的数据写入Excel工作表中
        /// </summary>
        /// <param name="dataTable">元数据</param>
        /// <param name="sheet">工作表对象</param>
        /// <param name="headerRowIndex">工作表第一行的索引（首个有效行，即列头行。大于等于索引）</param>
        /// <param name="headerColIndex">工作表第一列的索引（首个有效列，即第一列。大于等于索引）</param>
        /// <returns>是否成功导出数据到表格</returns>
        internal static bool SaveDataTableToSheet(DataTable dataTable, ISheet sheet, int headerRowIndex, int headerColIndex)
        {
            bool isSuccess = false;
            try
            {
                // The table needs at least one row and more columns than headerColIndex. For
                // example, headerColIndex 2 with only two columns returns false.
                if (dataTable == null || sheet == null || headerColIndex < 0 || headerColIndex < 0
                    || dataTable.Columns == null || dataTable.Rows == null || dataTable.Rows.Count <= 0 ||
                    dataTable.Columns.Count <= 0
                    || dataTable.Columns.Count <= headerColIndex)
                {
                    return false;
                }

                int columnCount = dataTable.Columns.Count;
                int rowCount = dataTable.Rows.Count;

                IRow row = null;
                // Rows 0 to headerRowIndex and cells 0 to headerColIndex are created when missing,
                // and row ends as the header row at headerRowIndex.
                for (int i = 0; i <= headerRowIndex; i++)
                {
                    row = sheet.GetRow(i);
                    if (row == null)
                        row = sheet.CreateRow(i);
                    for (int m = 0; m <= headerColIndex; m++)
                    {
                        ICell nullCell = row.GetCell(m);
                        if (nullCell == null)
                            row.CreateCell(m);
                    }
                }

                // Column names go into the header row from headerColIndex rightward:
                // headerColIndex 1 with columns Id and Name fills B and C.
                int columnIndex = headerColIndex;

                foreach (DataColumn column in dataTable.Columns)
                {
                    ICell row1 = row.GetCell(columnIndex);
                    if (row1 == null)
                        row1 = row.CreateCell(columnIndex);
                    row1.SetCellValue(column.ColumnName);
                    columnIndex += 1;
                }


                for (int j = 0; j < rowCount; j++)
                {
                    // Data row j goes to sheet row headerRowIndex + 1 + j, so with the header at
                    // row 2 the first data row lands in row 3.
                    IRow rows = sheet.GetRow(j + 1 + headerRowIndex);
                    if (rows == null)
                        rows = sheet.CreateRow(j + 1 + headerRowIndex);
                    for (int k = 0; k < columnCount; k++)
                    {
                        // Every value is written as its ToString text, so numbers and dates become
                        // strings and DBNull becomes empty.
                        string result = dataTable.Rows[j][k].ToString();
                        ICell cell = rows.GetCell(headerColIndex + k);

                        if (cell == null)
                            cell = rows.CreateCell(headerColIndex + k);
                        // Widths are in 1/256 of a character: "abcd" gives 4 * 3 * 256 = 3072,
                        // capped at 255 * 256; the width of column k is set again for every row,
                        // so the last row's value is what remains.
                        sheet.SetColumnWidth(k, Math.Min(result.Length * 3 * 256, 255 * 256));
                        cell.SetCellType(CellType.String);

                        cell.SetCellValue(result);
                    }
                }
                // Only reached when every cell was written; an exception in the loops returns
                // false with the cells written so far left in the sheet.
                isSuccess = true;
            }

            catch (Exception)
            {
            }

            return isSuccess;
        }


        #endregion

        #region "IWorkbook 相关方法"

        /// <summary>
        ///     用以获取此文件的类型是否符合—>.xls
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>文件名是否以.xls结尾</returns>
        internal static bool IsCompatible(string filePath)
        {
            // Only the .xls ending matches, in any letter case, so "a.XLS" is true and "a.xlsx" is
            // false; a null path throws.
            return filePath.EndsWith(".xls", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        ///     用以构造一个IWorkbook对象：isCompatible==false时构造XSSFWorkbook对象（.xlsx，Excel2007及以上）；isCompatible==true时构造HSSFWorkbook对象（.xls，Excel2003及以下）
        /// </summary>
        /// <param name="isCompatible">标示对象类型.xls，isCompatible==true时构造HSSFWorkbook对象（.xls，Excel2003及以下）</param>
        /// <param name="stream">待处理文件的流对象</param>
        /// <returns>构造的IWorkbook对象</returns>
        internal static IWorkbook CreateWorkbook(bool isCompatible, Stream stream = null)
        {
            try
            {
                // A null stream, or one that the chosen format cannot parse, falls through to an
                // empty workbook of that format instead of failing.
                if (stream != null)
                    return isCompatible ? (IWorkbook)new HSSFWorkbook(stream) : new XSSFWorkbook(stream);
            }
            catch
            {
            }
            return isCompatible ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
        }

        /// <summary>
        ///     设置页眉和页脚.
        /// </summary>
        /// <param name="workbook">XSSFWorkbook对象</param>
        internal static void SetHeader(XSSFWorkbook workbook)
        {
            // Adds a new sheet named Sheet1 and sets the text of its left, center and right page
            // header.
            var sheet = workbook.CreateSheet("Sheet1") as XSSFSheet;
            sheet.Header.Center = "This is a sheet";
            sheet.Header.Left = "Copyright xxx";
            sheet.Header.Right = "Create by Peldabex";
        }

        /// <summary>
        ///     添加属性.以HSSFWorkbook为例
        /// </summary>
        internal static void Excel()
        {
            // 首先定义一个sheet,字符串内容为表名称.
            string sheetName = "Sheet1";
            // On the new empty sheet LastRowNum is 0, so GetRow returns null and row 0 is created
            // to take the 2000-point height.
            ISheet sheet1 = new XSSFWorkbook().CreateSheet(sheetName);
            // 生成一个基于sheet页的用行表示的对象,并初始化对象,指定高度
            (sheet1.GetRow(sheet1.LastRowNum) ?? sheet1.CreateRow(sheet1.LastRowNum)).HeightInPoints = 2000;

            // 新建两个静态对象为NPOI提供的,其中SummaryInformation 包含诸如下坐标和标题的信息,而DocumentSummaryInformation包含类别和公司之类的256长度的字符串信息.
            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            dsi.Company = "Peldabex";
            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            si.Subject = "Config Tool Info";
            // 类的强制类型转换
            var hssfworkbook = sheet1 as HSSFWorkbook;
            if (hssfworkbook != null)
            {
                hssfworkbook.DocumentSummaryInformation = dsi;
                hssfworkbook.SummaryInformation = si;
            }
        }

        /// <summary>
        ///     获取工作簿的Sheet对象的属性
        /// </summary>
        internal static void GetSheet()
        {
            // 下面重新的文件名为test.xlsx的表格创建一个WorkBook,并获取第一个sheet,并更新它的文件名为"NewSheetName"
            string targetFile = @"D:\test.xlsx";
            IWorkbook wk = null;
            // The read stream is closed when this using block ends, before File.Create below
            // reopens the same file for writing.
            using (FileStream stream = File.Open(targetFile, FileMode.Open))
            {
                // The extension picks the format: .xls builds an HSSFWorkbook, anything else an
                // XSSFWorkbook.
                wk = Path.GetExtension(targetFile).ToLower() == ".xls" ? wk = new HSSFWorkbook(stream) : wk = new XSSFWorkbook(stream);
            }
            if (wk.NumberOfSheets > 0)
            {
                ISheet sheet = wk?.GetSheetAt(0);
                // Column width is in 1/256 of a character, so 256 makes column A one character
                // wide; DefaultRowHeight is in twentieths of a point, so 600 is 30 points.
                sheet.SetColumnWidth(0, 256);
                // 获取或设定此工作簿中默认列的宽度(以字符宽度为单位)
                sheet.DefaultColumnWidth = 100 * 256;
                // 设置此工作表中默认行高.高度的单位为点.1/20千分之一英寸
                sheet.DefaultRowHeight = 600;
                wk.SetSheetName(0, "NewSheetName");
                // Removing from the end keeps the remaining indexes valid until only the renamed
                // first sheet is left.
                while (wk.NumberOfSheets > 1)
                {
                    wk.RemoveSheetAt(wk.NumberOfSheets - 1);
                }
                // File.Create truncates the file, so the saved workbook holds only the one sheet
                // kept above.
                using (FileStream outStream = File.Create(targetFile))
                {
                    wk.Write(outStream);
                }
            }
        }

        /// <summary>
        ///     插入行
        /// </summary>
        /// <param name="workSheet"></param>
        internal static void InsertRow(ISheet workSheet)
        {
            // 按指定的行和单元格,并初始化单元格.坐标从0开始.如果指定坐标的值已存在也只是重新初始化单元格.
            workSheet.CreateRow(0).CreateCell(0).SetCellValue("行1列1的单个格的值");
        }

        /// <summary>
        ///     单元格属性以及创建公式
        /// </summary>
        /// <param name="workbook">IWorkbook</param>
        /// <param name="cell">ICell</param>
        internal static void SetCellStyle(IWorkbook workbook, ICell cell)
        {
            // Each call adds a new style and a new font to the workbook rather than reusing
            // existing ones.
            ICellStyle cellStyle = workbook.CreateCellStyle();
            cellStyle.Alignment = HorizontalAlignment.Center;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.WrapText = true;
            cellStyle.Indention = 4;
            cellStyle.Rotation = 90;
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            cellStyle.BottomBorderColor = HSSFColor.Green.Index;
            cellStyle.FillBackgroundColor = HSSFColor.Green.Index;
            cellStyle.FillForegroundColor = HSSFColor.Green.Index;

            //字体
            IFont font = workbook.CreateFont();
            // 设置字体高度2000以下正常工作,超过2000会报错.7FF
            font.FontHeight = 20;
            font.Color = HSSFColor.Red.Index;
            font.Underline = FontUnderlineType.DoubleAccounting;
            font.TypeOffset = FontSuperScript.Super; //字体在单元格内的格式.上标等等
            font.IsStrikeout = true;
            cellStyle.SetFont(font);
            // 在单元格中设置下字体
            cell.CellStyle = cellStyle;

            IDataFormat format = workbook.CreateDataFormat();
            cellStyle.DataFormat = format.GetFormat("yyyy年m月d日");
            // 设置完后需要覆盖单元格之前的格式
            cell.CellStyle = cellStyle;

            // 开始设置公式. 启用单元格输入公式后, 单元格格会变为obj类型物件.
            cell.SetCellFormula("1+2*3");
            cell.SetCellFormula("A1*B1");
            cell.SetCellFormula("sum(A1,C1)");
            cell.SetCellValue("5");
            // 定义sheet要的范围方式
            IName range = workbook.CreateName();
            // 此行是将该宗名字指向指定sheet，即名为“Sheet”的某行某格的单元格
            range.RefersToFormula = "Sheet!$A1:$C1";
            range.NameName = "range1";
            // Each SetCellFormula replaces the cell's formula, so the cell ends with sum(range1),
            // which resolves through the name range1 defined just above.
            cell.SetCellFormula("sum(range1)");
        }

        /// <summary>
        ///     将sheet页进行合拼,代码还不够完善.浪费了大量时间.就是下面用的pictureData变量不能直接使用,这是一个合并集合单元,要转换为一个新的图片对象啊,难啊!
        ///     所以最后只合并了2个sheet,且无法合并图片
        ///     如果只是读取,则无任何问题. 试过常规代码调用结果为发现会引银合并所有sheet页的图片 ,这图片太多了JJ,一般的办法解决不了..
        ///     如果是格式化的sheet页可以采用后面文件流式的方式,不得不说这方式很神了
        /// </summary>
        /// <param name="fromSheet">ISheet</param>
        /// <param name="toSheet">ISheet</param>
        private static void MergeRegion(ISheet fromSheet, ISheet toSheet)
        {
            // Each merged range of fromSheet is added to toSheet at the same row and column
            // positions; rows and cells are not touched here.
            int mergedCount = fromSheet.NumMergedRegions;
            for (int i = 0; i < mergedCount; i++)
            {
                CellRangeAddress cellRangeAddress = default(CellRangeAddress);
                cellRangeAddress = fromSheet.GetMergedRegion(i);
                int firstrow = cellRangeAddress.FirstRow;
                int firstcol = cellRangeAddress.FirstColumn;
                int lastrow = cellRangeAddress.LastRow;
                int lastcol = cellRangeAddress.LastColumn;
                toSheet.AddMergedRegion(cellRangeAddress);
                //缺少一个合并后图片放置的地方,这是一个集合对象,不同于HSSFPictureData,你无法调用其方法
            }
        }

        /// <summary>
        ///     一个简单的合并sheet方式
        /// </summary>
        /// <param name="fromWorkbook"></param>
        /// <param name="toWorkbook"></param>
        /// <param name="fromSheet"></param>
        /// <param name="toSheet"></param>
        internal static void CopySheet(IWorkbook fromWorkbook, IWorkbook toWorkbook, ISheet fromSheet, ISheet toSheet)
        {
            // Merged ranges are copied before the cells; rows then go to the same indexes in
            // toSheet, and source rows or cells that are missing are skipped.
            MergeRegion(fromSheet, toSheet);
            IRow fromRow = null;
            IRow toRow = null;
            ICell fromCell = null;
            ICell toCell = null;
            int lastColmnNum = -1;
            var styleMap = new Dictionary<short, ICellStyle>();
            // The loop includes LastRowNum, so the last row of fromSheet is copied too.
            for (int row = 0; row <= fromSheet.LastRowNum; row++)
            {
                fromRow = fromSheet.GetRow(row);
                if (fromRow != null)
                {
                    toRow = toSheet.CreateRow(row);
                    toRow.HeightInPoints = fromRow.HeightInPoints;
                    for (int col = 0; col < fromRow.LastCellNum; col++)
                    {
                        fromCell = fromRow.GetCell(col);
                        if (fromCell != null)
                        {
                            toCell = toRow.CreateCell(col);
                            // The target cell takes the source cell type first, then the switch
                            // below copies the value matching that type; blank cells get no value.
                            CellType cellType = fromCell.CellType;
                            toCell.SetCellType(cellType);
                            if (cellType == CellType.Numeric)
                                toCell.SetCellValue(fromCell.NumericCellValue);
                            switch (cellType)
                            {
                                case CellType.String:
                                    toCell.SetCellValue(fromCell.RichStringCellValue);
                                    break;
                                case CellType.Numeric:
                                    // Date-formatted numeric cells are copied as a DateTime, other
                                    // numbers as their double value.
                                    if (DateUtil.IsCellDateFormatted(fromCell))
                                    {
                                        toCell.SetCellValue(fromCell.DateCellValue.Value);
                                    }
                                    else
                                    {
                                        toCell.SetCellValue(fromCell.NumericCellValue);
                                    }
                                    break;
                                case CellType.Formula:
                                    toCell.SetCellValue(fromCell.CellFormula);
                                    break;
                                case CellType.Blank:
                                    break;
                                case CellType.Boolean:
                                    toCell.SetCellValue(fromCell.BooleanCellValue);
                                    break;
                                case CellType.Error:
                                    toCell.SetCellValue(fromCell.ErrorCellValue);
                                    break;
                            }
                            // One style is created per distinct source style and reused for
                            // every cell that shares it.
                            ICellStyle fromStype = fromCell.CellStyle;
                            if (fromStype != null)
                            {
                                ICellStyle toStyle;
                                if (!styleMap.TryGetValue(fromStype.Index, out toStyle))
                                {
                                    toStyle = toWorkbook.CreateCellStyle();
                                    toStyle.CloneStyleFrom(fromStype);
                                    styleMap[fromStype.Index] = toStyle;
                                }
                                toCell.CellStyle = toStyle;
                            }
                        }
                    }
                    // The widest source row is tracked so every column that held a cell gets its
                    // width copied.
                    if (fromRow.LastCellNum > lastColmnNum)
                    {
                        lastColmnNum = fromRow.LastCellNum;
                    }
                }
            }
            // For rows whose LastCellNum is 3 and 5, lastColmnNum is 5 and the widths of columns 0
            // to 4 are copied.
            for (int col = 0; col < lastColmnNum; col++)
            {
                toSheet.SetColumnWidth(col, fromSheet.GetColumnWidth(col));
            }
        }

        private static void TestSave()
        {
            // Loads the first sheet starting at column B, then writes the same table three times
            // with the header at A1, B2 and C3.
            DataTable dataTable = LoadFromExcel("D:\\112.xlsx", 0, 0, 1);
            var ds = new DataSet();
            ds.Tables.Add(dataTable);

            SaveToExcel(dataTable, "D:\\222.xlsx", 0, 0, 0);
            SaveToExcel(dataTable, "D:\\223.xlsx", 0, 1, 1);
            SaveToExcel(dataTable, "D:\\224.xlsx", 0, 2, 2);
        }
        #endregion

        /// <summary>
        /// {0} gets the 1-based sheet position, so index 0 creates Sheet1.
        /// </summary>
        private static readonly string _defaultSheetNameFormat = "Sheet{0}";
    }
}
