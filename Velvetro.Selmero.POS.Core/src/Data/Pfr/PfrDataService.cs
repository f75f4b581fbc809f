/*
 * Sends HTTP requests to a fiscal device's local API under the given host and turns the answers
 * into domain results: presence checks, PIN verification, environment parameters, device status,
 * invoice signing and lookup of signed invoices. Each public method creates a named client from
 * IHttpClientFactory and sends one request. It reads the body as text and records a
 * PfrRequestTelemetryEvent with the status and elapsed time. Non-success responses go to the
 * exception handling service, and the method then either throws or parses the body. Error bodies
 * from invoice calls go through GetPfrException, which maps device codes to localized
 * ConnectionStatus messages via StatusErrorCode.
 */
using Microsoft.Extensions.DependencyInjection;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Enums;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Exceptions;
using Velvetro.Selmero.POS.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using Velvetro.Framework.Logging;
using Velvetro.Framework.Telemetry;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Validation;
using Velvetro.Esir;
using Velvetro.Esir.Telemetry;
using System.Linq;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Data.Pfr;

/// <summary>
/// Keeps no per-call state: each method builds and disposes its own HttpClient and request message,
/// so calls never share a client.
/// </summary>
public class PfrDataService : IPfrDataService
{
    private readonly IHttpClientFactory httpClientFactory;
    /// <summary>
    /// Consulted only by the attention, PIN and environment calls, to require that the tenant has
    /// default settings.
    /// </summary>
    private readonly IEsirSettingsRepository esirSettingsRepository;
    private readonly ILocalizationService localizationService;
    private readonly IExceptionHandlingService exceptionHandlingService;
    /// <summary>
    /// Used only by CreateInvoiceAsync to find the measurement unit of each invoice line.
    /// </summary>
    private readonly IProductRepository productRepository;
    private readonly ITelemetryService telemetryService;

    public PfrDataService(
        IHttpClientFactory httpClientFactory,
        IEsirSettingsRepository esirSettingsRepository,
        ILocalizationService localizationService,
        IExceptionHandlingService exceptionHandlingService,
        IProductRepository productRepository,
        ITelemetryService telemetryService)
    {
        this.httpClientFactory = httpClientFactory;
        this.esirSettingsRepository = esirSettingsRepository;
        this.localizationService = localizationService;
        this.exceptionHandlingService = exceptionHandlingService;
        this.productRepository = productRepository;
        this.telemetryService = telemetryService;
    }

    /// <summary>
    /// Checks that the device answers at /api/v3/attention; it returns nothing on success, and the
    /// final EnsureSuccessStatusCode throws on any other status.
    /// </summary>
    public async Task AttentionAsync(string host, Guid tenantId, CancellationToken cancellationToken)
    {
        Trace.WriteLine($"({DateTime.UtcNow}) [PfrDataService][AttentionAsync]->  START");

        Guard.Check(host);
        Guard.Check(tenantId);

        var stopwatch = Stopwatch.StartNew();
        using var httpClient = httpClientFactory.CreateClient(EsirClientConstants.ESIR_ENDPOINT_KEY);

        // A tenant with no default settings is rejected before any request is sent.
        var settings = await esirSettingsRepository.GetDefaultAsync(tenantId, cancellationToken);
        if (settings == null)
        {
            throw new InvalidOperationException("No settings found for tenant with id:" + tenantId);
        }

        var url = host + "/api/v3/attention";

        var message = new HttpRequestMessage(HttpMethod.Get, url);
        // Every call except invoice creation sends the tenant in the nt-tenant-id header.
        message.Headers.Add("nt-tenant-id", tenantId.ToString());

        var response = await httpClient.SendAsync(message, cancellationToken);
        // The body is read before the status check so that an error body can be attached to
        // telemetry.
        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        var telemetryContext = telemetryService.GetDefaultTelemetryContext();
        // Elapsed time covers the settings lookup, the request and the body read, because the
        // stopwatch started before all of them.
        var telemetryEvent = new PfrRequestTelemetryEvent
        {
            Host = host,
            TenantId = tenantId,
            Action = "/api/v3/attention",
            Payload = "N/A",
            StatusCode = response.StatusCode.ToString(),
            Success = response.IsSuccessStatusCode,
            TimeToComplete = stopwatch.ElapsedMilliseconds,
            TelemetryContext = telemetryContext
        };

        // Only failing responses carry their body in the telemetry event.
        if (!response.IsSuccessStatusCode)
        {
            telemetryEvent.Response = content;

            exceptionHandlingService.HandleException(new HttpErrorException(telemetryEvent));
        }

        // Telemetry goes out before EnsureSuccessStatusCode, so failed calls are recorded too.
        await telemetryService.SendTelemetryEventAsync(telemetryEvent, cancellationToken);

        response.EnsureSuccessStatusCode();


        Trace.WriteLine($"({DateTime.UtcNow}) [PfrDataService][AttentionAsync]->  END");
    }

