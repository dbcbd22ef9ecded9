/*
 * Drives ExcelService through export, import, a console template check and cell writing. Export
 * runs on a separate STA thread while the test thread answers the save dialog with xdotool
 * keystrokes, so these facts need a visible desktop. Import cases build workbooks with NPOI, write
 * them to a temp folder and read them back through ExcelToTable. The template check swaps Console
 * input and output, feeding in a file path and capturing what is printed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Toolkit.Upload.Service;
using Xunit;

namespace Toolkit.Tests
{
    public class ExcelServiceTests
    {
        /// <summary>
        /// Starts xdotool with the given arguments and blocks until it exits, so each keystroke
        /// step finishes before the next one starts.
        /// </summary>
        private static void Xdotool(string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Runs an export on an STA thread and answers its save dialog as a person would: types
        /// the path and presses the key.
        /// </summary>
        private static string Export(Func<string> export, string path, string key = "Return")
        {
            string result = null;
            // The closure stores the export's return value. Reading it after Join sees that write.
            var thread = new Thread(() => result = export());
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // --sync makes xdotool wait until a visible window titled Save appears, so typing
            // never starts before the dialog exists.
            Xdotool("search --sync --onlyvisible --name \"Save\"");
            // The pause gives the dialog time to take keyboard focus after it appears.
            Thread.Sleep(1000);
            Xdotool("type --delay 20 \"" + path + "\"");
            Xdotool("key " + key);
            // The export has sixty seconds to finish after the key is pressed. A dialog that hangs
            // fails the test here instead of blocking forever.
            Assert.True(thread.Join(60000));
            return result;
        }

        [Fact]
        public void Export_saves_through_the_dialog_and_reads_back()
        {
            var table = new DataTable();
            table.Columns.Add("名称");
            table.Columns.Add("价格");
            table.Rows.Add("茶壶", "12.5");
            table.Rows.Add("杯子", "3");
            var path = Path.Combine(Support.TempDir(), "export.xls");
            // Export returns the success message text. The saved file is then read back through
            // the importer, which takes the first row as column names and all values as strings.
            Assert.Equal("导出成功!", Export(() => ExcelService.GetExcelByDataTable(table), path));
            var back = ExcelService.ExcelToTable(path);
            Assert.Equal(new[] { "名称", "价格" }, new[] { back.Columns[0].ColumnName, back.Columns[1].ColumnName });
            Assert.Equal(2, back.Rows.Count);
            Assert.Equal("茶壶", back.Rows[0][0]);
            Assert.Equal("3", back.Rows[1][1]);

            var set = new DataSet();
            set.Tables.Add(table.Copy());
            // The second table has a header but no rows, so its sheet holds only the header row.
            set.Tables.Add(new DataTable { Columns = { "Other" } });
            var two = Path.Combine(Support.TempDir(), "two.xls");
            Assert.Equal("导出成功!", Export(() => ExcelService.GetExcelByDataSet(set), two));
            using (var stream = File.OpenRead(two))
            {
                var workbook = new HSSFWorkbook(stream);
                // Each table becomes its own sheet, named sheet1, sheet2 and so on in table order.
                Assert.Equal(2, workbook.NumberOfSheets);
                Assert.Equal("Other", workbook.GetSheet("sheet2").GetRow(0).GetCell(0).StringCellValue);
            }

            // The table exported above goes out a second time.
            var cancelled = Path.Combine(Support.TempDir(), "cancelled.xls");
            // Escape cancels the dialog: a different message comes back and no file is written.
            Assert.Equal("用户取消导出!", Export(() => ExcelService.GetExcelByDataTable(table), cancelled, "Escape"));
            Assert.False(File.Exists(cancelled));
            // An empty set shows no dialog.
            Assert.Equal("导出成功!", ExcelService.GetExcelByDataSet(new DataSet()));
        }

        [Fact]
        public void Import_names_blank_headers_and_drops_blank_rows()
        {
            var path = Path.Combine(Support.TempDir(), "in.xlsx");
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("s");
            var header = sheet.CreateRow(0);
            header.CreateCell(0).SetCellValue("A");
            // A blank header cell must be given a name generated from its column index.
            header.CreateCell(1).SetCellType(CellType.Blank);
            header.CreateCell(2).SetCellValue("C");
            var row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue("x");
            row.CreateCell(1).SetCellValue(2.5);
            row.CreateCell(2).SetCellValue(true);
            var blank = sheet.CreateRow(2);
            // A row whose only cell is blank is dropped from the result.
            blank.CreateCell(0).SetCellType(CellType.Blank);
            // This row has a formula in its third cell only. The row stays, and the formula comes
            // back as text with a leading '='.
            sheet.CreateRow(3).CreateCell(2).SetCellFormula("1+1");
            using (var stream = File.Create(path))
            {
                workbook.Write(stream);
            }
            var table = ExcelService.ExcelToTable(path);
            Assert.Equal(new[] { "A", "Columns1", "C" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(2, table.Rows.Count);
            // Numbers and booleans come back as their string forms.
            Assert.Equal(new object[] { "x", "2.5", "True" }, table.Rows[0].ItemArray);
            Assert.Equal("=1+1", table.Rows[1][2]);
            var other = Path.Combine(Support.TempDir(), "in.csv");
            File.WriteAllText(other, "A,B");
            // A file that isn't a workbook gives null.
            Assert.Null(ExcelService.ExcelToTable(other));
        }

        /// <summary>
        /// Builds the expected header row: 9 fixed columns, four per variant for 20 variants, one
        /// main image and 8 extra images, 98 in all.
        /// </summary>
        private static List<string> TemplateHeaders()
        {
            var headers = new List<string> { "产品种类ID(必填)", "商品名称(必填)", "商品描述(必填)", "价格(必填)", "库存(必填)", "重量kg(必填)", "备货时间(必填)", "货号(选填)", "mass_upload_variation_tier (Optional)" };
            for (int n = 1; n <= 20; n++)
            {
                headers.AddRange(new[] { "货号", "名称", "价格", "库存" }.Select(field => "变体 " + n + " " + field + " (Optional)"));
            }
            headers.Add("商品主图(必填)");
            headers.AddRange(Enumerable.Repeat("商品图片(选填)", 8));
            return headers;
        }

        /// <summary>
        /// Writes the headers and one row of placeholder values to an .xls file, then runs the
        /// console check on it. The path is fed in as the only line of input, and everything
        /// printed is returned.
        /// </summary>
        private static string CheckTemplate(IList<string> headers)
        {
            var path = Path.Combine(Support.TempDir(), "template.xls");
            var workbook = new HSSFWorkbook();
            var sheet = workbook.CreateSheet("s");
            var header = sheet.CreateRow(0);
            var row = sheet.CreateRow(1);
            for (int i = 0; i < headers.Count; i++)
            {
                header.CreateCell(i).SetCellValue(headers[i]);
                row.CreateCell(i).SetCellValue("v" + i);
            }
            using (var stream = File.Create(path))
            {
                workbook.Write(stream);
            }
            var input = Console.In;
            var output = Console.Out;
            var written = new StringWriter();
            try
            {
                // Console streams are process-wide, so the finally block restores them even when
                // the check throws.
                Console.SetIn(new StringReader(path + Environment.NewLine));
                Console.SetOut(written);
                ExcelService.TestExcelToTable();
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return written.ToString();
        }

        [Fact]
        public void Template_check_reads_the_98_shopee_columns()
        {
            var headers = TemplateHeaders();
            Assert.Equal(98, headers.Count);
            // A matching template prints only the path prompt.
            Assert.Equal("请输入Excel文件路径" + Environment.NewLine, CheckTemplate(headers));
            // Index 11 is the first variant's price column; changing its text makes the header
            // comparison fail.
            headers[11] = "变体 1 价钱 (Optional)";
            Assert.Contains("表头列比较异常", CheckTemplate(headers));
            // One column short gives the header-count message instead.
            Assert.Contains("数据表头不正常", CheckTemplate(TemplateHeaders().Take(97).ToList()));
        }

        [Fact]
        public void SetCellValue_sorts_by_type()
        {
            var sheet = new HSSFWorkbook().CreateSheet("s");
            var cells = Enumerable.Range(0, 7).Select(i => sheet.CreateRow(i).CreateCell(0)).ToList();
            ExcelService.SetCellValue(cells[0], 7);
            ExcelService.SetCellValue(cells[1], 2.5);
            ExcelService.SetCellValue(cells[2], "text");
            ExcelService.SetCellValue(cells[3], new DateTime(2024, 1, 2));
            ExcelService.SetCellValue(cells[4], true);
            ExcelService.SetCellValue(cells[5], new HSSFRichTextString("rich"));
            // No branch handles long, so the value goes in as its text form.
            ExcelService.SetCellValue(cells[6], 5L);
            Assert.Equal(7, cells[0].NumericCellValue);
            Assert.Equal(2.5, cells[1].NumericCellValue);
            Assert.Equal("text", cells[2].StringCellValue);
            Assert.Equal(new DateTime(2024, 1, 2), cells[3].DateCellValue);
            Assert.True(cells[4].BooleanCellValue);
            Assert.Equal("rich", cells[5].StringCellValue);
            // Types matched by no branch are written as text.
            Assert.Equal(CellType.String, cells[6].CellType);
            Assert.Equal("5", cells[6].StringCellValue);
        }
    }
}
