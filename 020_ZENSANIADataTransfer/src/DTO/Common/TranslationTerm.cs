/*
 * A translation key with its format arguments; Order 10 and 20 serialize Args before Term.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class TranslationTerm
    {
        [DataMember(Order = 10)]
        public object[] Args { get; set; }

        [DataMember(Order = 20)]
        public string Term { get; set; }

        /// <summary>
        /// Stores the given array reference as is.
        /// </summary>
        public TranslationTerm(string term, object[] args)
        {
            Term = term;
            Args = args;
        }

        public TranslationTerm()
        {
        }
    }
}