    /// <summary>
    /// Posts the PIN and returns the ConnectionStatus that StatusErrorCode maps from the device's
    /// reply code; a non-success HTTP status throws instead.
    /// </summary>
    public async Task<ConnectionStatus> VerifyPinAsync(string host, string pin, Guid tenantId, CancellationToken cancellationToken)
    {
        Trace.WriteLine($"({DateTime.UtcNow}) [PfrDataService][VerifyPinAsync]->  START");

        Guard.Check(host);
        Guard.Check(pin);
        Guard.Check(tenantId);

        var stopwatch = Stopwatch.StartNew();
        using var httpClient = httpClientFactory.CreateClient(EsirClientConstants.ESIR_ENDPOINT_KEY);

        var settings = await esirSettingsRepository.GetDefaultAsync(tenantId, cancellationToken);
        if (settings == null)
        {
            throw new InvalidOperationException("No settings found for tenant with id:" + tenantId);
        }

        var url = host + "/api/v3/pin";

        var message = new HttpRequestMessage(HttpMethod.Post, url);
        message.Headers.Add("nt-tenant-id", tenantId.ToString());
        // The PIN string is sent as-is under a JSON content type, so the caller must pass it
        // already in the form the device expects.
        message.Content = new StringContent(pin, Encoding.UTF8, "application/json");

        var response = await httpClient.SendAsync(message, cancellationToken);
        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        var telemetryContext = telemetryService.GetDefaultTelemetryContext();
        // The telemetry payload is a fixed mask, so the PIN itself is never logged.
        var telemetryEvent = new PfrRequestTelemetryEvent
        {
            Host = host,
            TenantId = tenantId,
            Action = "/api/v3/pin",
            Payload = "****",
            StatusCode = response.StatusCode.ToString(),
            Success = response.IsSuccessStatusCode,
            TimeToComplete = stopwatch.ElapsedMilliseconds,
            TelemetryContext = telemetryContext
        };

        if (!response.IsSuccessStatusCode)
        {
            telemetryEvent.Response = content;

            exceptionHandlingService.HandleException(new HttpErrorException(telemetryEvent));
        }

        await telemetryService.SendTelemetryEventAsync(telemetryEvent, cancellationToken);

        response.EnsureSuccessStatusCode();

        var code = await response.Content.ReadAsStringAsync(cancellationToken);
        // The reply must be a JSON string literal, so a body of "X" gives X; a JSON null gives
        // null and is rejected.
        var value = JsonConvert.DeserializeObject<string>(code);
        if (value == null)
        {
            throw new InvalidOperationException("Invalid code:" + code);
        }


        // A reply code that StatusErrorCode does not know throws NeverShouldHappenException
        // instead of returning a status.
        var status = StatusErrorCode.GetStatus(value, localizationService);
        if (status == null)
        {
            throw new NeverShouldHappenException("Status undefined for value:" + value);
        }

        Trace.WriteLine($"({DateTime.UtcNow}) [PfrDataService][VerifyPinAsync]->  END");

        return status;

    }

