/*
 * Creates the register's seven tables and their three unique indexes, and Down drops the tables
 * again. Every table is keyed by a Guid Id alone, and all but Registrations carry a PartitionKey
 * column. Each table also has DateCreated and DateLastUpdated, both required, and a nullable
 * DateDeleted. Guids and dates are stored as TEXT, flags as INTEGER, and money and quantities as
 * decimal(18, 4). No foreign keys are declared, so links such as InvoiceItems.InvoiceId or
 * Invoices.InvoiceResponseId are plain columns that the database neither checks nor cascades.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Velvetro.Esir.Migrations
{
    /// <inheritdoc />
    public partial class Init : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Role and Name are required, while Pin, ImageUrl, Email and BusinessUnitId may be
            // null. So, unlike the other tables with a BusinessUnitId, a cashier row need not name
            // a unit.
            migrationBuilder.CreateTable(
                name: "Cashiers",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Role = table.Column<string>(type: "TEXT", nullable: false),
                    Pin = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    ImageUrl = table.Column<string>(type: "TEXT", nullable: true),
                    Email = table.Column<string>(type: "TEXT", nullable: true),
                    BusinessUnitId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The key is Id alone, not Id with PartitionKey, so Ids must be unique across
                    // all partitions; the same holds for every table here.
                    table.PrimaryKey("PK_Cashiers", x => x.Id);
                });

            // Item lines are kept apart from their invoice. Labels is a single TEXT column, and
            // TaxType is an INTEGER, so that enum is stored by number, unlike the text-stored
            // enums of Invoices.
            migrationBuilder.CreateTable(
                name: "InvoiceItems",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    InvoiceId = table.Column<Guid>(type: "TEXT", nullable: false),
                    ProductId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Gtin = table.Column<string>(type: "TEXT", nullable: true),
                    Labels = table.Column<string>(type: "TEXT", nullable: true),
                    TaxType = table.Column<int>(type: "INTEGER", nullable: false),
                    Quantity = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    UnitPrice = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    UnitDiscount = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    PercentageDiscount = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    TotalAmount = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Only the primary key is indexed here; InvoiceId gets no index of its own in
                    // this migration.
                    table.PrimaryKey("PK_InvoiceItems", x => x.Id);
                });

            // RequestedBy, SignedBy, SdcDateTime and InvoiceCounter may not be NULL, and
            // InvoiceCounterExtension is also required and declared with a maximum length of 2.
            // TaxItemsJson holds the tax items as JSON text.
            migrationBuilder.CreateTable(
                name: "InvoiceResponses",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    InvoiceId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DocumentId = table.Column<Guid>(type: "TEXT", nullable: true),
                    RequestedBy = table.Column<string>(type: "TEXT", nullable: false),
                    SignedBy = table.Column<string>(type: "TEXT", nullable: false),
                    SdcDateTime = table.Column<DateTime>(type: "TEXT", nullable: false),
                    InvoiceCounter = table.Column<string>(type: "TEXT", nullable: false),
                    InvoiceCounterExtension = table.Column<string>(type: "TEXT", maxLength: 2, nullable: false),
                    InvoiceNumber = table.Column<string>(type: "TEXT", nullable: true),
                    VerificationUrl = table.Column<string>(type: "TEXT", nullable: true),
                    VerificationQRCode = table.Column<string>(type: "TEXT", nullable: true),
                    Journal = table.Column<string>(type: "TEXT", nullable: true),
                    TotalCounter = table.Column<int>(type: "INTEGER", nullable: false),
                    TransactionTypeCounter = table.Column<int>(type: "INTEGER", nullable: false),
                    TotalAmount = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    EncryptedInternalData = table.Column<string>(type: "TEXT", nullable: true),
                    TaxItemsJson = table.Column<string>(type: "TEXT", nullable: true),
                    Signature = table.Column<string>(type: "TEXT", nullable: true),
                    BusinessName = table.Column<string>(type: "TEXT", nullable: true),
                    LocationName = table.Column<string>(type: "TEXT", nullable: true),
                    Address = table.Column<string>(type: "TEXT", nullable: true),
                    Tin = table.Column<string>(type: "TEXT", nullable: true),
                    District = table.Column<string>(type: "TEXT", nullable: true),
                    TaxGroupRevision = table.Column<string>(type: "TEXT", nullable: true),
                    Mrc = table.Column<string>(type: "TEXT", nullable: true),
                    Messages = table.Column<string>(type: "TEXT", nullable: true),
                    BusinessUnitId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // DocumentId here is nullable and unindexed, unlike the unique DocumentId and
                    // EsirInvoiceType pair on Invoices.
                    table.PrimaryKey("PK_InvoiceResponses", x => x.Id);
                });

            // EsirInvoiceType and TransactionType are TEXT columns, so those enums are kept as
            // text rather than numbers. Payments exist only as PaymentsJson, and
            // AdvancePaymentInfo is flattened into four nullable AdvancePaymentInfo_ columns.
            // There is no column for the item lines, which live in InvoiceItems.
            migrationBuilder.CreateTable(
                name: "Invoices",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    BusinessUnitId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Cashier = table.Column<string>(type: "TEXT", nullable: true),
                    CashierId = table.Column<Guid>(type: "TEXT", nullable: false),
                    EsirInvoiceType = table.Column<string>(type: "TEXT", nullable: false),
                    TransactionType = table.Column<string>(type: "TEXT", nullable: false),
                    BuyerId = table.Column<string>(type: "TEXT", nullable: true),
                    BuyerCostCenterId = table.Column<string>(type: "TEXT", nullable: true),
                    ReferentDocumentNumber = table.Column<string>(type: "TEXT", nullable: true),
                    ReferentDocumentDT = table.Column<DateTime>(type: "TEXT", nullable: true),
                    RefundingDocumentNumber = table.Column<string>(type: "TEXT", nullable: true),
                    ReferringInvoiceId = table.Column<Guid>(type: "TEXT", nullable: true),
                    PfrNumber = table.Column<string>(type: "TEXT", nullable: true),
                    InvoiceResponseId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DocumentId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateAndTimeOfIssue = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PaymentsJson = table.Column<string>(type: "TEXT", nullable: true),
                    AdvancePaymentInfo_ZeroVatAmount = table.Column<decimal>(type: "decimal(18, 4)", nullable: true),
                    AdvancePaymentInfo_NoVatAmount = table.Column<decimal>(type: "decimal(18, 4)", nullable: true),
                    AdvancePaymentInfo_RegularVatAmount = table.Column<decimal>(type: "decimal(18, 4)", nullable: true),
                    AdvancePaymentInfo_ReducedVatAmount = table.Column<decimal>(type: "decimal(18, 4)", nullable: true),
                    ChangeAmount = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    Request = table.Column<string>(type: "TEXT", nullable: true),
                    Tags = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Only Id is the key; uniqueness of DocumentId per invoice type comes from the
                    // index created further down.
                    table.PrimaryKey("PK_Invoices", x => x.Id);
                });

            // This is the one table without PartitionKey; it has CompanyId and TenantId columns
            // instead, and VatCompany is a bool stored as INTEGER.
            migrationBuilder.CreateTable(
                name: "Registrations",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    CompanyId = table.Column<Guid>(type: "TEXT", nullable: false),
                    CompanyIdentifier = table.Column<string>(type: "TEXT", nullable: false),
                    VatCompany = table.Column<bool>(type: "INTEGER", nullable: false),
                    Email = table.Column<string>(type: "TEXT", nullable: false),
                    FirstName = table.Column<string>(type: "TEXT", nullable: false),
                    LastName = table.Column<string>(type: "TEXT", nullable: false),
                    ConfirmationCode = table.Column<string>(type: "TEXT", nullable: true),
                    DateConfirmed = table.Column<DateTime>(type: "TEXT", nullable: true),
                    TenantId = table.Column<Guid>(type: "TEXT", nullable: false),
                    IpAddress = table.Column<string>(type: "TEXT", nullable: true),
                    SessionId = table.Column<string>(type: "TEXT", nullable: true),
                    VerificationCounter = table.Column<int>(type: "INTEGER", nullable: false),
                    LpfrCompanyIdentifier = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // No unique index is created on this table, so nothing in the schema stops two
                    // rows with the same Email or CompanyIdentifier.
                    table.PrimaryKey("PK_Registrations", x => x.Id);
                });

            // Theme, Locale, PaperWidth and PublicKey are required text. The two logos are BLOB
            // columns, and RestrictedPaymentTypes, PfrTestMode and SyncOptOut are flags stored as
            // INTEGER.
            migrationBuilder.CreateTable(
                name: "Settings",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    ApiKey = table.Column<string>(type: "TEXT", nullable: true),
                    ApiSecret = table.Column<string>(type: "TEXT", nullable: true),
                    BusinessUnitId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Theme = table.Column<string>(type: "TEXT", nullable: false),
                    PfrHost = table.Column<string>(type: "TEXT", nullable: true),
                    PfrName = table.Column<string>(type: "TEXT", nullable: true),
                    Locale = table.Column<string>(type: "TEXT", nullable: false),
                    PaperWidth = table.Column<string>(type: "TEXT", nullable: false),
                    PrinterA4 = table.Column<string>(type: "TEXT", nullable: true),
                    PrinterPOS = table.Column<string>(type: "TEXT", nullable: true),
                    RestrictedPaymentTypes = table.Column<bool>(type: "INTEGER", nullable: false),
                    PfrTestMode = table.Column<bool>(type: "INTEGER", nullable: false),
                    PublicKey = table.Column<string>(type: "TEXT", nullable: false),
                    SyncOptOut = table.Column<bool>(type: "INTEGER", nullable: false),
                    LogoTop = table.Column<byte[]>(type: "BLOB", nullable: true),
                    MessageTop = table.Column<string>(type: "TEXT", nullable: true),
                    MessageBottom = table.Column<string>(type: "TEXT", nullable: true),
                    LogoBottom = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Settings", x => x.Id);
                });

            // Each row records a Timestamp and an Anchor, both required dates, with a Type kept as
            // text and the BusinessUnitId it belongs to.
            migrationBuilder.CreateTable(
                name: "SyncHistory",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Timestamp = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Anchor = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Type = table.Column<string>(type: "TEXT", nullable: false),
                    BusinessUnitId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The table is keyed by Id only, so several history rows may exist for the
                    // same BusinessUnitId and Type.
                    table.PrimaryKey("PK_SyncHistory", x => x.Id);
                });

            // Because InvoiceId is unique, an invoice can have at most one InvoiceResponses row,
            // and inserting a second response for the same invoice fails.
            migrationBuilder.CreateIndex(
                name: "IX_InvoiceResponses_InvoiceId",
                table: "InvoiceResponses",
                column: "InvoiceId",
                unique: true);

            // The index is unique over the pair, so two invoices may share a DocumentId only when
            // their EsirInvoiceType differs.
            migrationBuilder.CreateIndex(
                name: "IX_Invoices_DocumentId_EsirInvoiceType",
                table: "Invoices",
                columns: new[] { "DocumentId", "EsirInvoiceType" },
                unique: true);

            // A unique PartitionKey allows at most one Settings row per partition; a second insert
            // with the same key fails.
            migrationBuilder.CreateIndex(
                name: "IX_Settings_PartitionKey",
                table: "Settings",
                column: "PartitionKey",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // All seven tables created by Up are dropped. Dropping a table removes its indexes
            // with it, and since no foreign keys link the tables, the order of these calls does
            // not matter.
            migrationBuilder.DropTable(
                name: "Cashiers");

            migrationBuilder.DropTable(
                name: "InvoiceItems");

            migrationBuilder.DropTable(
                name: "InvoiceResponses");

            migrationBuilder.DropTable(
                name: "Invoices");

            migrationBuilder.DropTable(
                name: "Registrations");

            migrationBuilder.DropTable(
                name: "Settings");

            migrationBuilder.DropTable(
                name: "SyncHistory");
        }
    }
}
