/*
 * Checks signed license tokens and answers questions about them: whether any token is valid, which
 * feature types are licensed, how much of a feature is licensed, and which payloads are present.
 * Tokens are stored as raw strings and fully validated again by ParseLicense on every query;
 * invalid ones are skipped. The signature, issuer, lifetime, audience and program version are all
 * checked. Failures are reported through the onError callback, and queries also return them
 * through Result or Error values instead of throwing.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Authentication;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.License;
using ZENSANIA.Licensing.Model;
using Microsoft.IdentityModel.Tokens;

namespace ZENSANIA.Licensing;

public class LicenseValidator
{
    private readonly string _customerId;
    private readonly string _programVersion;
    private readonly string _publicKey;
    private readonly Action<Error> _onError;
    /// <summary>
    /// Holds distinct token strings, so adding the same token twice does not count its amount
    /// twice.
    /// </summary>
    private readonly HashSet<string> _tokens = new();

    /// <summary>
    /// Expects base64 of a PKCS#1 RSAPublicKey structure, matching the issuer's private key format.
    /// </summary>
    private static SecurityKey GetRsa(string key)
    {
        var rsa = System.Security.Cryptography.RSA.Create();
        rsa.ImportRSAPublicKey(Convert.FromBase64String(key), out _);
        return new RsaSecurityKey(rsa);
    }

    private Result<License> ParseLicense(string token)
    {
        try
        {
            var jwtTokenHandler = new JwtSecurityTokenHandler();
            var tokenValidationParameters = new TokenValidationParameters()
            {
                IssuerSigningKey = GetRsa(_publicKey),
                ValidIssuer = "ZENSANIA",
                RequireSignedTokens = true,
                ValidateLifetime = true,
                ValidateAudience = true,
                ValidateIssuer = true,
                AudienceValidator = (audiences, securityToken, parameters) =>
                {
                    // Accepts the token if any audience is exactly "ZENSANIA" or matches this
                    // validator's customer ID, ignoring case.
                    return audiences.Any(x => x == Constants.ZENSANIA || x.Equals(_customerId, StringComparison.InvariantCultureIgnoreCase));
                }
            };
            SecurityToken validatedToken;
            try
            {
                jwtTokenHandler.ValidateToken(token, tokenValidationParameters, out validatedToken);
            }
            catch (Exception ex)
            {
                // The exception thrown next is also caught by the outer handler and reported again
                // through _onError.
                _onError(new Error(ex, false, null));
                throw new InvalidCredentialException("License token is invalid. " + ex.Message);
            }
            if (validatedToken is not JwtSecurityToken jwtToken)
            {
                _onError(new Error("License token is invalid"));
                throw new InvalidCredentialException("License token is invalid.");
            }
            // Falls back to a claim named "form-version" when no "from-version" claim exists.
            string? from = jwtToken.Claims.FirstOrDefault(x => x.Type == "from-version")?.Value ?? jwtToken.Claims.FirstOrDefault(x => x.Type == "form-version")?.Value;
            string? to = jwtToken.Claims.FirstOrDefault(x => x.Type == "to-version")?.Value;
            if (from == "99.99.99.999")
            {
                from = "99.99.99.99";
            }
            if (to == "99.99.99.999")
            {
                to = "99.99.99.99";
            }
            // Example: with from "2.0" and program version "1.5", 2.0 > 1.5 rejects the token. A
            // version string that Version.Parse cannot read throws and ends as an error result.
            if (from != null && Version.Parse(from) > Version.Parse(_programVersion))
            {
                throw new InvalidCredentialException("License token is invalid.\nLicense is not valid for this program version.");
            }
            if (to != null && Version.Parse(to) < Version.Parse(_programVersion))
            {
                throw new InvalidCredentialException("License token is invalid.\nLicense is not valid for this program version.");
            }

            // The first audience is used as the customer ID, even when the audience that passed
            // validation was "ZENSANIA".
            string? customerId = jwtToken.Audiences.FirstOrDefault();
            if (customerId == null)
            {
                throw new InvalidCredentialException("License token is invalid.\nLicense not issued for a customer.");
            }
            var license = new License()
            {
                CustomerID = customerId,
                LicenseID = jwtToken.Claims.FirstOrDefault(x => x.Type == "id")?.Value,
                MaxVersion = to,
                MinVersion = from,
                Amount = int.Parse(jwtToken.Claims.FirstOrDefault(x => x.Type == "amount")?.Value ?? "0"),
                Type = (LicenseType)int.Parse(jwtToken.Claims.FirstOrDefault(x => x.Type == "type")?.Value ?? "0"),
                Payload = jwtToken.Claims.FirstOrDefault(x => x.Type == "payload")?.Value,
                ValidFrom = jwtToken.ValidFrom,
                ValidTo = jwtToken.ValidTo
            };
            return license;
        }
        catch (Exception ex)
        {
            _onError(new Error(ex, false, null));
            return ex;
        }
    }

    public LicenseValidator(string customerId, string programVersion, string publicKey, Action<Error> onError)
    {
        _customerId = customerId;
        _programVersion = programVersion;
        _publicKey = publicKey;
        _onError = onError;
    }

    /// <summary>
    /// Unlike AddTokens, this adds empty or whitespace strings as given.
    /// </summary>
    public void AddToken(string token)
    {
        _tokens.Add(token);
    }

    public void AddTokens(IEnumerable<string>? tokens)
    {
        if (tokens == null)
        {
            return;
        }
        foreach (var token in tokens)
        {
            if (!string.IsNullOrWhiteSpace(token))
            {
                _tokens.Add(token);
            }
        }
    }

    /// <summary>
    /// Sums the amounts of all valid tokens of the given type. Example: two valid tokens of that
    /// type with amounts 5 and 3 give 8.
    /// </summary>
    public Result<int> AmountOf(LicenseType feature)
    {
        try
        {
            int num = 0;
            foreach (var token in _tokens)
            {
                var (error, license) = ParseLicense(token);
                if (error == null && license.Type == feature)
                {
                    num += license.Amount;
                }
            }
            return num;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// With no feature given, payloads from every valid token are returned; tokens without a
    /// payload add nothing.
    /// </summary>
    public Result<List<string>> GetPayloads(LicenseType? feature = null)
    {
        try
        {
            List<string> payloads = new();
            foreach (var token in _tokens)
            {
                var (error, license) = ParseLicense(token);
                if (error == null)
                {
                    if (feature != null && license.Type != feature)
                    {
                        continue;
                    }
                    if (license.Payload != null)
                    {
                        payloads.Add(license.Payload);
                    }
                }
            }
            return payloads;
        }
        catch (Exception)
        {
            return new List<string>();
        }
    }

    /// <summary>
    /// Returns null as soon as one token parses; each failure before that is passed to _onError in
    /// addition to ParseLicense's own report.
    /// </summary>
    public Error? HasValidLicense()
    {
        if (_tokens.Count == 0)
        {
            return new Error("NoLicenseFound");
        }
        foreach (var token in _tokens)
        {
            var (error, license) = ParseLicense(token);

            if (error != null)
            {
                _onError(error);
            }
            else
            {
                return null; // No error means the license is valid
            }
        }
        return new Error("NoValidLicense");
    }

    public Result<bool> IsLicensed(LicenseType feature)
    {
        try
        {
            HashSet<LicenseType> features = new();
            foreach (var token in _tokens)
            {
                var (error, license) = ParseLicense(token);

                if (error == null)
                {
                    features.Add(license.Type);
                }
            }

            // No valid token at all is an error, unlike having valid tokens that lack the
            // requested feature, which gives false.
            if (features.Count == 0)
            {
                return new Error<bool>("No valid license tokens found.");
            }
            return features.Contains(feature);
        }
        catch (Exception)
        {
            return false;
        }
    }
}
