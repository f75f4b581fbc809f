/*
 * Resolves a tenant's subscription ticket, preferring the encrypted copy cached in "licence.key"
 * under the working directory and falling back to renewal through the license data service. The
 * cached text is decrypted with the tenant settings' PublicKey and deserialized with
 * Newtonsoft.Json. If the file is missing, unreadable or expired, it is deleted and a renewal is
 * requested. A renewed ticket is cached, and the settings' key is replaced when the renewal
 * carries a different one, so that later calls can decrypt the cache.
 */
using System.Net.Http.Json;
using Velvetro.Esir;
using Velvetro.Framework.Cryptography;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Services;

namespace Velvetro.Selmero.POS.Services;

public class LicensingService : ILicensingService
{
    private readonly IAsymmetricDecryptionService asymmetricDecryptionService;
    private readonly IEsirLicenseDataService esirLicenseDataService;
    private readonly IEsirSettingsRepository esirSettingsRepository;

    public LicensingService(IAsymmetricDecryptionService asymmetricDecryptionService,
        IEsirLicenseDataService esirLicenseDataService, IEsirSettingsRepository esirSettingsRepository)
    {
        this.asymmetricDecryptionService = asymmetricDecryptionService;
        this.esirLicenseDataService = esirLicenseDataService;
        this.esirSettingsRepository = esirSettingsRepository;
    }

    public async Task<SubscriptionTicket> GetSubscriptionTicketAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        // Path.Combine with one argument returns it unchanged, so the cache lives in the process
        // working directory and moves with wherever the app is started.
        var dbFolder = Path.Combine(Directory.GetCurrentDirectory());
        var fileName = Path.Combine(dbFolder, "licence.key");
        var settings = await esirSettingsRepository.GetDefaultAsync(tenantId, cancellationToken);
        // Settings are mandatory because their PublicKey is what decrypts the cached file.
        if (settings == null) throw new NeverShouldHappenException("No setting for tenant with id:" + tenantId);

        if (File.Exists(fileName))
        {
            // Any exception from reading, decrypting or parsing is swallowed, so a corrupt cache
            // is handled like an expired one: deleted and renewed.
            try
            {
                var encryptedKey = await File.ReadAllTextAsync(fileName, cancellationToken);
                var serializedTicket = asymmetricDecryptionService.Decrypt(encryptedKey, settings.PublicKey);
                var ticket = Newtonsoft.Json.JsonConvert.DeserializeObject<SubscriptionTicket>(serializedTicket);
                if (ticket != null)
                {
                    // A ticket whose ExpiresAt is at or before the current UTC time falls through
                    // to deletion.
                    var validTicket =
                        ticket.ExpiresAt > DateTime.UtcNow;
                    if (validTicket) return ticket;
                }
            }
            catch (Exception)
            {
            }

            File.Delete(fileName);
        }

        var renewedEncryptedKey = await esirLicenseDataService.RenewAsync(cancellationToken);

        // A null renewal yields a ticket with ExpiresAt = DateTime.MinValue, which is already
        // expired, and nothing is cached, so the next call tries renewal again.
        if (renewedEncryptedKey == null)
            return new SubscriptionTicket { ExpiresAt = DateTime.MinValue, IssuedAt = DateTime.UtcNow };

        // The renewed ticket is decrypted with the key that came with it, not with the stored one.
        var renewedSerializedTicket =
            asymmetricDecryptionService.Decrypt(renewedEncryptedKey.Ticket, renewedEncryptedKey.Key);
        var renewedTicket = Newtonsoft.Json.JsonConvert.DeserializeObject<SubscriptionTicket>(renewedSerializedTicket);

        // An unparseable renewal throws here, before the new ticket text is written.
        if (renewedTicket == null)
            throw new NeverShouldHappenException("Wrong value of the ticket: " + renewedSerializedTicket);

        // Only the encrypted form is cached; the next call decrypts it again with
        // settings.PublicKey.
        await File.WriteAllTextAsync(fileName, renewedEncryptedKey.Ticket, cancellationToken);

        // Persisting a changed key keeps the cache decryptable; otherwise the next read would fail
        // and force another renewal.
        if (renewedEncryptedKey.Key != settings.PublicKey)
        {
            settings.PublicKey = renewedEncryptedKey.Key;
            await esirSettingsRepository.AddOrUpdateAsync(settings, cancellationToken);
        }

        return renewedTicket;
    }
}
