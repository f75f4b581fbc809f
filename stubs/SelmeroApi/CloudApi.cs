/*
 * Stand-in of the cloud API that the till's data services call (the route table of the README).
 * It keeps everything in memory, per tenant, and answers from what it was sent: registrations with
 * a confirmation code that it prints to its console in place of an e-mail, API keys and tokens,
 * settings (the later DateLastUpdated wins), stores, cashiers and products kept with the
 * timestamps they were sent with, invoices, sync history, plain A4 PDFs (an invoice, or a report
 * of the synced receipts under the till's filter) announced over the hub, and telemetry. Company
 * search runs over the made-up companies of companies.json. Licence renewal always refuses: it is
 * no licence server.
 */
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;

namespace SelmeroApi;

/// <summary>
/// The routes share one CloudData from the service container, and a Tenant parameter is filled by
/// Tenant.BindAsync, which looks up the last word of the Authorization header among the tokens
/// issued so far. A till has to make its calls in order: a registration, its confirmation with the
/// printed code (the first success creates the tenant with its API key and secret), a token for
/// that key and secret, and only then the tenant routes, which answer 401 to a missing or unknown
/// token. Issued tokens are kept until the process ends; the expiry sent with them is never
/// checked.
/// </summary>
public class Tenant
{
    public Guid Id;
    public string ApiKey, ApiSecret;
    public JsonObject Settings, Me;
    public readonly List<JsonObject> BusinessUnits = new(), Cashiers = new(), Products = new(), Documents = new(), Invoices = new(), SyncHistory = new();
    public readonly Dictionary<Guid, (string Name, byte[] Content)> Archive = new();

    public static ValueTask<Tenant> BindAsync(HttpContext context) =>
        ValueTask.FromResult(context.RequestServices.GetRequiredService<CloudData>().TenantOf(context.Request.Headers.Authorization.ToString()));
}

public class Registration
{
    public JsonObject Info, Company;
    public string Code;
}

public class CloudData
{
    public readonly JsonArray Companies, Locations;
    public readonly Dictionary<Guid, Registration> Registrations = new();
    public readonly Dictionary<Guid, Tenant> Tenants = new();
    public readonly Dictionary<string, Tenant> Tokens = new();
    public readonly Dictionary<string, JsonObject> Accounts = new();
    public readonly List<JsonNode> Telemetry = new();

