using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Repraesentiert eine gespeicherte SQL-Vorlage als DCS- und JSON-faehigen Transportobjekt.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ScriptTemplate
    {
        [DataMember]
        public DateTime CreatedAt { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Query { get; set; }

        [DataMember]
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// For serializers. Id and both timestamps keep their defaults until set.
        /// </summary>
        public ScriptTemplate()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Skriptvorlage mit vorhandenen Metadaten.
        /// </summary>
        /// <param name="id">Persistenter Vorlagen-Identifikator.</param>
        /// <param name="name">Anzeigename der Vorlage.</param>
        /// <param name="query">SQL-Text der Vorlage.</param>
        /// <param name="createdAt">Anlagezeitpunkt in UTC.</param>
        /// <param name="updatedAt">Letzter Aenderungszeitpunkt in UTC.</param>
        public ScriptTemplate(Guid id, string name, string query, DateTime createdAt, DateTime updatedAt)
        {
            // Values are stored as given, and the timestamps are not converted to UTC here.
            Id = id;
            Name = name;
            Query = query;
            CreatedAt = createdAt;
            UpdatedAt = updatedAt;
        }

        /// <summary>
        /// Aktualisiert den Aenderungszeitpunkt auf den aktuellen UTC-Wert.
        /// </summary>
        public void Touch()
        {
            // Only UpdatedAt moves forward, while CreatedAt keeps its original value.
            UpdatedAt = DateTime.UtcNow;
        }
    }
}
