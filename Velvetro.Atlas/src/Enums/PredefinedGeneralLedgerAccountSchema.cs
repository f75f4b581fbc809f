/*
 * Predefined account roles used by GeneralLedgerAccountSchema.Schema, with UNDEFINED as zero.
 */
namespace Velvetro.Atlas.Enums;

public enum PredefinedGeneralLedgerAccountSchema
{
    UNDEFINED = 0,
    PRODUCTS_RETAIL_1340 = 1,
    PRODUCTS_RETAIL_PROFIT_1349 = 2,
    PRODUCTS_RETAIL_TAX_1344 = 3,
    PRODUCTS_WHOLESALE_1320 = 5,
    VAT_INPUT_TAX_20_270 = 10,
    /// <summary>
    /// Implicit value 11; likewise VAT_OUTPUT_TAX_10_471 is 13, BYERS_2040 is 101 and
    /// PRODUCTS_SALES_VALUE_6040 is 301.
    /// </summary>
    VAT_INPUT_TAX_10_271,
    VAT_OUTPUT_TAX_20_470 = 12,
    VAT_OUTPUT_TAX_10_471,
    VAT_SERVICES_TAX_614 = 20,
    VENDORS_4350 = 100,
    BYERS_2040,
    INCOME_CASH_2430 = 200,
    PRODUCTS_COST_VALUE_5010 = 300,
    PRODUCTS_SALES_VALUE_6040
}
