/*
 * AutoMapper profile that defines no maps but is still loaded by Map's assembly scan.
 */
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.DatabaseManager.SqlWorker.Automapper.Profiles;
public class CommonMappingProfile : AutoMapper.Profile
{
    public CommonMappingProfile()
    {

    }
}
