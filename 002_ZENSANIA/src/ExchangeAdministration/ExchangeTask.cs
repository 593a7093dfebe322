/*
 * Declares ExchangeTask, a view model derived from ViewModelBase. Its body adds no members, so all
 * of its behavior is inherited from that base class.
 */
using Dapper;
using DrivetoDriveControl;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Logging;
using ZENSANIA.DatabaseManager.Mvvm.ViewModels;
using ExchangeAdministration.CustomControls;
using ExchangeAdministration.Helpers;
using ExchangeAdministration.Model;

namespace ExchangeAdministration;

public class ExchangeTask : ViewModelBase
{
}
