/*
 * Three priorities for local commands, ordered from most to least urgent with rising values and
 * backed by long. Only RealTime has an explicit value, so RealtimeButLong is 2 and Background is
 * 3, and because 0 is no member, a default value matches none of them.
 */
namespace Velvetro.Framework.Scheduler;

public enum LocalCommandExecutionPriority : long
{
    /// <summary>
    /// Lowest latency command execution priority
    /// </summary>
    /// <remarks>
    /// Used to execute commands that are critical for the system to function properly in real time e.g.
    /// UI, user initiated commands, etc.
    /// </remarks>
    RealTime = 1,

    /// <summary>
    /// Execute some smaller high priority commands that are longer running than real time commands
    /// </summary>
    /// <remarks>
    /// Used to execute relatively lightweight commands that still need to be executed in the near future.
    /// But could occasionally wait for some of the higher priority commands to finish.
    /// </remarks>
    RealtimeButLong,

    /// <summary>
    /// Background command execution priority
    /// </summary>
    /// <remarks>
    /// Less priority if the machine is executing other priority commands
    /// </remarks>
    Background
}
