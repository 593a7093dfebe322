namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Progress report with optional text and a translation term; Order fixes the member order in
    /// the contract.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProgressUpdate
    {
        [DataMember(Order = 10)]
        public string DetailedMessage { get; set; }

        [DataMember(Order = 20)]
        public string Message { get; set; }

        /// <summary>
        /// Defaults to -1 unless the progress constructor sets it; that constructor also accepts
        /// null.
        /// </summary>
        [DataMember(Order = 30)]
        public int? Progress { get; set; } = -1;

        [DataMember(Order = 40)]
        public TranslationTerm TranslationTerm { get; set; }

        public ProgressUpdate(int? progress, string message = null, string detailedMessage = null)
        {
            Progress = progress;
            Message = message;
            DetailedMessage = detailedMessage;
        }

        /// <summary>
        /// Leaves Progress at -1.
        /// </summary>
        public ProgressUpdate(string message = null, string detailedMessage = null)
        {
            Message = message;
            DetailedMessage = detailedMessage;
        }
    }
}
