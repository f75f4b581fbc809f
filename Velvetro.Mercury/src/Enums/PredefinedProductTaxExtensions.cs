/*
 * Maps product tax types to the one-character fiscal labels and percentage rates used on
 * documents, and maps labels back to rates and tax types. The devPfr flag chooses between live and
 * _TEST_ values, and it only matters where one label stands for two tax types. The Get...TaxId
 * helpers pick the zero, low, regular and VAT-excluded tax for the current environment. Unknown
 * enum values throw NotSupportedException, and unknown labels throw ArgumentOutOfRangeException.
 */
using System;

namespace Velvetro.Mercury.Enums
{
	/// <summary>
	/// Provides utility methods on the <see cref="PredefinedProductTax"/> data type.
	/// </summary>
	public static class PredefinedProductTaxExtensions
	{
		/// <summary>
		/// Gets the label for this product tax.
		/// </summary>
		/// <param name="productTax">Product tax enum value</param>
		/// <returns>Tax label</returns>
		/// <exception cref="NotSupportedException">If the tax with <paramref name="productTax"/> is not supported/recognised</exception>
		public static string GetLabel(this PredefinedProductTax productTax)
		{
			// Labels are not unique: VAT_EXCL_0_A and _TEST_VAT_9_A both give "A". Turning a label
			// back into a tax therefore needs the same devPfr that chose the tax. For example,
			// _TEST_VAT_9_A gives "A", but GetTaxId("A", false) returns VAT_EXCL_0_A.
			switch (productTax)
			{
			case PredefinedProductTax.VAT_0_Г:
				return "Г";
			// The "Е" here and the "E" of _TEST_VAT_6_E must be different characters, because the
			// compiler rejects duplicate case labels in a switch. Retyping either one can silently
			// move a label to the other branch.
			case PredefinedProductTax.VAT_10_Е:
				return "Е";
			case PredefinedProductTax.VAT_20_Ђ:
				return "Ђ";

			case PredefinedProductTax.VAT_EXCL_0_A:
				return "A";
			case PredefinedProductTax._TEST_VAT_0_B:
				return "B";
			case PredefinedProductTax._TEST_VAT_9_A:
				return "A";
			case PredefinedProductTax._TEST_VAT_19_Ж:
				return "Ж";

			case PredefinedProductTax._TEST_VAT_11_F:
				return "F";
			case PredefinedProductTax._TEST_VAT_0_50_P:
				return "P";
			case PredefinedProductTax._TEST_VAT_6_E:
				return "E";
			case PredefinedProductTax._TEST_VAT_2_T:
				return "T";
			case PredefinedProductTax._TEST_VAT_EXCL_0_C:
				return "C";

			// UNDEFINED and any value without a case, including an integer cast to the enum, end
			// here, and the message includes the value's name or number.
			case PredefinedProductTax.UNDEFINED:
			default:
				throw new NotSupportedException("Unsupported Tax of product with id:" + productTax.ToString());
			}
		}

		/// <summary>
		/// Gets the tax percentage for this product tax.
		/// </summary>
		/// <param name="productTax">VAT type</param>
		/// <returns>Tax percentage</returns>
		/// <exception cref="NotSupportedException">If the tax with <paramref name="productTax"/> is not supported/recognised</exception>
		public static decimal GetPercentage(this PredefinedProductTax productTax)
		{
			// Returns the rate as a whole percent in decimal form, such as 20 for the 20% type and
			// 0.5 for the half-percent type. It needs no devPfr because each enum value has
			// exactly one rate.
			switch (productTax)
			{
				case PredefinedProductTax.VAT_0_Г:
					return decimal.Zero;
				case PredefinedProductTax.VAT_10_Е:
					return 10M;
				case PredefinedProductTax.VAT_20_Ђ:
					return 20M;

				case PredefinedProductTax.VAT_EXCL_0_A:
					return decimal.Zero;
				case PredefinedProductTax._TEST_VAT_0_B:
					return decimal.Zero;
				case PredefinedProductTax._TEST_VAT_9_A:
					return 9M;
				case PredefinedProductTax._TEST_VAT_19_Ж:
					return 19M;

				case PredefinedProductTax._TEST_VAT_11_F:
					return 11M;
				case PredefinedProductTax._TEST_VAT_0_50_P:
					return 0.5M;
				case PredefinedProductTax._TEST_VAT_6_E:
					return 6M;
				case PredefinedProductTax._TEST_VAT_2_T:
					return 2M;
				case PredefinedProductTax._TEST_VAT_EXCL_0_C:
					// The integer literal converts implicitly to decimal zero, the same value as
					// decimal.Zero in the other branches.
					return 0;

				case PredefinedProductTax.UNDEFINED:
				default:
					throw new NotSupportedException("Unsupported Tax of product with id:" + productTax.ToString());
			}
		}

