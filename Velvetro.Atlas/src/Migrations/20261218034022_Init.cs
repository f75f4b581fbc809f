/*
 * Creates the initial schema of eleven tables and their indexes, and Down drops the same eleven
 * tables. AtlasSeeder.SeedAsync applies it through MigrateAsync before any seed step reads a
 * table. Every table has a Guid Id primary key, required DateCreated and DateLastUpdated columns
 * and a nullable DateDeleted. Guids, dates, strings and most enum-like columns are declared TEXT,
 * booleans and numbers INTEGER. No table declares a foreign key, so ids pointing at other rows,
 * such as Address_LocationId, ParentLocationId or UserId, are plain columns the database does not
 * check.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Velvetro.Atlas.Migrations
{
    /// <inheritdoc />
    public partial class Init : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // TaxIdentifier and NationalIdentifier are required and capped at 13 characters,
            // BudgetCompanyNumber at 5 and IndustryCode at 4. Contact and address details sit in
            // this row as prefixed columns; Address_LocationId is required while the contact
            // columns may be null. Type and Status are required text, and bank accounts go into
            // the required BankAccountsJson text column rather than a table of their own.
            migrationBuilder.CreateTable(
                name: "Companies",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Contact_Email = table.Column<string>(type: "TEXT", nullable: true),
                    Contact_Telephone = table.Column<string>(type: "TEXT", nullable: true),
                    Contact_Website = table.Column<string>(type: "TEXT", nullable: true),
                    TaxIdentifier = table.Column<string>(type: "TEXT", maxLength: 13, nullable: false),
                    NationalIdentifier = table.Column<string>(type: "TEXT", maxLength: 13, nullable: false),
                    BudgetCompanyNumber = table.Column<string>(type: "TEXT", maxLength: 5, nullable: true),
                    ShortName = table.Column<string>(type: "TEXT", nullable: false),
                    LongName = table.Column<string>(type: "TEXT", nullable: false),
                    IndustryCode = table.Column<string>(type: "TEXT", maxLength: 4, nullable: true),
                    IndustryDescription = table.Column<string>(type: "TEXT", nullable: true),
                    Type = table.Column<string>(type: "TEXT", nullable: false),
                    Status = table.Column<string>(type: "TEXT", nullable: false),
                    FoundingDate = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Address_AddressLine1 = table.Column<string>(type: "TEXT", nullable: true),
                    Address_LocationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    BankAccountsJson = table.Column<string>(type: "TEXT", nullable: false),
                    AprVerified = table.Column<DateTime>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Id is the only key, which is what the seeder's FindAsync looks up with the
                    // fixed company ids.
                    table.PrimaryKey("PK_Companies", x => x.Id);
                });

            // Code is an INTEGER and Schema the numbering pattern text the seeder builds; TypeId
            // is required text, and PartitionKey may be null here. Neither TypeId nor Code gets an
            // index.
            migrationBuilder.CreateTable(
                name: "DocumentTypes",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    TypeId = table.Column<string>(type: "TEXT", nullable: false),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: true),
                    Acronym = table.Column<string>(type: "TEXT", nullable: false),
                    Code = table.Column<int>(type: "INTEGER", nullable: false),
                    Schema = table.Column<string>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DocumentTypes", x => x.Id);
                });

            // Code, Name and Description are optional with caps of 10, 200 and 400 characters;
            // TypeId and the IsReadOnly flag are required.
            migrationBuilder.CreateTable(
                name: "GeneralLedgerAccountMasters",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Code = table.Column<string>(type: "TEXT", maxLength: 10, nullable: true),
                    Description = table.Column<string>(type: "TEXT", maxLength: 400, nullable: true),
                    TypeId = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    IsReadOnly = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_GeneralLedgerAccountMasters", x => x.Id);
                });

            // Schema is required text, the three dimension flags are required INTEGER columns, and
            // PartitionKey may be null as in DocumentTypes.
            migrationBuilder.CreateTable(
                name: "GeneralLedgerAccountSchemas",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Schema = table.Column<string>(type: "TEXT", nullable: false),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    HasObjectDimension = table.Column<bool>(type: "INTEGER", nullable: false),
                    HasPartnerDimension = table.Column<bool>(type: "INTEGER", nullable: false),
                    HasTaxGroupDimension = table.Column<bool>(type: "INTEGER", nullable: false),
                    Code = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_GeneralLedgerAccountSchemas", x => x.Id);
                });

            // Every identifier and text column is optional; only Type is required, and unlike the
            // Type columns of Companies and Locations it is stored as an INTEGER.
            migrationBuilder.CreateTable(
                name: "KjbData",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    TaxIdentifier = table.Column<string>(type: "TEXT", nullable: true),
                    NationalIdentifier = table.Column<string>(type: "TEXT", nullable: true),
                    JbbkIdentifier = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Address = table.Column<string>(type: "TEXT", nullable: true),
                    Emails = table.Column<string>(type: "TEXT", nullable: true),
                    Location = table.Column<string>(type: "TEXT", nullable: true),
                    TrezorIdentifier = table.Column<string>(type: "TEXT", nullable: true),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KjbData", x => x.Id);
                });

            // Code, PaymentControlCode and Name are required with caps of 10, 20 and 100
            // characters. ParentLocationId is a required Guid, so each row must carry some parent
            // value, and nothing here checks that it names an existing location.
            migrationBuilder.CreateTable(
                name: "Locations",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Code = table.Column<string>(type: "TEXT", maxLength: 10, nullable: false),
                    PaymentControlCode = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    Name = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    Type = table.Column<string>(type: "TEXT", nullable: false),
                    ParentLocationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Locations", x => x.Id);
                });

            // Code and all three names are required, Symbol is optional, and IsOnShortList is a
            // required flag.
            migrationBuilder.CreateTable(
                name: "MeasurementUnits",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Code = table.Column<string>(type: "TEXT", nullable: false),
                    Symbol = table.Column<string>(type: "TEXT", nullable: true),
                    NameEng = table.Column<string>(type: "TEXT", nullable: false),
                    NameSrbLtn = table.Column<string>(type: "TEXT", nullable: false),
                    NameSrbCyr = table.Column<string>(type: "TEXT", nullable: false),
                    IsOnShortList = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MeasurementUnits", x => x.Id);
                });

            // FirstName and FamilyName are required with a 100-character cap, Address is capped at
            // 200 and AccountNumber at 50; LocationId is optional here, unlike the company
            // address's location.
            migrationBuilder.CreateTable(
                name: "People",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Address = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    FirstName = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    FamilyName = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    IdentificationNumber = table.Column<string>(type: "TEXT", nullable: false),
                    IdentityTypeId = table.Column<string>(type: "TEXT", nullable: false),
                    LocationId = table.Column<Guid>(type: "TEXT", nullable: true),
                    AccountNumber = table.Column<string>(type: "TEXT", maxLength: 50, nullable: true),
                    Email = table.Column<string>(type: "TEXT", nullable: true),
                    Telephone = table.Column<string>(type: "TEXT", nullable: true),
                    VerifiedAt = table.Column<DateTime>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_People", x => x.Id);
                });

            // RegistrationCode, VatRegistrationCode and Name are required; BugetCompanyNumber may
            // be null.
            migrationBuilder.CreateTable(
                name: "SefData",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    BugetCompanyNumber = table.Column<string>(type: "TEXT", nullable: true),
                    RegistrationCode = table.Column<string>(type: "TEXT", nullable: false),
                    VatRegistrationCode = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SefData", x => x.Id);
                });

            // Key, Law, Article, Text, ActiveFrom and Category are required. Paragraph, Point and
            // Subpoint are optional, which lets a citation name only an article, as the seeded
            // Article 33 reason does. ActiveTo is optional, and every seeded reason leaves it
            // null.
            migrationBuilder.CreateTable(
                name: "TaxExemptionReasons",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    ReasonId = table.Column<int>(type: "INTEGER", nullable: false),
                    Key = table.Column<string>(type: "TEXT", nullable: false),
                    Law = table.Column<string>(type: "TEXT", nullable: false),
                    Article = table.Column<string>(type: "TEXT", nullable: false),
                    Paragraph = table.Column<string>(type: "TEXT", nullable: true),
                    Point = table.Column<string>(type: "TEXT", nullable: true),
                    Subpoint = table.Column<string>(type: "TEXT", nullable: true),
                    Text = table.Column<string>(type: "TEXT", nullable: false),
                    FreeFormNote = table.Column<string>(type: "TEXT", nullable: true),
                    ActiveFrom = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ActiveTo = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Category = table.Column<string>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Rows are identified by the Guid Id; ReasonId is a separate number set by the
                    // seeder and kept unique by the index at the end of Up.
                    table.PrimaryKey("PK_TaxExemptionReasons", x => x.Id);
                });

            // Key and Value are optional text for a required UserId, and PartitionKey is required
            // here, unlike in DocumentTypes and GeneralLedgerAccountSchemas.
            migrationBuilder.CreateTable(
                name: "UserSettings",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    UserId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Key = table.Column<string>(type: "TEXT", nullable: true),
                    Value = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateLastUpdated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PartitionKey = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UserSettings", x => x.Id);
                });

            // NationalIdentifier must be unique on its own, so a second company with 20999999
            // fails on save even if its tax identifier differs.
            migrationBuilder.CreateIndex(
                name: "IX_Companies_NationalIdentifier",
                table: "Companies",
                column: "NationalIdentifier",
                unique: true);

            // Unique over the three identifiers taken together, in this column order.
            migrationBuilder.CreateIndex(
                name: "IX_Companies_TaxIdentifier_NationalIdentifier_BudgetCompanyNumber",
                table: "Companies",
                columns: new[] { "TaxIdentifier", "NationalIdentifier", "BudgetCompanyNumber" },
                unique: true);

            // JbbkIdentifier must be unique, while the national and tax identifiers get plain
            // indexes, so several rows may share those two.
            migrationBuilder.CreateIndex(
                name: "IX_KjbData_JbbkIdentifier",
                table: "KjbData",
                column: "JbbkIdentifier",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_KjbData_NationalIdentifier",
                table: "KjbData",
                column: "NationalIdentifier");

            migrationBuilder.CreateIndex(
                name: "IX_KjbData_TaxIdentifier",
                table: "KjbData",
                column: "TaxIdentifier");

            // Each measurement unit Code may appear only once.
            migrationBuilder.CreateIndex(
                name: "IX_MeasurementUnits_Code",
                table: "MeasurementUnits",
                column: "Code",
                unique: true);

            // Uniqueness is per identity type: one IdentificationNumber may repeat under two
            // IdentityTypeId values but not twice under the same one.
            migrationBuilder.CreateIndex(
                name: "IX_People_IdentityTypeId_IdentificationNumber",
                table: "People",
                columns: new[] { "IdentityTypeId", "IdentificationNumber" },
                unique: true);

            // This and the next two SefData indexes are non-unique lookups, so repeated codes are
            // allowed.
            migrationBuilder.CreateIndex(
                name: "IX_SefData_BugetCompanyNumber",
                table: "SefData",
                column: "BugetCompanyNumber");

            migrationBuilder.CreateIndex(
                name: "IX_SefData_RegistrationCode",
                table: "SefData",
                column: "RegistrationCode");

            migrationBuilder.CreateIndex(
                name: "IX_SefData_VatRegistrationCode",
                table: "SefData",
                column: "VatRegistrationCode");

            // ReasonId values such as the seeded 1 to 5 can each be inserted once; staging them
            // again on a filled table would fail on save, which the seeder's empty-table check
            // prevents.
            migrationBuilder.CreateIndex(
                name: "IX_TaxExemptionReasons_ReasonId",
                table: "TaxExemptionReasons",
                column: "ReasonId",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops the tables in the order Up creates them; with no foreign keys between them the
            // order carries no dependency. Each table's data and indexes go with it.
            migrationBuilder.DropTable(
                name: "Companies");

            migrationBuilder.DropTable(
                name: "DocumentTypes");

            migrationBuilder.DropTable(
                name: "GeneralLedgerAccountMasters");

            migrationBuilder.DropTable(
                name: "GeneralLedgerAccountSchemas");

            migrationBuilder.DropTable(
                name: "KjbData");

            migrationBuilder.DropTable(
                name: "Locations");

            migrationBuilder.DropTable(
                name: "MeasurementUnits");

            migrationBuilder.DropTable(
                name: "People");

            migrationBuilder.DropTable(
                name: "SefData");

            migrationBuilder.DropTable(
                name: "TaxExemptionReasons");

            migrationBuilder.DropTable(
                name: "UserSettings");
        }
    }
}
