/*
 * Builds lists of assembly references for compiling scripts. Fixed entries are bare file names,
 * and custom entries from a script configuration are resolved to full paths either in the current
 * working directory or under the .NET shared framework folders. Runtime paths are all derived from
 * the folder of the assembly holding System.Object: with
 * "<root>/shared/Microsoft.NETCore.App/<ver>/" that folder's last name gives the version and its
 * grandparent gives the shared root. Both values are cached in static fields after first use.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using ZENSANIA.DataTransfer.Model.Scripts;

using Exception = System.Exception;

namespace ScriptingToolsAndUtilities;

public static class ScriptingImportsHelper
{
    private static string? _currentVersion;
    private static string? _dotnetSharedRoot;

    /// <summary>
    /// Computed on first read and then reused for the lifetime of the process.
    /// </summary>
    public static string CurrentVersion => _currentVersion ??= GetLocalInstalledDotnetVersion();

    /// <summary>
    /// GetDotNetSharedRoot stores its result in the field, so the runtime folder is walked only on
    /// the first call.
    /// </summary>
    public static string DotnetSharedRoot =>
        (string.IsNullOrEmpty(_dotnetSharedRoot) ? GetDotNetSharedRoot() : _dotnetSharedRoot)
        ?? throw new InvalidOperationException("Could not determine dotnet shared root");

    private static string NetCoreAppFolder =>
        Path.GetDirectoryName(typeof(object).Assembly.Location) ??
        throw new Exception("Could not determine .net core runtime path");

    public static void AddCustomImports(List<string> imports, ScriptConfiguration scriptConfiguration)
    {
        // Each entry is turned into a full path and checked. The first missing file throws
        // FileNotFoundException, and entries added before it stay in the list.
        foreach (ExternalAssembly externalAssembly in scriptConfiguration.ExternalAssemblies)
        {
            string assembly = string.Empty;

            // A location not listed here leaves the path empty, which fails the existence check
            // below and throws.
            switch (externalAssembly.AssemblyLocation)
            {
                case AssemblyLocation.LocalFolder:
                    // The name is split on spaces. If any token is the -FetchLatestVersion flag,
                    // the first token is used as a search pattern: "Foo.*.dll -FetchLatestVersion"
                    // picks the newest Foo.<version>.dll in the working directory.
                    string[] assemblyParts = externalAssembly.AssemblyName.Split(" ", StringSplitOptions.RemoveEmptyEntries);
                    if (assemblyParts.Any(item => item.Equals("-FetchLatestVersion", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        assembly = GetNewestDllName(Directory.GetCurrentDirectory(), assemblyParts.First());
                    }
                    else
                    {
                        assembly = Path.Combine(Directory.GetCurrentDirectory(), externalAssembly.AssemblyName);
                    }

                    break;

                case AssemblyLocation.MicrosoftWindowsDesktopApp:
                    // Every framework folder uses the version of the running runtime, so the same
                    // version folder has to exist under each framework that is named.
                    assembly = Path.Combine(DotnetSharedRoot, @"Microsoft.WindowsDesktop.App", CurrentVersion,
                        externalAssembly.AssemblyName);
                    break;

                case AssemblyLocation.MicrosoftAspNetCoreAll:
                    assembly = Path.Combine(DotnetSharedRoot, @"Microsoft.AspNetCore.All", CurrentVersion,
                        externalAssembly.AssemblyName);
                    break;

                case AssemblyLocation.MicrosoftAspNetCoreApp:
                    assembly = Path.Combine(DotnetSharedRoot, @"Microsoft.AspNetCore.App", CurrentVersion,
                        externalAssembly.AssemblyName);
                    break;

                case AssemblyLocation.MicrosoftNetCoreApp:
                    assembly = Path.Combine(DotnetSharedRoot, @"Microsoft.NETCore.App", CurrentVersion,
                        externalAssembly.AssemblyName);
                    break;
            }

            if (!File.Exists(assembly))
            {
                throw new FileNotFoundException("Missing external assemblies:\n" + assembly + "\nCheck content of script.json.");
            }

            imports.Add(assembly);
        }
    }

    public static void AddImports(List<string> imports) => AddStaticImports(imports);

    /// <summary>
    /// With a runtime folder ending in "Microsoft.NETCore.App/&lt;ver&gt;", this returns
    /// "&lt;ver&gt;".
    /// </summary>
    public static string GetLocalInstalledDotnetVersion() =>
        NetCoreAppFolder
            .Split(Path.DirectorySeparatorChar, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Last() ??
        "n/a";

    /// <summary>
    /// Entries are plain file names without folders, unlike the full paths that AddCustomImports
    /// and AddMsCoreLibs add.
    /// </summary>
    private static void AddStaticImports(List<string> imports)
    {
        imports.Add("Microsoft.EntityFrameworkCore.SqlServer.dll");
        imports.Add("Microsoft.EntityFrameworkCore.Relational.dll");
        imports.Add("Microsoft.EntityFrameworkCore.Proxies.dll");
        imports.Add("Microsoft.EntityFrameworkCore.dll");
        imports.Add("Microsoft.EntityFrameworkCore.Abstractions.dll");
        imports.Add("Z.EntityFramework.Extensions.EFCore.dll");
        imports.Add("Microsoft.Data.SqlClient.dll");

        imports.Add("NorvoZo.dll");
        imports.Add("NorvoZo.Server.dll");
        imports.Add("Aspose.Words.dll");
        imports.Add("MoreLinq.dll");
        imports.Add("CustomCryptor.dll");
        imports.Add("ZENSANIA.MailSender.dll");
        imports.Add("Z.ExtensionMethods.dll");
        imports.Add("ClosedXML.dll");

        imports.Add("ZENSANIA.DataTransfer.dll");
        imports.Add("ZENSANIA.WebCommunicationHelper.dll");
        imports.Add("System.Net.Http.dll");
        imports.Add("System.Net.Primitives.dll");
        imports.Add("ZENSANIA.SerializeHelper.dll");
        imports.Add("ScriptingToolsAndUtilities.dll");

        imports.Add("Syncfusion.Compression.Portable.dll");
        imports.Add("Syncfusion.Licensing.dll");
        imports.Add("Syncfusion.Pdf.Portable.dll");
        imports.Add("Syncfusion.SkiaSharpHelper.Portable.dll");
        imports.Add("Syncfusion.XlsIO.Portable.dll");
        imports.Add("Syncfusion.XlsIORenderer.Portable.dll");
        imports.Add("Syncfusion.Markdown.dll");
        imports.Add("Microsoft.CSharp.dll");

        imports.Add("ZENSANIA.NormeRex.Server.Entities.dll");
        imports.Add("Microsoft.EntityFrameworkCore.SqlServer.dll");
        imports.Add("Microsoft.EntityFrameworkCore.Relational.dll");
        imports.Add("Microsoft.EntityFrameworkCore.Proxies.dll");
        imports.Add("Microsoft.EntityFrameworkCore.dll");
        imports.Add("Microsoft.EntityFrameworkCore.Abstractions.dll");
        imports.Add("Z.EntityFramework.Extensions.EFCore.dll");

        // ########################
        // Solution ZENSANIA.NormeRex.Server.BusinessLayer.dll
        // ########################

        imports.Add("ZENSANIA.NormeRex.Server.BusinessLayer.dll");
        imports.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.dll");
        imports.Add("ZENSANIA.NormeRex.Server.DataAccess.Persistence.dll");
        imports.Add("ZENSANIA.NormeRex.Server.DataAccess.Persistence.SqlClient.dll");
        imports.Add("ZENSANIA.NormeRex.Server.Entities.dll");
        imports.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.dll");

        imports.Add("ZENSANIA.NormeRex.Common.Security.dll");

        imports.Add("ZENSANIA.NormeRex.Common.CommonTypes.dll");

        imports.Add("ZENSANIA.NormeRex.Business.Contracts.dll");

        imports.Add("ZENSANIA.NormeRex.Common.DataTransferObjects.dll");

        imports.Add("ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.dll");

        imports.Add("ZENSANIA.SqlDataStructureHelper.dll");
    }

    public static void AddMsCoreLib(List<string> imports)
    {
        // If the folder cannot be found, nothing is added; the file's existence is not checked.
        string? assemblyPath = Path.GetDirectoryName(typeof(object).GetTypeInfo().Assembly.Location);

        if (!string.IsNullOrEmpty(assemblyPath))
        {
            imports.Add(Path.Combine(assemblyPath, "mscorlib.dll"));
        }
    }

    public static void AddMsCoreLibs(List<string> imports, bool includeSysTemPrivateCorelib = true)
    {
        AddMsCoreLib(imports);

        if (includeSysTemPrivateCorelib)
        {
            // typeof(object) lives in the core library, so this adds that assembly's own path when
            // the flag is left at its default of true.
            imports.Add(typeof(object).GetTypeInfo().Assembly.Location);
        }

        // Adds the assemblies that define Uri and IQueryable<>, whichever files those are in the
        // running runtime.
        imports.Add(typeof(Uri).GetTypeInfo().Assembly.Location);
        imports.Add(typeof(IQueryable<>).GetTypeInfo().Assembly.Location);
    }

    private static string? GetDotNetSharedRoot()
    {
        string? windowsDesktopFolder = Path.GetDirectoryName(typeof(object).Assembly.Location);
        // Goes up two levels, from the version folder through the framework folder to the shared
        // root.
        string? sharedRoot = string.IsNullOrEmpty(windowsDesktopFolder)
            ? null
            : Directory.GetParent(windowsDesktopFolder)?.Parent
                ?.FullName;

        if (sharedRoot == null)
        {
            throw new Exception("Could not determine .net core runtime path parent folder");
        }

        _dotnetSharedRoot = sharedRoot;

        return _dotnetSharedRoot;
    }

    /// <summary>
    /// The pattern must contain a star with text on both sides, since both parts are indexed. Names
    /// are ordered by the numeric parts of the text replaced by the star. Throws when no file matches.
    /// </summary>
    public static string GetNewestDllName(string path, string pattern)
    {
        // Removing path.Length + 1 characters assumes each returned path starts with the given
        // path and one separator, which leaves the bare file name.
        var filteredFiles = Directory.GetFiles(path, pattern)
            .OrderBy(item => item).Select(item => item.Substring(path.Length + 1));
        string[] parts = pattern.Split("*", StringSplitOptions.RemoveEmptyEntries);
        List<string> fileNameWithoutPattern = [];

        filteredFiles.ToList().ForEach(fileName =>
        {
            // With pattern "Foo.*.dll", parts are "Foo." and ".dll". For "Foo.1.10.2.dll" this
            // gives "1.10.2.dll", and after the suffix is cut the test sees "1.10.2". Names with
            // letters in that spot are dropped.
            var versionNumber = fileName[parts[0].Length..];
            if (Regex.IsMatch(versionNumber[..^parts[1].Length], "^[0-9.]+$"))
            {
                fileNameWithoutPattern.Add(fileName);
            }
        });
        // Sorting by the version part with CompareVersionText makes Last the highest version, so
        // "1.10" wins over "1.9".
        return Path.Combine(path, fileNameWithoutPattern
            .OrderBy(fileName => fileName[parts[0].Length..^parts[1].Length], Comparer<string>.Create(CompareVersionText))
            .Last());
    }

    /// <summary>
    /// Compares dot-separated numbers one segment at a time without parsing. Leading zeros are
    /// trimmed, a longer digit string is larger, and equal lengths are compared ordinally. For
    /// "1.10" against "1.9", the second segments "10" and "9" differ in length, so the result is
    /// positive. A missing segment counts as empty, so "1.2" is less than "1.2.1" but equals
    /// "1.2.0", because "0" trims to empty.
    /// </summary>
    private static int CompareVersionText(string left, string right)
    {
        string[] leftParts = left.Split('.');
        string[] rightParts = right.Split('.');
        for (int i = 0; i < Math.Max(leftParts.Length, rightParts.Length); i++)
        {
            string a = i < leftParts.Length ? leftParts[i].TrimStart('0') : string.Empty;
            string b = i < rightParts.Length ? rightParts[i].TrimStart('0') : string.Empty;
            int result = a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
            if (result != 0)
            {
                return result;
            }
        }

        return 0;
    }
}
