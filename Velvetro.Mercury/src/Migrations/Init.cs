/*
 * Creates the initial schema in Up and reverses it in Down by removing every table it created,
 * leaving the database without them; Down runs only when this migration is rolled back, and its
 * drops execute in the order written.
 */
#nullable disable
using Microsoft.EntityFrameworkCore.Migrations;

namespace Velvetro.Mercury.Migrations
{
    /// <inheritdoc />
    public partial class Init : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // BusinessUnits is one of the tables that declare no foreign key and that no foreign
            // key in this migration points at, so it could be created in any position. Its
            // LocationId and TypeId are required but are plain columns the database does not check
            // against any table.
            migrationBuilder.CreateTable(
                name: "BusinessUnits",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Code = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    LocationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    TypeId = table.Column<string>(type: "TEXT", nullable: false),
                    Note = table.Column<string>(type: "TEXT", nullable: true),
                    Address = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Id is a Guid stored as TEXT, so SQLite checks the key's uniqueness on the
                    // text form of the value, and a second insert with an Id already present is
                    // rejected.
                    table.PrimaryKey("PK_BusinessUnits", x => x.Id);
                });

            // Status here is an INTEGER column, while Documents keeps its Status as TEXT, so the
            // two cannot be compared directly. DocumentId is required, but this migration declares
            // no foreign key for it, so an event can name a document that does not exist.
            migrationBuilder.CreateTable(
                name: "DocumentIntegrationEvents",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    DocumentId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Timestamp = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    UserId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Note = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Each table in this migration uses its Guid Id as its only primary key, with
                    // no composite keys.
                    table.PrimaryKey("PK_DocumentIntegrationEvents", x => x.Id);
                });

            // Documents has to exist before DocumentItems is created below, because DocumentItems
            // declares a foreign key to it. maxLength 50 on Number is recorded for the model, but
            // SQLite itself does not enforce a length on TEXT columns. Every IntegrationInfo_
            // column is nullable, so a document row can exist with none of them set.
            migrationBuilder.CreateTable(
                name: "Documents",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateDue = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateIssued = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DocumentTypeId = table.Column<string>(type: "TEXT", nullable: false),
                    Number = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    ParentDocumentId = table.Column<Guid>(type: "TEXT", nullable: true),
                    BusinessUnitId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Note = table.Column<string>(type: "TEXT", nullable: true),
                    Tags = table.Column<string>(type: "TEXT", nullable: true),
                    Status = table.Column<string>(type: "TEXT", nullable: false),
                    TaxExemptionsJson = table.Column<string>(type: "TEXT", nullable: false),
                    IntegrationInfo_DateUploaded = table.Column<DateTime>(type: "TEXT", nullable: true),
                    IntegrationInfo_InvoiceId = table.Column<int>(type: "INTEGER", nullable: true),
                    IntegrationInfo_PurchaseInvoiceId = table.Column<int>(type: "INTEGER", nullable: true),
                    IntegrationInfo_SalesInvoiceId = table.Column<int>(type: "INTEGER", nullable: true),
                    IntegrationInfo_IndividualVatId = table.Column<long>(type: "INTEGER", nullable: true),
                    IntegrationInfo_CirInvoiceId = table.Column<string>(type: "TEXT", nullable: true),
                    IntegrationInfo_DateSignatureDownloaded = table.Column<DateTime>(type: "TEXT", nullable: true),
                    IntegrationInfo_StornoNumber = table.Column<string>(type: "TEXT", nullable: true),
                    PartnerId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // This key is the principal column of FK_DocumentItems_Documents_DocumentId.
                    table.PrimaryKey("PK_Documents", x => x.Id);
                });

            // GeneralLedgerAccount must come before GeneralLedgerTransaction, whose required
            // AccountId refers to it. GeneralLedgerAccountMasterId is a nullable Guid with no
            // foreign key declared, so the database accepts any value there, including one that
            // names no account.
            migrationBuilder.CreateTable(
                name: "GeneralLedgerAccount",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Code = table.Column<string>(type: "TEXT", maxLength: 10, nullable: true),
                    Description = table.Column<string>(type: "TEXT", maxLength: 400, nullable: true),
                    GeneralLedgerAccountMasterId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    Tags = table.Column<string>(type: "TEXT", nullable: true),
                    IsReadOnly = table.Column<bool>(type: "INTEGER", nullable: false),
                    Note = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Deleting a row here cascades to every GeneralLedgerTransaction row whose
                    // AccountId holds this Id.
                    table.PrimaryKey("PK_GeneralLedgerAccount", x => x.Id);
                });

            // GeneralLedgerEntries is the principal of the optional GeneralLedgerEntryId link in
            // GeneralLedgerTransaction. Its own DocumentId is required, but this migration
            // declares no foreign key for it, so the database does not check that a document with
            // that Id exists.
            migrationBuilder.CreateTable(
                name: "GeneralLedgerEntries",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Status = table.Column<string>(type: "TEXT", nullable: false),
                    BusinessUnitId = table.Column<Guid>(type: "TEXT", nullable: true),
                    PartnerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DocumentType = table.Column<string>(type: "TEXT", nullable: false),
                    DocumentId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Tags = table.Column<string>(type: "TEXT", nullable: true),
                    Note = table.Column<string>(type: "TEXT", nullable: true),
                    Number = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Transactions that point at this key through GeneralLedgerEntryId block
                    // deleting the entry while foreign keys are enforced, because that foreign key
                    // has no delete rule.
                    table.PrimaryKey("PK_GeneralLedgerEntries", x => x.Id);
                });

            // Partners is referenced by PartnerContact and carries the two unique indexes created
            // further down. Code and Name are required. CompanyId and PersonId are nullable, and
            // neither has a foreign key in this migration.
            migrationBuilder.CreateTable(
                name: "Partners",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Code = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    CompanyId = table.Column<Guid>(type: "TEXT", nullable: true),
                    PersonId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Tags = table.Column<string>(type: "TEXT", nullable: true),
                    Note = table.Column<string>(type: "TEXT", nullable: true),
                    CustomerFrom = table.Column<DateTime>(type: "TEXT", nullable: false),
                    LastVisit = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DefaultBankAccount = table.Column<string>(type: "TEXT", nullable: true),
                    BudgetCompanyContract = table.Column<string>(type: "TEXT", nullable: true),
                    TaxExemptionReason = table.Column<string>(type: "TEXT", nullable: true),
                    TaxExemptionReasonId = table.Column<int>(type: "INTEGER", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // PartnerContact rows that still reference a partner stop that partner from
                    // being deleted while foreign keys are enforced.
                    table.PrimaryKey("PK_Partners", x => x.Id);
                });

            // PaymentOrders is the principal of PaymentTransaction.PaymentOrderId. Its DocumentId
            // and DocumentTypeId are required, but neither is checked by a foreign key.
            migrationBuilder.CreateTable(
                name: "PaymentOrders",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Number = table.Column<string>(type: "TEXT", nullable: false),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Scheduled = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DocumentId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DocumentTypeId = table.Column<string>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Deleting an order that payment transactions still reference fails while
                    // foreign keys are enforced, since that foreign key has no delete rule.
                    table.PrimaryKey("PK_PaymentOrders", x => x.Id);
                });

            // Under SQLite the declared type decimal(18, 4) gets NUMERIC affinity, and the
            // precision and scale are not enforced by the database. QuantityMinimal may be null,
            // while QuantityCritical and Price must always be given.
            migrationBuilder.CreateTable(
                name: "Products",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    Code = table.Column<string>(type: "TEXT", nullable: false),
                    Note = table.Column<string>(type: "TEXT", nullable: true),
                    Tags = table.Column<string>(type: "TEXT", nullable: true),
                    MeasurementUnitId = table.Column<string>(type: "TEXT", nullable: false),
                    TaxId = table.Column<string>(type: "TEXT", nullable: false),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    QuantityMinimal = table.Column<decimal>(type: "decimal(18, 4)", nullable: true),
                    QuantityCritical = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    Price = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    BusinessUnitId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Products has no foreign keys in either direction in this migration,
                    // including BusinessUnitId.
                    table.PrimaryKey("PK_Products", x => x.Id);
                });

            // Order and Group are SQL keywords. They work as column names because EF Core quotes
            // identifiers in the SQL it generates. ProductId has no foreign key here, so a
            // shortcut can outlive its product.
            migrationBuilder.CreateTable(
                name: "ProductShortcuts",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    ProductId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Order = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Group = table.Column<string>(type: "TEXT", nullable: true),
                    Color = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // ProductShortcuts declares no foreign keys and no index besides this primary
                    // key.
                    table.PrimaryKey("PK_ProductShortcuts", x => x.Id);
                });

            // DocumentItems comes after Documents because it declares a foreign key to that table.
            // DocumentId is nullable, so an item row can exist without belonging to any document.
            // The Input and Output amounts all use the same unenforced decimal(18, 4) declaration.
            migrationBuilder.CreateTable(
                name: "DocumentItems",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    ProductId = table.Column<Guid>(type: "TEXT", nullable: false),
                    InputDiscount = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    InputQuantity = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    InputTax = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    InputPrice = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    OutputDiscount = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    OutputQuantity = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    OutputTax = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    OutputProfit = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    OutputPrice = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    TaxExemptionReasonId = table.Column<int>(type: "INTEGER", nullable: true),
                    TaxPercentage = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    DocumentId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // This key is separate from DocumentId, so one document can have any number of
                    // items.
                    table.PrimaryKey("PK_DocumentItems", x => x.Id);
                    // No onDelete is given, so the rule is NoAction: while foreign keys are
                    // enforced, deleting a document that items still reference fails instead of
                    // removing the items.
                    table.ForeignKey(
                        name: "FK_DocumentItems_Documents_DocumentId",
                        column: x => x.DocumentId,
                        principalTable: "Documents",
                        principalColumn: "Id");
                });

            // GeneralLedgerTransaction is created only after both of its principals,
            // GeneralLedgerAccount and GeneralLedgerEntries. Credit and Debit are both required
            // decimals, so a row stores an explicit value for each side.
            migrationBuilder.CreateTable(
                name: "GeneralLedgerTransaction",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    BusinessUnitId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Credit = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    Debit = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    AccountId = table.Column<Guid>(type: "TEXT", nullable: false),
                    PartnerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    GeneralLedgerEntryId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Transactions are identified by their own Id, not by the account or entry
                    // they belong to.
                    table.PrimaryKey("PK_GeneralLedgerTransaction", x => x.Id);
                    // Cascade means that removing an account also removes all of its transactions.
                    // AccountId is required, so every transaction has to name an existing account.
                    table.ForeignKey(
                        name: "FK_GeneralLedgerTransaction_GeneralLedgerAccount_AccountId",
                        column: x => x.AccountId,
                        principalTable: "GeneralLedgerAccount",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Here there is no delete rule, and GeneralLedgerEntryId is nullable. A
                    // transaction may therefore belong to no entry, and an entry it references
                    // cannot be deleted while the link stays.
                    table.ForeignKey(
                        name: "FK_GeneralLedgerTransaction_GeneralLedgerEntries_GeneralLedgerEntryId",
                        column: x => x.GeneralLedgerEntryId,
                        principalTable: "GeneralLedgerEntries",
                        principalColumn: "Id");
                });

            // PartnerContact is created after Partners, which its PartnerId foreign key points at.
            // Name and ContactType are required, while Email and Telephone may be null.
            migrationBuilder.CreateTable(
                name: "PartnerContact",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    Email = table.Column<string>(type: "TEXT", nullable: true),
                    Telephone = table.Column<string>(type: "TEXT", nullable: true),
                    ContactType = table.Column<string>(type: "TEXT", nullable: false),
                    Tags = table.Column<string>(type: "TEXT", nullable: true),
                    Note = table.Column<string>(type: "TEXT", nullable: true),
                    PartnerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Contacts have their own Id, so one partner can have several contacts.
                    table.PrimaryKey("PK_PartnerContact", x => x.Id);
                    // PartnerId is nullable and there is no delete rule, so a contact may be
                    // unattached, but it blocks deleting a partner it still references.
                    table.ForeignKey(
                        name: "FK_PartnerContact_Partners_PartnerId",
                        column: x => x.PartnerId,
                        principalTable: "Partners",
                        principalColumn: "Id");
                });

            // PaymentTransaction is created after PaymentOrders because of its foreign key. Among
            // the Payer_ columns, City and Name are required, while all Payee_ columns are
            // nullable, so only the payer side must be filled in. Amount and Currency are
            // required.
            migrationBuilder.CreateTable(
                name: "PaymentTransaction",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Amount = table.Column<decimal>(type: "decimal(18, 4)", nullable: false),
                    Currency = table.Column<string>(type: "TEXT", nullable: false),
                    Payee_BankAccountNumber = table.Column<string>(type: "TEXT", nullable: true),
                    Payee_City = table.Column<string>(type: "TEXT", nullable: true),
                    Payee_Name = table.Column<string>(type: "TEXT", nullable: true),
                    Payee_PaymentModel = table.Column<string>(type: "TEXT", nullable: true),
                    Payee_VariableSymbol = table.Column<string>(type: "TEXT", nullable: true),
                    Payer_BankAccountNumber = table.Column<string>(type: "TEXT", nullable: true),
                    Payer_City = table.Column<string>(type: "TEXT", nullable: false),
                    Payer_Name = table.Column<string>(type: "TEXT", nullable: false),
                    Payer_PaymentModel = table.Column<string>(type: "TEXT", nullable: true),
                    Payer_VariableSymbol = table.Column<string>(type: "TEXT", nullable: true),
                    Code = table.Column<string>(type: "TEXT", nullable: false),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    PaymentOrderId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // PaymentOrderId is not part of the key, so one order can be linked to many
                    // transactions.
                    table.PrimaryKey("PK_PaymentTransaction", x => x.Id);
                    // PaymentOrderId is nullable and has no delete rule, so a transaction may
                    // stand alone, but it keeps its order from being deleted.
                    table.ForeignKey(
                        name: "FK_PaymentTransaction_PaymentOrders_PaymentOrderId",
                        column: x => x.PaymentOrderId,
                        principalTable: "PaymentOrders",
                        principalColumn: "Id");
                });

            // Indexes are created only after every table exists. This one makes Code unique only
            // within a partition and type. For example, two units with Code 01 are allowed if
            // their TypeId or PartitionKey differs, but a second row with the same three values is
            // rejected.
            migrationBuilder.CreateIndex(
                name: "IX_BusinessUnits_PartitionKey_TypeId_Code",
                table: "BusinessUnits",
                columns: new[] { "PartitionKey", "TypeId", "Code" },
                unique: true);

            // This plain index covers the foreign key column, so the items of one document can be
            // found without scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_DocumentItems_DocumentId",
                table: "DocumentItems",
                column: "DocumentId");

            // Document numbers are unique per partition and document type. Under SQLite's default
            // binary collation the comparison is case-sensitive, so INV-1 and inv-1 count as
            // different numbers.
            migrationBuilder.CreateIndex(
                name: "IX_Documents_PartitionKey_DocumentTypeId_Number",
                table: "Documents",
                columns: new[] { "PartitionKey", "DocumentTypeId", "Number" },
                unique: true);

            // This index covers AccountId, which the cascade delete from GeneralLedgerAccount uses
            // to find the transactions it has to remove.
            migrationBuilder.CreateIndex(
                name: "IX_GeneralLedgerTransaction_AccountId",
                table: "GeneralLedgerTransaction",
                column: "AccountId");

            // This index lets the transactions of one ledger entry be found without a full table
            // scan.
            migrationBuilder.CreateIndex(
                name: "IX_GeneralLedgerTransaction_GeneralLedgerEntryId",
                table: "GeneralLedgerTransaction",
                column: "GeneralLedgerEntryId");

            // This index lets the contacts of one partner be looked up by PartnerId.
            migrationBuilder.CreateIndex(
                name: "IX_PartnerContact_PartnerId",
                table: "PartnerContact",
                column: "PartnerId");

            // A partner code may appear once in each partition, and the same code can repeat
            // across partitions.
            migrationBuilder.CreateIndex(
                name: "IX_Partners_PartitionKey_Code",
                table: "Partners",
                columns: new[] { "PartitionKey", "Code" },
                unique: true);

            // CompanyId is nullable, and SQLite treats NULLs as distinct in a unique index, so any
            // number of partners without a company can share a partition. Two partners with the
            // same CompanyId in the same partition are rejected.
            migrationBuilder.CreateIndex(
                name: "IX_Partners_PartitionKey_CompanyId",
                table: "Partners",
                columns: new[] { "PartitionKey", "CompanyId" },
                unique: true);

            // This is the last index and the last step of Up. It covers the PaymentOrderId foreign
            // key.
            migrationBuilder.CreateIndex(
                name: "IX_PaymentTransaction_PaymentOrderId",
                table: "PaymentTransaction",
                column: "PaymentOrderId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The order matters: with foreign keys enforced, a table can only go once no remaining
            // table still references it.
            migrationBuilder.DropTable(
                name: "BusinessUnits");

            // DocumentIntegrationEvents references no table and no table references it, so its
            // position among the drops does not matter.
            migrationBuilder.DropTable(
                name: "DocumentIntegrationEvents");

            // DocumentItems goes before Documents, the table its DocumentId foreign key points at.
            migrationBuilder.DropTable(
                name: "DocumentItems");

            // GeneralLedgerTransaction holds foreign keys to both GeneralLedgerAccount and
            // GeneralLedgerEntries, so it must be gone before either of them is dropped.
            migrationBuilder.DropTable(
                name: "GeneralLedgerTransaction");

            // PartnerContact is removed before Partners, which its PartnerId references.
            migrationBuilder.DropTable(
                name: "PartnerContact");

            // PaymentTransaction is removed before PaymentOrders, which its PaymentOrderId
            // references.
            migrationBuilder.DropTable(
                name: "PaymentTransaction");

            // Products has no foreign keys in either direction, so its place in this sequence is
            // free.
            migrationBuilder.DropTable(
                name: "Products");

            // ProductShortcuts is the same: nothing references it and it references nothing, so
            // its place here is free.
            migrationBuilder.DropTable(
                name: "ProductShortcuts");

            // Documents, the ledger tables, Partners and PaymentOrders come last, after the tables
            // above are already gone.
            migrationBuilder.DropTable(
                name: "Documents");

            // GeneralLedgerAccount can be dropped safely now, since its only dependent,
            // GeneralLedgerTransaction, was dropped earlier.
            migrationBuilder.DropTable(
                name: "GeneralLedgerAccount");

            // GeneralLedgerEntries was referenced only by GeneralLedgerTransaction, which is
            // already gone.
            migrationBuilder.DropTable(
                name: "GeneralLedgerEntries");

            // Partners loses its only dependent table, PartnerContact, earlier in this method.
            migrationBuilder.DropTable(
                name: "Partners");

            // This is the final drop, after which none of this migration's tables remain.
            migrationBuilder.DropTable(
                name: "PaymentOrders");
        }
    }
}
