using BlackPearl.Test.Win.Automate.Controls;
using ConsoleLogger;
using DrivetoDrive;
using DrivetoDrive.Test;
using DrivetoDrive.Views;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.FileManagementHelper;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests.Automate;

/// <summary>
/// Die FluentDto-Klasse ist eine experimentelle Testklasse, die dazu verwendet wird, Tests gegen die DtoD-Anwendung auszuführen.
/// </summary>
public partial class FluentDto : IFluentDtoBase<FluentDto>
{
}
