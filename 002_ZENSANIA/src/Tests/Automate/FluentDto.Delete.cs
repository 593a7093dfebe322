using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests.Automate;

public partial class FluentDto : IFluentDtoBase<FluentDto>
{
}
