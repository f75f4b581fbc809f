/*
 * Buyer identity document codes, grouped by tens with gaps between groups, and UNDEFINED at 0 for
 * an unset value. The comments on the members give the field layout tied to each code.
 */
namespace Velvetro.Esir.Enums;

/// <summary>
///     IdentityType (types: 10, 11, ... 20, 21, ... 30, 31, ... 40.
///     Example for Company tax id type is 10, for Person cards type is
///     20, for Passport type is 30 and for foreign tax identifier type
///     is 40)
/// </summary>
public enum PredefinedIdentityType
{
    /// <summary>
    /// The numbers skip, and no member has 13 or 24, for example. A cast from an int can therefore
    /// give an undefined value, and Enum.IsDefined tests for one where a check against the lowest
    /// and highest codes would not.
    /// </summary>
    UNDEFINED = 0,

    // Taxpayer in Montenegro:
    COMPANY_TAX_ID = 10, // Naziv | Naziv | JIB | JIB
    PERSONAL_ID = 11, // Naziv | JMBG | JMBG | JMBG 

    COMPANY_TAX_JBKJC_ID = 12, // Naziv | Naziv | JIB | JIB | JBKJC 

    // Taxpayer in Serbia:
    PERSON_CARD_ID = 20, // Naziv | LK | Naziv | Broj lične karte | Broj izdate lične karte

    REFUGEE_CARD_ID = 21, // Naziv | IL (Name | Refugee id)
    EBS_ID = 22, // Naziv | EBS (Name | EBS)

    /// <summary>
    /// Codes 23 and 30 both name passports, so a test for a passport has to check both values.
    /// </summary>
    PASSPORT_SERBIA_ID = 23, // Not in Montenegro | This one is not in MNE yet

    PASSPORT_ID = 30, // BS | PASOŠ | BROJ PASOŠA | BROJ PASOŠA 
    DIPLOMATIC_ID = 31, // BS | DIPLOMATSKA PUTNA ISPRAVA | Ime i prezime lica | Ime i prezime lica (not existing on PIB at the moment)
    MACEDONIAN_ID = 32, // BS | LIČNA KARTA KOJA SE KORISTI U SRBIJI (North Macedonia ID used as company tax Id?) | BROJ NA LIČNA KARTA I DRŽAVATA NA EDM (The ID number of the person and ESDM state)
    MONTENEGRIAN_ID = 33, // BS | LIČNA KARTA KORISTENA U CRNOJ GORI (Montenegrin ID used as company tax id?) | JMBG | JMBG 
    ALBANIAN_ID = 34, // BS | LIČNA KARTA KOJA SE KORISTI U SRBIJI (ALBANIA ID used as company tax Id?) (Introduces 4 zeros before ID value) | BROJ NA LIČNA KARTA I DRŽAVATA NA EDM (The ID number of the person and ESDM state)
    BOSNIAN_ID = 35, // BS | LIČNA KARTA KOJA SE KORISTI U SRBIJI (Bosnia ID used as company tax Id?) (Introduces 4 zeros before ID value) | BROJ NA LIČNA KARTA I DRŽAVATA NA EDM (The ID number of the person and ESDM state)

    FOREIGN_TAX_IDENTIFIER = 40 // FOREIGN_TAX_ID | FOREIGN_TAX_ID | FOREIGN_TAX_ID | FOREIGN_TAX_ID
}