    /// <summary>
    /// Returns the device configuration, parsed from the response body with System.Net.Http.Json.
    /// </summary>
    public async Task<PfrConfiguration> GetEnvironmentParametersAsync(string host, Guid tenantId, CancellationToken cancellationToken)
    {
        Guard.Check(host);
        Guard.Check(tenantId);

        var stopwatch = Stopwatch.StartNew();
        using var httpClient = httpClientFactory.CreateClient(EsirClientConstants.ESIR_ENDPOINT_KEY);

        var settings = await esirSettingsRepository.GetDefaultAsync(tenantId, cancellationToken);
        if (settings == null)
        {
            throw new InvalidOperationException("No settings found for tenant with id:" + tenantId);
        }

        var url = host + "/api/v3/environment-parameters";

        var message = new HttpRequestMessage(HttpMethod.Get, url);
        message.Headers.Add("nt-tenant-id", tenantId.ToString());

        var response = await httpClient.SendAsync(message, cancellationToken);
        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        // A body that StatusErrorCode recognizes as a code is treated as an error. It throws
        // PfrStatusException at once, before telemetry is sent and even on a 2xx status.
        var status = StatusErrorCode.GetStatus(content, localizationService);
        if (status != null)
        {
            throw new PfrStatusException
            {
                Action = "/api/v3/environment-parameters",
                Payload = content,
                Status = status
            };
        }

        var telemetryContext = telemetryService.GetDefaultTelemetryContext();
        var telemetryEvent = new PfrRequestTelemetryEvent
        {
            Host = host,
            TenantId = tenantId,
            Action = "/api/v3/environment-parameters",
            Payload = "N/A",
            StatusCode = response.StatusCode.ToString(),
            Success = response.IsSuccessStatusCode,
            TimeToComplete = stopwatch.ElapsedMilliseconds,
            TelemetryContext = telemetryContext
        };

        if (!response.IsSuccessStatusCode)
        {
            telemetryEvent.Response = content;

            exceptionHandlingService.HandleException(new HttpErrorException(telemetryEvent));
        }

        await telemetryService.SendTelemetryEventAsync(telemetryEvent, cancellationToken);


        response.EnsureSuccessStatusCode();

        // A body that deserializes to null throws InvalidOperationException.
        return await response.Content.ReadFromJsonAsync<PfrConfiguration>(cancellationToken: cancellationToken)
               ?? throw new InvalidOperationException("Invalid environment params");

    }

