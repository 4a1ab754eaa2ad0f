/*
 * Entity Framework configuration that registers the System.Data.SQLite ADO.NET factory and its EF6
 * provider under both invariant names, with one shared provider-services object. It also serves as
 * the default connection factory, opening a SQLiteConnection for any connection string.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace GalmeRen.Core.Contexts
{
    public class SQLiteConfiguration : DbConfiguration, IDbConnectionFactory
    {
        public SQLiteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);

            // The services come from the EF6 factory and are registered under both names, so
            // either invariant name resolves to the same SQL generation.
            var service = SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));

            SetProviderServices("System.Data.SQLite", (DbProviderServices)service);
            SetProviderServices("System.Data.SQLite.EF6", (DbProviderServices)service);
            SetDefaultConnectionFactory(this);
        }

        /// <summary>
        /// The argument is used directly as a connection string; a bare name is not looked up in
        /// configuration.
        /// </summary>
        public DbConnection CreateConnection(string nameOrConnectionString) => new SQLiteConnection(nameOrConnectionString);
    }
}
