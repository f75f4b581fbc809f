/*
 * Sends each exception to Sentry and returns the captured event's id as a string.
 */
using Velvetro.Framework.Logging;
using Sentry;
using System;

namespace Velvetro.Selmero.POS.Services
{
    public class ExceptionHandlingService : IExceptionHandlingService
    {
        public string HandleException(Exception ex)
        {
          return SentrySdk.CaptureException(ex).ToString();            
        }
    }
}
