/*
 * Declares MailEnableUsersWithBadUsernameEntry, which derives from PluralNotSavedPermissionEntry
 * and adds no members, so all of its behavior comes from that base class.
 */
using ZENSANIA.DatabaseManager.Contracts.Common;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ExchangeAdministration.ViewModel.Helpers.PermissionEntries.Base;
using ExchangeAdministration.Properties;
using ExchangeAdministration.ViewModel.Helpers.ExchangeAdmin;

namespace ExchangeAdministration.ViewModel.Helpers.PermissionEntries;

public class MailEnableUsersWithBadUsernameEntry : PluralNotSavedPermissionEntry
{
}
