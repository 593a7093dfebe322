/*
 * Builds a licence usage report for one customer and date range from the database behind _entity.
 * GetReport runs the steps in a fixed order and stops at the first failed OperationResult:
 * SetCustomerId, then GetAllUsers, then AnalyzeLogins, then GetUsingsFromDataBase. GetAllUsers
 * must run before AnalyzeLogins, because it fills the per-user dictionaries that AnalyzeLogins
 * indexes by user id. AnalyzeLogins checks each user's login rows as a hash chain seeded by Salt,
 * through VerifyLogins. It then keeps only the usings inside ProgramVariables.StartDate..EndDate.
 */
using System.Globalization;
using ZENSANIA.Cryptor;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.UsingAnalyser;
using ZENSANIA.DataTransfer.Enums;
using LBAnalyzer.Data;
using LBAnalyzerEFCore;
using Microsoft.EntityFrameworkCore;
using NLog;
using LbUser = ZENSANIA.DataTransfer.DTO.UsingAnalyser.LbUser;

namespace LBAnalyzer.Helper;

public partial class AnalyzeHelper
{
    /// <summary>
    /// Static, so every AnalyzeHelper shares one context, and constructing another instance
    /// replaces it for all of them.
    /// </summary>
    private static LbEntity? _entity;
    private const string Salt = "YOUR_SALT_HERE";
    /// <summary>
    /// Built by GetAllUsers with the same user id keys as _lbUserUsings, each starting with an
    /// empty list.
    /// </summary>
    Dictionary<Guid, List<DatabaseUsing>> _databaseUsage;
    Dictionary<Guid,ZENSANIA.DataTransfer.DTO.UsingAnalyser.LbUser>? _lbUsers;
    Dictionary<Guid,LbUserUsing> _lbUserUsings;
    public AnalyzeHelper()
    {
        var options = new DbContextOptionsBuilder<LbEntity>()
            .UseSqlServer(ProgramVariables.ConnectionString)
            .Options;
        
        _entity = new LbEntity(options);
        _lbUsers = new Dictionary<Guid, LbUser>();
        _lbUserUsings = new Dictionary<Guid, LbUserUsing>();
        _databaseUsage = new Dictionary<Guid, List<DatabaseUsing>>();
    }

    /// <summary>
    /// Reads from the given context instead of the SQL Server named by ProgramVariables.
    /// </summary>
    internal AnalyzeHelper(LbEntity entity)
    {
        _entity = entity;
        _lbUsers = new Dictionary<Guid, LbUser>();
        _lbUserUsings = new Dictionary<Guid, LbUserUsing>();
        _databaseUsage = new Dictionary<Guid, List<DatabaseUsing>>();
    }

    /// <summary>
    /// Analysiert die Lizenzbenutzung und gibt das Ergebnis zurück
    /// </summary>
    /// <param name="report"></param>
    /// <returns></returns>
    public ZENSANIA.DataTransfer.DTO.Common.OperationResult GetReport(out LbUsingReport? report)
    {
        // Stays null on any failure, so callers only read it after a successful result.
        report = null;
        var res = SetCustomerId();
        if (!res.Successful)
        {
            return res;
        } 
        res = GetAllUsers();
        if (!res.Successful)
        {
            return res;
        } 
        res = AnalyzeLogins();
        if (!res.Successful)
        {
            return res;
        } 
        res = GetUsingsFromDataBase();
        if (!res.Successful)
        {
            return res;
        } 
        ProgramVariables.Logger.Info("Generating Report");
        
        report = new LbUsingReport()
        {
            FromDate = ProgramVariables.StartDate,
            ToDate = ProgramVariables.EndDate,
            Usings = _lbUserUsings.Values.ToList(),
            LbCustomerId = ProgramVariables.CustomerId
        };
    
        return new OperationResult();
    }
    
