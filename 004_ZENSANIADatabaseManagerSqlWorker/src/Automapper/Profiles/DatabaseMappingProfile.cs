/*
 * Maps an SMO Database to SqlDatabaseInfos, taking DatabaseId from ID and DefaultLanguage from the
 * language's Name. MemberList.None exempts this map from the unmapped-member check in
 * AssertConfigurationIsValid.
 */
using AutoMapper;
using ZENSANIA.DatabaseManager.Contracts.Model;
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.DatabaseManager.SqlWorker.Automapper.Profiles
{
    public class DatabaseMappingProfile : AutoMapper.Profile
    {
        public DatabaseMappingProfile() 
        {
            CreateMap< Database,SqlDatabaseInfos>(MemberList.None)
                .ForMember(x=>x.DatabaseId, y=>y.MapFrom(z=>z.ID))
                .ForMember(x=>x.DefaultLanguage,y=>y.MapFrom(z=>z.DefaultLanguage.Name));
        }
    }
}
