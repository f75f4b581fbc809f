/*
 * Report kinds; SUMMARY is the only one besides the zero default UNDEFINED.
 */
namespace Velvetro.Selmero.POS.Enums;

public enum PredefinedEsirReportType
{
    UNDEFINED = 0,
    SUMMARY = 1,
}
