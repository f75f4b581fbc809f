/*
 * Declares the calls made to the fiscal device. Every call takes the device host and a tenant id,
 * so one service instance can address any device. A caller can signal attention, verify a PIN,
 * read environment parameters and status, sign an invoice, and fetch the last signed document for
 * an invoice id.
 */
using Velvetro.Esir.Invoices;
using Velvetro.Selmero.POS.Enums;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data.Pfr;

/// <summary>
/// VerifyPinAsync returns the same ConnectionStatus type that StatusErrorCode.GetStatus builds from
/// device codes.
/// </summary>
public interface IPfrDataService
{
    /// <summary>
    /// Sends attention/reconnect signal to PFR device
    /// </summary>
    Task AttentionAsync(string host, Guid tenantId, CancellationToken cancellationToken);

    /// <summary>
    /// Verifies PIN code of the PFR module
    /// </summary>
    Task<ConnectionStatus> VerifyPinAsync(string host, string pin, Guid tenantId, CancellationToken cancellationToken);

    /// <summary>
    /// Gets current configuration of the PFR module
    /// </summary>
    /// <returns>PfrConfiguration</returns>
    Task<PfrConfiguration> GetEnvironmentParametersAsync(string host, Guid tenantId, CancellationToken cancellationToken);

    /// <summary>
    /// Gets current status of the PFR module
    /// </summary>
    /// <returns>PfrStatus</returns>
    Task<PfrStatus> GetStatusAsync(string host, Guid tenantId, CancellationToken cancellationToken);

    /// <summary>
    /// Signs and generates document for PFR module
    /// </summary>
    /// <returns>InvoiceResponse</returns>
    Task<InvoiceResponse> CreateInvoiceAsync(InvoiceInfo invoice, string host, Guid tenantId, CancellationToken cancellationToken);

    /// <summary>
    /// Gets last signed document by invoice id
    /// </summary>
    Task<InvoiceResponse> GetLastSignedInvoiceAsync(Guid invoiceId, string host, Guid tenantId, CancellationToken cancellationToken);
}
