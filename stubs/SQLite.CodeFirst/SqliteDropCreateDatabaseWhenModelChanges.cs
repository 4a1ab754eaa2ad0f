// Stand-in for SQLite.CodeFirst's SqliteDropCreateDatabaseWhenModelChanges (the package is not
// served), written from its callers in 006 (AutoBackupDbContext, RestoreDbContext): on first use of
// the context it creates the tables and indexes of the EF6 store model in the SQLite file, and when
// the model's hash differs from the one stored in the history table it drops every table first.
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Annotations;
using System.Security.Cryptography;
using System.Text;

namespace SQLite.CodeFirst;

public class SqliteDropCreateDatabaseWhenModelChanges<TContext> : IDatabaseInitializer<TContext> where TContext : DbContext
{
    private readonly Type historyEntityType;

    public SqliteDropCreateDatabaseWhenModelChanges(DbModelBuilder modelBuilder, Type historyEntityType)
    {
        if (!typeof(IHistory).IsAssignableFrom(historyEntityType))
        {
            throw new ArgumentException($"{historyEntityType} does not implement {nameof(IHistory)}", nameof(historyEntityType));
        }
        this.historyEntityType = historyEntityType;
        // The history table is part of the model, so it is created with the others.
        modelBuilder.RegisterEntityType(historyEntityType);
    }

    public void InitializeDatabase(TContext context)
    {
        var workspace = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
        var container = workspace.GetItems<EntityContainer>(DataSpace.SSpace).Single();
        var statements = CreateStatements(container);
        var hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("\n", statements))));
        var contextName = typeof(TContext).FullName;

        var connection = context.Database.Connection;
        bool opened = connection.State != System.Data.ConnectionState.Open;
        if (opened)
        {
            connection.Open();
        }
        try
        {
            string historyTable = container.EntitySets.Single(s => s.ElementType.Name == historyEntityType.Name).Table;
            if (TableExists(connection, historyTable) && StoredHash(connection, historyTable, contextName) == hash)
            {
                return;
            }

            // When the stored hash is missing or differs, this stub drops the existing user tables
            // and recreates the schema inside one transaction on the same open connection.
            // SQLite.CodeFirst instead closes the connection, deletes the database file and builds
            // a new one.
            using var transaction = connection.BeginTransaction();
            foreach (var table in UserTables(connection, transaction))
            {
                Execute(connection, transaction, $"DROP TABLE \"{table}\"");
            }
            foreach (var statement in statements)
            {
                Execute(connection, transaction, statement);
            }
            using (var insert = connection.CreateCommand())
            {
                insert.Transaction = transaction;
                insert.CommandText = $"INSERT INTO \"{historyTable}\" (\"{nameof(IHistory.Hash)}\", \"{nameof(IHistory.Context)}\", \"{nameof(IHistory.CreateDate)}\") VALUES (@hash, @context, @createDate)";
                AddParameter(insert, "@hash", hash);
                AddParameter(insert, "@context", contextName);
                AddParameter(insert, "@createDate", DateTime.UtcNow);
                insert.ExecuteNonQuery();
            }
            transaction.Commit();
        }
        finally
        {
            if (opened)
            {
                connection.Close();
            }
        }
    }

    /// <summary>
    /// CREATE TABLE and CREATE INDEX statements for every entity set of the store model.
    /// </summary>
    private static List<string> CreateStatements(EntityContainer container)
    {
        var statements = new List<string>();
        foreach (var set in container.EntitySets.OrderBy(s => s.Table, StringComparer.Ordinal))
        {
            var type = set.ElementType;
            var keys = type.KeyMembers.Select(k => k.Name).ToList();
            var identityKey = keys.Count == 1 && type.Properties[keys[0]].StoreGeneratedPattern == StoreGeneratedPattern.Identity;
            var columns = type.Properties.Select(p =>
                identityKey && p.Name == keys[0]
                    ? $"\"{p.Name}\" INTEGER PRIMARY KEY AUTOINCREMENT"
                    : $"\"{p.Name}\" {p.TypeName}{(p.Nullable ? "" : " NOT NULL")}").ToList();
            if (!identityKey)
            {
                columns.Add($"PRIMARY KEY ({string.Join(", ", keys.Select(k => $"\"{k}\""))})");
            }
            statements.Add($"CREATE TABLE \"{set.Table}\" ({string.Join(", ", columns)})");

            // [Index] attributes reach the store model as annotations on the columns.
            var indexes = type.Properties
                .SelectMany(p => p.MetadataProperties
                    .Where(m => m.Name.EndsWith(":" + IndexAnnotation.AnnotationName, StringComparison.Ordinal))
                    .SelectMany(m => ((IndexAnnotation)m.Value).Indexes)
                    .Select(i => (Index: i, Column: p.Name)))
                .GroupBy(x => x.Index.Name ?? $"IX_{x.Column}");
            foreach (var index in indexes.OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                var unique = index.Any(x => x.Index.IsUnique) ? "UNIQUE " : "";
                var indexColumns = index.OrderBy(x => x.Index.Order).Select(x => $"\"{x.Column}\"");
                statements.Add($"CREATE {unique}INDEX \"{index.Key}\" ON \"{set.Table}\" ({string.Join(", ", indexColumns)})");
            }
        }
        return statements;
    }

    private static bool TableExists(DbConnection connection, string table)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name";
        AddParameter(command, "@name", table);
        return Convert.ToInt64(command.ExecuteScalar()) > 0;
    }

    private static string StoredHash(DbConnection connection, string historyTable, string contextName)
    {
        using var command = connection.CreateCommand();
        command.CommandText = $"SELECT \"{nameof(IHistory.Hash)}\" FROM \"{historyTable}\" WHERE \"{nameof(IHistory.Context)}\" = @context ORDER BY \"{nameof(IHistory.Id)}\" DESC LIMIT 1";
        AddParameter(command, "@context", contextName);
        return command.ExecuteScalar() as string;
    }

    private static List<string> UserTables(DbConnection connection, DbTransaction transaction)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'";
        using var reader = command.ExecuteReader();
        var tables = new List<string>();
        while (reader.Read())
        {
            tables.Add(reader.GetString(0));
        }
        return tables;
    }

    private static void Execute(DbConnection connection, DbTransaction transaction, string sql)
    {
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    private static void AddParameter(DbCommand command, string name, object value)
    {
        var parameter = command.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value;
        command.Parameters.Add(parameter);
    }
}
