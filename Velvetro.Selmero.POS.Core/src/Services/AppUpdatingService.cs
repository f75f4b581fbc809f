/*
 * Checks the remote ESIR endpoint for a newer application version and stages its installer. The
 * remote version string is compared with the local one. When they differ, the version is written
 * to installer/version.txt and setup.exe is downloaded into installer/<version>/ unless it is
 * already there. A pending update is signalled by throwing ApplicationUpdateRequiredException with
 * the version and file path. HTTP failures and an unusable version string go to the exception
 * handling service, and the method then returns normally.
 */
using Velvetro.Framework;
using Velvetro.Framework.Logging;
using Velvetro.Selmero.POS.Exceptions;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services
{
    public class AppUpdatingService : IAppUpdatingService
    {
        private readonly IHttpClientFactory clientFactory;
        private readonly IExceptionHandlingService exceptionHandlingService;

        public AppUpdatingService(IHttpClientFactory clientFactory, IExceptionHandlingService exceptionHandlingService)
        {
            this.clientFactory = clientFactory;
            this.exceptionHandlingService = exceptionHandlingService;
        }

        /// <summary>
        /// Returns normally in development, when up to date, or after a reported failure. Callers
        /// must catch ApplicationUpdateRequiredException to act on an update.
        /// </summary>
        public async Task GetNewVersionAsync(CancellationToken cancellationToken)
        {
            if (ApplicationContext.Environment == Framework.Enums.PredefinedEnvironment.DEVELOPMENT)
                return;

            // This path is relative to the current working directory.
            var installerFolder = Path.Combine(Directory.GetCurrentDirectory(), "installer");
            if (!Directory.Exists(installerFolder))
                Directory.CreateDirectory(installerFolder);

            var client = clientFactory.CreateClient(EsirClientConstants.ESIR_ENDPOINT_KEY);

            //get the version first
            var url = EsirClientConstants.ESIR_VERSION_PATH;
            var versionResponse = await client.GetAsync(url, cancellationToken);

            // The body is read before the status check so that it can go into the error message on
            // failure.
            var remoteVersion = await versionResponse.Content.ReadAsStringAsync(cancellationToken);

            if (!versionResponse.IsSuccessStatusCode)
            {
                exceptionHandlingService.HandleException(new HttpRequestException("Unable to download " + url + ". \n " + remoteVersion, null, versionResponse.StatusCode));
                return;
            }

            // application is up to date
            var applicationIsUpToDate = ApplicationContext.GetAppVersion() == remoteVersion;

            // This is an exact string comparison. A response of "1.2.3\n" does not match "1.2.3"
            // and would count as a new version.
            if (applicationIsUpToDate)
            {
                return;
            }

            // The trailing separator keeps the StartsWith check below from accepting a sibling
            // such as "installer2".
            var installerRoot = Path.GetFullPath(installerFolder);
            if (!installerRoot.EndsWith(Path.DirectorySeparatorChar))
                installerRoot += Path.DirectorySeparatorChar;

            // The remote text becomes a folder name. The check rejects blank values, values like
            // "..\x" that resolve outside the installer root, and values that resolve to the root
            // itself.
            var versionedInstallerFolder = Path.GetFullPath(Path.Combine(installerRoot, remoteVersion));
            if (string.IsNullOrWhiteSpace(remoteVersion)
                || !versionedInstallerFolder.StartsWith(installerRoot, StringComparison.OrdinalIgnoreCase)
                || versionedInstallerFolder.Length == installerRoot.Length)
            {
                exceptionHandlingService.HandleException(new InvalidDataException("Invalid version received from " + url + ". \n " + remoteVersion));
                return;
            }

            // version.txt is written before the download, so it records the remote version even if
            // the download then fails.
            var fileName = Path.Combine(installerFolder, "version.txt");

            await File.WriteAllTextAsync(fileName, remoteVersion, cancellationToken);

            if (!Directory.Exists(versionedInstallerFolder))
                Directory.CreateDirectory(versionedInstallerFolder);

            fileName = Path.Combine(versionedInstallerFolder, "setup.exe");

            // An existing setup.exe is reused without checking its contents.
            if (!File.Exists(fileName))
            {
                url = EsirClientConstants.ESIR_SETUP_PATH;
                //get the version update
                var response = await client.GetAsync(url, cancellationToken);

                if (!response.IsSuccessStatusCode)
                {

                    var content = await response.Content.ReadAsStringAsync(cancellationToken);
                    exceptionHandlingService.HandleException(new HttpRequestException("Unable to download " + url + ". \n " + content, null, response.StatusCode));
                    return;
                }

                // The whole installer is buffered in memory before it is written to disk.
                var file = await response.Content.ReadAsByteArrayAsync(cancellationToken);

                await File.WriteAllBytesAsync(fileName, file, cancellationToken);
            }

            // This is thrown whether the installer was just downloaded or already present.
            throw new ApplicationUpdateRequiredException()
            {
                NewVersion = remoteVersion,
                FilePath = fileName
            };
        }
    }
}
