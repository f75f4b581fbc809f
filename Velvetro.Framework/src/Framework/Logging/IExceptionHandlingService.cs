/*
 * Turns an exception into a string result for the caller.
 */
using System;

namespace Velvetro.Framework.Logging;

public interface IExceptionHandlingService
{
    string HandleException(Exception ex);
}
