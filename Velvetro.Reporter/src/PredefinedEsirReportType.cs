/*
 * Report type codes; a default-initialised value reads as UNDEFINED.
 */
namespace Velvetro.Reporter
{
    public enum PredefinedEsirReportType
    {
        UNDEFINED = 0,
        SUMMARY = 1
    }
}
