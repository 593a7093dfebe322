/*
 * Plain data holder for environment details: SQL server, database, user name, language and
 * culture. All are strings, and the empty constructor leaves them null.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class EnvironmentInformation
    {
        public string SqlServer
        {
            get;
            set;
        }

        public string Database
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string Language
        {
            get;
            set;
        }

        public string Culture
        {
            get;
            set;
        }

        public EnvironmentInformation()
        {

        }
    }
}