    /// <summary>
    /// Analysiert die Logins der Benutzer und verifiziert die Integrität der Login-Ergebnisse
    /// </summary>
    /// <returns>Operation-Ergebnis mit Erfolgsstatus und möglichen Fehlermeldungen</returns>
    private ZENSANIA.DataTransfer.DTO.Common.OperationResult AnalyzeLogins()
    {
        // Iterate through all users that GetAllUsers reported (the empty id is left out there too)
        try
        {
            // Uses the same empty-id filter as GetAllUsers, so every user found here should have
            // an entry in _lbUserUsings. A user missing from the dictionary throws, and the catch
            // turns that into a failed result for the whole analysis.
            foreach (var user in _entity.SYS_BENUTZER.Where(x => x.SYS_BENUTZER_ID != Guid.Empty).Include(x => x.SYS_BENUTZER_LOGINs).AsQueryable())
            {
                var logins = user.SYS_BENUTZER_LOGINs;
                if (logins == null) continue;
                if (!logins.Any()) continue;
                var verifyResult = VerifyLogins(user.SYS_BENUTZER_LOGINs.ToList(),user, out var loginTableIntegrityCheckResult,
                    out var singleLbUsing);
                // A failed check is only logged, not returned. Whatever usings were collected
                // before the failure are still added below.
                if (!verifyResult.Successful)
                {
                    if (verifyResult.GetException() != null)
                    {
                        ProgramVariables.Logger.Fatal(verifyResult.GetException());
                    }
                    else ProgramVariables.Logger.Warn(verifyResult.ShortMessage);
                } 
                // The date filter comes after verification because each login's hash is salted
                // with the previous checksum. Filtering first would break the chain at the first
                // dropped row.
                singleLbUsing = singleLbUsing.Where(x => x.UsingDate >= ProgramVariables.StartDate &&
                                                         x.UsingDate <= ProgramVariables.EndDate).ToList();
                _lbUserUsings[user.SYS_BENUTZER_ID].LbUsings.AddRange(singleLbUsing);
                // The highest enum value among the kept usings wins. An empty list yields
                // NotChecked.
                var maxUsingResult = singleLbUsing.MaxBy(x => x.IntegrityCheckResult)?.IntegrityCheckResult
                                     ?? LoginTableIntegrityCheckResult.NotChecked;
                // Stores whichever is higher by underlying value, the user-level checksum result
                // or the worst per-login result.
                _lbUserUsings[user.SYS_BENUTZER_ID].IntegrityCheckResult = 
                    (int)loginTableIntegrityCheckResult > (int)maxUsingResult 
                        ? loginTableIntegrityCheckResult 
                        : maxUsingResult;
            }
            return new OperationResult();
        }
        catch (Exception e)
        {
            return new OperationResult(e, false, null);
        }
    }

    /// <summary>
    /// Ruft alle Benutzer aus der Datenbank ab und formatiert sie für die Analyse
    /// </summary>
    /// <returns>Operation-Ergebnis mit Erfolgsstatus und möglichen Fehlermeldungen</returns>
    private ZENSANIA.DataTransfer.DTO.Common.OperationResult GetAllUsers() 
    {
        if(!ProgramVariables.Quiet) Console.WriteLine("Getting all users from database");
        try
        {
            // Holt alle relevanten Stammdaten-Codes für die Geschäftsfelder
            var businessFields = _entity.SYS_CODES.Where(x => 
                x.DATAGRP == "BUSIFIELD" && x.SPRACHE == "de-DE").ToList();
            
            // Extrahiert alle Benutzer mit ihren Informationen aus der Datenbank
            _lbUsers = _entity.SYS_BENUTZER
                .Where(x => x.SYS_BENUTZER_ID != Guid.Empty)
                .Include(x => x.STAMM_KONTAKT)
                .Select(x => new 
                {
                    UserID = x.SYS_BENUTZER_ID,
                    Username = x.USERNAME,
                    LastActivity = x.LASTLOGIN,
                    readOnly = x.VIEWONLY == 1,
                    firstName = x.STAMM_KONTAKT.VORNAME,
                    lastName = x.STAMM_KONTAKT.NAME,
                    businessField = x.STAMM_KONTAKT.BUSIFIELD
                }).ToDictionary(
                    x => x.UserID, 
                    x => new LbUser()
                    {
                        LastActivity = x.LastActivity,
                        UserID = x.UserID,
                        Username = x.Username,
                        LbUserType = x.readOnly ? LbUserType.ReadOnly : LbUserType.Standard,
                        FirstName = x.firstName,
                        LastName = x.lastName,
                        BusinessField = businessFields.FirstOrDefault(y => y.LFD == x.businessField)?.DEVAL
                    });

            if (!ProgramVariables.Quiet)
            {
                Console.WriteLine($"Found {_lbUsers.Count()} users.");
            }
            
            // Erstellt für jeden Benutzer einen Eintrag in der Nutzungs-Ergebnisliste
            _lbUserUsings = _lbUsers.Select(x => new LbUserUsing()
            {
                LbUser = x.Value, 
                LbUsings = new List<SingleLbUsing>(), 
                IntegrityCheckResult = LoginTableIntegrityCheckResult.NotChecked
            }).ToDictionary(x => x.LbUser.UserID, x => x);
            _databaseUsage = _lbUserUsings.ToDictionary(x => x.Key, 
                x => new List<DatabaseUsing>());
            return new OperationResult();
        }
        catch (Exception e)
        {
            return new OperationResult(e, false, null);
        }
    }
    
