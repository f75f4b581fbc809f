/*
 * Repository of measurement units with only the generic queries of the base contract.
 */
using Velvetro.Framework.Domain;

namespace Velvetro.Atlas.MeasurementUnits;

public interface IMeasurementUnitRepository : IRepository<MeasurementUnit>
{
}
