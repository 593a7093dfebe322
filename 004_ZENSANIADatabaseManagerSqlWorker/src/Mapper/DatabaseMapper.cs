using System.Diagnostics.CodeAnalysis;
using ZENSANIA.DatabaseManager.Contracts.Model;
using Microsoft.SqlServer.Management.Smo;
using Riok.Mapperly.Abstractions;

namespace ZENSANIA.DatabaseManager.SqlWorker.Mapper;

[Mapper(RequiredMappingStrategy = RequiredMappingStrategy.Target)]
public static partial class DatabaseMapper
{
    /// <summary>
    /// Creates a instance of <see cref="SqlDatabaseInfos"/> with the <paramref name="source" />, or <langword name="null" /> if <paramref name="source" /> is <langword name="null" />.
    /// </summary>
    /// <param name="source">The instance.</param>
    /// <returns>The instance of <see cref="SqlDatabaseInfos"/>, or <langword name="null" />.</returns>

    [MapProperty(nameof(Database.ID), nameof(SqlDatabaseInfos.DatabaseId))]
    [MapProperty("DefaultLanguage.Name", nameof(SqlDatabaseInfos.DefaultLanguage))]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial SqlDatabaseInfos? ToSqlDatabaseInfos(Database? source);
}
