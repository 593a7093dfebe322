/*
 * Carries the inputs for one import run: workbench checkout, G3 database, user, executable.
 */
using NormeRex.G3.Trolley.Services.Database;

namespace NormeRex.G3.Trolley.Services.Import;

public sealed record ImportRequest(
    string WorkbenchRepositoryPath,
    string G3DatabaseConnectionString,
    G3User SelectedG3User,
    string NormeRexExecutablePath);
