namespace ZENSANIA.DataTransfer.Enums
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Setup variants. ExistingDatabase is 0 and therefore the default.
    /// </summary>
    [DataContract]
    public enum InstallationMode
    {
        [EnumMember]
        ExistingDatabase = 0,     // Install on an existing data database

        [EnumMember]
        InstallDatabaseExistingServer = 1, // Install new database on an existing server

        [EnumMember]
        InstallDatabaseAndServer = 2,  // Install database and server

        [EnumMember]
        NoDatabaseConfiguration = 3,  // Application without a database

        [EnumMember]
        InstallTravelMode = 4,
    }
}
