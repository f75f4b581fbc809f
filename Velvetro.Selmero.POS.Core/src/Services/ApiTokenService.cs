/*
 * Works out the ESIR API connection state for a tenant and publishes it as
 * AppContext.Current.ApiStatus, tagged "ApiStatus". The checks run in a fixed order: the tenant's
 * default settings are loaded, the API is pinged, and the stored key and secret are checked. Only
 * when all three pass does it call authDataService.Connect. On success the token is stored through
 * SetToken, and the status becomes CONNECTED_OK. Every other outcome leaves an error or CONNECTING
 * status in the same shared context.
 */
using Microsoft.Extensions.Configuration;
using Velvetro.Esir;
using Velvetro.Framework;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Logging;
using Velvetro.Selmero.POS.Data;
using Velvetro.Selmero.POS.Enums;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services
{
    public class ApiTokenService : IApiTokenService
    {
        private readonly IAuthDataService authDataService;
        private readonly IConfiguration configuration;
        private readonly IEsirSettingsRepository esirSettingsRepository;
        private readonly ILocalizationService localizationService;
        private readonly INetworkService networkService;

        public ApiTokenService(
            IEsirSettingsRepository esirSettingsRepository,
            INetworkService networkService,
            IAuthDataService authDataService,
            ILocalizationService localizationService,
            IConfiguration configuration)
        {
            this.esirSettingsRepository = esirSettingsRepository;
            this.networkService = networkService;
            this.authDataService = authDataService;
            this.localizationService = localizationService;
            this.configuration = configuration;
        }

        /// <summary>
        /// Stops at the first failed check. AppContext.Current must already be set, since every
        /// branch writes to it.
        /// </summary>
        public async Task InitAsync(Guid tenantId, CancellationToken cancellationToken)
        {

            var settings = await esirSettingsRepository.GetDefaultAsync(tenantId, cancellationToken);
            // With no settings row, the state is CONNECTED_ERR and the message is the same
            // not-online text. That text is formatted with the configured host base.
            if (settings == null)
            {
                AppContext.Current!.ApiStatus = new ConnectionStatus
                {
                    State = PredefinedConnectionState.CONNECTED_ERR,
                    Message = string.Format(localizationService.GetLocalizedText("API_ERROR_NOT_ONLINE"), configuration.SafeGetValue(AppSettingsKeys.SELMERO_HOST_BASE_KEY)),
                    Tag = "ApiStatus"
                };
                return;
            }
            // The ping runs only after settings were found, so a tenant with no settings causes no
            // network call.
            var apiOnline = await networkService.PingApiAsync(cancellationToken);
            if (!apiOnline)
            {
                AppContext.Current!.ApiStatus = new ConnectionStatus
                {
                    State = PredefinedConnectionState.CONNECTED_ERR,
                    Message = string.Format(localizationService.GetLocalizedText("API_ERROR_NOT_ONLINE"), configuration.SafeGetValue(AppSettingsKeys.SELMERO_HOST_BASE_KEY)),
                    Tag = "ApiStatus"
                };
                return;
            }
            // A null key or secret gives CONNECTING, with no connect attempt. Empty strings still
            // pass this check.
            if (settings.ApiKey == null || settings.ApiSecret == null)
            {
                AppContext.Current!.ApiStatus = new ConnectionStatus
                {
                    State = PredefinedConnectionState.CONNECTING,
                    Message = string.Format(localizationService.GetLocalizedText("API_ERROR_NO_SETTINGS"), configuration.SafeGetValue(AppSettingsKeys.SELMERO_HOST_BASE_KEY)),
                    Tag = "ApiStatus"
                };
                return;
            }

            try
            {
                var tokenResponse = await authDataService.Connect(settings.ApiKey, settings.ApiSecret, cancellationToken);
                // The token is stored before the status changes to CONNECTED_OK.
                AppContext.Current!.SetToken(tokenResponse);
                AppContext.Current!.ApiStatus = new ConnectionStatus
                {
                    State = PredefinedConnectionState.CONNECTED_OK,
                    Tag = "ApiStatus"
                };
            }
            catch (Exception ex)
            {
                // An exception from Connect or SetToken, including cancellation, becomes
                // CONNECTED_ERR carrying its message. Cancellation during the earlier settings
                // load or ping is outside this try and still propagates.
                AppContext.Current!.ApiStatus = new ConnectionStatus
                {
                    State = PredefinedConnectionState.CONNECTED_ERR,
                    Message = ex.Message,
                    Tag = "ApiStatus"
                };
            }
        }
    }
}
