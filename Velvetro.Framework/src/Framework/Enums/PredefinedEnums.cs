/*
 * Business enumerations shared across the platform. Every member has an explicit number, and most
 * enums keep 0 as UNDEFINED so that an unset field can be recognised. Numbers are grouped by range
 * and leave gaps, so a new member needs an unused number, and renumbering changes how any integer
 * built from an old value is read.
 */
namespace Velvetro.Framework.Enums;

public enum PredefinedAction
{
    UNDEFINED = 0,

    PRINT = 1,

    DOWNLOAD = 2,

    EMAIL = 3,

    NONE = 9
}

/// <summary>
/// Values are grouped: personal income from 1, salary from 11, payment orders at 21, ESIR at 50,
/// wholesale at 100 and SEF from 201, with UNKNOWN at 999 kept apart from UNDEFINED at 0.
/// </summary>
public enum PredefinedArchiveItemType
{
    UNDEFINED = 0,

    // Document
    PERSONAL_INCOME_FORMS = 1,

    PERSONAL_INCOME_TAX_FORMS = 2,

    PERSONAL_INCOME_OTHER = 3,

    SALARY_INCOME_FORMS = 11,

    SALARY_TAX_FORMS = 12,

    SALARY_INCOME_OTHER = 13,

    PAYMENT_ORDERS = 21,

    ESIR_INVOICE = 50,

    ESIR_SUMMARY = 51,

    WHOLESALE_SALES_INVOICE = 100,

    SEF_SIGNATURE_PACKAGE = 201,

    SEF_XML_FILE = 202,

    SEF_PDF_FILE = 203,

    UNKNOWN = 999
}

public enum PredefinedArchiveItemState
{
    UNDEFINED = 0,

    CREATED = 1,

    UPDATED = 2,

    DELETED = 3,
}

/// <summary>
/// Backed by long; each member name ends with its own number, for example ENTREPRENEUR_4 = 4, so
/// keep the two in step when editing.
/// </summary>
public enum PredefinedCompanyType : long
{
    UNDEFINED = 0,

    LLC_1 = 1,

    STATE_BUDGET_COMPANY_2 = 2,

    FOREIGN_COMPANY_DEPARTMENT_3 = 3,

    ENTREPRENEUR_4 = 4,

    PERSON_5 = 5,

    MILITARY_6 = 6,

    FARMER_7 = 7,
}

/// <summary>
/// Also backed by long, with RSD as the only currency besides UNDEFINED.
/// </summary>
public enum PredefinedCurrencyType : long
{
    UNDEFINED = 0,

    RSD = 941
}

/// <summary>
/// UNKNOWN at 99 is a member separate from UNDEFINED at 0, and 14 to 98 are unused.
/// </summary>
public enum PredefinedDocumentStatus
{
    UNDEFINED = 0,

    NEW = 1,

    DRAFT = 2,

    SENT = 3,

    PAID = 4,

    MISTAKE = 5,

    OVERDUE = 6,

    ARCHIVED = 7,

    SENDING = 8,

    DELETED = 9,

    APPROVED = 10,

    REJECTED = 11,

    CANCELLED = 12,

    STORNO = 13,

    UNKNOWN = 99,
}

/// <summary>
/// Ranges mark families: below 100 template invoices, 100 to 110 ESIR, 200 ledger, 300 partner, 400
/// to 407 BK and payment order, and 999 external.
/// </summary>
public enum PredefinedDocumentType
{
    UNDEFINED = 0,

    // GI template document types
    SERVICES_VENDOR_INVOICE = 4,

    SERVICE_CUSTOMER_INVOICE = 8,

    WHOLESALE_PURCHASE_INVOICE = 11,

    WHOLESALE_SALES_INVOICE = 13,

    WHOLESALE_PURCHASE_INVOICE_RETURN = 18,

    RETAIL_PURCHASE_INVOICE = 31,

    RETAIL_SALES_INVOICE = 33,

    RETAIL_PURCHASE_INVOICE_RETURN = 38,

    // eSIR document types
    ESIR_INVOICE_SALE = 100,

    /// <summary>
    /// From 100 to 109 each sale has an even value and its refund the next odd one, for example
    /// ESIR_COPY_SALE 106 and ESIR_COPY_REFUND 107.
    /// </summary>
    ESIR_INVOICE_REFUND = 101,

    ESIR_ADVANCE_SALE = 102,

