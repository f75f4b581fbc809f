/*
 * File formats for product export, CSV or XLSX, with zero as UNDEFINED.
 */
namespace Velvetro.Selmero.POS.Enums;

public enum PredefinedExportFileType
{
    UNDEFINED = 0,
    CSV = 1,
    XLSX = 2,
}
