/*
 * Stand-in of the fiscal processor (L-PFR). It is NO fiscal device: it holds no secure element,
 * signs nothing and reports nothing to a tax authority. It only answers the processor calls the
 * till makes, so that the till's fiscal paths run on a developer machine: attention, PIN (unlocks
 * with the PIN the server was started with), environment parameters, status with tax rates, and
 * invoices, whose response it computes from the request (number, counters, tax per label, journal
 * text, verification URL). One instance serves /api/v3 (live labels), another the cloud's test
 * processor under /v1/esir/test-lpfr/api/v3 (test labels).
 */
using System.Text.Json.Nodes;

namespace SelmeroApi;

public class FiscalProcessor
{
    private const string Uid = "VLVTSTND";
    private static readonly string[] TypeNames = { "ПРОМЕТ", "ПРЕДРАЧУН", "КОПИЈА", "ОБУКА", "АВАНС" };
    private static readonly string[] TransactionNames = { "ПРОДАЈА", "РЕФУНДАЦИЈА" };
    private static readonly string[] PaymentNames = { "Друго безготовинско", "Готовина", "Платна картица", "Чек", "Пренос на рачун", "Ваучер", "Инстант плаћање" };
    private const string Rule = "========================================";

    private readonly string pin;
    private readonly bool test;
    private readonly (string Category, string Label, decimal Rate)[] rates;
    private readonly Dictionary<string, object> signed = new();
    private readonly Dictionary<(int, int), int> typeCounters = new();
    private int totalCounter;
    private bool unlocked;

    public FiscalProcessor(string pin, bool test)
    {
        this.pin = pin;
        this.test = test;
        rates = test
            ? new[] { ("VAT", "Ж", 19m), ("VAT", "A", 9m), ("VAT", "B", 0m), ("VAT-EXCL", "C", 0m) }
            : new[] { ("VAT", "Ђ", 20m), ("VAT", "Е", 10m), ("VAT", "Г", 0m), ("VAT-EXCL", "A", 0m) };
    }

    public static void Map(WebApplication app, string prefix, FiscalProcessor device)
    {
        var api = app.MapGroup(prefix);
        api.MapGet("/attention", () => Results.Ok());

        // Answers are status code strings: 0100 PIN accepted, 2100 wrong PIN, 1500 PIN required.
        api.MapPost("/pin", async (HttpRequest request) =>
        {
            var ok = (await new StreamReader(request.Body).ReadToEndAsync()).Trim().Trim('"') == device.pin;
            lock (device) device.unlocked |= ok;
            return Results.Json(ok ? "0100" : "2100");
        });

        api.MapGet("/environment-parameters", () => device.unlocked ? Results.Json(device.Environment()) : Results.Json("1500"));
        api.MapGet("/status", () => Results.Json(device.Status()));

        api.MapPost("/invoices", (HttpRequest request, JsonObject invoice) =>
        {
            lock (device) return device.Sign(request.Headers["RequestId_value"].ToString(), invoice);
        });

        api.MapGet("/invoices/{requestId}", (string requestId) =>
        {
            lock (device) return device.signed.TryGetValue(requestId, out var response) ? Results.Json(response) : Results.NotFound();
        });
    }

    // No four-digit run may stand in this body: the till reads any such run as a status code.
    private object Environment() => new
    {
        organizationName = "Velvetro stand-in", serverTimeZone = "Central Europe Standard Time", street = "Primer ulica", city = "Beograd", country = "RS",
        endpoints = new { taxpayerAdminPortal = "https://tap.stand-in.example/", taxCoreApi = "https://api.stand-in.example/", vsdc = "https://vsdc.stand-in.example/", root = "https://stand-in.example/" },
        environmentName = test ? "СУФ Развој" : "Stand-in L-PFR", ntpServer = "pool.ntp.org", supportedLanguages = new[] { "sr-Cyrl-RS", "en-US" }
    };

    private object Status()
    {
        var taxRates = new
        {
            validFrom = new DateTime(2024, 1, 1), groupId = 1,
            taxCategories = rates.GroupBy(p => p.Category).Select((category, i) => new
            {
                orderId = i + 1, name = category.Key, categoryType = "TaxOnNet",
                taxRates = category.Select(p => new { rate = p.Rate, label = p.Label })
            })
        };
        return new
        {
            isPinRequired = !unlocked, auditRequired = false, sdcDateTime = DateTimeOffset.Now, lastInvoiceNumber = totalCounter > 0 ? $"{Uid}-{Uid}-{totalCounter}" : null,
            protocolVersion = "2.0", secureElementVersion = "stand-in", hardwareVersion = "stand-in", softwareVersion = "stand-in", deviceSerialNumber = Uid,
            make = "Velvetro", model = "L-PFR stand-in", mssc = Array.Empty<object>(), gsc = new[] { unlocked ? "0100" : "1500" },
            supportedLanguages = new[] { "sr-Cyrl-RS", "en-US" }, uid = Uid, taxCoreApi = "https://api.stand-in.example/",
            currentTaxRates = taxRates, allTaxRates = new[] { taxRates }
        };
    }