    ESIR_ADVANCE_REFUND = 103,

    ESIR_QUOTE_SALE = 104,

    ESIR_QUOTE_REFUND = 105,

    ESIR_COPY_SALE = 106,  // Копија фискалног рачуна - Фискални рачун

    ESIR_COPY_REFUND = 107,  // Копија фискалног рачуна - Повраћај

    ESIR_TRAINING_SALE = 108,

    ESIR_TRAINING_REFUND = 109,

    ESIR_REPORTS = 110,   // Извештај о пословању,  Извештај о резервоарима,  Извештај о бројачким становима , Извештај о евиденцијама

    // GL document types
    GENERAL_LEDGER_ENTRY = 200,

    // PARTNER document types
    PARTNER_DOCUMENTS = 300,

    // BK & Payment order document types
    SALARIES = 400,

    PERSONAL_INCOMES = 401,

    PAYMENT_ORDER = 402,

    INCOME_TAX_DOCUMENT = 403,

    INDIVIDUAL_TAX_DOCUMENT = 404,

    // Основ за пензијски и инвалидски осигурање
    M4_DOCUMENT = 405,

    BANK_STATEMENT = 406,

    /// <summary>
    /// Представљају рачуне који су настали од стране физичких/правних лица
    /// на основу којих кажу у обавези да исплате одређени износ новца који
    /// дугује у договореном року. Када се они плате онда је постојећи рачун
    /// у статусу плаћен. Ипак, на основу ових рачуна не генеришемо евиденцију
    /// у глобалну књегу. Ради се о документу који се процесира у контексту BCS,
    /// али нема никакву везу са БЦС документима и сл.
    /// </summary>
    INCOMER_DOCUMENTS = 407,

    EXTERNAL_DOCUMENT = 999,
}

/// <summary>
/// NONE at 1 is a chosen value, distinct from UNDEFINED at 0.
/// </summary>
public enum PredefinedEbankingClient
{
    UNDEFINED = 0,

    NONE = 1,

    OFFICE_BANKING = 2,

    HALCOM = 3,
}

public enum PredefinedEmailTemplate
{
    UNDEFINED = 0,

    ESIR_WELCOME_REGISTRATION_EMAIL_SR_LATN = 8,

    WELCOME_EMAIL_VELVETRO_SR_LATN = 9
}

public enum PredefinedEnvironment
{
    UNDEFINED = 0,

    DEVELOPMENT = 1,

    STAGING = 2,

    PRODUCTION = 3
}

/// <summary>
/// Backed by long, with the three income tax file kinds at 100 to 102 and UNKNOWN at 999.
/// </summary>
public enum PredefinedFileType : long
{
    UNDEFINED = 0,

    INCOME_TAX_DOCUMENT_FORMS = 100,

    INCOME_TAX_DOCUMENT_PPPD = 101,

    INCOME_TAX_DOCUMENT_PPPD_CONFIRMATION = 102,

    UNKNOWN = 999,
}

public enum PredefinedHttpClientConfig
{
    UNDEFINED = 0,

    DEFAULT = 1,

    DEFAULT_DECOMPRESS = 2,

    DEFAULT_NO_AUTH = 3,

    SEND_MAIL_BLUE = 4,

    /// <summary>
    /// The name of the client used to communicate with Tax Administration server for eSIR albeit this can be also used in other contexts.
    /// </summary>
    EFISKAL_API = 5,

    EFAKTURE_API = 6,

    TxApi = 7,

    GENERAL = 8,

    SENTRY = 9,

    QUICK_TIMEOUT_NO_RETRY = 99
}

public enum PredefinedIdentityType
{
    UNDEFINED = 0,

    PERSONAL_IDENTIFICATION_NUMBER = 1,

    REFUGEE_ID = 2,

    PASSPORT = 3,

    SPECIAL_TAX_IDENTITY = 4,

    OTHER = 9
}

public enum PredefinedLocale
{
    UNDEFINED = 0,

    SERBIAN_LATIN = 1,

    SERBIAN_CYRILLIC = 2,

    ENGLISH = 3
}

/// <summary>
/// Members are unit codes numbered 1 to 16 in order; the numbers belong to this enum and are not
/// part of the codes.
/// </summary>
public enum PredefinedMeasurementUnit
{
    UNDEFINED = 0,

    H87 = 1,

    KGM = 2,

    KMT = 3,

    GRM = 4,

