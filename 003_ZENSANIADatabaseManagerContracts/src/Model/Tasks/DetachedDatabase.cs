/*
 * Data contracts that record detached databases, with their name, directory, data files and a
 * separate log file, plus a wrapper that carries a list of them as one serializable object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    [DataContract]
    public class DetachedDatabase
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public string DirectoryPath { get; set; }

        /// <summary>
        /// The initializer gives new objects an empty list. DataContractSerializer skips
        /// initializers when reading, so Files stays null if the element is absent.
        /// </summary>
        [DataMember(Order = 4)]
        public List<DatabaseFile> Files { get; set; } = new List<DatabaseFile>();

        [DataMember(Order = 5)]
        public DatabaseFile LogFile { get; set; }
    }

    [DataContract]
    public class DatabaseFile
    {
        [DataMember(Order = 1)]
        public string Filename { get; set; }

        [DataMember(Order = 2)]
        public string RelativePath { get; set; }

        [DataMember(Order = 3)]
        public string Path { get; set; }
    }

    [DataContract]
    public class DetachedDatabasesCollection
    {
        [DataMember(Order = 1)]
        public List<DetachedDatabase> DetachedDatabases { get; set; }

        public DetachedDatabasesCollection()
        {
        }

        public DetachedDatabasesCollection(List<DetachedDatabase> detachedDatabases)
        {
            // Keeps the caller's list reference, so later changes to that list show through here.
            DetachedDatabases = detachedDatabases;
        }
    }
}
