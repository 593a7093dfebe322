/*
 * Pairs an SMO SQL Server version with its label for selection.
 */
using Microsoft.SqlServer.Management.Smo;

namespace NormeRex.G3.Trolley.ViewModels;

public sealed record SqlServerTargetOption(
    SqlServerVersion Version,
    string DisplayName);