    // A rejected request answers 400 with a model state whose error is a listed status code.
    private static IResult Error(string property, string code) =>
        Results.Json(new { message = "The request is invalid.", modelState = new[] { new { property, errors = new[] { code } } } }, statusCode: 400);

    private static IEnumerable<string> Labels(JsonNode item) => item["labels"].AsArray().Select(p => (string)p);

    private IResult Sign(string requestId, JsonObject invoice)
    {
        if (!unlocked) return Error("Pin", "1500");
        var items = invoice["items"]?.AsArray();
        if (items == null || items.Count == 0) return Error("Items", "2807");
        if (items.SelectMany(Labels).Any(label => rates.All(p => p.Label != label))) return Error("Labels", "2310");

        var type = (int)invoice["esirInvoiceType"];
        var transaction = (int)invoice["transactionType"];
        var totalAmount = items.Sum(p => (decimal)p["totalAmount"]);
        // VAT is contained in the gross amount: amount x rate / (100 + rate).
        var taxItems = rates.Where(rate => items.Any(p => Labels(p).Contains(rate.Label))).Select(rate =>
        {
            var gross = items.Where(p => Labels(p).Contains(rate.Label)).Sum(p => (decimal)p["totalAmount"]);
            return new { categoryName = rate.Category, categoryType = 1, rate = rate.Rate, label = rate.Label, amount = Math.Round(gross * rate.Rate / (100 + rate.Rate), 4) };
        }).ToList();

        totalCounter++;
        var transactionTypeCounter = typeCounters[(type, transaction)] = typeCounters.GetValueOrDefault((type, transaction)) + 1;
        var extension = $"{TypeNames[type][0]}{TransactionNames[transaction][0]}";
        var invoiceNumber = $"{Uid}-{Uid}-{totalCounter}";
        var invoiceCounter = $"{transactionTypeCounter}/{totalCounter}{extension}";
        var sdcDateTime = DateTimeOffset.Now;
        var fiscal = type == 0 || type == 4;

        var lines = new List<string> { fiscal ? "============ ФИСКАЛНИ РАЧУН ============" : "======== ОВО НИЈЕ ФИСКАЛНИ РАЧУН =======",
                                       "100000001", "Velvetro stand-in", "Stand-in store", "Primer ulica", "Beograd",
                                       $"{"Касир:",-20}{(string)invoice["cashier"],20}" };
        if (!string.IsNullOrEmpty((string)invoice["buyerId"])) lines.Add($"{"ИД Купца:",-20}{(string)invoice["buyerId"],20}");
        var title = $"{TypeNames[type]} {TransactionNames[transaction]}";
        lines.Add(title.PadLeft((40 + title.Length) / 2, '-').PadRight(40, '-'));
        lines.Add("Артикли");
        lines.Add(Rule);
        lines.Add("Назив      Цена         Кол.      Укупно");
        foreach (var item in items)
        {
            lines.Add($"{(string)item["name"]} ({string.Join(", ", Labels(item))})");
            lines.Add($"{(decimal)item["unitPrice"],16:0.00}{(decimal)item["quantity"],12:0.###}{(decimal)item["totalAmount"],12:0.00}");
        }
        lines.Add(new string('-', 40));
        lines.Add($"{"Укупан износ:",-26}{totalAmount,14:0.00}");
        foreach (var payment in invoice["payment"]?.AsArray() ?? new JsonArray())
            lines.Add($"{PaymentNames[(int)payment["paymentType"]] + ":",-26}{(decimal)payment["amount"],14:0.00}");
        lines.Add(Rule);
        lines.Add("Ознака     Име        Стопа        Порез");
        foreach (var taxItem in taxItems)
            lines.Add($"{taxItem.label,-11}{taxItem.categoryName,-10}{taxItem.rate,8:0.##}%{taxItem.amount,10:0.00}");
        lines.Add(new string('-', 40));
        lines.Add($"{"Укупан износ пореза:",-26}{taxItems.Sum(p => p.amount),14:0.00}");
        lines.Add(Rule);
        lines.Add($"{"ПФР време:",-18}{sdcDateTime,22:dd.MM.yyyy. HH:mm:ss}");
        lines.Add($"{"ПФР број рачуна:",-17}{invoiceNumber,23}");
        lines.Add($"{"Бројач рачуна:",-20}{invoiceCounter,20}");
        lines.Add(Rule);
        if (!fiscal) lines.Add("======== ОВО НИЈЕ ФИСКАЛНИ РАЧУН =======");
        lines.Add("======== КРАЈ ФИСКАЛНОГ РАЧУНА =========");

        var response = new
        {
            requestedBy = Uid, signedBy = Uid, sdcDateTime, invoiceCounter, invoiceCounterExtension = extension, invoiceNumber,
            verificationUrl = $"https://verify.stand-in.example/v/?vl={Uri.EscapeDataString(invoiceNumber)}", journal = string.Join("\r\n", lines),
            messages = "Успешно", totalCounter, transactionTypeCounter, totalAmount, taxGroupRevision = "1", businessName = "Velvetro stand-in",
            tin = "100000001", locationName = "Stand-in store", address = "Primer ulica", district = "Beograd", mrc = $"00-0000-{Uid}", taxItems
        };
        signed[requestId] = response;
        return Results.Json(response);
    }
}
