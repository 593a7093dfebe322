/*
 * Issues signed licence tokens with an RSA key pair generated when the class loads, then validates
 * them for one customer and program version. LicenseValidator collects the tokens and refuses
 * expired ones, ones for another customer, ones whose version range excludes its version, and ones
 * signed by another key. It answers feature, amount and payload questions over the tokens it
 * accepted, and reports refusals through the error callback into _errors.
 */
using System.Security.Cryptography;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.License;
using ZENSANIA.Licensing;
using ZENSANIA.Licensing.Model;

namespace Backend.Tests.Part019
{
    /// <summary>
    /// Issues tokens with a key pair made at run time and checks them through LicenseValidator.
    /// </summary>
    public class LicensingTests
    {
        private static readonly RSA Key = RSA.Create(2048);
        private static readonly string PublicKey = Convert.ToBase64String(Key.ExportRSAPublicKey());
        /// <summary>
        /// Each test gets its own list, because xUnit creates a new instance for each test.
        /// </summary>
        private readonly List<Error> _errors = new();

        private static string Issue(string customer = "C-1", string maxVersion = "2.0", string minVersion = "1.0",
            DateTime? validTo = null, LicenseType type = LicenseType.LBG3, int amount = 1, RSA key = null)
        {
            var result = new LicenseIssuer(Convert.ToBase64String((key ?? Key).ExportRSAPrivateKey())).IssueToken(new License
            {
                Amount = amount, CustomerID = customer, MaxVersion = maxVersion, MinVersion = minVersion, Type = type,
                ValidTo = validTo, Payload = $"seats:{amount}"
            });
            Assert.True(result.Successful);
            return result.Value;
        }

        private LicenseValidator Validator(string version = "1.5", params string[] tokens)
        {
            // The customer id is lower-case while tokens use C-1, so the customer match ignores
            // case.
            var validator = new LicenseValidator("c-1", version, PublicKey, _errors.Add);
            validator.AddTokens(tokens);
            return validator;
        }

        [Fact]
        public void Issued_licences_validate_and_answer_feature_questions()
        {
            // Version 2.0 equals MaxVersion, so the upper bound is inclusive. AmountOf sums the
            // two LBG3 tokens: 5 + 3 = 8.
            var validator = Validator("2.0", Issue(amount: 5), Issue(amount: 3), Issue(type: LicenseType.LBG3Admin, validTo: DateTime.UtcNow.AddDays(30)));

            // A null result means no error.
            Assert.Null(validator.HasValidLicense());
            Assert.True(validator.IsLicensed(LicenseType.LBG3Admin).Value);
            Assert.False(validator.IsLicensed(LicenseType.LBG3ReadOnly).Value);
            Assert.Equal(8, validator.AmountOf(LicenseType.LBG3).Value);
            Assert.Equal(new[] { "seats:5", "seats:3" }, validator.GetPayloads(LicenseType.LBG3).Value);
            Assert.Empty(_errors);
        }

        [Fact]
        public void Expired_foreign_wrong_version_and_wrongly_signed_licences_are_refused()
        {
            var refused = new[]
            {
                Validator("1.5", Issue(validTo: DateTime.UtcNow.AddHours(-1))),
                Validator("1.5", Issue(customer: "C-2")),
                Validator("2.1", Issue()),
                Validator("0.9", Issue()),
                Validator("1.5", Issue(key: RSA.Create(2048)))
            };

            foreach (var validator in refused)
            {
                Assert.Equal("NoValidLicense", validator.HasValidLicense()?.ShortMessage);
                Assert.False(validator.IsLicensed(LicenseType.LBG3).Successful);
                Assert.Equal(0, validator.AmountOf(LicenseType.LBG3).Value);
            }

            Assert.NotEmpty(_errors);
            // With no tokens at all the error is NoLicenseFound, while tokens that are all refused
            // give NoValidLicense.
            Assert.Equal("NoLicenseFound", Validator().HasValidLicense()?.ShortMessage);
        }
    }
}