    /// <summary>
    /// Signs an invoice: it prunes and labels the lines, posts the invoice as JSON, and returns the
    /// InvoiceResponse stamped with the local identifiers; a failing status becomes a
    /// PfrStatusException built from the error body.
    /// </summary>
    public async Task<InvoiceResponse> CreateInvoiceAsync(InvoiceInfo invoice, string host, Guid tenantId, CancellationToken cancellationToken)
    {
        LightEntityValidator.Current.Validate(invoice);
        Guard.Check(host);
        Guard.Check(tenantId);

        var stopwatch = Stopwatch.StartNew();
        using var httpClient = httpClientFactory.CreateClient(EsirClientConstants.ESIR_ENDPOINT_KEY);

        var url = host + "/api/v3/invoices";

        var message = new HttpRequestMessage(HttpMethod.Post, url);
        // The invoice Id travels in a RequestId_value header and no nt-tenant-id header is sent;
        // tenantId feeds only telemetry.
        message.Headers.Add("RequestId_value", invoice.Id.ToString());

        // Zero-quantity lines are dropped by replacing Items on the caller's own invoice object,
        // while negative quantities are kept.
        invoice.Items = new ObservableCollection<InvoiceItem>(invoice.Items.Where(p => p.Quantity != 0));
        // Lines with an empty ProductId keep their name unchanged; every other line must resolve
        // to a stored product or the call throws.
        foreach (var invoiceItem in invoice.Items.Where(p => p.ProductId != Guid.Empty))
        {
            var product = await productRepository.GetAsync(invoiceItem.ProductId, invoiceItem.PartitionKey, cancellationToken);
            if (product == null)
            {
                throw new NeverShouldHappenException();
            }

            // The service unit E48 gets a fixed N/A and every other listed unit gets a localized
            // label; a unit not listed throws ArgumentOutOfRangeException and aborts the whole
            // invoice.
            var unit = product.MeasurementUnitId switch
            {
                PredefinedMeasurementUnit.H87   => localizationService.GetLocalizedText("UNIT_PIECE"),
                PredefinedMeasurementUnit.KGM   => localizationService.GetLocalizedText("UNIT_KG"),
                PredefinedMeasurementUnit.LTR   => localizationService.GetLocalizedText("UNIT_LITER"),
                PredefinedMeasurementUnit.MTR   => localizationService.GetLocalizedText("UNIT_METER"),
                PredefinedMeasurementUnit.MTK   => localizationService.GetLocalizedText("UNIT_M2"),
                PredefinedMeasurementUnit.MTQ   => localizationService.GetLocalizedText("UNIT_M3"),
                PredefinedMeasurementUnit.E48   => "N/A",
                _                               => throw new ArgumentOutOfRangeException()
            };

            // Example: a line named Milk with unit LITER and a localized label of l becomes
            // Milk/L, and a service line becomes Name/N/A; the name is changed on the caller's
            // object.
            invoiceItem.Name = invoiceItem.Name + "/" + unit.ToUpperInvariant();
        }

        // InvoiceInfoContractResolver decides which invoice members reach the payload, and null
        // members are left out.
        var payload = JsonConvert.SerializeObject(invoice, Formatting.Indented, new JsonSerializerSettings
        {
            ContractResolver = new InvoiceInfoContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        });

        message.Content = new StringContent(payload, Encoding.UTF8, "application/json");

        // The exact payload sent is stored on the invoice and in telemetry, so both match what the
        // device received.
        invoice.Request = payload;

        var response = await httpClient.SendAsync(message, cancellationToken);
        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        var telemetryContext = telemetryService.GetDefaultTelemetryContext();
        var telemetryEvent = new PfrRequestTelemetryEvent
        {
            Host = host,
            TenantId = tenantId,
            Action = "/api/v3/invoices",
            Payload = payload,
            StatusCode = response.StatusCode.ToString(),
            Success = response.IsSuccessStatusCode,
            TimeToComplete = stopwatch.ElapsedMilliseconds,
            TelemetryContext = telemetryContext
        };

        if (!response.IsSuccessStatusCode)
        {
            telemetryEvent.Response = content;

            var exception = new HttpErrorException(telemetryEvent);
            exceptionHandlingService.HandleException(exception);
        }

       //sendTelemetryEvent
        await telemetryService.SendTelemetryEventAsync(telemetryEvent, cancellationToken);

        if (response.IsSuccessStatusCode)
        {
            var result = JsonConvert.DeserializeObject<InvoiceResponse>(content);
            if (result == null)
            {
                throw new InvalidOperationException("Invalid response:" + content);
            }

            // These four ids always come from the local invoice and overwrite whatever the
            // response body held.
            result.InvoiceId = invoice.Id;
            result.PartitionKey = invoice.PartitionKey;
            result.DocumentId = invoice.DocumentId;
            result.BusinessUnitId = invoice.BusinessUnitId;
            return result;
        }

        // Reached only for non-success status codes, after telemetry and the exception handler
        // have run.
        throw GetPfrException(content, telemetryEvent.Action, telemetryEvent.Payload);
    }

