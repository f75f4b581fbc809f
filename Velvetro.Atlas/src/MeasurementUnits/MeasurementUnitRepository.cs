/*
 * Gives measurement units only the generic queries of the Repository base, adding no lookups of
 * its own.
 */
using Velvetro.Atlas.DbContexts;
using Velvetro.Atlas.MeasurementUnits;
using Velvetro.Framework.Domain;
using System;

namespace Velvetro.Atlas.MeasurementUnits;

public class MeasurementUnitRepository : Repository<MeasurementUnit, AtlasDbContext>, IMeasurementUnitRepository
{
  public MeasurementUnitRepository(IServiceProvider serviceProvider): base(serviceProvider)
  {
          
  }
}
