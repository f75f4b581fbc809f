/*
 * Report request kinds. Only SUMMARY carries a value beyond the UNDEFINED default of 0.
 */
namespace Velvetro.Esir.Enums;

/// <summary>
///     Type of request (currently one type of request is supported -
///     Summary)
/// </summary>
public enum PredefinedEsirReportType
{
    UNDEFINED = 0,

    /// <summary>
    ///     Transactions will be summarized by invoice type
    /// </summary>
    SUMMARY = 1
}