    public CloudData()
    {
        using var stream = typeof(CloudData).Assembly.GetManifestResourceStream("companies.json");
        var file = JsonNode.Parse(stream, documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        Companies = file["companies"].AsArray();
        Locations = file["locations"].AsArray();
    }

    public Tenant TenantOf(string authorization)
    {
        lock (this) return Tokens.GetValueOrDefault(authorization.Split(' ').Last());
    }
}

public static class CloudApi
{
    public static void Map(WebApplication app)
    {
        var data = app.Services.GetRequiredService<CloudData>();
        // Routes on tenantApi take a Tenant and need a bearer token that /v1/auth/token issued.
        var tenantApi = app.MapGroup("").AddEndpointFilter(async (context, next) =>
            data.TenantOf(context.HttpContext.Request.Headers.Authorization.ToString()) == null ? Results.Unauthorized() : await next(context));

        app.MapPost("/v1/auth/register", (JsonObject body) =>
        {
            var account = new JsonObject { ["email"] = (string)body["email"], ["dateCreated"] = DateTime.UtcNow };
            lock (data) data.Accounts[(string)body["email"]] = account;
            return Results.Json(account);
        });

        app.MapPost("/v1/auth/token", (JsonObject body) =>
        {
            lock (data)
            {
                var tenant = data.Tenants.Values.FirstOrDefault(p => p.ApiKey == (string)body["client_key"]);
                if (tenant == null || tenant.ApiSecret != (string)body["client_secret"] || !"client_credentials".Equals((string)body["grant_type"], StringComparison.OrdinalIgnoreCase))
                    return Results.Unauthorized();
                var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
                data.Tokens[token] = tenant;
                return Results.Json(new { access_token = token, expires_at = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds(), tenantId = tenant.Id });
            }
        });

        app.MapGet("/v1/companies", (string criteria) =>
            Results.Json(data.Companies.Where(p => ((string)p["taxIdentifier"]).StartsWith(criteria) || ((string)p["nationalIdentifier"]).StartsWith(criteria)).ToList()));

        app.MapGet("/v1/locations/{id:guid}", (Guid id) =>
            data.Locations.FirstOrDefault(p => (Guid)p["id"] == id) is { } location ? Results.Json(location) : Results.NotFound());

        tenantApi.MapGet("/v1/me", (Tenant tenant) => Results.Json(tenant.Me));

        tenantApi.MapGet("/v1/esir/settings", (Tenant tenant) => Results.Json(tenant.Settings));

        tenantApi.MapPut("/v1/esir/settings", (Tenant tenant, JsonObject body) =>
        {
            lock (tenant)
            {
                if ((DateTime)body["dateLastUpdated"] > (DateTime)tenant.Settings["dateLastUpdated"])
                    tenant.Settings = body;
                return Results.Json(tenant.Settings);
            }
        });

        tenantApi.MapGet("/v1/businessUnits", (Tenant tenant) => Results.Json(tenant.BusinessUnits));
        tenantApi.MapPost("/v1/businessUnits", (Tenant tenant, JsonObject body) => Results.Json(Upsert(tenant.BusinessUnits, body)));
        tenantApi.MapPut("/v1/businessUnits", (Tenant tenant, JsonObject body) => Results.Json(Upsert(tenant.BusinessUnits, body)));

        tenantApi.MapGet("/v1/esir/cashiers", (Tenant tenant, bool includeDeleted) =>
            Results.Json(tenant.Cashiers.Where(p => includeDeleted || p["dateDeleted"] == null).ToList()));
        tenantApi.MapPut("/v1/esir/cashiers", (Tenant tenant, JsonObject body) => Results.Json(Upsert(tenant.Cashiers, body)));
        tenantApi.MapDelete("/v1/esir/cashiers/{id:guid}", (Tenant tenant, Guid id, [FromBody] JsonObject body) => Results.Json(Upsert(tenant.Cashiers, body)));

        tenantApi.MapGet("/v1/products", (Tenant tenant, Guid unitId, bool includeDeleted) =>
            Results.Json(tenant.Products.Where(p => (Guid?)p["businessUnitId"] == unitId && (includeDeleted || p["dateDeleted"] == null)).ToList()));
        tenantApi.MapPost("/v1/products", (Tenant tenant, JsonObject body) => Results.Json(Upsert(tenant.Products, body)));
        tenantApi.MapPut("/v1/products", (Tenant tenant, JsonObject body) => Results.Json(Upsert(tenant.Products, body)));
        tenantApi.MapDelete("/v1/products/{id:guid}", (Tenant tenant, Guid id, [FromBody] JsonObject body) => Results.Json(Upsert(tenant.Products, body)));

        tenantApi.MapGet("/v1/documents", (Tenant tenant, Guid unitId) =>
            Results.Json(tenant.Documents.Where(p => (Guid?)p["businessUnitId"] == unitId).ToList()));

        tenantApi.MapGet("/v1/esir/invoices", (Tenant tenant, Guid unitId) =>
            Results.Json(tenant.Invoices.Where(p => (Guid?)p["invoice"]["businessUnitId"] == unitId).ToList()));

        tenantApi.MapPost("/v1/esir/invoices", (Tenant tenant, JsonArray body) =>
        {
            lock (tenant)
                foreach (var info in body)
                {
                    tenant.Invoices.RemoveAll(p => (Guid)p["invoice"]["id"] == (Guid)info["invoice"]["id"]);
                    tenant.Invoices.Add(info.AsObject());
                }
            return Results.Ok();
        });

        tenantApi.MapPost("/v1/esir/invoices/{id:guid}/print", async (Tenant tenant, Guid id, bool downloadOnly, IHubContext<ShellHub> hub) =>
        {
            JsonObject info;
            lock (tenant) info = tenant.Invoices.FirstOrDefault(p => (Guid)p["invoice"]["id"] == id);
            if (info == null) return Results.NotFound();
            var number = (string)info["response"]?["invoiceNumber"] ?? id.ToString();
            await Archive(tenant, hub, $"invoice-{number}.pdf", downloadOnly,
                          $"Invoice {number}", $"Total: {info["response"]?["totalAmount"]}", $"Issued: {info["invoice"]["dateAndTimeOfIssue"]}");
            return Results.Accepted();
        });

        tenantApi.MapPost("/v1/esir/reports/print", async (Tenant tenant, bool downloadOnly, JsonObject body, IHubContext<ShellHub> hub) =>
        {
            List<JsonObject> invoices;
            lock (tenant) invoices = tenant.Invoices.Where(p => InReport(p, body)).ToList();
            var lines = invoices.Select(p => FormattableString.Invariant(
                $"{p["response"]?["invoiceNumber"]}  {InvoiceTypes[(int)p["invoice"]["esirInvoiceType"]]}  {TransactionTypes[(int)p["invoice"]["transactionType"]]}  {(decimal?)p["response"]?["totalAmount"] ?? 0:0.00}"));
            var sum = invoices.Sum(p => (decimal?)p["response"]?["totalAmount"] ?? 0);
            await Archive(tenant, hub, $"report-{DateTime.UtcNow:yyyyMMddHHmmss}.pdf", downloadOnly,
                          new[] { "Invoice report" }.Concat(lines).Append(FormattableString.Invariant($"Receipts: {invoices.Count}  Total: {sum:0.00}")).ToArray());
            return Results.Accepted();
        });

        tenantApi.MapGet("/v1/archive/{id:guid}/{name}", (Tenant tenant, Guid id, string name) =>
        {
            lock (tenant)
                return tenant.Archive.TryGetValue(id, out var file) && file.Name == name ? Results.File(file.Content, "application/pdf", name) : Results.NotFound();
        });

        tenantApi.MapPost("/v1/esir/license/renew", (Tenant tenant) =>
            Results.Json(new { message = "Licence renewal refused: this stand-in is no licence server." }, statusCode: StatusCodes.Status403Forbidden));

        app.MapPost("/v1/esir/registrations", (JsonObject body) =>
        {
            var identifier = (string)body["companyIdentifier"];
            var company = data.Companies.FirstOrDefault(p => (string)p["taxIdentifier"] == identifier || (string)p["nationalIdentifier"] == identifier);
            if (company == null) return Results.BadRequest(new { message = $"No company with identifier {identifier}" });

            var registration = new Registration
            {
                Company = company.AsObject(),
                Code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString(),
                Info = new JsonObject
                {
                    ["id"] = Guid.NewGuid(), ["tenantId"] = Guid.NewGuid(), ["companyId"] = (Guid)company["id"], ["companyIdentifier"] = identifier,
                    ["vatCompany"] = (bool)body["vatCompany"], ["email"] = (string)body["email"], ["firstName"] = (string)body["firstName"],
                    ["lastName"] = (string)body["lastName"], ["sessionId"] = (string)body["sessionId"], ["dateCreated"] = DateTime.UtcNow,
                    ["dateLastUpdated"] = DateTime.UtcNow
                }
            };
            lock (data) data.Registrations[(Guid)registration.Info["id"]] = registration;
            SendCode(registration);
            return Results.Json(new { registrationInfo = registration.Info, sessionId = (string)body["sessionId"] });
        });

        app.MapPost("/v1/esir/registrations/{id:guid}/resend", (Guid id) =>
        {
            Registration registration;
            lock (data) registration = data.Registrations.GetValueOrDefault(id);
            if (registration == null) return Results.NotFound();
            SendCode(registration);
            return Results.Ok();
        });

        app.MapPost("/v1/esir/registrations/confirm", (JsonObject body) =>
        {
            lock (data)
            {
                var registration = data.Registrations.GetValueOrDefault((Guid)body["registrationId"]);
                if (registration == null || registration.Code != (string)body["code"])
                    return Results.Json(new { error = "The confirmation code is not valid." });

                var tenantId = (Guid)registration.Info["tenantId"];
                var existing = data.Tenants.TryGetValue(tenantId, out var tenant);
                if (!existing) data.Tenants[tenantId] = tenant = NewTenant(registration);
                return Results.Json(new
                {
                    error = (string)null, tenantId, existingRegistration = existing, esirCashier = tenant.Cashiers[0],
                    esirSettings = tenant.Settings, storeInfo = tenant.BusinessUnits[0]
                });
            }
        });

        tenantApi.MapPost("/v1/esir/syncHistory", (Tenant tenant, JsonObject body) =>
        {
            var now = DateTime.UtcNow;
            body["timestamp"] = now;
            body["dateCreated"] = now;
            body["dateLastUpdated"] = now;
            if (((Guid?)body["id"] ?? Guid.Empty) == Guid.Empty) body["id"] = Guid.NewGuid();
            return Results.Json(Upsert(tenant.SyncHistory, body));
        });

        tenantApi.MapGet("/v1/esir/syncHistory", (Tenant tenant, Guid unitId) =>
            Results.Json(tenant.SyncHistory.Where(p => (Guid?)p["businessUnitId"] == unitId).ToList()));

        app.MapPost("/v1/telemetry", (JsonObject body) =>
        {
            lock (data) data.Telemetry.Add(body);
            return Results.Accepted();
        });
    }

