/*
 * Exports two contacts to an xlsx file the way the contact list does: ContactsInfo objects are
 * serialised to JSON, the JSON becomes a DataTable, and that table is saved as a workbook. The
 * file is then opened with NPOI to check the header and rows. A temporary folder holds the file
 * and is always deleted.
 */
using System.Collections.Generic;
using System.IO;
using iCareFone4SocialApp.Helpers;
using NPOI.XSSF.UserModel;
using TS.Common.Helper;
using Xunit;

namespace Tests.Analysis
{
    public class ExportTests
    {
        [Fact]
        public void Contacts_ExportToAnXlsxWithAHeaderRowAndOneRowEach()
        {
            string folder = Directory.CreateTempSubdirectory("export-").FullName;
            try
            {
                // As ContactListView exports the selected contacts: JSON of ContactsInfo → table → workbook.
                var contacts = new List<ContactsInfo> { new ContactsInfo { Name = "Anna Smith", PhoneNumber = "+111" }, new ContactsInfo { Name = "Ben", PhoneNumber = "+222" } };
                string path = Path.Combine(folder, "contacts.xlsx");

                Assert.True(ExcelHelper.SaveToExcel(ExcelHelper.ToDataTable(ObjSerializer.ObjectToJsonStr(contacts)), path));

                using (var stream = File.OpenRead(path))
                {
                    var sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                    // LastRowNum is zero-based, so 2 means three rows: the header plus one row per
                    // contact.
                    Assert.Equal(2, sheet.LastRowNum);
                    // Header cells take the JSON property names, in the class's property order.
                    Assert.Equal(("Name", "PhoneNumber"), (sheet.GetRow(0).GetCell(0).StringCellValue, sheet.GetRow(0).GetCell(1).StringCellValue));
                    Assert.Equal(("Ben", "+222"), (sheet.GetRow(2).GetCell(0).StringCellValue, sheet.GetRow(2).GetCell(1).StringCellValue));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
