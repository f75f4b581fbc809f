/*
 * Start, stop and IsRunning form one monitoring life cycle. StartAsync returns void while
 * StopAsync returns a Task, so within this interface IsRunning is the only way to learn that
 * monitoring began.
 */
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Services;

public interface IPfrHealthService
{
    /// <summary>
    /// Gets whether a health monitoring is working
    /// </summary>
    bool IsRunning { get; }

    /// <summary>
    /// Pings the PFR module once
    /// </summary>
    Task PingAsync();

    /// <summary>
    /// Starts the health monitoring of the PFR module
    /// </summary>
    void StartAsync();

    /// <summary>
    /// Stops the health monitoring of the PFR module
    /// </summary>
    Task StopAsync();

    /// <summary>
    /// Connects to the PFR module using PIN code
    /// </summary>
    Task ConnectAsync(string pin);
}
