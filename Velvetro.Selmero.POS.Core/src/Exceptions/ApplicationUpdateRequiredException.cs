/*
 * Thrown once a newer version's installer is downloaded; the caller starts it from FilePath.
 */
namespace Velvetro.Selmero.POS.Exceptions;

public class ApplicationUpdateRequiredException : Exception
{
    public string NewVersion { get; set; }
    public string FilePath { get; set; }
}