    /// <summary>
    /// Looks up a signed invoice by id: it returns the parsed response on success, null on 404, and
    /// otherwise throws a PfrStatusException built from the body.
    /// </summary>
    public async Task<InvoiceResponse> GetLastSignedInvoiceAsync(Guid invoiceId, string host, Guid tenantId, CancellationToken cancellationToken)
    {
        Guard.Check(host);
        Guard.Check(tenantId);

        var stopwatch = Stopwatch.StartNew();
        using var httpClient = httpClientFactory.CreateClient(EsirClientConstants.ESIR_ENDPOINT_KEY);

        var url = $"{host}/api/v3/invoices/{invoiceId}";

        var message = new HttpRequestMessage(HttpMethod.Get, url);
        message.Headers.Add("nt-tenant-id", tenantId.ToString());

        var response = await httpClient.SendAsync(message, cancellationToken);
        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        var telemetryContext = telemetryService.GetDefaultTelemetryContext();
        var telemetryEvent = new PfrRequestTelemetryEvent
        {
            Host = host,
            TenantId = tenantId,
            Action = $"/api/v3/invoices/{invoiceId}",
            Payload = "N/A",
            StatusCode = response.StatusCode.ToString(),
            Success = response.IsSuccessStatusCode,
            TimeToComplete = stopwatch.ElapsedMilliseconds,
            TelemetryContext = telemetryContext
        };

        if (response.IsSuccessStatusCode)
        {
            await telemetryService.SendTelemetryEventAsync(telemetryEvent, cancellationToken);
            // The success body is parsed with System.Net.Http.Json here, while CreateInvoiceAsync
            // reads the same type with Newtonsoft.Json.
            return await response.Content.ReadFromJsonAsync<InvoiceResponse>(cancellationToken: cancellationToken);
        }

        // A 404 returns null without telemetry or a call to the exception handler, so callers must
        // handle null.
        if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
        {
            return null;
        }

        // Here telemetry is sent before the exception handler runs, the reverse of the order in
        // the other methods.
        telemetryEvent.Response = content;

        await telemetryService.SendTelemetryEventAsync(telemetryEvent, cancellationToken);

        exceptionHandlingService.HandleException(new HttpErrorException(telemetryEvent));


        throw GetPfrException(content, telemetryEvent.Action, telemetryEvent.Payload);
    }

    /// <summary>
    /// Reads the device status without guarding its arguments; the header uses tenantId, but the
    /// telemetry event takes TenantId from AppContext.Current, which is Guid.Empty when unset.
    /// </summary>
    public async Task<PfrStatus> GetStatusAsync(string host, Guid tenantId, CancellationToken cancellationToken)
    {
        var stopwatch = Stopwatch.StartNew();
        using var httpClient = httpClientFactory.CreateClient(EsirClientConstants.ESIR_ENDPOINT_KEY);

        var url = host + "/api/v3/status";

        var message = new HttpRequestMessage(HttpMethod.Get, url);
        message.Headers.Add("nt-tenant-id", tenantId.ToString());

        var response = await httpClient.SendAsync(message, cancellationToken);
        var content = await response.Content.ReadAsStringAsync(cancellationToken);

        var telemetryContext = telemetryService.GetDefaultTelemetryContext();
        var telemetryEvent = new PfrRequestTelemetryEvent
        {
            Host = host,
            TenantId = AppContext.Current.TenantId.GetValueOrDefault(),
            Action = "/api/v3/status",
            Payload = "N/A",
            StatusCode = response.StatusCode.ToString(),
            Success = response.IsSuccessStatusCode,
            TimeToComplete = stopwatch.ElapsedMilliseconds,
            TelemetryContext = telemetryContext
        };

        if (!response.IsSuccessStatusCode)
        {
            telemetryEvent.Response = content;

            exceptionHandlingService.HandleException(new HttpErrorException(telemetryEvent));
        }

        await telemetryService.SendTelemetryEventAsync(telemetryEvent, cancellationToken);

        response.EnsureSuccessStatusCode();

        // Parsed with Newtonsoft.Json so that the JsonProperty names on PfrStatus apply; a null
        // result throws with the raw body in the message.
        return JsonConvert.DeserializeObject<PfrStatus>(content) ?? throw new InvalidOperationException("Invalid status content:" + content);
    }

