/*
 * Writes the current store's products to a CSV or XLSX file, with ExportAsync choosing the writer
 * by file type. Both formats use the same eight columns and no header row: name, price, tags, a
 * constant 0, tax percentage, code, barcode and measurement unit. A product code of 13 or more
 * characters goes to the barcode column and a shorter one to the code column, so exactly one of
 * the two is filled per row.
 */
using System.Text;
using ClosedXML.Excel;
using Velvetro.Mercury.Enums;
using Velvetro.Selmero.POS.Enums;

namespace Velvetro.Selmero.POS.Services;

public class ProductExportingService : IProductExportingService
{
    private readonly AppContext appContext;

    public ProductExportingService()
    {
        appContext = AppContext.Current;
    }

    public async Task ExportAsync(PredefinedExportFileType fileType, string filePath)
    {
        // UNDEFINED gets its own message, and values outside the enum are reported as out of
        // range.
        switch (fileType)
        {
            case PredefinedExportFileType.CSV:
                await ExportCsvAsync(filePath);
                break;
            case PredefinedExportFileType.XLSX:
                ExportExcel(filePath);
                break;
            case PredefinedExportFileType.UNDEFINED:
                throw new InvalidOperationException("Undefined filetype");
            default:
                throw new ArgumentOutOfRangeException(nameof(fileType), fileType, null);
        }
    }

    /// <summary>
    ///     excel file export.
    /// </summary>
    /// <param name="filePath"></param>
    private void ExportExcel(string filePath)
    {
        var excelWorkBook = new XLWorkbook();
        var excelWorkSheet = excelWorkBook.AddWorksheet("Podaci");
        // ClosedXML rows are 1-based, so the index is incremented before use and the first product
        // lands in row 1.
        var rowIndex = 0;
        var allProducts = appContext.GetCurrentStoreProducts().Clone();

        foreach (var product in allProducts)
        {
            rowIndex++;
            // E.g. a 13-character code "8600123456789" fills the barcode column and leaves the
            // code empty, while "1234" fills only the code column.
            var barcode = product.Code.Length > 12 ? product.Code : string.Empty;
            var code = product.Code.Length < 13 ? product.Code : string.Empty;
            excelWorkSheet.Cell(rowIndex, 1).SetValue(product.Name);
            excelWorkSheet.Cell(rowIndex, 2).SetValue(product.Price);
            excelWorkSheet.Cell(rowIndex, 3).SetValue(product.Tags);
            // Column 4 is always written as 0, matching the CSV layout.
            excelWorkSheet.Cell(rowIndex, 4).SetValue(0);
            excelWorkSheet.Cell(rowIndex, 5).SetValue(product.TaxId.GetPercentage());
            excelWorkSheet.Cell(rowIndex, 6).SetValue(code);
            excelWorkSheet.Cell(rowIndex, 7).SetValue(barcode);
            // The measurement unit is written as the enum's name text.
            excelWorkSheet.Cell(rowIndex, 8).SetValue(product.MeasurementUnitId.ToString());
        }

        excelWorkBook.SaveAs(filePath);
    }

    /// <summary>
    ///     CSV file export.
    /// </summary>
    /// <param name="filePath"></param>
    private async Task ExportCsvAsync(string filePath)
    {
        var builder = new StringBuilder();
        var allProducts = appContext.GetCurrentStoreProducts().Clone();
        foreach (var product in allProducts)
        {
            var barcode = product.Code.Length > 12 ? product.Code : string.Empty;
            var code = product.Code.Length < 13 ? product.Code : string.Empty;

            // Text fields are wrapped in double quotes so that embedded commas do not split the
            // field.
            builder.Append($"\"{product.Name}\",");
            // Invariant formatting keeps a '.' decimal separator, so 1234.5 never becomes
            // "1234,5", which would split into two fields.
            builder.Append(FormattableString.Invariant($"{product.Price},"));
            builder.Append($"\"{product.Tags}\",");
            builder.Append("0,");
            builder.Append($"{product.TaxId.GetPercentage()},");
            builder.Append($"\"{code}\",");
            builder.Append($"\"{barcode}\",");
            builder.Append($"\"{product.MeasurementUnitId.ToString()}\"");
            // Rows end in CRLF, and the last row is terminated too.
            builder.Append("\r\n");
        }

        // The whole file is written in one call, replacing any existing file, and the write is
        // cancellable through the app token.
        await File.WriteAllTextAsync(filePath, builder.ToString(), appContext.CancellationToken);
    }
}
