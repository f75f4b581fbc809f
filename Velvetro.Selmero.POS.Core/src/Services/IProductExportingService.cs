/*
 * Declares writing products to filePath in the format chosen by PredefinedExportFileType, either
 * CSV or XLSX.
 */
using Velvetro.Selmero.POS.Enums;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface IProductExportingService
{
    /// <summary>
    /// Export products to a file of a given file type and stores in a given location
    /// </summary>
    Task ExportAsync(PredefinedExportFileType fileType, string filePath);
}
