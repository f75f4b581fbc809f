/*
 * Unit tests check how report data objects become DataSets for report rendering, and how a tax
 * declaration serializes to XML. Each test builds a small in-memory object, calls one conversion
 * and asserts on the resulting table rows or XML elements, so the tests share no state and need no
 * call order.
 */
using System.Data;
using System.Xml.Linq;
using Velvetro.Framework.Enums;
using Velvetro.Mercury.Payments;
using Velvetro.Reporter.Shared.Chronos.IncomeTax;
using Velvetro.Reporter.Shared.Chronos.Nz1;
using Velvetro.Reporter.Shared.Chronos.xsd;
using Xunit;

namespace Velvetro.Tests.Reporter;

public class ReporterTests
{
    [Fact]
    public void Nz1DataSetLinksEmployeesToTheSalaryRow()
    {
        var report = new Nz1ReportData { DocumentId = Guid.NewGuid(), Month = 3, Year = 2024, CompanyName = "Pekara", PaymentDate = new DateTime(2024, 4, 5) };
        report.Employees.Add(new NZ1ReportEmployeeData { EmployeeId = Guid.NewGuid(), EmployeeFullName = "Petar Petrović", TotalNetAmount = 1000m });

        var dataSet = report.ToReportDataSet();

        var salary = Assert.Single(dataSet.Tables["Salary"].Rows.Cast<DataRow>());
        // The header row is keyed by the document's DocumentId.
        Assert.Equal(report.DocumentId, salary["SalaryId"]);
        // Month number 3 reaches the dataset as the name "март", not as the number.
        Assert.Equal("март", salary["Month"]);
        var item = Assert.Single(dataSet.Tables["Items"].Rows.Cast<DataRow>());
        // The detail row carries the same DocumentId in SalaryId, which is the link back to the
        // header row that the test name refers to.
        Assert.Equal(report.DocumentId, item["SalaryId"]);
        Assert.Equal(1000m, item["TotalNetAmount"]);
    }

    [Fact]
    public void SalaryTaxAndPaymentOrderRowsCarryTheItemsOwnValues()
    {
        var report = new SalaryTaxReportData { DocumentId = Guid.NewGuid(), Month = 3, Year = 2024 };
        report.Items.Add(new SalaryTaxReportItemData { NetAmount = 1000m, NetAmountContributions = 150m, BankCode = "160" });
        // NetAmount (1000) and NetAmountContributions (150) differ, so the test fails if either
        // dataset fills ContributionsNetAmount from the wrong field.
        Assert.Equal(150m, report.ToPaymentSummaryReportDataSet().Tables["Employee"].Rows[0]["ContributionsNetAmount"]);
        Assert.Equal(150m, report.ToPaymentListReportDatasets().Tables["Employee"].Rows[0]["ContributionsNetAmount"]);

        var order = new PaymentOrder();
        order.PaymentTransactions.Add(new PaymentTransaction { Amount = 12.5m, Currency = PredefinedCurrencyType.RSD, Code = PredefinedPaymentCode.ZARADE_I_DRUGA_PRIMANJA_ZAPOSLENIH_140, Payer = new PaymentTransactionSubject { Name = "Pekara" } });
        var row = order.ToReportDataSet(false).Tables["PaymentOrder"].Rows[0];
        // The RSD currency is expected as the string "941" in the CurrencySymboi column.
        Assert.Equal("941", row["CurrencySymboi"]);
    }

    [Fact]
    public void DeclarationSerializesToTheTaxAuthorityNamespace()
    {
        var income = new PodaciOPrihodimaTip { RedniBroj = "1", SVP = 101110000, Bruto = 1000m, Porez = 100m };
        // Set puts the payee's details into the income entry; the later Prezime assertion depends
        // on LastName reaching the XML through it.
        new IncomeTaxPayee { IdentityTypeCode = 1, IdentificationNumber = "0101990710006", LastName = "Петровић", FirstName = "Петар", CityCode = "016" }.Set(income);
        var declaration = new PodaciPoreskeDeklaracijeTip
        {
            PodaciOPrijavi = new PodaciOPrijaviTip { KlijentskaOznakaDeklaracije = "1", VrstaPrijave = 1, ObracunskiPeriod = "2024-03" },
            PodaciOIsplatiocu = new PodaciOIsplatiocuTip { TipIsplatioca = 1, PoreskiIdentifikacioniBroj = "100000001", NazivPrezimeIme = "\"Mlin\" d.o.o." },
            DeklarisaniPrihodi = new PodaciPoreskeDeklaracijeTipDeklarisaniPrihodi { PodaciOPrihodima = new[] { income } }
        };

        var xml = declaration.Serialize();

        XNamespace tns = "http://pid.purs.gov.rs";
        var root = XDocument.Parse(xml).Root;
        // Serialize must return the XML without a leading declaration.
        Assert.DoesNotContain("<?xml", xml);
        Assert.Equal(tns + "PodaciPoreskeDeklaracije", root.Name);
        // The schemaLocation attribute in the XML Schema instance namespace is expected to hold
        // only the namespace URI.
        Assert.Equal("http://pid.purs.gov.rs", root.Attribute(XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance") + "schemaLocation").Value);
        // Cyrillic text must come through serialization unchanged.
        Assert.Equal("Петровић", root.Descendants(tns + "Prezime").Single().Value);
        Assert.Equal("2024-03", root.Descendants(tns + "ObracunskiPeriod").Single().Value);
        // Double quotes inside the name must be escaped validly, since XDocument.Parse has to read
        // them back as the same text.
        Assert.Equal("\"Mlin\" d.o.o.", root.Descendants(tns + "NazivPrezimeIme").Single().Value);
    }
}