		/// <summary>
		/// Gets a tax percentage value corresponding to a product tax label.
		/// </summary>
		/// <param name="label">Product tax label</param>
		/// <returns>Tax percentage</returns>
		/// <exception cref="ArgumentOutOfRangeException">If the tax label is not supported/recognised</exception>
		public static decimal GetPercentage(this string label, bool devPfr)
		{
			// Matching is exact and case-sensitive on one-character strings. A null label also
			// reaches the default branch, and the label goes to ArgumentOutOfRangeException as its
			// parameter name, not its message.
			switch (label)
			{
				case "B":
					return System.Decimal.Zero;
				case "Г":
					return System.Decimal.Zero;
				case "Ђ":
					return 20M;
				case "Е":
					return 10M;
				case "A":
					// "A" is the only label whose rate depends on devPfr: 9 in the test
					// environment, otherwise 0. This matches the two enum values that GetLabel
					// maps to "A".
					return devPfr ? 9M : 0M;
				case "Ж":
					return 19M;
				// No enum value produces "N" through GetLabel, so this case is reached only for
				// labels that come from outside this class.
				case "N":
					return Decimal.Zero;
				case "F":
					return 11M;
				case "P":
					return 0.5M;
				case "E":
					return 6M;
				case "T":
					return 2M;
				case "C":
					return Decimal.Zero;
				default:
					throw new ArgumentOutOfRangeException(label);
			}
		}

		/// <summary>
		/// Gets a product tax corresponding to a product tax label.
		/// </summary>
		/// <param name="label">Product tax label</param>
		/// <returns>Corresponding product tax</returns>
		/// <exception cref="ArgumentOutOfRangeException">If the tax label is not supported/recognised</exception>
		public static PredefinedProductTax GetTaxId(this string label, bool devPfr)
		{
			// Uses the same label set as the string GetPercentage. "B" and every label from "Ж"
			// onward return a _TEST_ value whatever devPfr is; only "A" checks the flag.
			switch (label)
			{
				case "B":
					return PredefinedProductTax._TEST_VAT_0_B;
				case "Г":
					return PredefinedProductTax.VAT_0_Г;
				case "Ђ":
					return PredefinedProductTax.VAT_20_Ђ;
				case "Е":
					return PredefinedProductTax.VAT_10_Е;
				case "A":
					return devPfr ? PredefinedProductTax._TEST_VAT_9_A : PredefinedProductTax.VAT_EXCL_0_A;
				case "Ж":
					return PredefinedProductTax._TEST_VAT_19_Ж;
				case "N":
				// fallthrough
				case "F":
					return PredefinedProductTax._TEST_VAT_11_F;
				case "P":
					return PredefinedProductTax._TEST_VAT_0_50_P;
				case "E":
					return PredefinedProductTax._TEST_VAT_6_E;
				case "T":
					return PredefinedProductTax._TEST_VAT_2_T;
				case "C":
					return PredefinedProductTax._TEST_VAT_EXCL_0_C;

				default:
					throw new ArgumentOutOfRangeException(label);
			}
		}

		/// <summary>
		/// Gets a tax object that denotes no tax.
		/// </summary>
		/// <param name="devPfr">Whether to use the '_TEST_' variant of the tax object</param>
		/// <param name="vatPayingTenant">Whether the tenant is in the VAT system</param>
		/// <returns>Tax object denoting no tax</returns>
		public static PredefinedProductTax GetNoTaxId(bool devPfr, bool vatPayingTenant)
		{
			// The four results are: VAT-paying with devPfr gives _TEST_VAT_0_B, VAT-paying without
			// it gives VAT_0_Г, and a non-paying tenant gives _TEST_VAT_EXCL_0_C or VAT_EXCL_0_A.
			// All four have a rate of 0, so the choice changes only the label, not the amount.
			if (vatPayingTenant)
			{
				return devPfr ? PredefinedProductTax._TEST_VAT_0_B : PredefinedProductTax.VAT_0_Г;
			}

			// tenant not in the VAT system
			return devPfr ? PredefinedProductTax._TEST_VAT_EXCL_0_C : PredefinedProductTax.VAT_EXCL_0_A;
		}

		/// <summary>
		/// Gets a tax object that denotes a low VAT rate.
		/// </summary>
		/// <param name="devPfr">Whether to use the '_TEST_' variant of the tax object</param>
		/// <returns>Tax object denoting a low VAT rate</returns>
		public static PredefinedProductTax GetLowTaxId(bool devPfr)
		{
			// The test environment gives 9% under label "A"; otherwise the result is 10% under
			// "Е".
			return devPfr ? PredefinedProductTax._TEST_VAT_9_A : PredefinedProductTax.VAT_10_Е;
		}

		/// <summary>
		/// Gets a tax object that denotes the normal VAT rate.
		/// </summary>
		/// <param name="devPfr">Whether to use the '_TEST_' variant of the tax object</param>
		/// <returns>Tax object denoting the normal VAT rate</returns>
		public static PredefinedProductTax GetRegularTaxId(bool devPfr)
		{
			// The test environment gives 19% under "Ж"; otherwise the result is 20% under "Ђ".
			return devPfr ? PredefinedProductTax._TEST_VAT_19_Ж : PredefinedProductTax.VAT_20_Ђ;
		}

		/// <summary>
		/// Gets a tax object that denotes tax-exempt products.
		/// </summary>
		/// <param name="devPfr">Whether to use the '_TEST_' variant of the tax object</param>
		/// <returns>Tax object denoting tax-exempt products</returns>
		public static PredefinedProductTax GetVatExcludedTaxId(bool devPfr)
		{
			// Returns the same pair that GetNoTaxId returns for a tenant outside the VAT system.
			return devPfr ? PredefinedProductTax._TEST_VAT_EXCL_0_C : PredefinedProductTax.VAT_EXCL_0_A;
		}
	}
}
