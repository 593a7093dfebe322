/*
 * Holds one saved server configuration (its name, target server, Windows credentials, backup
 * destination paths, network locations, SQL Server connections and e-mail defaults) and raises
 * PropertyChanged when a setter changes a value, so bound views can refresh. The Windows password
 * is kept only in encrypted form, and that encrypted form is what gets serialized. The plain
 * password property encrypts or decrypts on each access. Runtime-only data, such as the task
 * status copied in by SetStatus and the ServerPaths list, is excluded from XML and JSON.
 * GetDestinationPathById searches both the saved and the runtime path lists, and CreateCopy gives
 * the instance and its paths and connections new identifiers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using ZENSANIA.Cryptor;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Properties;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    [Serializable]
    public class Configuration : INotifyPropertyChanged
    {
        private string _name;
        private bool _isLocalHost;
        private string _serverAdress;
        private string _windowsUsername;
        private DestinationPath _temPath;
        private List<DestinationPath> _destinationPaths;
        private ObservableCollection<SQLServerConnection> _sqlServerConnections;
        private List<string> _defaultEmailAdresses;
        private Email.EmailServerSetting _emailServerSetting;
        private List<NetworkLocation> _networkLocations;

        public Guid Id { get; set; }

        public string Name
        {
            get => _name;
            set
            {
                if (value == _name)
                {
                    return;
                }

                _name = value;
                OnPropertyChanged();
            }
        }

        public bool IsLocalHost
        {
            get => _isLocalHost;
            set
            {
                if (value == _isLocalHost)
                {
                    return;
                }

                _isLocalHost = value;
                OnPropertyChanged();
            }
        }

        public string ServerAdress
        {
            get => _serverAdress;
            set
            {
                if (value == _serverAdress)
                {
                    return;
                }

                _serverAdress = value;
                OnPropertyChanged();
            }
        }

        public string WindowsUsername
        {
            get => _windowsUsername;
            set
            {
                if (value == _windowsUsername)
                {
                    return;
                }

                _windowsUsername = value;
                OnPropertyChanged();
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public string WindowsPassword
        {
            // Decrypts on every read and caches nothing, so EncryptedWindowsPasword is the only
            // stored source of the password.
            get => PasswordCryptor.Decrypt(EncryptedWindowsPasword);
            // Unlike the other setters, this one has no equality check, so assigning the same
            // password encrypts it again and still raises PropertyChanged.
            set
            {
                EncryptedWindowsPasword = PasswordCryptor.Encrypt(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This is the persisted form of the password. Setting it directly raises no change
        /// notification.
        /// </summary>
        public string EncryptedWindowsPasword { get; set; }

        public DestinationPath TemPath
        {
            get => _temPath;
            set
            {
                // DestinationPath defines no Equals override, so this compares references. A
                // different instance with identical content still counts as a change.
                if (Equals(value, _temPath))
                {
                    return;
                }

                _temPath = value;
                OnPropertyChanged();
            }
        }

        public List<DestinationPath> DestinationPaths
        {
            get => _destinationPaths;
            set
            {
                if (Equals(value, _destinationPaths))
                {
                    return;
                }

                _destinationPaths = value;
                OnPropertyChanged();
            }
        }

        public List<NetworkLocation> NetworkLocations
        {
            get => _networkLocations;
            set
            {
                if (ReferenceEquals(_networkLocations, value))
                {
                    return;
                }

                _networkLocations = value;
                OnPropertyChanged();
            }
        }


        public ObservableCollection<SQLServerConnection> SQLServerConnections
        {
            get => _sqlServerConnections;
            set
            {
                if (Equals(value, _sqlServerConnections))
                {
                    return;
                }

                _sqlServerConnections = value;
                if (_sqlServerConnections is not null)
                {
                    // Reports any add or remove, and any property change of an item present at
                    // assignment, as a change of SQLServerConnections itself. Items added later
                    // report only through CollectionChanged.
                    _sqlServerConnections.CollectionChanged += (sender, args) => { OnPropertyChanged(nameof(SQLServerConnections)); };
                    foreach (SQLServerConnection item in _sqlServerConnections)
                    {
                        item.PropertyChanged += (sender, args) => { OnPropertyChanged(nameof(SQLServerConnections)); };
                    }
                }

                OnPropertyChanged();
            }
        }

        public List<string> DefaultEmailAdresses
        {
            get => _defaultEmailAdresses;
            set
            {
                if (ReferenceEquals(value, _defaultEmailAdresses))
                {
                    return;
                }

                _defaultEmailAdresses = value;
                OnPropertyChanged();
            }
        }

        public Email.EmailServerSetting EmailServerSetting
        {
            get => _emailServerSetting;
            set
            {
                if (Equals(value, _emailServerSetting))
                {
                    return;
                }

                _emailServerSetting = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Not persisted. It is filled at runtime and searched by GetDestinationPathById after
        /// DestinationPaths.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public List<DestinationPath> ServerPaths { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public bool? IsReachable { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public ITask ActiveTask { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public List<ITask> TaskWaiting { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public List<ITask> TaskFinished { get; set; }

        /// <summary>
        /// Keeps the event's delegate field out of binary serialization, so subscribers are not
        /// serialized along with the configuration.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the setters call this without
        /// an argument.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public Configuration()
        {
            Id = Guid.NewGuid();
            // Assigning through the properties wires the SQLServerConnections collection handler
            // from the start. DefaultEmailAdresses, TemPath and EmailServerSetting stay null.
            DestinationPaths = [];
            NetworkLocations = [];
            SQLServerConnections = [];
        }

        public void SetStatus(ConfigurationWorkerStatus serverStatus)
        {
            ActiveTask = serverStatus.ActiveTask;
            // A null list on the status stays null here. Each non-null list is converted element
            // by element into a new ITask list.
            TaskWaiting = serverStatus.TaskWaiting?.Cast<ITask>()?.ToList();
            TaskFinished = serverStatus.TaskFinished?.Cast<ITask>().ToList();
        }

        public DestinationPath GetDestinationPathById(Guid? destinationPathId)
        {
            // Comparing a Guid with a null Guid? is always false, so a null id returns null. If an
            // id appears in both lists, the DestinationPaths entry wins.
            if (DestinationPaths is not null && DestinationPaths.Any(x => x.Id == destinationPathId))
            {
                return DestinationPaths.FirstOrDefault(x => x.Id == destinationPathId);
            }

            if (ServerPaths is not null && ServerPaths.Any(x => x.Id == destinationPathId))
            {
                return ServerPaths.FirstOrDefault(x => x.Id == destinationPathId);
            }

            return null;
        }

        /// <summary>
        /// Erstellt eine Kopie der Konfiguration
        /// </summary>
        public void CreateCopy()
        {
            // Changes this instance in place rather than returning a new object, and needs
            // SQLServerConnections and DestinationPaths to be non-null. A name "Prod" becomes
            // "Prod (Copy)", and a second call gives "Prod (Copy) (Copy)". NetworkLocations and
            // TemPath keep their ids.
            Id = Guid.NewGuid();
            Name += " (Copy)";

            foreach (SQLServerConnection sqlServerCon in SQLServerConnections)
            {
                sqlServerCon.Id = Guid.NewGuid();
            }

            DestinationPaths.ForEach(x => x.Id = Guid.NewGuid());
        }
    }
}
