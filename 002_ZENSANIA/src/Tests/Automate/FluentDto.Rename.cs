using BlackPearl.Test.Win.Automate;
using BlackPearl.Test.Win.Automate.Controls;
using DrivetoDrive;
using DrivetoDrive.Test;
using DtoD_Zaldevo;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests.Automate;

public partial class FluentDto : IFluentDtoBase<FluentDto>
{
    
}
