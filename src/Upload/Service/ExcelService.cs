/*
 * Converts between ADO.NET data tables and Excel workbooks using NPOI. Export builds an in-memory
 * .xls workbook with one sheet per table: a header row of column names, each value as text, and
 * widths sized to the contents. It then asks for a target path with a save dialog and returns a
 * status message instead of throwing. Import opens an .xls or .xlsx file, reads the first sheet
 * into a DataTable with the first row as headers, and drops blank rows. A console routine shows
 * the import path: it checks the columns against a fixed 98-column product template and maps each
 * row's cells by position onto an upload model.
 */
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Data;
using Toolkit.Json;
using Toolkit.Upload.Model;
using System.Linq;

namespace Toolkit.Upload.Service
{
    /// <summary>
    /// Stateless holder of static helpers; nothing is shared between calls, so each method can be
    /// called on its own.
    /// </summary>
    public class ExcelService
{
#region dataTable与Excel转换
        /// <summary>
        /// Returns whatever status message GetExcelByDataSet returns for the one-sheet export.
        /// </summary>
        public static string GetExcelByDataTable(DataTable dt)
        {
            // A copy of the table is wrapped in a one-table DataSet, so it lands in sheet1; the
            // table itself may already belong to a DataSet, which a table can only have one of.
            return GetExcelByDataSet(new DataSet { Tables = { dt.Copy() } });
        }

        /// <summary>
        /// Builds the whole workbook in memory before asking where to save it, so a cancelled
        /// dialog throws away finished work. Every exception inside is caught and turned into the
        /// failure message, so callers only ever see one of three strings.
        /// </summary>
        public static string GetExcelByDataSet(DataSet ds)
        {
            // Holds the message that is returned: export succeeded, user cancelled the export, or
            // export failed.
            string result = "";
            // HSSF writes the legacy .xls format, which caps a sheet at 65536 rows and 256
            // columns; a larger table throws inside the try and yields the failure message.
            var hssfworkbook = new HSSFWorkbook();
            // Counts tables so sheets are named sheet1, sheet2 and so on in DataSet order.
            int i = 0;
            try
            {
                // A DataSet with no tables skips the workbook and the dialog entirely and still
                // reports success.
                if (ds.Tables.Count > 0)
                {
                    //生成sheet
                    foreach (DataTable dt in ds.Tables)
                    {
                        i++;
                        var sheet = hssfworkbook.CreateSheet("sheet" + i);

                        // Row 0 holds the column names, so data rows are shifted down by one.
                        var row1 = sheet.CreateRow(0);

                        //生成第1行
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            var cell = row1.CreateCell(j);
                            cell.SetCellValue(dt.Columns[j].ColumnName);
                        }

                        //生成数据
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            // Table row j lands on sheet row j + 1, below the header; e.g. the
                            // first data row is sheet row 1.
                            var row2 = sheet.CreateRow(j + 1);
                            for (int k = 0; k < dt.Columns.Count; k++)
                            {
                                var cell = row2.CreateCell(k);
                                // Every value is written as a string cell, so numbers and dates
                                // become text in Excel; a DBNull value becomes an empty string.
                                cell.SetCellValue(dt.Rows[j][k].ToString());
                            }
                        }

                        //自适应宽度 但是其实还是比较窄
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            // First sizing pass: NPOI measures the rendered text. The second pass
                            // below can only widen these results, never narrow them.
                            sheet.AutoSizeColumn(j);
                        }
                        
                        // Second sizing pass: for each column, starts from the auto-sized width
                        // and widens it to the longest data cell measured in bytes.
                        for (int j = 0; j <= dt.Columns.Count; j++)
                        {
                            //开始设置自适应宽度
                            //根据当前列宽度
                            int columnWidth = sheet.GetColumnWidth(j) / 256;
                            // Starts at row 1 because the header text was already counted by
                            // AutoSizeColumn.
                            for (int row = 1; row <= sheet.LastRowNum; row++)
                            {
                                IRow currentRow;
                                //当前行未被使用过
                                if (sheet.GetRow(row) == null)
                                {
                                    currentRow = sheet.CreateRow(row);
                                }
                                else
                                {
                                    currentRow = sheet.GetRow(row);
                                }
                                // Only existing cells are measured; a row with no cell in this
                                // column leaves the width unchanged.
                                if (currentRow.GetCell(j) != null)
                                {
                                    ICell currentCell = currentRow.GetCell(j);
                                    // Uses the byte count in the system default encoding rather
                                    // than the character count, so multi-byte characters such as
                                    // CJK text count as wider. For example, "abc" counts as 3,
                                    // which raises a width of 2 to 3.
                                    int length = Encoding.Default.GetBytes(currentCell.ToString()).Length;
                                    if (columnWidth < length)
                                    {
                                        columnWidth = length;
                                    }
                                }
                            }
                            // Converts characters back to 1/256 units. NPOI rejects widths over
                            // 255 characters, so a cell longer than 255 bytes makes this call
                            // throw and the export report failure.
                            sheet.SetColumnWidth(j, columnWidth * 256);
                        }
                    }