    MTR = 5,

    LTR = 6,

    TNE = 7,

    MTK = 8,

    MTQ = 9,

    MIN = 10,

    HUR = 11,

    DAY = 12,

    MON = 13,

    ANN = 14,

    KWH = 15,

    E48 = 16
}

/// <summary>
/// Each member name ends with its number, for example the _254 member equals 254, so keep both in
/// step.
/// </summary>
public enum PredefinedPaymentCode
{
    UNDEFINED = 0,

    ZARADE_I_DRUGA_PRIMANJA_ZAPOSLENIH_140 = 140,

    ZARADE_I_DRUGA_PRIMANJA_ZAPOSLENIH_240 = 240,

    UPLATAPOREZ_DOPRINOSI_PO_ODBITKU_254 = 254,

    POZAJMICA_OSNIVACA_ZA_LIKVIDNOST_281 = 281,

    POVRACAJ_POZAJMICE_OSNIVACU_ZA_LIKVIDNOST_OSNIVACU_282 = 282,

    TRANSAKCIJE_PO_NALOGU_GRADJANA_289 = 289,
}

/// <summary>
/// Here 0 is OTHER rather than UNDEFINED, so a field that is never set reads as OTHER.
/// </summary>
public enum PredefinedPaymentType
{
    OTHER = 0,

    CASH = 1,

    CARD = 2,

    CHECK = 3,

    WIRE_TRANSFER = 4,

    VOUCHER = 5,

    MOBILE_MONEY = 6,
}

/// <summary>
/// These numbers differ from the archive item type for similar names, for example ESIR_INVOICE is
/// 20 here and 50 there, so a cast between the two enums gives the wrong member.
/// </summary>
public enum PredefinedReportMessageType
{
    UNDEFINED = 0,

    SALARY_DOCUMENTS = 1,

    PERSONAL_INCOME_DOCUMENTS = 2,

    PAYMENT_ORDERS = 9,

    ESIR_INVOICE = 20,

    ESIR_SUMMARY = 21,

    WHOLESALE_INVOICE = 100
}

public enum PredefinedReportState
{
    UNDEFINED = 0,
    IN_PROGRESS = 1,
    COMPLETED = 2,
    FAILED = 3
}

public enum PredefinedResourceType
{
    UNDEFINED = 0,

    DOCUMENT = 1,

    EVENT = 2,

    TENANT = 10
}

/// <summary>
/// Members run 1 to 9 in order after UNDEFINED.
/// </summary>
public enum PredefinedTaxCategory
{
    UNDEFINED = 0,

    // Основна стопа
    S = 1,

    AE = 2,

    Z = 3,

    E = 4,

    R = 5,

    // Уопште није у зони опорезивања
    O = 6,

    OE = 7,

    SS = 8,

    N = 9
}

public enum PredefinedTheme
{
    UNDEFINED = 0,

    // uses device settings
    SYSTEM = 1,

    DARK = 2,

    LIGHT = 3,
}

/// <summary>
/// Values are neither in sequence nor contiguous, so keep each exactly as written.
/// </summary>
public enum PredefinedVatDocumentDate
{
    UNDEFINED = 0,

    INVOICE_DATE = 3,

    // 35. Датум настанка пословне промене:
    TRANSACTION_DATE_35 = 35,

    PAYMENT_DATE = 432
}

/// <summary>
/// NONE at 1 is a chosen value, unlike UNDEFINED at 0.
/// </summary>
public enum PredefinedVatInterval
{
    UNDEFINED = 0,

    NONE = 1,

    MONTHLY = 2,

    QUARTERLY = 3,
}

/// <summary>
/// Fixed ids of the companies that the Atlas seeder creates.
/// </summary>
public static class PredefinedCompanyId
{
    public static readonly Guid DEMO_COMPANY = new("99a2dc15-3751-4699-8c5a-07ca962b993e");

    public static readonly Guid VELVETRO_COMPANY = new("35708d01-c1d7-408e-b488-207d8c8c4118");
}

/// <summary>
/// Fixed ids of the locations that the seeded company addresses point at.
/// </summary>
public static class PredefinedLocationId
{
    public static readonly Guid BELGRADE = new("03a597ef-6dde-4e68-9aca-e1a1ea3f81b2");

    public static readonly Guid SVILAJNAC = new("8f688f98-5449-4ff7-97a9-d7e3cbf3d76e");
}
