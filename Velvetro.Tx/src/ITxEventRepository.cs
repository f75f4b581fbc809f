/*
 * Store of telemetry events; the library's caller supplies the implementation.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Tx;

public interface ITxEventRepository : IRepository<TxEvent>
{
}