                    // The workbook is serialized to a byte array first so the file is written in
                    // one block only after a path is chosen.
                    MemoryStream ms = new MemoryStream();
                    hssfworkbook.Write(ms);

                    byte[] buf = ms.ToArray();
                    string path = "";

                    // A WinForms dialog must be shown from an STA (UI) thread; any exception it
                    // throws is caught below as an export failure.
                    SaveFileDialog saveFileDialog = new SaveFileDialog
                    {
                        DefaultExt = ".xls",
                        Filter = "Execl files (*.xls)|*.xls"
                    };
                    // The dialog result is not inspected; a cancelled dialog is detected through
                    // the empty FileName instead.
                    saveFileDialog.ShowDialog();
                    path = saveFileDialog.FileName;

                    if (saveFileDialog.FileName != "")
                    {
                        // FileMode.Create overwrites an existing file at the chosen path without
                        // further confirmation beyond the dialog's own.
                        using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                        {
                            fs.Write(buf, 0, buf.Length);
                            fs.Flush();
                        }
                        result = "导出成功!";
                    }
                    else
                    {
                        result = "用户取消导出!";
                    }

                }
                else
                {
                    result = "导出成功!";

                }
            }
            catch (Exception)
            {
                result = "导出失败！";
            }
            return result;
        }

        /// <summary>
        /// Reads the first sheet of an .xls or .xlsx file into a DataTable whose columns come from
        /// the first used row. Returns null for any other extension, and skips rows that are absent
        /// or have no non-empty cell.
        /// </summary>
        public static DataTable ExcelToTable(string file)
        {
            DataTable dt = new DataTable();
            IWorkbook workbook;
            // The extension is lower-cased so ".XLSX" and ".xlsx" choose the same reader.
            string fileExt = Path.GetExtension(file).ToLower();
            // The file is opened before the extension is checked, so even an unsupported file must
            // exist and be readable before null is returned.
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                // XSSF reads the zip-based .xlsx format and HSSF the legacy binary .xls format;
                // passing a file to the wrong reader throws.
                if (fileExt == ".xlsx")
                {
                    workbook = new XSSFWorkbook(fs);
                }
                else if (fileExt == ".xls")
                {
                    workbook = new HSSFWorkbook(fs);
                }
                else
                {
                    workbook = null;
                }
                if (workbook == null)
                {
                    return null;
                }
                // Only the first sheet is read; any further sheets are ignored.
                ISheet sheet = workbook.GetSheetAt(0);
                //表头 
                IRow header = sheet.GetRow(sheet.FirstRowNum);
                // Holds every header index from 0 up, so DataTable column ordinal j always matches
                // sheet cell index j.
                List<int> columns = new List<int>();
                // LastCellNum is one past the last cell index, so a header with cells A to C gives
                // i = 0, 1, 2.
                for (int i = 0; i < header.LastCellNum; i++)
                {
                    object obj = GetValueType(header.GetCell(i));
                    if (obj == null || obj.ToString() == string.Empty)
                    {
                        // A blank header cell gets the name "Columns" plus its index, e.g.
                        // "Columns3".
                        dt.Columns.Add(new DataColumn("Columns" + i.ToString()));
                    }
                    else if (dt.Columns.Contains(obj.ToString()))
                        // A header text already taken, such as the template's repeated image
                        // header, is named the same way and keeps its text as the caption.
                        dt.Columns.Add(new DataColumn("Columns" + i.ToString()) { Caption = obj.ToString() });
                    else
                        dt.Columns.Add(new DataColumn(obj.ToString()));
                    columns.Add(i);
                }
                //数据 
                for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                {
                    // Rows never written in the file come back as null from NPOI and are skipped.
                    if (sheet.GetRow(i) == null)
                    {
                        continue;
                    }
                    DataRow dr = dt.NewRow();
                    bool hasValue = false;
                    // Cells to the right of the header's last cell are never read, so their values
                    // are lost.
                    foreach (int j in columns)
                    {
                        // The columns have DataTable's default string type, so booleans and
                        // numbers are stored as their text (e.g. 12 becomes "12"), and a null
                        // value is stored as DBNull.
                        dr[j] = GetValueType(sheet.GetRow(i).GetCell(j));
                        // A DBNull cell reads back as DBNull, whose text is empty, so the
                        // empty-string check is what catches blank cells.
                        if (dr[j] != null && dr[j].ToString() != string.Empty)
                        {
                            hasValue = true;
                        }
                    }
                    // A row is kept only if at least one cell has non-empty text; a row of empty
                    // strings is dropped like a missing one.
                    if (hasValue)
                    {
                        dt.Rows.Add(dr);
                    }
                }


            }
            return dt;
        }

        /// <summary> 
        /// 获取单元格类型(xls)
        /// </summary> 
        /// <param name="cell"></param> 
        /// <returns></returns> 
        private static object GetValueType(ICell cell)
        {
            // Maps a cell to a plain .NET value by its stored type; a missing cell and a blank
            // cell both become null.
            if (cell == null)
                return null;
            switch (cell.CellType)
            {
                case CellType.Blank: //BLANK: 
                    return null;
                case CellType.Boolean: //BOOLEAN: 
                    return cell.BooleanCellValue;
                // Numeric cells return a double; dates are stored as numeric cells in Excel, so a
                // date comes back as its serial day number, not a DateTime.
                case CellType.Numeric: //NUMERIC: 
                    return cell.NumericCellValue;
                case CellType.String: //STRING: 
                    return cell.StringCellValue;
                case CellType.Error: //ERROR: 
                    // Error cells return NPOI's byte error code rather than text such as
                    // "#DIV/0!".
                    return cell.ErrorCellValue;
                case CellType.Formula: //FORMULA: 
                // Formula cells return the formula text with a leading "=", not the computed
                // result.
                default:
                    return "=" + cell.CellFormula;
            }
        }

        /// <summary>
        /// Writes obj into the cell using the NPOI overload for its type. obj must not be null,
        /// since GetType is called on it.
        /// </summary>
        public static void SetCellValue(ICell cell, object obj)
        {
            // Types are compared exactly, so long, float, decimal and derived types match no
            // branch and are written as text by the last else.
            if (obj.GetType() == typeof(int))
            {
                // An int goes through the numeric overload, so the cell is numeric rather than
                // text.
                cell.SetCellValue((int)obj);
            }
            else if (obj.GetType() == typeof(double))
            {
                cell.SetCellValue((double)obj);
            }
            else if (obj.GetType() == typeof(IRichTextString))
            {
                cell.SetCellValue((IRichTextString)obj);
            }
            else if (obj.GetType() == typeof(string))
            {
                cell.SetCellValue(obj.ToString());
            }
            else if (obj.GetType() == typeof(DateTime))
            {
                // A DateTime is stored as an Excel serial number; without a date cell style
                // applied elsewhere, Excel shows it as a plain number.
                cell.SetCellValue((DateTime)obj);
            }
            else if (obj.GetType() == typeof(bool))
            {
                cell.SetCellValue((bool)obj);
            }

            else
            {
                // Any other type is written as its ToString text, so the cell becomes a string
                // cell.
                cell.SetCellValue(obj.ToString());
            }
        }

        /// <summary>
        /// Console check of ExcelToTable against the product upload template: prompts for a path,
        /// imports it, validates the header, then copies each row's cells by position into a
        /// ShopeeUploadProductExcelItem.
        /// </summary>
        public static void TestExcelToTable()
        {
            Console.WriteLine("请输入Excel文件路径");
            var path = Console.ReadLine();
            // Returns null for a path that is not .xls or .xlsx; the count check below treats that
            // the same as a wrong header.
            var dataTable = ExcelService.ExcelToTable(path);

            // The list has 98 entries. They are 9 leading product fields (indexes 0 to 8), 20
            // variants of 4 fields each (9 to 88), one main image (89) and 8 extra images (90 to
            // 97). The optional image header repeats; ExcelToTable keeps a repeated header's text
            // as the column's caption, and the caption is what is compared.
            var strCheckColumn = new List<string>
            {
                "产品种类ID(必填)",
                "商品名称(必填)",
                "商品描述(必填)",
                "价格(必填)",
                "库存(必填)",
                "重量kg(必填)",
                "备货时间(必填)",
                "货号(选填)",
                "mass_upload_variation_tier (Optional)",
                "变体 1 货号 (Optional)",
                "变体 1 名称 (Optional)",
                "变体 1 价格 (Optional)",
                "变体 1 库存 (Optional)",
                "变体 2 货号 (Optional)",
                "变体 2 名称 (Optional)",
                "变体 2 价格 (Optional)",
                "变体 2 库存 (Optional)",
                "变体 3 货号 (Optional)",
                "变体 3 名称 (Optional)",
                "变体 3 价格 (Optional)",
                "变体 3 库存 (Optional)",
                "变体 4 货号 (Optional)",
                "变体 4 名称 (Optional)",
                "变体 4 价格 (Optional)",
                "变体 4 库存 (Optional)",
                "变体 5 货号 (Optional)",
                "变体 5 名称 (Optional)",
                "变体 5 价格 (Optional)",
                "变体 5 库存 (Optional)",
                "变体 6 货号 (Optional)",
                "变体 6 名称 (Optional)",
                "变体 6 价格 (Optional)",
                "变体 6 库存 (Optional)",
                "变体 7 货号 (Optional)",
                "变体 7 名称 (Optional)",
                "变体 7 价格 (Optional)",
                "变体 7 库存 (Optional)",
                "变体 8 货号 (Optional)",
                "变体 8 名称 (Optional)",
                "变体 8 价格 (Optional)",
                "变体 8 库存 (Optional)",
                "变体 9 货号 (Optional)",
                "变体 9 名称 (Optional)",
                "变体 9 价格 (Optional)",
                "变体 9 库存 (Optional)",
                "变体 10 货号 (Optional)",
                "变体 10 名称 (Optional)",
                "变体 10 价格 (Optional)",
                "变体 10 库存 (Optional)",
                "变体 11 货号 (Optional)",
                "变体 11 名称 (Optional)",
                "变体 11 价格 (Optional)",
                "变体 11 库存 (Optional)",
                "变体 12 货号 (Optional)",
                "变体 12 名称 (Optional)",
                "变体 12 价格 (Optional)",
                "变体 12 库存 (Optional)",
                "变体 13 货号 (Optional)",
                "变体 13 名称 (Optional)",
                "变体 13 价格 (Optional)",
                "变体 13 库存 (Optional)",
                "变体 14 货号 (Optional)",
                "变体 14 名称 (Optional)",
                "变体 14 价格 (Optional)",
                "变体 14 库存 (Optional)",
                "变体 15 货号 (Optional)",
                "变体 15 名称 (Optional)",
                "变体 15 价格 (Optional)",
                "变体 15 库存 (Optional)",
                "变体 16 货号 (Optional)",
                "变体 16 名称 (Optional)",
                "变体 16 价格 (Optional)",
                "变体 16 库存 (Optional)",
                "变体 17 货号 (Optional)",
                "变体 17 名称 (Optional)",
                "变体 17 价格 (Optional)",
                "变体 17 库存 (Optional)",
                "变体 18 货号 (Optional)",
                "变体 18 名称 (Optional)",
                "变体 18 价格 (Optional)",
                "变体 18 库存 (Optional)",
                "变体 19 货号 (Optional)",
                "变体 19 名称 (Optional)",
                "变体 19 价格 (Optional)",
                "变体 19 库存 (Optional)",
                "变体 20 货号 (Optional)",
                "变体 20 名称 (Optional)",
                "变体 20 价格 (Optional)",
                "变体 20 库存 (Optional)",
                "商品主图(必填)",
                "商品图片(选填)",
                "商品图片(选填)",
                "商品图片(选填)",
                "商品图片(选填)",
                "商品图片(选填)",
                "商品图片(选填)",
                "商品图片(选填)",
                "商品图片(选填)"
            };

            // The header is rejected unless the file has exactly as many columns as the template;
            // with a column too many or too few, the shared "abnormal header" message is printed
            // and nothing is mapped.
            if (dataTable == null || dataTable.Columns.Count != strCheckColumn.Count())
            {
                //数据表头不正常
                Console.WriteLine("数据表头不正常");
                return;
            }

            // Captions are compared position by position, case-insensitively; e.g.
            // "Mass_Upload_Variation_Tier (Optional)" matches index 8. A blank header cell gets a
            // caption like "Columns3", which matches no template entry and fails the check.
            for (var i = 0; i < dataTable.Columns.Count; i++)
            {
                //检查列表表头列
                if (!string.IsNullOrWhiteSpace(dataTable.Columns[i].Caption) 
                    && strCheckColumn[i].ToLower() != dataTable.Columns[i].Caption.ToLower())
                {
                    //表头列比较异常
                    Console.WriteLine("表头列比较异常");
                    return;
                }
            }

            //shopee_tw产品上传模型，shopee产品excel导入方法
            var item = new ShopeeUploadProductExcelItem();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                if (dataTable.Rows[i] != null)
                {
                    // Positions follow the template order: index 0 to 8 are the product fields,
                    // each variant n uses 9 + 4(n-1) to 12 + 4(n-1) for sku, name, price and
                    // stock, and 89 to 97 are images 1 to 9. A blank cell reads as DBNull, so its
                    // field becomes an empty string, not null.
                    item.ps_category_list_id = dataTable.Rows[i][0] != null ? dataTable.Rows[i][0].ToString() : null;
                    item.ps_product_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][1].ToString() : null;
                    item.ps_product_description = dataTable.Rows[i][0] != null ? dataTable.Rows[i][2].ToString() : null;
                    item.ps_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][3].ToString() : null;
                    item.ps_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][4].ToString() : null;
                    item.ps_product_weight = dataTable.Rows[i][0] != null ? dataTable.Rows[i][5].ToString() : null;
                    item.ps_days_to_ship = dataTable.Rows[i][0] != null ? dataTable.Rows[i][6].ToString() : null;
                    item.ps_sku_ref_no_parent = dataTable.Rows[i][0] != null ? dataTable.Rows[i][7].ToString() : null;
                    item.ps_mass_upload_variation_help = dataTable.Rows[i][0] != null ? dataTable.Rows[i][8].ToString() : null;
                    item.ps_variation_1_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][9].ToString() : null;
                    item.ps_variation_1_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][10].ToString() : null;
                    item.ps_variation_1_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][11].ToString() : null;
                    item.ps_variation_1_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][12].ToString() : null;
                    item.ps_variation_2_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][13].ToString() : null;
                    item.ps_variation_2_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][14].ToString() : null;
                    item.ps_variation_2_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][15].ToString() : null;
                    item.ps_variation_2_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][16].ToString() : null;
                    item.ps_variation_3_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][17].ToString() : null;
                    item.ps_variation_3_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][18].ToString() : null;
                    item.ps_variation_3_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][19].ToString() : null;
                    item.ps_variation_3_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][20].ToString() : null;
                    item.ps_variation_4_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][21].ToString() : null;
                    item.ps_variation_4_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][22].ToString() : null;
                    item.ps_variation_4_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][23].ToString() : null;
                    item.ps_variation_4_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][24].ToString() : null;
                    item.ps_variation_5_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][25].ToString() : null;
                    item.ps_variation_5_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][26].ToString() : null;
                    item.ps_variation_5_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][27].ToString() : null;
                    item.ps_variation_5_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][28].ToString() : null;
                    item.ps_variation_6_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][29].ToString() : null;
                    item.ps_variation_6_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][30].ToString() : null;
                    item.ps_variation_6_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][31].ToString() : null;
                    item.ps_variation_6_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][32].ToString() : null;
                    item.ps_variation_7_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][33].ToString() : null;
                    item.ps_variation_7_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][34].ToString() : null;
                    item.ps_variation_7_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][35].ToString() : null;
                    item.ps_variation_7_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][36].ToString() : null;
                    item.ps_variation_8_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][37].ToString() : null;
                    item.ps_variation_8_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][38].ToString() : null;
                    item.ps_variation_8_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][39].ToString() : null;
                    item.ps_variation_8_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][40].ToString() : null;
                    item.ps_variation_9_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][41].ToString() : null;
                    item.ps_variation_9_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][42].ToString() : null;
                    item.ps_variation_9_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][43].ToString() : null;
                    item.ps_variation_9_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][44].ToString() : null;
                    item.ps_variation_10_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][45].ToString() : null;
                    item.ps_variation_10_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][46].ToString() : null;
                    item.ps_variation_10_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][47].ToString() : null;
                    item.ps_variation_10_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][48].ToString() : null;
                    item.ps_variation_11_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][49].ToString() : null;
                    item.ps_variation_11_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][50].ToString() : null;
                    item.ps_variation_11_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][51].ToString() : null;
                    item.ps_variation_11_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][52].ToString() : null;
                    item.ps_variation_12_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][53].ToString() : null;
                    item.ps_variation_12_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][54].ToString() : null;
                    item.ps_variation_12_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][55].ToString() : null;
                    item.ps_variation_12_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][56].ToString() : null;
                    item.ps_variation_13_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][57].ToString() : null;
                    item.ps_variation_13_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][58].ToString() : null;
                    item.ps_variation_13_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][59].ToString() : null;
                    item.ps_variation_13_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][60].ToString() : null;
                    item.ps_variation_14_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][61].ToString() : null;
                    item.ps_variation_14_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][62].ToString() : null;
                    item.ps_variation_14_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][63].ToString() : null;
                    item.ps_variation_14_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][64].ToString() : null;
                    item.ps_variation_15_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][65].ToString() : null;
                    item.ps_variation_15_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][66].ToString() : null;
                    item.ps_variation_15_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][67].ToString() : null;
                    item.ps_variation_15_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][68].ToString() : null;
                    item.ps_variation_16_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][69].ToString() : null;
                    item.ps_variation_16_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][70].ToString() : null;
                    item.ps_variation_16_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][71].ToString() : null;
                    item.ps_variation_16_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][72].ToString() : null;
                    item.ps_variation_17_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][73].ToString() : null;
                    item.ps_variation_17_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][74].ToString() : null;
                    item.ps_variation_17_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][75].ToString() : null;
                    item.ps_variation_17_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][76].ToString() : null;
                    item.ps_variation_18_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][77].ToString() : null;
                    item.ps_variation_18_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][78].ToString() : null;
                    item.ps_variation_18_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][79].ToString() : null;
                    item.ps_variation_18_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][80].ToString() : null;
                    item.ps_variation_19_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][81].ToString() : null;
                    item.ps_variation_19_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][82].ToString() : null;
                    item.ps_variation_19_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][83].ToString() : null;
                    item.ps_variation_19_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][84].ToString() : null;
                    item.ps_variation_20_ps_variation_sku = dataTable.Rows[i][0] != null ? dataTable.Rows[i][85].ToString() : null;
                    item.ps_variation_20_ps_variation_name = dataTable.Rows[i][0] != null ? dataTable.Rows[i][86].ToString() : null;
                    item.ps_variation_20_ps_variation_price = dataTable.Rows[i][0] != null ? dataTable.Rows[i][87].ToString() : null;
                    item.ps_variation_20_ps_variation_stock = dataTable.Rows[i][0] != null ? dataTable.Rows[i][88].ToString() : null;
                    item.ps_img_1 = dataTable.Rows[i][0] != null ? dataTable.Rows[i][89].ToString() : null;
                    item.ps_img_2 = dataTable.Rows[i][0] != null ? dataTable.Rows[i][90].ToString() : null;
                    item.ps_img_3 = dataTable.Rows[i][0] != null ? dataTable.Rows[i][91].ToString() : null;
                    item.ps_img_4 = dataTable.Rows[i][0] != null ? dataTable.Rows[i][92].ToString() : null;
                    item.ps_img_5 = dataTable.Rows[i][0] != null ? dataTable.Rows[i][93].ToString() : null;
                    item.ps_img_6 = dataTable.Rows[i][0] != null ? dataTable.Rows[i][94].ToString() : null;
                    item.ps_img_7 = dataTable.Rows[i][0] != null ? dataTable.Rows[i][95].ToString() : null;
                    item.ps_img_8 = dataTable.Rows[i][0] != null ? dataTable.Rows[i][96].ToString() : null;
                    item.ps_img_9 = dataTable.Rows[i][0] != null ? dataTable.Rows[i][97].ToString() : null;
                }
            }
            // The whole imported table, not the mapped item, is passed to the JSON serializer, and
            // the returned string is discarded.
            JsonService.SerializeDataTableToStringByJsonNet(dataTable);
        }
        #endregion
    }
}
