/*
 * Declares an int enum of product tax rates with explicit values. The regular members take 1 to 4,
 * and the members whose names start with _TEST_ take 101 upward, so the two groups never share a
 * number range.
 */
namespace Velvetro.Mercury.Enums
{
    public enum PredefinedProductTax
    {
        UNDEFINED = 0,
        VAT_0_Г = 1,
        VAT_20_Ђ = 2,
        VAT_10_Е = 3,
        VAT_EXCL_0_A = 4,
        _TEST_VAT_0_B = 101,
        _TEST_VAT_9_A = 102,
        _TEST_VAT_19_Ж = 103,
        _TEST_VAT_11_F = 104,
        _TEST_VAT_0_N = 104,
        _TEST_VAT_0_50_P = 105,
        _TEST_VAT_6_E = 106,
        _TEST_VAT_2_T = 107,
        _TEST_VAT_EXCL_0_C = 108
    }

}
