/*
 * Option codes for extra customer data on an invoice, grouped in tens: 10 and 11, 20 and 21, 30 to
 * 33, and 40.
 */
namespace Velvetro.Esir.Enums;

public enum PredefinedInvoiceCustomerOptionType
{
    /// <summary>
    /// Zero is what an unset field holds, so an option left uninitialised reads as UNDEFINED rather
    /// than as a real code.
    /// </summary>
    UNDEFINED = 0,
    
    // Company number that needs to be in format 3xxxxxxx where x is custom value entered by the taxpayer
    ZPPPDV = 10,

    // Number from where the PPMV invoice was issued in format *ZPPPDVYYY where YYY is sequence that follows ZPPPDV number in month
    REFACTION_NUMBER = 11,

    // Device ID from which the PPMV invoice was issued
    SNPDV = 20,

    // Fiscal receipt from which the PPMV invoice was issued
    LNPDV = 21,

    // Invoice number from which PPMV was issued
    PPO_PDV = 30,

    // Number of the company from which the foreign PPMV was issued
    ZPPO_PDV = 31,

    // Customer Countire Code of Country of Origin or Depature
    MPPO_PDV = 32,

    // Customer Country Code of Destination of Arrival
    IPPO_PDV = 33,

    // Voucher ID for PPMV movemenet internal processing and service delivery
    VOUCHER_ID = 40
}