    private static readonly string[] InvoiceTypes = { "NORMAL", "PROFORMA", "COPY", "TRAINING", "ADVANCE" }, TransactionTypes = { "SALE", "REFUND" };

    // Whether a synced receipt falls under the till's report filter (EsirReportRequest), applied as
    // DocumentsPageModel.FilterAsync applies its own: null, an empty cashier id and UNDEFINED (-1)
    // filter nothing; the period runs from DateFrom to the end of DateTo's day in this machine's
    // time, against the invoice's DateLastUpdated (UTC); the search text matches any field that the
    // page searches.
    private static bool InReport(JsonObject info, JsonObject filter)
    {
        var invoice = info["invoice"];
        var items = invoice["items"].AsArray();
        var search = (string)filter["searchCriteria"];
        var updated = (DateTime)invoice["dateLastUpdated"];
        var cashierId = (Guid?)filter["cashierId"] ?? Guid.Empty;
        bool Is(string name, string field) => filter[name] == null || (int)filter[name] == -1 || (int)filter[name] == (int)invoice[field];
        bool Has(JsonNode node, string field) => ((string)node[field])?.Contains(search, StringComparison.InvariantCultureIgnoreCase) == true;

        return (Guid)invoice["businessUnitId"] == (Guid)filter["businessUnitId"] && (cashierId == Guid.Empty || (Guid)invoice["cashierId"] == cashierId)
               && Is("invoiceType", "esirInvoiceType") && Is("transactionType", "transactionType")
               && (filter["dateFrom"] == null || updated >= ((DateTime)filter["dateFrom"]).ToUniversalTime())
               && (filter["dateTo"] == null || updated <= DateTime.SpecifyKind(((DateTime)filter["dateTo"]).Date.AddDays(1).AddSeconds(-1), DateTimeKind.Local).ToUniversalTime())
               && (string.IsNullOrWhiteSpace(search) || new[] { "cashier", "buyerCostCenterId", "buyerId", "tags", "referentDocumentNumber", "pfrNumber" }.Any(p => Has(invoice, p))
                   || items.Any(p => Has(p, "name") || Has(p, "gtin")))
               && (filter["onlyWithDiscounts"]?.GetValue<bool>() != true || items.Any(p => (decimal)p["unitDiscount"] != 0));
    }

