/*
 * Declares a migration that its attributes bind to MercuryDbContext under the identifier in its
 * Migration attribute, so Entity Framework Core finds it for that context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using Velvetro.Mercury.DBContexts;

#nullable disable

namespace Velvetro.Mercury.Migrations
{
    [DbContext(typeof(MercuryDbContext))]
    [Migration("20221129131203_Init")]
    public partial class Init : Migration
    {
        /// <summary>
        /// The empty public constructor lets Entity Framework Core create the migration and sets no
        /// state.
        /// </summary>
        public Init()
        {
        }
    }
}
