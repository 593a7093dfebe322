/*
 * Shows the detailed information of one database as a sorted list of name/value rows. The
 * constructor fetches the data through BackendClient. Properties has no backing field: each read
 * rebuilds the rows by reflecting over the readable properties of SqlDatabaseInfos, formatting
 * each value and sorting by name. Setting DatabaseInfos also notifies Properties, so bound views
 * re-read the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

public class DatabaseDetailsViewModel : ViewModelBase
{
    private SqlDatabaseInfos _databaseInfos;
    public SqlDatabaseInfos DatabaseInfos
    {
        get => _databaseInfos;
        set
        {
            if (_databaseInfos == value) return;
            _databaseInfos = value;
            RaisePropertyChanged(() => DatabaseInfos);
            // Properties is computed on each read, so this notification is what makes bindings
            // fetch the rebuilt list.
            RaisePropertyChanged(() => Properties);
        }
    }

    public IReadOnlyList<DatabaseProperty> Properties => BuildProperties();

    public DatabaseDetailsViewModel(SQLServerConnection sqlServerConnection, SqlDatabase database, Configuration configuration)
    {
        var backendClient = new BackendClient(configuration.ServerAdress, configuration.IsLocalHost);
        // The result is written straight into the backing field through the out parameter,
        // bypassing the setter.
        backendClient.GetDetailedDatabaseInfos(sqlServerConnection, database, out _databaseInfos);
        DatabaseInfos = _databaseInfos;
    }

    private IReadOnlyList<DatabaseProperty> BuildProperties()
    {
        if (DatabaseInfos == null)
        {
            // With no data, the view gets an empty list rather than null.
            return Array.Empty<DatabaseProperty>();
        }

        var converter = new FileSizeConverter();
        var orderedProperties = new List<DatabaseProperty>();

        // Indexers are skipped because GetValue without index arguments would throw for them.
        foreach (var property in DatabaseInfos.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
        {
            var value = property.GetValue(DatabaseInfos);
            orderedProperties.Add(new DatabaseProperty
            {
                Name = property.Name,
                Value = FormatValue(property.Name, value, converter)
            });
        }

        var sortedProperties = new List<DatabaseProperty>();
        // Sorts by name with an ordinal, case-insensitive comparison, so the order does not depend
        // on letter case.
        sortedProperties.AddRange(orderedProperties.OrderBy(row => row.Name, StringComparer.OrdinalIgnoreCase));
        return new ReadOnlyCollection<DatabaseProperty>(sortedProperties);
    }

    /// <summary>
    /// Null becomes an empty string, and a DateTime uses the "g" short date and time pattern of the
    /// current culture. A double whose name contains Size or SpaceUsage goes through
    /// FileSizeConverter. Other doubles and all other values fall back to ToString.
    /// </summary>
    private static string FormatValue(string name, object value, FileSizeConverter fileSizeConverter)
    {
        if (value == null)
        {
            return string.Empty;
        }

        if (value is DateTime dateTime)
        {
            return dateTime.ToString("g");
        }

        if (value is double doubleValue)
        {
            if (name.Contains("Size", StringComparison.OrdinalIgnoreCase) || name.Contains("SpaceUsage", StringComparison.OrdinalIgnoreCase))
            {
                return fileSizeConverter.Convert(doubleValue, typeof(string), null, CultureInfo.CurrentCulture)?.ToString() ?? string.Empty;
            }
        }

        return value.ToString();
    }

    /// <summary>
    /// One display row: the property name and its formatted value.
    /// </summary>
    public class DatabaseProperty
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
