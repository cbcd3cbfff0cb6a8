/*
 * Checks ExcelHelper against workbooks built directly with NPOI. The first test writes a table
 * into an existing named sheet and reads it back with the same trailing arguments, then reads a
 * sheet whose header has a number cell. The second copies a sheet's rows and merged regions
 * between two in-memory workbooks.
 */
using System.Data;
using System.IO;
using iCareFone4SocialApp.Helpers;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Tests.App
{
    public class ExcelHelperTests
    {
        [Fact]
        public void SaveBySheetName_WritesIntoTheExistingSheet_AndLoadReadsANumericHeader()
        {
            string folder = Directory.CreateTempSubdirectory("excel-").FullName;
            try
            {
                string path = Path.Combine(folder, "book.xlsx");
                var book = new XSSFWorkbook();
                book.CreateSheet("Contacts");
                // The "Years" header mixes a text cell with a number cell, which LoadFromExcel has
                // to turn into a column name.
                IRow header = book.CreateSheet("Years").CreateRow(0);
                header.CreateCell(0).SetCellValue("Name");
                header.CreateCell(1).SetCellValue(2020);
                IRow data = book.GetSheet("Years").CreateRow(1);
                data.CreateCell(0).SetCellValue("Ann");
                // "5" is stored as a text cell, so it reads back as the string "5".
                data.CreateCell(1).SetCellValue("5");
                using (var stream = File.Create(path))
                {
                    book.Write(stream);
                }

                var table = new DataTable();
                table.Columns.Add("A");
                table.Columns.Add("B");
                table.Rows.Add("x", "y");
                // "Contacts" already exists in the file, so the table must go into that sheet. The
                // same trailing arguments are passed to LoadFromExcel so the read matches the
                // write.
                Assert.True(ExcelHelper.SaveToExcel(table, path, "Contacts", 0, 1));

                DataTable read = ExcelHelper.LoadFromExcel(path, "Contacts", 0, 1);
                Assert.Equal(("A", "B"), (read.Columns[0].ColumnName, read.Columns[1].ColumnName));
                Assert.Equal(("x", "y"), ((string)read.Rows[0][0], (string)read.Rows[0][1]));

                read = ExcelHelper.LoadFromExcel(path, "Years", 0, 0);
                // The number cell 2020 becomes the column name "2020".
                Assert.Equal("2020", read.Columns[1].ColumnName);
                // Row 1 of the sheet is the first data row, Rows[0], once row 0 serves as the
                // header.
                Assert.Equal("5", read.Rows[0][1]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CopySheet_CopiesEveryRowAndMergedRegion()
        {
            var from = new XSSFWorkbook();
            ISheet fromSheet = from.CreateSheet("From");
            for (int i = 0; i < 3; i++)
            {
                fromSheet.CreateRow(i).CreateCell(0).SetCellValue("row" + i);
            }
            // The merge spans row 0, columns 0 to 1, and is the only merged region in the source.
            fromSheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 1));
            var to = new XSSFWorkbook();
            ISheet toSheet = to.CreateSheet("To");

            ExcelHelper.CopySheet(from, to, fromSheet, toSheet);

            Assert.Equal("row2", toSheet.GetRow(2).GetCell(0).StringCellValue);
            Assert.Equal(1, toSheet.NumMergedRegions);
        }
    }
}
