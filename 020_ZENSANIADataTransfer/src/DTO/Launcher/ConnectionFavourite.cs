namespace ZENSANIA.DataTransfer.DTO.Launcher
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A saved connection to one database on one SQL Server, as the installer and the benchmark read it.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = nameof(ConnectionFavourite))]
    public class ConnectionFavourite
    {
        [DataMember]
        public SqlServerFavourite SqlServer { get; set; } = new();

        [DataMember]
        public DatabaseFavourite Database { get; set; } = new();
    }

    /// <summary>
    /// The server part of a connection favourite; Server is the host, Instance the optional named instance.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = nameof(ConnectionFavourite))]
    public class SqlServerFavourite
    {
        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public string Server { get; set; }

        [DataMember]
        public string Instance { get; set; }

        [DataMember]
        public bool IsLocal { get; set; }

        [DataMember]
        public SqlAuthenticationFavourite Authentication { get; set; } = new();
    }

    /// <summary>
    /// How to log in; the password is kept encrypted.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = nameof(ConnectionFavourite))]
    public class SqlAuthenticationFavourite
    {
        [DataMember]
        public bool IntegratedSecurity { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string EncryptedPassword { get; set; }
    }

    /// <summary>
    /// The database part of a connection favourite.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = nameof(ConnectionFavourite))]
    public class DatabaseFavourite
    {
        [DataMember]
        public string DatabaseName { get; set; }
    }
}
