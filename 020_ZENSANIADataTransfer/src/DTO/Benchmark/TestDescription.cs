/*
 * Describes one benchmark test by name, Guid, optional integer code, sort order and short name, as
 * a data contract.
 */
namespace ZENSANIA.DataTransfer.DTO.Benchmark
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "TestDescription")]
    public class TestDescription
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int? Enum { get; set; }

        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Order { get; set; }
        
        [DataMember]
        public string ShortName { get; set; }

        /// <summary>
        /// Sets only Name, Enum and ID; Description, Order and ShortName keep their defaults (null,
        /// 0, null).
        /// </summary>
        public TestDescription(string name, int enumInt, Guid id)
        {
            Name = name;
            Enum = enumInt;
            ID = id;
        }

        /// <summary>
        /// Leaves every member at its default.
        /// </summary>
        public TestDescription()
        {
        }
    }
}
