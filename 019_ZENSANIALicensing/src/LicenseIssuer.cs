/*
 * Signs license data as an RS256 JSON Web Token. The private key is parsed from base64 on each
 * call, and each License field is written as a claim or a standard token field. Any failure, such
 * as a key that is not valid base64, is handed back as the error side of the Result and never
 * thrown.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.License;
using ZENSANIA.Licensing.Model;
using Microsoft.IdentityModel.Tokens;

namespace ZENSANIA.Licensing;

/// <summary>
/// Creates license tokens with one fixed private key and issuer name; the validator checks the same
/// issuer against the literal "ZENSANIA".
/// </summary>
public class LicenseIssuer
{
    private readonly string _issuer;
    private readonly string _privateKey;

    /// <summary>
    /// The private key is base64 of a PKCS#1 RSAPrivateKey structure, the format
    /// ImportRSAPrivateKey expects.
    /// </summary>
    public LicenseIssuer(string privateKey, string issuer = Constants.ZENSANIA)
    {
        _privateKey = privateKey;
        _issuer = issuer;
    }

    public Result<string> IssueToken(License license)
    {
        try
        {
            RSA rsa = RSA.Create();
            rsa.ImportRSAPrivateKey(Convert.FromBase64String(_privateKey), out _);
            SigningCredentials credentials = new(new RsaSecurityKey(rsa), SecurityAlgorithms.RsaSha256);
            List<Claim> claims = new();
            // The version bounds, payload and ID are written only when set, so readers find them
            // missing rather than empty; type and amount are always written.
            if (license.MinVersion != null)
            {
                claims.Add(new Claim("from-version", license.MinVersion!));
            }
            if (license.MaxVersion != null)
            {
                claims.Add(new Claim("to-version", license.MaxVersion!));
            }
            // The type is stored as its integer value, which the validator parses back into the
            // enum.
            claims.Add(new Claim("type", $"{(int)license.Type}"));
            claims.Add(new Claim("amount", $"{license.Amount}"));
            if (license.Payload != null)
            {
                claims.Add(new Claim("payload", license.Payload ?? ""));
            }
            if (license.LicenseID != null)
            {
                claims.Add(new Claim("id", license.LicenseID ?? ""));
            }

            // The customer becomes the audience, and unset validity bounds widen to the earliest
            // and latest DateTime, so the token carries no practical time limit.
            var token = new JwtSecurityToken(
                issuer: _issuer,
                audience: license.CustomerID,
                claims: claims,
                notBefore: license.ValidFrom ?? DateTime.MinValue,
                expires: license.ValidTo ?? DateTime.MaxValue,
                signingCredentials: credentials);
            return new JwtSecurityTokenHandler().WriteToken(token);
        }
        catch (Exception ex)
        {
            return ex;
        }
    }
}
