using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ZENSANIA.DatabaseManager.Contracts.Model;

namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
///     Finds SQL Server Management Studio (ssms.exe) and opens it on a server and database.
/// </summary>
public static class ManagementStudioHelper
{
    private static readonly Lazy<string?> ExecutablePath = new(FindExecutable);

    /// <summary>
    ///     Whether Management Studio was found on this machine (Windows only).
    /// </summary>
    public static bool IsInstalled => ExecutablePath.Value != null;

    /// <summary>
    ///     Opens Management Studio connected to the connection's server and, when given, the database.
    /// </summary>
    public static void StartVisualStudio(SQLServerConnection connection, string? databaseName)
    {
        if (connection == null || !IsInstalled)
            return;

        ProcessStartInfo startInfo = new(ExecutablePath.Value!) { UseShellExecute = false };
        foreach (string argument in BuildArguments(connection, databaseName))
            startInfo.ArgumentList.Add(argument);
        Process.Start(startInfo);
    }

    /// <summary>
    ///     Command line of Management Studio: server (with instance), database, and either Windows
    ///     authentication or the SQL login.
    /// </summary>
    public static string[] BuildArguments(SQLServerConnection connection, string? databaseName)
    {
        string server = string.IsNullOrWhiteSpace(connection.InstanceName)
            ? connection.ServerAdress
            : connection.ServerAdress + "\\" + connection.InstanceName;
        var arguments = new System.Collections.Generic.List<string> { "-S", server };
        if (!string.IsNullOrWhiteSpace(databaseName))
            arguments.AddRange(new[] { "-d", databaseName });
        if (connection.IntegratedSecurity)
            arguments.Add("-E");
        else
            arguments.AddRange(new[] { "-U", connection.SqlUsername });
        return arguments.ToArray();
    }

    private static string? FindExecutable()
    {
        if (!OperatingSystem.IsWindows())
            return null;

        string[] roots =
        {
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
        };
        // "Microsoft SQL Server Management Studio 21" ... "18", the unversioned folder, then
        // "Microsoft SQL Server"; folders the user may not read are skipped.
        var options = new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true };
        return roots
            .Where(root => !string.IsNullOrEmpty(root) && Directory.Exists(root))
            .SelectMany(root => Directory.EnumerateDirectories(root, "Microsoft SQL Server*"))
            .OrderByDescending(folder => Path.GetFileName(folder), StringComparer.OrdinalIgnoreCase)
            .SelectMany(folder => Directory.EnumerateFiles(folder, "ssms.exe", options).OrderByDescending(path => path, StringComparer.OrdinalIgnoreCase))
            .FirstOrDefault();
    }
}
