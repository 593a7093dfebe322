using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using ZENSANIA.Cryptor;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// One SQL Server a configuration reaches. Only the encrypted form of the password is
    /// serialized; setters raise PropertyChanged when the value changes.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SQLServerConnection : INotifyPropertyChanged
    {
        private string _name;
        private string _serverAdress;
        private string _instanceName;
        private bool _integratedSecurity;
        private bool _isOnLocalhost;
        private string _sqlUsername;
        private string _encryptedSqlPassword;

        /// <summary>
        /// Every instance starts with a fresh Id.
        /// </summary>
        public SQLServerConnection()
        {
            Id = Guid.NewGuid();
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name
        {
            get => _name;
            set => SetField(ref _name, value);
        }

        /// <summary>
        /// Server address as SqlClient's Data Source takes it ("host", "host\instance", "host,port").
        /// </summary>
        [DataMember]
        public string ServerAdress
        {
            get => _serverAdress;
            set => SetField(ref _serverAdress, value);
        }

        [DataMember]
        public string InstanceName
        {
            get => _instanceName;
            set => SetField(ref _instanceName, value);
        }

        [DataMember]
        public bool IntegratedSecurity
        {
            get => _integratedSecurity;
            set => SetField(ref _integratedSecurity, value);
        }

        [DataMember]
        public bool IsOnLocalhost
        {
            get => _isOnLocalhost;
            set => SetField(ref _isOnLocalhost, value);
        }

        [DataMember]
        public string SqlUsername
        {
            get => _sqlUsername;
            set => SetField(ref _sqlUsername, value);
        }

        /// <summary>
        /// The persisted form of the SQL password.
        /// </summary>
        [DataMember]
        public string EncryptedSqlPassword
        {
            get => _encryptedSqlPassword;
            set => SetField(ref _encryptedSqlPassword, value);
        }

        /// <summary>
        /// The plain SQL password; each read decrypts <see cref="EncryptedSqlPassword"/>.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public string SqlPassword
        {
            get => PasswordCryptor.Decrypt(EncryptedSqlPassword);
            set => EncryptedSqlPassword = PasswordCryptor.Encrypt(value);
        }

        /// <summary>
        /// NonSerialized keeps subscribers out of the serialized object graph.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// True when the server runs on this machine: marked so, or addressed as localhost, ".",
        /// "(local)", 127.0.0.1 or by this machine's name (with or without an instance).
        /// </summary>
        public bool IsLocalHost()
        {
            if (IsOnLocalhost)
            {
                return true;
            }

            var host = (ServerAdress ?? string.Empty).Split('\\', ',')[0].Trim();

            return host.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                   || host is "." or "(local)" or "127.0.0.1"
                   || host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return Name ?? ServerAdress ?? string.Empty;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