    private ZENSANIA.DataTransfer.DTO.Common.OperationResult SetCustomerId()
    {
        try
        {
            // Only the first matching row is used, and with no ordering that is whichever row the
            // database returns first.
            var logs = _entity.SYS_LOG.Where(x => x.EVENT == "ESPCUSTOMERID");
            
            // No rows passes null, which TryParse rejects. A missing or non-Guid DATA_1 both end
            // in the same failure message.
            if(!Guid.TryParse(logs.Any() ? logs.Select(x => x.DATA_1).First() : null, out var customerId))
            {
                return new OperationResult(false, "Could not get CustomerId");
            }
            ProgramVariables.SetCustomerId(customerId);

            return new OperationResult();
        }
        catch (Exception e)
        {
            return new OperationResult(e, false, null);
        }
    }

    private ZENSANIA.DataTransfer.DTO.Common.OperationResult VerifyLogins(List<SYS_BENUTZER_LOGIN> logins, SYS_BENUTZER user, out LoginTableIntegrityCheckResult checkResult,out List<SingleLbUsing> singleUsings)
    {
        // Set before the try so both out values are defined even when an exception is caught.
        checkResult = LoginTableIntegrityCheckResult.NotChecked;
        singleUsings = new List<SingleLbUsing>();
        try
        {
            
            // AnalyzeLogins already skips users without logins, so this guards other callers.
            if (logins == null || !logins.Any())
            {
                return new OperationResult(false, "No logins found for user " + user.USERNAME + "\n");
            } 
            //Formatiert die Datumsteile und hasht mit dem Salt erneut, um die Echtheit über mehrere Kulturen hinweg zu überprüfen
            bool VerifyByCultures(string loginChecksum, DateTime? date, Guid? userId, int? type, string checksum)
            {
                //Prüft den String gegen den alten Hash mit der InvariantCulture
                if (HashingTools.VerifyHash(loginChecksum,
                        date?.ToString(CultureInfo.InvariantCulture) + userId + type,checksum))
                {
                    return true;
                }
                //Prüft den String gegen den alten Hash mit allen CultureInfos, die im Runtimeenvironment verfügbar sind
                return CultureInfo.GetCultures(CultureTypes.AllCultures)
                    .Any(cultureInfo => HashingTools.VerifyHash(loginChecksum,
                        date?.ToString(cultureInfo) + userId + type,checksum));
            }
            
            var salt = Salt; //Der Salt ist die Grundlage für die Verifizierung!
            //Inkrementell können die Hashes nachgeprüft werden, der erste Hash basiert auf dem Salt
            //Dies ist entscheidend, um die Hashes zu verifizieren
            foreach (var login in logins.OrderBy(x => x.LOGIN_DATE))
            {
                SingleLbUsing singleLbUsing = new SingleLbUsing()
                {
                    UsingDate = login.LOGIN_DATE ?? default,
                    AnalysisType = LbUsageAnlysisType.LoginAnalysis,
                    IntegrityCheckResult = LoginTableIntegrityCheckResult.NotChecked,
                    LoginType = Enum.TryParse<LoginAnalysisType>(login.TYPE?.ToString(),out var loginType) 
                        ? loginType : null,
                };
                if (!VerifyByCultures(login.CHECKSUM, login.LOGIN_DATE, login.SYS_BENUTZER_ID, login.TYPE, salt))
                {
                    singleLbUsing.IntegrityCheckResult = LoginTableIntegrityCheckResult.ChecksumChainFailed;
                }
                else
                {
                    singleLbUsing.IntegrityCheckResult = LoginTableIntegrityCheckResult.Ok;
                }
                
                // The chain advances to the stored checksum even when this link failed. One
                // tampered row therefore marks only itself, not every later row.
                salt = login.CHECKSUM;
                
                singleUsings.Add(singleLbUsing);
            }
            
            // After the loop, salt holds the newest login's checksum. The user's LOGIN_CHECKSUM
            // must be its hash under the constant Salt, so deleted or appended trailing rows show
            // up as UserChecksumFailed.
            checkResult = HashingTools.VerifyHash(user.LOGIN_CHECKSUM, salt, Salt) ? LoginTableIntegrityCheckResult.Ok : LoginTableIntegrityCheckResult.UserChecksumFailed;
            return new OperationResult();
        }
        catch(Exception e)
        {
            return new OperationResult(e, false, null);
        }
    }
}
