/*
 * Seeds the tax exemption reasons with the citations of the VAT law that invoices refer to. Like
 * the other seed steps it stages the whole list only when the table holds no row, and the rows
 * reach the database when the context's changes are saved.
 */
using Microsoft.EntityFrameworkCore;
using Velvetro.Atlas.TaxExemptionReasons;
using Velvetro.Framework.Data;
using Velvetro.Framework.Enums;

namespace Velvetro.Atlas.DbContexts;

public partial class AtlasSeeder : IDbContextSeeder
{
    private const string VatLaw = "Zakon o porezu na dodatu vrednost";

    /// <summary>
    /// Stages five reasons, each keyed by its citation, with a validity start and no end date.
    /// </summary>
    private async Task SeedTaxExemptionReasonsAsync(CancellationToken cancellationToken)
    {
        var reasons = atlasDbContext.TaxExemptionReasons;

        if (await reasons.AnyAsync(cancellationToken)) return;

        var activeFrom = new DateTime(2022, 1, 1);

        await reasons.AddAsync(new TaxExemptionReason
        {
            ReasonId = 1,
            Key = "PDV-RS-24-1-1",
            Law = VatLaw,
            Article = "24",
            Paragraph = "1",
            Point = "1",
            Text = "Promet dobara koja se unose u slobodnu zonu i usluga neposredno povezanih sa tim prometom",
            ActiveFrom = activeFrom,
            Category = PredefinedTaxCategory.Z
        }, cancellationToken);

        await reasons.AddAsync(new TaxExemptionReason
        {
            ReasonId = 2,
            Key = "PDV-RS-24-1-2",
            Law = VatLaw,
            Article = "24",
            Paragraph = "1",
            Point = "2",
            Text = "Promet dobara koja se šalju ili otpremaju u inostranstvo",
            ActiveFrom = activeFrom,
            Category = PredefinedTaxCategory.Z
        }, cancellationToken);

        await reasons.AddAsync(new TaxExemptionReason
        {
            ReasonId = 3,
            Key = "PDV-RS-25-2-3",
            Law = VatLaw,
            Article = "25",
            Paragraph = "2",
            Point = "3",
            Text = "Promet objekata, osim prvog prenosa prava raspolaganja",
            ActiveFrom = activeFrom,
            Category = PredefinedTaxCategory.E
        }, cancellationToken);

        await reasons.AddAsync(new TaxExemptionReason
        {
            ReasonId = 4,
            Key = "PDV-RS-6-1-1",
            Law = VatLaw,
            Article = "6",
            Paragraph = "1",
            Point = "1",
            Text = "Prenos celokupne ili dela imovine",
            ActiveFrom = activeFrom,
            Category = PredefinedTaxCategory.O
        }, cancellationToken);

        await reasons.AddAsync(new TaxExemptionReason
        {
            ReasonId = 5,
            Key = "PDV-RS-33",
            Law = VatLaw,
            Article = "33",
            Text = "Promet koji vrši obveznik koji nije u sistemu PDV",
            ActiveFrom = activeFrom,
            Category = PredefinedTaxCategory.SS
        }, cancellationToken);
    }
}
