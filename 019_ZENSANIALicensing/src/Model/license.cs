/*
 * Carries license data that LicenseIssuer writes into token claims and LicenseValidator reads
 * back. Members marked required must be set in every object initializer.
 */
using System.Runtime.Serialization;
using ZENSANIA.DataTransfer.DTO.License;

namespace ZENSANIA.Licensing.Model;

[Serializable]
public class License
{
    /// <summary>
    /// Summed per feature type by LicenseValidator.AmountOf.
    /// </summary>
    public required int Amount { get; set; }
    /// <summary>
    /// Unique identifier for licensee
    /// </summary>
    [DataMember]
    public required string CustomerID { get; set; }
    [DataMember]
    public string? LicenseID { get; set; }
    /// <summary>
    /// Upper program version bound, which the validator sets from the "to-version" claim.
    /// </summary>
    [DataMember]
    public required string MaxVersion { get; set; }
    [DataMember]
    public string? MinVersion { get; set; }
    [DataMember]
    public required LicenseType Type { get; set; }
    [DataMember]
    public DateTime? ValidFrom { get; set; }
    [DataMember]
    public DateTime? ValidTo { get; set; }
    [DataMember]
    public string? Payload { get; set; }
}
