/*
 * Options from which a document number is built, stored as long values in separate numeric ranges
 * for each group.
 */
namespace Velvetro.Atlas.Enums;

public enum PredefinedDocumentNumberingOption : long
{
    UNDEFINED = 0,
    DOC_TYPE_ACC = 1,
    DOC_TYPE_CODE = 2,
    UNIT_TYPE_ACC = 3,
    UNIT_TYPE_CODE = 4,

    REL_DOC_TYPE_ACC = 11,
    REL_DOC_TYPE_CODE = 12,

    PAR_CODE = 20,
    PAR_TAX_ID = 21,
    PAR_CMP_ID = 22,

    DATE_YEAR_4 = 30,
    DATE_YEAR_2 = 31,
    DATE_MONTH_2 = 32,
    DATE_DAY_2 = 33,

    COUNT_DOC_TYPE = 40,
    COUNT_BUSINESS_UNIT = 41,
    COUNT_DOC_TYPE_OBJ = 42,
    /// <summary>
    /// The implicit values continue from 42, so this member is 43, followed by 44, 45, 46 and 47;
    /// inserting a member here shifts all of them.
    /// </summary>
    COUNT_DOC_TYPE_OBJ_DATE,
    COUNT_DOC_TYPE_OBJ_MONTH,
    COUNT_PARTNER,
    COUNT_DOC_TYPE_PARTNER,
    COUNT_DOC_TYPE_OBJ_YEAR
}
