/*
 * Declares MailEnableUserWithBadUsernameEntry, which derives from SingleNotSavedPermissionEntry
 * and adds no members of its own.
 */
using ZENSANIA.DatabaseManager.Contracts.Common;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ExchangeAdministration.Helpers.ExchangeAdmin;
using ExchangeAdministration.Helpers.PermissionEntries.Base;
using ExchangeAdministration.Properties;

namespace ExchangeAdministration.Helpers.PermissionEntries;

public class MailEnableUserWithBadUsernameEntry : SingleNotSavedPermissionEntry
{
}
