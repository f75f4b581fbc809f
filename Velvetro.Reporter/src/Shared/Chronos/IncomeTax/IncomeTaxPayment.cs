/*
 * Holds the income-tax data of payroll. IncomerInfo describes a paid person and is the source that
 * OZReportEmployeeData's constructor copies from. IncomeTaxPayee carries the recipient's identity
 * for a filing and writes it into a PodaciOPrihodimaTip record through Set. IncomeTaxPaymentInfo
 * holds the transfer details of a tax payment, with formats kept by attributes: a regular
 * expression must match the whole value, so VariableSymbol needs exactly 19 digits and
 * PayerIdentifier 9 to 13 (a 14-digit value fails). Those patterns accept null and empty text,
 * which Required rejects, except for PayeeName, whose AllowEmptyStrings = true lets an empty name
 * through while still refusing null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Validation;

namespace Velvetro.Reporter.Shared.Chronos.IncomeTax
{
    using System.ComponentModel.DataAnnotations.Schema;
    using xsd;

    /// <summary>
    /// IncomerInfo carries no validation attributes, so any of its strings may be null when it is
    /// handed to OZReportEmployeeData.
    /// </summary>
    public class IncomerInfo
    {
        /// <summary>
        ///     Ime
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        ///     Broj tekuceg racuna
        /// </summary>
        public string AccountNumber { get; set; }

        /// <summary>
        ///     JMBG
        /// </summary>
        public string IdentificationNumber { get; set; }

        /// <summary>
        /// OZReportEmployeeData takes over Id and Address as IncomerId and IncomerAddress; Address
        /// may be null.
        /// </summary>
        public Guid Id { get; set; }
        public string? Address { get; set; }
    }

    /// <summary>
    ///     Tax payment - name of payee
    /// </summary>
    public class IncomeTaxPayee
    {
        /// <summary>
        ///     3 alphanum.
        ///     Oznaka prebivališta primaoca u slučaju drugog fizičkog lica
        /// </summary>
        [RegularExpression("[0-9]{3}")]
        [Required(AllowEmptyStrings = false)]
        public string CityCode { get; set; }

        /// <summary>
        ///     12 alphanum.
        ///     Ime primaoca u slučaju drugog fizičkog lica
        /// </summary>
        [StringLength(255)]
        [Required(AllowEmptyStrings = false)]
        public string FirstName { get; set; }

        /// <summary>
        ///     JMBG primaoca
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        [StringLength(50)]
        public string IdentificationNumber { get; set; }

        /// <summary>
        ///     1 numeric
        ///     Vrsta identifikatora primaoca
        /// </summary>
        [Range(1, 9)]
        [Required]
        public byte IdentityTypeCode { get; set; }

        /// <summary>
        ///     35 alphanum.
        ///     Prezime primaoca u slučaju drugog fizičkog lica
        /// </summary>
        [StringLength(255)]
        [Required(AllowEmptyStrings = false)]
        public string LastName { get; set; }

        /// <summary>
        /// Copies the payee's identity into the given record, overwriting its identifier type,
        /// identifier, last name, first name and residence code, and leaves the record's other
        /// fields as they are. Nothing is validated here, so a value outside Range(1, 9) or a null
        /// name is copied unchanged.
        /// </summary>
        public void Set(PodaciOPrihodimaTip result)
        {
            // IdentityTypeCode is a byte, so its Required attribute always passes; only Range(1,
            // 9) keeps out 0 and values above 9.
            result.VrstaIdentifikatoraPrimaoca = IdentityTypeCode;
            result.IdentifikatorPrimaoca = IdentificationNumber;
            result.Prezime = LastName;
            result.Ime = FirstName;
            result.OznakaPrebivalista = CityCode;
        }

        /// <summary>
        /// Joins the last name and then the first name with one space; for example, LastName "A"
        /// and FirstName "B" give "A B". A null part is concatenated as empty, which leaves a stray
        /// space, as in "A ".
        /// </summary>
        public string GetFullName()
        {
            return LastName + " " + FirstName;
        }
    }

    /// <summary>
    ///     Tax payment - operation details
    /// </summary>
    public class IncomeTaxPaymentInfo
    {
        /// <summary>
        ///     15 decimal
        ///     Iznos za uplatu - u formi dinarske valute sa dve decimalne cifre
        /// </summary>
        [IsPositive]
        public decimal Amount { get; set; }

        /// <summary>
        ///     3 numeric
        ///     Oznaka valute
        /// </summary>
        [RegularExpression("\\d{3}")]
        [Required(AllowEmptyStrings = false)]
        public string CurrencyCode { get; set; }

        /// <summary>
        ///     Datum – vreme izvršavanja transakcije
        /// </summary>
        public DateTime DatePaymentUtc { get; set; }

        /// <summary>
        ///     18 alphanum.
        ///     Račun isplatioca državnog novca.
        ///     Format: prva tri broja predstavljaju broj Državne agencije u okviru Trezora, zatim se u formi
        ///     od devet cifara nalazi specifikacija vrste javnog prihoda ili odeđena mikro kategorija
        ///     budžetske klasifikacije i dve cifre kontrolnog broja i na kraju, osam znakova za konkretnog
        ///     budžetskog korisnika.
        /// </summary>
        [IsValidBankAccount(false)]
        [Required(AllowEmptyStrings = false)]
        public string PayeeAccount { get; set; }

        /// <summary>
        ///     2 numeric
        ///     Konstantni simbol primaoca državnog novca
        /// </summary>
        [RegularExpression("\\d{2}")]
        [Required(AllowEmptyStrings = false)]
        public string PayeeConstantSymbol { get; set; }

        /// <summary>
        ///     35 alphanum.
        ///     Naziv isplatioca državnog novca
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        public string PayeeName { get; set; }

        /// <summary>
        ///     Unikatni identifikator obveznika uplate - najčešće poreski identifikacioni broj u formi
        ///     od devet cifara (varijantna dužina do 13 cifra)
        /// </summary>
        [RegularExpression("\\d{9,13}")]
        [Required(AllowEmptyStrings = false)]
        public string PayerIdentifier { get; set; }

        /// <summary>
        ///     3 numeric
        ///     Šifra plaćanja – objedinjava tip poreza, mikro kategoriju budžetske klasifikacije i
        ///     drugih naknada/taksi ili nenovčanih prihoda
        /// </summary>
        [RegularExpression("\\d{3}")]
        [Required(AllowEmptyStrings = false)]
        public string PaymentCode { get; set; }

        /// <summary>
        ///     35 alphanum.
        ///     Detaljniji opis razloga plaćanja – iz izvornog dokumenta uplate poreza
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string PaymentPurpose { get; set; }

        /// <summary>
        ///     19 numeric
        ///     Složeni poziv na broj namenjen za utvrđivanje identiteta obveznika i osnova plaćanja
        /// </summary>
        [RegularExpression("\\d{19}")]
        [Required(AllowEmptyStrings = false)]
        public string VariableSymbol { get; set; }
    }
}
