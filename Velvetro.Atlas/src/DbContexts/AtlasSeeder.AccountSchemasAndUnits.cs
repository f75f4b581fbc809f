/*
 * Fills two lookup tables with fixed starting rows through Entity Framework Core: one method
 * stages the general-ledger account schemas and the other the measurement units. Each method takes
 * its DbSet from the shared atlasDbContext field and checks whether the table already holds any
 * row. It stages its whole list only when the table holds none. AddAsync only puts the rows in the
 * change tracker, so they reach the database when the context's changes are saved, and rows staged
 * after a save stay pending until the next one.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.Accounting;
using Velvetro.Atlas.Enums;
using Velvetro.Atlas.MeasurementUnits;
using Velvetro.Framework;
using Velvetro.Framework.Data;
using Velvetro.Framework.Enums;

namespace Velvetro.Atlas.DbContexts;

public partial class AtlasSeeder : IDbContextSeeder
{
    /// <summary>
    /// Stages fourteen schema rows. Each pairs a string Code and a display Name with a
    /// PredefinedGeneralLedgerAccountSchema value and three dimension flags. The check is
    /// all-or-nothing: a table with even one existing row gets none of these, so a schema appended
    /// to this list later will not reach databases that were already seeded.
    /// </summary>
    private async Task SeedGeneralAccountSchema(CancellationToken cancellationToken)
    {
        var schemas = atlasDbContext.GeneralLedgerAccountSchemas;

        // AnyAsync queries the database, so rows that are staged in the tracker but not yet saved
        // do not count. Calling this method twice before a save would therefore stage every schema
        // twice.
        if (!await schemas.AnyAsync(cancellationToken))
        {
            // Among the goods schemas, 134, 1349, 1344 and 132 set HasObjectDimension.
            // HasPartnerDimension is false on every row in this list.
            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "134",
                Schema = PredefinedGeneralLedgerAccountSchema.PRODUCTS_RETAIL_1340,
                Name = "Roba u prometu na malo",
                HasObjectDimension = true,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "1349",
                Schema = PredefinedGeneralLedgerAccountSchema.PRODUCTS_RETAIL_PROFIT_1349,
                Name = "Razlika u ceni robe u prometu na malo",
                HasObjectDimension = true,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            // This row carries the same Name as 1349 and differs only in Code, Schema and
            // HasTaxGroupDimension, so Name alone cannot tell the two apart.
            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "1344",
                Schema = PredefinedGeneralLedgerAccountSchema.PRODUCTS_RETAIL_TAX_1344,
                Name = "Razlika u ceni robe u prometu na malo",
                HasObjectDimension = true,
                HasPartnerDimension = false,
                HasTaxGroupDimension = true
            }, cancellationToken);

            // Only 270 and 1344 set HasTaxGroupDimension; the matching special-rate schema 271
            // leaves it false.
            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "270",
                Schema = PredefinedGeneralLedgerAccountSchema.VAT_INPUT_TAX_20_270,
                Name = "Porez na dodatu vrednost u primljenim fakturama po opštoj stopi (osim plaćenih avansa)",
                HasObjectDimension = false,
                HasPartnerDimension = false,
                HasTaxGroupDimension = true
            }, cancellationToken);

            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "271",
                Schema = PredefinedGeneralLedgerAccountSchema.VAT_INPUT_TAX_10_271,
                Name = "Porez na dodatu vrednost u primljenim fakturama po posebnoj stopi (osim plaćenih avansa)",
                HasObjectDimension = false,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            // The outgoing VAT schemas 470 and 471 set HasObjectDimension, while the incoming 270
            // and 271 do not.
            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "470",
                Schema = PredefinedGeneralLedgerAccountSchema.VAT_OUTPUT_TAX_20_470,
                Name = "Obaveze za porez na dodatu vrednost po izdatim fakturama po opštoj stopi (osim primljenih avansa)",
                HasObjectDimension = true,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "471",
                Schema = PredefinedGeneralLedgerAccountSchema.VAT_OUTPUT_TAX_10_471,
                Name = "Obaveze za porez na dodatu vrednost po izdatim fakturama po posebnoj stopi (osim primljenih avansa)",
                HasObjectDimension = true,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "4350",
                Schema = PredefinedGeneralLedgerAccountSchema.VENDORS_4350,
                Name = "Dobavljači u zemlji",
                HasObjectDimension = false,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "2040",
                Schema = PredefinedGeneralLedgerAccountSchema.BYERS_2040,
                Name = "Kupci u zemlji",
                HasObjectDimension = false,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "2430",
                Schema = PredefinedGeneralLedgerAccountSchema.INCOME_CASH_2430,
                Name = "Blagajna",
                HasObjectDimension = false,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "5010",
                Schema = PredefinedGeneralLedgerAccountSchema.PRODUCTS_COST_VALUE_5010,
                Name = "Nabavna vrednost prodate robe",
                HasObjectDimension = false,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "6040",
                Schema = PredefinedGeneralLedgerAccountSchema.PRODUCTS_SALES_VALUE_6040,
                Name = "Prihodi od prodaje robe na domaćem tržištu",
                HasObjectDimension = false,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            // Rows are staged in an order that does not follow the numeric order of Code, for
            // example 132 after 6040. Any listing that needs codes in sequence has to sort them
            // explicitly.
            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "132",
                Schema = PredefinedGeneralLedgerAccountSchema.PRODUCTS_WHOLESALE_1320,
                Name = "Roba u prometu na veliko",
                HasObjectDimension = true,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);

            await schemas.AddAsync(new GeneralLedgerAccountSchema
            {
                Code = "6140",
                Schema = PredefinedGeneralLedgerAccountSchema.VAT_SERVICES_TAX_614,
                Name = "Prihodi od prodaje proizvoda i usluga na domaćem tržištu",
                HasObjectDimension = false,
                HasPartnerDimension = false,
                HasTaxGroupDimension = false
            }, cancellationToken);
        }


    }

    /// <summary>
    /// Stages fifteen unit rows. Each has a PredefinedMeasurementUnit Code and a name in English,
    /// Serbian Latin and Serbian Cyrillic. Every row leaves Symbol null and sets IsOnShortList to
    /// true. As with the schemas, only an empty table is seeded, so units appended here later will
    /// not reach databases that already hold units.
    /// </summary>
    private async Task SeedMeasurementUnitsAsync(CancellationToken cancellationToken)
    {
        var units = atlasDbContext.MeasurementUnits;

        // Any() runs synchronously and does not receive cancellationToken, so cancellation is
        // observed only in the AddAsync calls below. Like AnyAsync, it queries the database and
        // ignores tracked rows that have not been saved.
        if (units.Any()) return;

        // Each AddAsync call passes cancellationToken, so a cancelled seed can stop partway and
        // leave only some units staged in the tracker.
        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.H87,
            Symbol = null,
            NameEng = "pc",
            NameSrbLtn = "kom",
            NameSrbCyr = "kом",
            IsOnShortList = true,
        }, cancellationToken);

        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.KGM,
            Symbol = null,
            NameEng = "kg",
            NameSrbLtn = "kg",
            NameSrbCyr = "kг",
            IsOnShortList = true,
        }, cancellationToken);

        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.KMT,
            Symbol = null,
            NameEng = "km",
            NameSrbLtn = "km",
            NameSrbCyr = "kм",
            IsOnShortList = true,
        }, cancellationToken);

        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.GRM,
            Symbol = null,
            NameEng = "g",
            NameSrbLtn = "g",
            NameSrbCyr = "г",
            IsOnShortList = true,
        }, cancellationToken);

        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.MTR,
            Symbol = null,
            NameEng = "m",
            NameSrbLtn = "m",
            NameSrbCyr = "м",
            IsOnShortList = true,
        }, cancellationToken);

        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.LTR,
            Symbol = null,
            NameEng = "l",
            NameSrbLtn = "l",
            NameSrbCyr = "л",
            IsOnShortList = true,
        }, cancellationToken);

        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.TNE,
            Symbol = null,
            NameEng = "t",
            NameSrbLtn = "t",
            NameSrbCyr = "т",
            IsOnShortList = true,
        }, cancellationToken);

        // Area and volume write the exponent as a plain digit, m2 and m3, in all three name fields
        // rather than as a superscript.
        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.MTK,
            Symbol = null,
            NameEng = "m2",
            NameSrbLtn = "m2",
            NameSrbCyr = "м2",
            IsOnShortList = true,
        }, cancellationToken);

        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.MTQ,
            Symbol = null,
            NameEng = "m3",
            NameSrbLtn = "m3",
            NameSrbCyr = "м3",
            IsOnShortList = true
        }, cancellationToken);

        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.MIN,
            Symbol = null,
            NameEng = "min",
            NameSrbLtn = "min",
            NameSrbCyr = "мин",
            IsOnShortList = true
        }, cancellationToken);

        // Minute, hour, day, month and year give time units alongside the physical ones, and every
        // one of them sets IsOnShortList like the rest.
        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.HUR,
            Symbol = null,
            NameEng = "h",
            NameSrbLtn = "h",
            NameSrbCyr = "h",
            IsOnShortList = true
        }, cancellationToken);

        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.DAY,
            Symbol = null,
            NameEng = "d",
            NameSrbLtn = "d",
            NameSrbCyr = "д",
            IsOnShortList = true
        }, cancellationToken);

        // The month's names use an uppercase M while the meter's use a lowercase m. The two differ
        // only by case, so a case-insensitive lookup by name would match both.
        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.MON,
            Symbol = null,
            NameEng = "M",
            NameSrbLtn = "M",
            NameSrbCyr = "М",
            IsOnShortList = true
        }, cancellationToken);

        // NameEng and NameSrbLtn are set independently of each other. For year they are y and god,
        // just as for pieces they are pc and kom.
        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.ANN,
            Symbol = null,
            NameEng = "y",
            NameSrbLtn = "god",
            NameSrbCyr = "гoд",
            IsOnShortList = true
        }, cancellationToken);

        // The kWh row keeps the same Latin spelling in all three name fields, including
        // NameSrbCyr.
        await units.AddAsync(new MeasurementUnit
        {
            Code = PredefinedMeasurementUnit.KWH,
            Symbol = null,
            NameEng = "kWh",
            NameSrbLtn = "kWh",
            NameSrbCyr = "kWh",
            IsOnShortList = true
        }, cancellationToken);

    }
}
