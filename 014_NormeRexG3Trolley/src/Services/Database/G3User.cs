/*
 * Database user chosen for sign-in, holding its id and login name.
 */
namespace NormeRex.G3.Trolley.Services.Database;

public sealed record G3User(Guid UserId, string LoginName);
