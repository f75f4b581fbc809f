/*
 * Reverses the initial schema by removing every table it created, leaving the database without
 * them; Down runs only when this migration is rolled back, and its drops execute in the order
 * written.
 */
#nullable disable
using Microsoft.EntityFrameworkCore.Migrations;

namespace Velvetro.Mercury.Migrations
{
    /// <inheritdoc />
    public partial class Init : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The order matters: with foreign keys enforced, a table can only go once no remaining
            // table still references it.
            migrationBuilder.DropTable(
                name: "BusinessUnits");

            migrationBuilder.DropTable(
                name: "DocumentIntegrationEvents");

            migrationBuilder.DropTable(
                name: "DocumentItems");

            migrationBuilder.DropTable(
                name: "GeneralLedgerTransaction");

            migrationBuilder.DropTable(
                name: "PartnerContact");

            migrationBuilder.DropTable(
                name: "PaymentTransaction");

            migrationBuilder.DropTable(
                name: "Products");

            migrationBuilder.DropTable(
                name: "ProductShortcuts");

            // Documents, the ledger tables, Partners and PaymentOrders come last, after the tables
            // above are already gone.
            migrationBuilder.DropTable(
                name: "Documents");

            migrationBuilder.DropTable(
                name: "GeneralLedgerAccount");

            migrationBuilder.DropTable(
                name: "GeneralLedgerEntries");

            migrationBuilder.DropTable(
                name: "Partners");

            // This is the final drop, after which none of this migration's tables remain.
            migrationBuilder.DropTable(
                name: "PaymentOrders");
        }
    }
}
