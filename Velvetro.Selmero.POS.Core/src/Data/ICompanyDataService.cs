/*
 * Declares one search that returns the companies matching a free-text criteria string.
 */
using Velvetro.Atlas.Companies;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Velvetro.Selmero.POS.Data;

public interface ICompanyDataService
{
    Task<IList<Company>> SearchAsync(string criteria, CancellationToken cancellationToken);
}
