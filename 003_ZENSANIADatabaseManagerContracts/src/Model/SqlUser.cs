using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// A login of a SQL Server.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SqlUser
    {
        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }

        public override string ToString()
        {
            return Username;
        }
    }

    /// <summary>
    /// Details of a login. The nullable flags are only read for SQL logins.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SqlUserInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public bool? IsDisabled { get; set; }

        [DataMember]
        public bool? IsLocked { get; set; }

        [DataMember]
        public bool? IsPasswordExpired { get; set; }

        [DataMember]
        public bool? PasswordExpirationEnabled { get; set; }

        [DataMember]
        public bool? PasswordPolicyEnforced { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public string LoginType { get; set; }
    }

    /// <summary>
    /// A table of a database, with record count and size when asked for.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Table
    {
        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public long Records { get; set; }

        /// <summary>
        /// Size in bytes.
        /// </summary>
        [DataMember]
        public long Size { get; set; }

        public override string ToString()
        {
            return TableName;
        }
    }

    /// <summary>
    /// A column of a table.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Column
    {
        [DataMember]
        public string ColumnName { get; set; }

        [DataMember]
        public string ColumnType { get; set; }

        [DataMember]
        public bool Nullable { get; set; }

        [DataMember]
        public bool IsPrimaryKey { get; set; }

        public override string ToString()
        {
            return ColumnName;
        }
    }

    /// <summary>
    /// A network location of a configuration.
    /// </summary>
    [Serializable]
    [DataContract]
    public class NetworkLocation
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Path { get; set; }

        public override string ToString()
        {
            return Name ?? Path;
        }
    }
}