    /// <summary>
    /// Builds, but does not throw, the exception for a failed invoice call, turning the error body
    /// into a ConnectionStatus whose message lists each reported property with its localized status
    /// text.
    /// </summary>
    private PfrStatusException GetPfrException(string content, string action, string payload)
    {
        // Matches the first run of digits and dots, for example 12.3 out of a text such as code
        // 12.3 rejected.
        var stateRegex = new Regex("[\\d.]+", RegexOptions.Compiled);

        PfrError pfrError = null;
        var taxAuthorityErrorCode = string.Empty;

        ConnectionStatus status;

        try
        {
            // The first attempt expects a structured error with ModelState; a body that is a JSON
            // string or not JSON at all makes Newtonsoft throw and moves on to the second attempt.
            pfrError = JsonConvert.DeserializeObject<PfrError>(content);
        }
        catch (Exception)
        {
            try
            {
                // The second attempt reads the body as a JSON string and keeps its first numeric
                // run. If this also fails, no code is found and only the raw content remains.
                taxAuthorityErrorCode = JsonConvert.DeserializeObject<string>(content);
                if (!string.IsNullOrWhiteSpace(taxAuthorityErrorCode))
                {
                    var match = stateRegex.Match(taxAuthorityErrorCode);
                    if (match.Success)
                    {
                        taxAuthorityErrorCode = match.Value;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // A missing PfrError, after a failed parse or a body that deserializes to null, is
        // replaced by one that carries the raw content and an empty ModelState list.
        pfrError ??= new PfrError
        {
            ModelState = new List<ModelState>(),
            Message = content
        };

        // A code found in a plain string body is added as a ModelState entry with no Property, so
        // both body shapes share the path below.
        if (!string.IsNullOrWhiteSpace(taxAuthorityErrorCode))
        {
            pfrError.ModelState.Add(new ModelState
            {
                Errors = new List<string> { taxAuthorityErrorCode }
            });
        }

        // Each ModelState entry must hold at least one error, because Errors[0] is read unchecked.
        // Only the first error of each entry is mapped, and the first entry's first error becomes
        // the status Code.
        if (pfrError.ModelState.Count > 0)
        {
            taxAuthorityErrorCode = pfrError.ModelState[0].Errors[0];
            var message = "";
            foreach (var item in pfrError.ModelState)
            {
                // A code that StatusErrorCode does not know throws NeverShouldHappenException
                // here, in place of the PfrStatusException the caller would throw.
                status = StatusErrorCode.GetStatus(item.Errors[0], localizationService);
                if (status == null)
                {
                    throw new NeverShouldHappenException("Status undefined for value:" + item.Errors[0]);
                }
                // Example: entries Items with code A and Total with code B give "Items\n<text for
                // A>, \n\nTotal\n<text for B>, \n\n"; an entry without a Property starts with an
                // empty line.
                message += item.Property + "\n" + status.Message + ", \n\n";
            }

            status = new ConnectionStatus
            {
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = message,
                Code = taxAuthorityErrorCode,
                Tag = "PfrDataService"
            };
        }
        else
        {
            // When no code was found, the raw body becomes the message and Code stays unset.
            status = new ConnectionStatus
            {
                State = PredefinedConnectionState.CONNECTED_ERR,
                Message = content,
                Tag = "Unexpected error"
            };
        }

        return new PfrStatusException
        {
            Action = action,
            Content = content,
            Payload = payload,
            Status = status
        };
    }

}