    private static JsonObject Upsert(List<JsonObject> list, JsonObject item)
    {
        lock (list)
        {
            list.RemoveAll(p => (Guid)p["id"] == (Guid)item["id"]);
            list.Add(item);
        }
        return item;
    }

    private static void SendCode(Registration registration) =>
        Console.WriteLine($"[stand-in e-mail] to {registration.Info["email"]}: your confirmation code is {registration.Code}");

    // The first confirmation makes the tenant: one store at the company's address, its first
    // cashier (the registering person, an admin) and settings with a new API key, secret and public
    // key, all under the registration's tenant id.
    private static Tenant NewTenant(Registration registration)
    {
        var tenantId = (Guid)registration.Info["tenantId"];
        var now = DateTime.UtcNow;
        var storeId = Guid.NewGuid();
        var name = $"{registration.Info["firstName"]} {registration.Info["lastName"]}";
        var tenant = new Tenant
        {
            Id = tenantId,
            ApiKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
            ApiSecret = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)),
            Me = new JsonObject { ["tenantId"] = tenantId, ["firstName"] = (string)registration.Info["firstName"], ["lastName"] = (string)registration.Info["lastName"], ["email"] = (string)registration.Info["email"], ["companyId"] = (Guid)registration.Company["id"] }
        };
        tenant.BusinessUnits.Add(new JsonObject
        {
            ["id"] = storeId, ["partitionKey"] = tenantId, ["code"] = "1", ["name"] = (string)registration.Company["shortName"], ["typeId"] = 2,
            ["locationId"] = (Guid)registration.Company["address"]["locationId"], ["address"] = (string)registration.Company["address"]["addressLine1"],
            ["dateCreated"] = now, ["dateLastUpdated"] = now
        });
        tenant.Cashiers.Add(new JsonObject
        {
            ["id"] = Guid.NewGuid(), ["partitionKey"] = tenantId, ["name"] = name, ["email"] = (string)registration.Info["email"], ["role"] = 10,
            ["businessUnitId"] = storeId, ["dateCreated"] = now, ["dateLastUpdated"] = now
        });
        using var rsa = RSA.Create(2048);
        tenant.Settings = new JsonObject
        {
            ["id"] = Guid.NewGuid(), ["partitionKey"] = tenantId, ["businessUnitId"] = storeId, ["apiKey"] = tenant.ApiKey, ["apiSecret"] = tenant.ApiSecret,
            ["publicKey"] = rsa.ToXmlString(false), ["theme"] = 1, ["locale"] = 2, ["paperWidth"] = 2,
            ["dateCreated"] = now, ["dateLastUpdated"] = now
        };
        return tenant;
    }

    // Stores a plain PDF in the tenant's archive and tells the tenant's hub connections that it is
    // ready to print (1) or to download (2).
    private static async Task Archive(Tenant tenant, IHubContext<ShellHub> hub, string name, bool downloadOnly, params string[] lines)
    {
        var id = Guid.NewGuid();
        lock (tenant) tenant.Archive[id] = (name, PlainPdf.Create(lines));
        await hub.Clients.Group(tenant.Id.ToString()).SendAsync("ReportStateChanged", new { archiveItemId = id, name, requestedAction = downloadOnly ? 2 : 1 });
    }
}
