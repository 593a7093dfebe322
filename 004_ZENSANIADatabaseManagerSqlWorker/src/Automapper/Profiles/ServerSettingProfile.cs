/*
 * AutoMapper profile that defines no maps and reports its runtime type name, ServerSettingProfile,
 * as its ProfileName.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
namespace ZENSANIA.DatabaseManager.SqlWorker.Automapper.Profiles
{
    public class ServerSettingProfile :AutoMapper.Profile
    {
        public override string ProfileName => GetType().Name;

        public ServerSettingProfile()
        {
            
        }
    }
}
