/*
 * Makes a given SQL login the owner of a task's database through SMO, creating the login first if
 * the server lacks it. SetOwnerForDatabase wraps the core method so any exception is logged and
 * turned into a result instead of propagating. The core hands tables, non-system stored
 * procedures, assemblies and certificates to dbo, updating the active task's percent and log as it
 * goes. It then drops any database user named after the login, creates a user for the login when
 * dbo is not mapped to it, and finally sets the owner. All steps run in that order on one Server
 * object over a new connection.
 */
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Linq;
using ZENSANIA.DatabaseManager.Contracts.Model;
using Table = Microsoft.SqlServer.Management.Smo.Table;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations
{
    public class SetDbOwnerOperation
    {
        /// <summary>
        /// Runtime that receives log lines and status text and holds the active task whose percent
        /// is updated.
        /// </summary>
        private readonly ITaskRuntime SqlWorker;

        public SetDbOwnerOperation(ITaskRuntime sqlWorker)
        {
            SqlWorker = sqlWorker;
        }

        /// <summary>
        /// Failures (also a server that can't be reached) are logged and returned like in the other
        /// operations, so the task queue goes on.
        /// </summary>
        public OperationResult SetOwnerForDatabase(SetDbOwnerTask task)
        {
            try
            {
                return SetOwnerForDatabaseCore(task);
            }
            catch (Exception ex)
            {
                SqlWorker.WriteLogLine(ex.GetAllExceptionmessages());
                return new OperationResult(ex, false);
            }
        }

        private OperationResult SetOwnerForDatabaseCore(SetDbOwnerTask task)
        {
            var sqlHelper = new SqlHelper();
            var sqlConn = sqlHelper.BuildSqlConnection(task.ServerSetting);
            // StatementTimeout is in seconds, so 43200 lets each SMO statement run for up to
            // twelve hours; the connection string comes from the task's server settings.
            var smoServer = new Server(new ServerConnection(new SqlConnection(sqlConn.ConnectionString)) { StatementTimeout = 43200 });

            // The name match uses ordinal ==, so a database whose name differs only in case is not
            // found; the method then returns a result built with false and a message, without
            // throwing.
            var sqlDatabase = (smoServer.Databases.OfType<Database>().SingleOrDefault(d => d.Name == task.DatabaseName));
            if (sqlDatabase == null)
            {
                return new OperationResult(false, "Database " + task.DatabaseName + " does not exist");
            }

            SqlWorker.SetNewStatus("Setting new database owner");
            // check if login exists in SQL server
            var sqlLogin = smoServer.Logins.OfType<Login>().SingleOrDefault(x => x.Name == task.DatabaseOwner?.Username);
            // A missing login is created as a SQL login with the task's password, with policy and
            // expiration checks off and the target database as default, and then enabled; an
            // existing login is reused and its password is left as is.
            if (sqlLogin == null)
            {
                //create SQL login
                SqlWorker.WriteLogLine("Creating Database User");
                sqlLogin = new Login(smoServer, task.DatabaseOwner?.Username)
                {
                    PasswordPolicyEnforced = false,
                    PasswordExpirationEnabled = false,
                    DefaultDatabase = task.DatabaseName,
                    LoginType = LoginType.SqlLogin
                };
                sqlLogin.Create(task.DatabaseOwner?.Password);
                sqlLogin.Enable();
            }

            SqlWorker.WriteLogLine("Assigning Tables to \"dbo\"");
            int totalTables = sqlDatabase.Tables.Count;
            int totalSps = sqlDatabase.StoredProcedures.Count;
            //Tables, StoredProcedures, Assemblies and Certificates
            int maxObjects = totalTables + totalSps + sqlDatabase.Assemblies.Count + sqlDatabase.Certificates.Count;
            // Progress is itemCnt / maxObjects * 100, taken before the increment. With 10 tables,
            // 5 procedures and no assemblies or certificates, maxObjects is 15: the first table
            // reports 0 and the tenth reports 9/15*100 = 60. When all four collections are empty,
            // no loop body runs and the division never happens.
            double itemCnt = 0;
            foreach (Table table in sqlDatabase.Tables)
            {
                table.Owner = "dbo";
                table.Alter();
                SqlWorker.ActiveTask.PercentCompleted = Convert.ToInt32((itemCnt / maxObjects * 100));
                SqlWorker.WriteLogLine($"Table {table.Name} {itemCnt}/{totalTables}");
                itemCnt++;
            }

            SqlWorker.WriteLogLine("Assigning StoredProcedures to \"dbo\"");
            foreach (StoredProcedure storedProcedure in sqlDatabase.StoredProcedures)
            {
                // System procedures keep their owner but still advance itemCnt, so the counter
                // stays in step with maxObjects, which counts them too.
                if (storedProcedure.IsSystemObject == false)
                {
                    storedProcedure.Owner = "dbo";
                    storedProcedure.Alter();
                    SqlWorker.ActiveTask.PercentCompleted = Convert.ToInt32((itemCnt / maxObjects * 100));
                    SqlWorker.WriteLogLine($"Stored procedure {storedProcedure.Name} {itemCnt}/{totalSps}");
                    itemCnt++;
                }
                else
                {
                    SqlWorker.ActiveTask.PercentCompleted = Convert.ToInt32((itemCnt / maxObjects * 100));
                    itemCnt++;
                    SqlWorker.WriteLogLine($"Skipping stored procedure {storedProcedure.Name}(Is System) {itemCnt}/{totalSps}");
                }
            }

            SqlWorker.WriteLogLine("Assigning Assemblies to \"dbo\"");
            foreach (SqlAssembly sqlAssembly in sqlDatabase.Assemblies)
            {
                sqlAssembly.Owner = "dbo";
                sqlAssembly.Alter();
                SqlWorker.ActiveTask.PercentCompleted = Convert.ToInt32((itemCnt / maxObjects * 100));
                itemCnt++;
            }

            SqlWorker.WriteLogLine("Assigning Certificates to \"dbo\"");
            foreach (Certificate cert in sqlDatabase.Certificates)
            {
                cert.Owner = "dbo";
                cert.Alter();
                SqlWorker.ActiveTask.PercentCompleted = Convert.ToInt32((itemCnt / maxObjects * 100));
                itemCnt++;
            }

            //delete existing User 
            if (sqlDatabase.Users.Contains(sqlLogin.Name))
            {
                // A user named after the login is dropped before the owner change, because SQL
                // Server won't make a login the owner while it is already a user in that database.
                // Alter and Refresh reload the users so the dbo check below sees the current
                // state.
                SqlWorker.WriteLogLine("Removing existing user " + sqlLogin.Name);
                sqlDatabase.Users[sqlLogin.Name].Drop();
                sqlDatabase.Alter();
                sqlDatabase.Refresh();
            }

            //check if already is DB owner
            if (sqlDatabase.Users["dbo"].Login != sqlLogin.Name)
            {
                //create new User
                SqlWorker.WriteLogLine("Assigning Database " + sqlDatabase.Name + " to user " + sqlLogin.Name);
                // Runs only when dbo is not already mapped to the login; the new user is tied to
                // the login by name.
                var sqlUser = new User(sqlDatabase, sqlLogin.Name)
                {
                    Login = sqlLogin.Name,
                    UserType = UserType.SqlLogin
                };
                sqlUser.Create();
                sqlDatabase.Alter();
            }

            //Set new db owner
            SqlWorker.WriteLogLine("Setting User " + sqlLogin.Name + " as database owner");
            // The true argument lets SMO override a user mapping the login already has before it
            // becomes dbo; Alter sends the change.
            sqlDatabase.SetOwner(sqlLogin.Name, true);
            sqlDatabase.Alter();

            // Reached only when every step succeeds; any SMO error along the way lands in the
            // catch of SetOwnerForDatabase.
            return new OperationResult();
        }
    }
}
