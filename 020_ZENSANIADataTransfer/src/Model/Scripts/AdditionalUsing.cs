/*
 * Name and description of one additional using. Both default to empty strings, so neither is null
 * after construction.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Model.Scripts
{
    [System.Serializable]
    public class AdditionalUsing
    {
        [DataMember]
        public string Description { get; set; } = "";

        [DataMember]
        public string Name { get; set; } = "";
    }
}
