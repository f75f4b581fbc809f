/*
 * Lists and looks up a tenant's ledger accounts through the partitioned EF Core data set and, on
 * request, attaches credit and debit totals computed by raw SQL over transactions joined to their
 * entries. Account rows always come from this.Data filtered by partition key, while totals come
 * from a grouped query run on a separate SqlConnection built from configuration. GetAllAsync
 * fetches totals for all accounts in one query and matches them in memory. The id lookup runs a
 * per-account query instead, and the code lookup returns the bare entity with no totals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Mercury.DBContexts;

namespace Velvetro.Mercury.Accounting
{
    public class GeneralLedgerAccountRepository :
        PartitionedRepository<GeneralLedgerAccount, MercuryDbContext>,
        IGeneralLedgerAccountRepository
    {
        /// <summary>
        /// Supplies the connection string for the raw SQL totals queries, which do not go through
        /// the EF Core context.
        /// </summary>
        private readonly IConfiguration configuration;

        public GeneralLedgerAccountRepository(
            IServiceProvider serviceProvider,
            IConfiguration configuration
        )
            : base(serviceProvider)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// The from and to values bound the entry creation date at both ends; when includeState is
        /// false they are ignored and the totals keep their default values.
        /// </summary>
        public async Task<IList<GeneralLedgerAccountState>> GetAllAsync(
            Guid tenantId,
            DateTime from,
            DateTime to,
            bool includeState,
            CancellationToken cancellationToken
        )
        {
            var result = new List<GeneralLedgerAccountState>();
            var accounts = await this.Data.Where(p => p.PartitionKey == tenantId)
                .ToListAsync(cancellationToken);
            foreach (var account in accounts)
            {
                result.Add(
                    new GeneralLedgerAccountState
                    {
                        Code = account.Code,
                        Description = account.Description,
                        GeneralLedgerAccountMasterId = account.GeneralLedgerAccountMasterId,
                        Id = account.Id,
                        Name = account.Name,
                        PartitionKey = account.PartitionKey,
                        IsReadOnly = account.IsReadOnly,
                        Tags = account.Tags
                    }
                );
            }

            // A single SQL round trip covers every account of the tenant, instead of one query per
            // account.
            if (includeState)
            {
                var accountStates = await this.GetAccountStatesAsync(
                    tenantId,
                    from,
                    to,
                    cancellationToken
                );
                foreach (var accountInfo in result)
                {
                    // The query groups by account, business unit and partner, so one account can
                    // have several rows, and they are summed here. Example: rows with credit 100
                    // and debit 40 and with credit 50 and debit 0 for the same account give
                    // TotalCredit 150 and TotalDebit 40. An account with no rows gets 0, since Sum
                    // over an empty list is zero. Every account scans the whole list, so the cost
                    // grows with accounts times rows.
                    var matchingAccountStates = accountStates.Where(p => p.AccountId == accountInfo.Id).ToList();
                    accountInfo.TotalCredit = matchingAccountStates.Sum(p => p.TotalCredit);
                    accountInfo.TotalDebit = matchingAccountStates.Sum(p => p.TotalDebit);
                }
            }

            return result;
        }

        public async Task<GeneralLedgerAccountState> GetAsync(
            Guid id,
            Guid tenantId,
            DateTime from,
            DateTime to,
            CancellationToken cancellationToken
        )
        {
            // Matching on both id and tenant means an id that belongs to another tenant is
            // reported as not found; SingleOrDefaultAsync throws if more than one row matches.
            var account = await this.Data.SingleOrDefaultAsync(
                p => p.Id == id && p.PartitionKey == tenantId,
                cancellationToken
            );
            // An unknown account returns null without running the totals query.
            if (account is null) return null;
            return await this.GetGeneralLedgerAccountStateAsync(tenantId, from, to, account, cancellationToken);
        }

        /// <summary>
        /// Builds the state for one account; unlike GetAllAsync, it always loads totals and also
        /// copies Note.
        /// </summary>
        private async Task<GeneralLedgerAccountState> GetGeneralLedgerAccountStateAsync(
            Guid tenantId,
            DateTime from,
            DateTime to,
            GeneralLedgerAccount account,
            CancellationToken cancellationToken
        )
        {
            var accountState = await this.GetAccountStateAsync(
                account.Id,
                tenantId,
                from,
                to,
                cancellationToken
            );
            // A null accountState, meaning no posted entries in the range, becomes zero totals
            // rather than null.
            return new GeneralLedgerAccountState
            {
                Code = account.Code,
                Description = account.Description,
                GeneralLedgerAccountMasterId = account.GeneralLedgerAccountMasterId,
                Id = account.Id,
                Name = account.Name,
                PartitionKey = account.PartitionKey,
                IsReadOnly = account.IsReadOnly,
                Tags = account.Tags,
                TotalCredit = accountState?.TotalCredit ?? decimal.Zero,
                TotalDebit = accountState?.TotalDebit ?? decimal.Zero,
                Note = account.Note
            };
        }

        /// <summary>
        /// Returns the entity itself, so no totals are computed; SingleOrDefaultAsync throws if a
        /// code occurs twice within one tenant.
        /// </summary>
        public async Task<GeneralLedgerAccount> GetAsync(
            string code,
            Guid tenantId,
            CancellationToken cancellationToken
        )
        {
            var account = await this.Data.SingleOrDefaultAsync(
                p => p.Code == code && p.PartitionKey == tenantId,
                cancellationToken
            );
            return account;
        }

        #region Utility Methods

        /// <summary>
        /// One row of the grouped totals query, with the sums for one account per business unit and
        /// partner combination.
        /// </summary>
        internal class AccountState
        {
            public Guid AccountId { get; set; }
            public Guid? BusinessUnitId { get; set; }
            public Guid? PartnerId { get; set; }
            public decimal TotalCredit { get; set; }
            public decimal TotalDebit { get; set; }
        }

        /// <summary>
        /// Filters the grouped query to a single account and returns null when no transaction of
        /// that account falls in the range.
        /// </summary>
        async Task<AccountState> GetAccountStateAsync(
            Guid accountId,
            Guid tenantId,
            DateTime from,
            DateTime to,
            CancellationToken cancellationToken
        )
        {
            var connectionString = configuration.SafeGetValue(MercurySettingsKeys.SQL_CONNECTION_KEY);
            // The inner join keeps only transactions that have an entry, and the range is tested
            // on the entry's DateCreated. Both bounds are inclusive, so a to value at midnight
            // leaves out entries created later that same day.
            var query = @"SELECT t.AccountId, t.BusinessUnitId, t.PartnerId, SUM(t.Credit) AS TotalCredit, SUM(t.Debit) AS TotalDebit
        FROM   dbo.GeneralLedgerTransaction AS t INNER JOIN dbo.GeneralLedgerEntries e
        ON t.GeneralLedgerEntryId = e.Id
        WHERE (t.PartitionKey = @TENANT_ID AND e.DateCreated >=@FROM AND e.DateCreated <=@TO AND t.AccountId = @ACCOUNT_ID)
        GROUP BY t.AccountId, t.BusinessUnitId, t.PartnerId";
            await using var connection = new SqlConnection(connectionString);

            // Tenant, range and account go in as typed parameters, never as text pasted into the
            // SQL.
            var command = new SqlCommand(query, connection);
            command.Parameters.Add(new SqlParameter("@TENANT_ID", SqlDbType.UniqueIdentifier)
            {
                Value = tenantId
            });
            // SqlDbType.DateTime accepts only years from 1753 onward and rounds to about three
            // milliseconds, so from and to must fall within that range.
            command.Parameters.Add(new SqlParameter("@FROM", SqlDbType.DateTime)
            {
                Value = from
            });
            command.Parameters.Add(new SqlParameter("@TO", SqlDbType.DateTime)
            {
                Value = to
            });
            command.Parameters.Add(new SqlParameter("@ACCOUNT_ID", SqlDbType.UniqueIdentifier)
            {
                Value = accountId
            });
            // The await using declarations dispose the reader and then the connection when the
            // method returns, including the early null return.
            await connection.OpenAsync(cancellationToken);
            await using var reader = await command.ExecuteReaderAsync(cancellationToken);
            var found = await reader.ReadAsync(cancellationToken);
            if (!found) return null;
            // Values are read by column name and parsed from their string form; Guid.Parse throws
            // if AccountId does not hold a GUID.
            var accountState = new AccountState
            {
                AccountId = Guid.Parse(reader["AccountId"].ToString()!)
            };
            // TryParse leaves BusinessUnitId null when the text is not a GUID, for example the
            // empty string that a database null turns into.
            if (reader["BusinessUnitId"] != null)
            {
                if (Guid.TryParse(reader["BusinessUnitId"].ToString(), out var businessUnitId))
                {
                    accountState.BusinessUnitId = businessUnitId;
                }
            }

            if (reader["PartnerId"] != null)
            {
                if (Guid.TryParse(reader["PartnerId"].ToString(), out var partnerId))
                {
                    accountState.PartnerId = partnerId;
                }
            }

            accountState.TotalCredit = decimal.Parse(reader["TotalCredit"].ToString()!);
            accountState.TotalDebit = decimal.Parse(reader["TotalDebit"].ToString()!);
            while (await reader.ReadAsync(cancellationToken))
            {
                accountState.TotalCredit += decimal.Parse(reader["TotalCredit"].ToString()!);
                accountState.TotalDebit += decimal.Parse(reader["TotalDebit"].ToString()!);
            }
            return accountState;
        }

        /// <summary>
        /// Runs the same grouped query without the account filter, so it returns every row for the
        /// tenant and range, or an empty list when nothing matches.
        /// </summary>
        async Task<IList<AccountState>> GetAccountStatesAsync(
            Guid tenantId,
            DateTime from,
            DateTime to,
            CancellationToken cancellationToken
        )
        {
            var result = new List<AccountState>();
            var connectionString = configuration.SafeGetValue(MercurySettingsKeys.SQL_CONNECTION_KEY);
            var query = @"SELECT t.AccountId, t.BusinessUnitId, t.PartnerId, SUM(t.Credit) AS TotalCredit, SUM(t.Debit) AS TotalDebit
        FROM   dbo.GeneralLedgerTransaction AS t INNER JOIN dbo.GeneralLedgerEntries e
        ON t.GeneralLedgerEntryId = e.Id
        WHERE (t.PartitionKey = @TENANT_ID AND e.DateCreated >=@FROM AND e.DateCreated <=@TO )
        GROUP BY t.AccountId, t.BusinessUnitId, t.PartnerId";
            await using var connection = new SqlConnection(connectionString);
            var command = new SqlCommand(query, connection);
            command.Parameters.Add(new SqlParameter("@TENANT_ID", SqlDbType.UniqueIdentifier)
            {
                Value = tenantId
            });
            command.Parameters.Add(new SqlParameter("@FROM", SqlDbType.DateTime)
            {
                Value = from
            });
            command.Parameters.Add(new SqlParameter("@TO", SqlDbType.DateTime)
            {
                Value = to
            });
            await connection.OpenAsync(cancellationToken);
            await using var reader = await command.ExecuteReaderAsync(cancellationToken);
            // Each grouped row becomes its own AccountState; rows for the same account stay
            // separate here and are summed by GetAllAsync.
            while (await reader.ReadAsync(cancellationToken))
            {
                var accountState = new AccountState
                {
                    AccountId = Guid.Parse(reader["AccountId"].ToString()!)
                };
                if (reader["BusinessUnitId"] != null)
                {
                    if (Guid.TryParse(reader["BusinessUnitId"].ToString(), out var businessUnitId))
                    {
                        accountState.BusinessUnitId = businessUnitId;
                    }
                }

                if (reader["PartnerId"] != null)
                {
                    if (Guid.TryParse(reader["PartnerId"].ToString(), out var partnerId))
                    {
                        accountState.PartnerId = partnerId;
                    }
                }

                accountState.TotalCredit = decimal.Parse(reader["TotalCredit"].ToString()!);
                accountState.TotalDebit = decimal.Parse(reader["TotalDebit"].ToString()!);
                result.Add(accountState);
            }

            return result;
        }

        #endregion
    }
}
