using System.Windows;
using Dapper;
using ExchangeAdministration.Helpers;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Mvvm;
using Microsoft.Data.SqlClient;
using ExchangeAdministration.Common;

namespace ExchangeAdministration.CustomControls;

public partial class ZensaniaUserRightsControl
{
}
