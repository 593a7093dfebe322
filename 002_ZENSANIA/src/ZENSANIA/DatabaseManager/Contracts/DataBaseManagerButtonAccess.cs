/*
 * Declares the static class DataBaseManagerButtonAccess in the contracts namespace; its body
 * declares no members.
 */
using System.Collections.Concurrent;
using ZENSANIA.DatabaseManager.Contracts.Interfaces.Depricated;
using ZENSANIA.DatabaseManager.Contracts.Model.UserRights;
using ZENSANIA.DatabaseManager.Contracts.Model.UserRights.Service;

namespace ZENSANIA.DatabaseManager.Contracts;

public static class DataBaseManagerButtonAccess
{
}
