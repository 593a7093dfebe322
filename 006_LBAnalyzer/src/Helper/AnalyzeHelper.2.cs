/*
 * Turns SingleLbUsing records into LbUserUsing results, and uses only usings whose UsingDate lies
 * between ProgramVariables.StartDate and EndDate inclusive. One path groups by integrity status
 * and user, then folds every status into one per-user map. It re-labels users that also have
 * UserAndRecordDoNotExist usings and adds placeholder AbnormalLbUser entries for such ids with no
 * analysed entry. The other path works per user and date: it asks LbUsageQueryer for the logout
 * after each login and the login before each logout, and adds a synthetic entry when a user's
 * latest login has no logout. Both methods read the date range from ProgramVariables and look
 * users up in the lbUsers map passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZENSANIA.DataTransfer.DTO.UsingAnalyser;
using LBAnalyzer.Data;
using ZENSANIA.DataTransfer.Enums;

namespace LBAnalyzer.Helper
{
    /// <summary>
    /// Holds only static methods with no fields, so every result comes from the arguments and
    /// ProgramVariables alone.
    /// </summary>
    public class AnalyzeHelper
    {
        /// <summary>
        /// Returns one LbUserUsing per user. Every user in lbUsers appears, with an analysed entry
        /// replacing its default one when present. An AbnormalLbUser entry is added for each
        /// in-range UserAndRecordDoNotExist id not otherwise covered.
        /// </summary>
        private static IEnumerable<LbUserUsing> AnalyzeByUser(Dictionary<Guid,LbUser> lbUsers, IEnumerable<SingleLbUsing> lbUsings)
        {
            // The same in-range filter is repeated in each query below, so no result depends on
            // usings outside StartDate to EndDate.
            var users =
                from lbu in lbUsings
                    where lbu.UsingDate >= ProgramVariables.StartDate && lbu.UsingDate <= ProgramVariables.EndDate
                    group lbu by lbu.IntegrityCheckResult
                    into g
                    select new
                    {
                        Key=g.Key,
                        Value=g.GroupBy(s => s.UserID).ToDictionary(s => s.Key, s => s.First())
                    };
            // Maps each integrity status to that status's usings, keyed by UserID. Only the first
            // using per UserID is kept under each status.
            var dict = users.ToDictionary(s => s.Key, v => v.Value);
            // Both statuses are indexed directly below, so each is added as an empty map when no
            // in-range using carries it. Without this the indexers would throw
            // KeyNotFoundException.
            dict.TryAdd(LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit, new());
            dict.TryAdd(LoginTableIntegrityCheckResult.UserAndRecordExistAndContinuit, new());
            // Prints the AllContinuit count before the merge, so users found only under other
            // statuses are not counted.
            Console.WriteLine("用户数量："+dict[LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit].Count);
            // Folds every other status into the AllContinuit map. GroupBy on UserID with First
            // keeps the entry already present, so AllContinuit data wins over merged data, and
            // earlier-merged statuses win over later ones. Afterwards that map holds each in-range
            // user once, while the Continuit map stays as it was.
            foreach (var key in dict.Keys)
            {
                if (key == LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit) continue;
                Console.WriteLine("concate "+key);
                dict[LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit] =
                    dict[LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit].Concat(dict[key])
                        .GroupBy(x=>x.Key).ToDictionary(x=>x.Key,x=>x.First().Value);
            }
            
            // Deferred query: it runs again wherever it is enumerated later (the join and the
            // abnormal-id filter), not only in the dictionary built next.
            var idUsings =
                from x in lbUsings
                where x.UsingDate >= ProgramVariables.StartDate && x.UsingDate <= ProgramVariables.EndDate
                where x.IntegrityCheckResult == LoginTableIntegrityCheckResult.UserAndRecordDoNotExist
                group x by x.UserID
                into g
                select new
                {
                    Key = g.Key,
                    Value = g.ToList()
                };
            var dictIdStatistics = idUsings.ToDictionary(s => s.Key, s => s.Value);

            // A merged user that also has UserAndRecordDoNotExist usings is re-labelled
            // UserExistRecordDoNotExist and gets all those usings appended. This check comes
            // first, so it overrides the download-date rule below.
            foreach (var lbUser in dict[LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit])
            {
                if (dictIdStatistics.Keys.Contains(lbUser.Key))
                {
                    lbUser.Value.IntegrityCheckResult = LoginTableIntegrityCheckResult.UserExistRecordDoNotExist;
                    lbUser.Value.LbUsings.AddRange(dictIdStatistics[lbUser.Key]);
                    continue;
                }
                // A SingleLbUser downloaded before StartDate keeps its current status. Every other
                // entry is set to AllContinuit.
                if(lbUser.Value is SingleLbUser initLbUser&&initLbUser.DownloadTime<ProgramVariables.StartDate)continue;
                lbUser.Value.IntegrityCheckResult = LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit;
            }

            // Collects every in-range UserAndRecordExistAndContinuit using per UserID, the same
            // filter that produced the Continuit map's keys.
            var usingsC =
                from x in lbUsings
                where x.UsingDate >= ProgramVariables.StartDate && x.UsingDate <= ProgramVariables.EndDate
                where x.IntegrityCheckResult == LoginTableIntegrityCheckResult.UserAndRecordExistAndContinuit
                group x by x.UserID
                into g
                select new
                {
                    Key=g.Key,
                    Value=g.ToList()
                };
            var dictCStat = usingsC.ToDictionary(s => s.Key, s => s.Value);
            
           

            // Same pass as above, applied to the Continuit map, with Continuit as the resulting
            // status instead of AllContinuit.
            foreach (var lbUser in dict[LoginTableIntegrityCheckResult.UserAndRecordExistAndContinuit])
            {
                if (dictIdStatistics.Keys.Contains(lbUser.Key))
                {
                    lbUser.Value.IntegrityCheckResult = LoginTableIntegrityCheckResult.UserExistRecordDoNotExist;
                    lbUser.Value.LbUsings.AddRange(dictIdStatistics[lbUser.Key]);
                    continue;
                }
                if (dictCStat.Keys.Contains(lbUser.Key))
                {
                    if (dictCStat[lbUser.Key].Count==0)
                    {
                        foreach (var x in dictCStat[lbUser.Key])
                        {
                            if (lbUser.Value is not ReloadedLbUser reload) continue;
                            if (x.UsingDate >= reload.DownloadTime && x.UsingDate <= reload.LastLoginTime) continue;
                            lbUser.Value!.IntegrityCheckResult = LoginTableIntegrityCheckResult.UserAndRecordExistAndContinuit;
                            break;
                        }
                        continue;
                    }

                    lbUser.Value.IntegrityCheckResult = LoginTableIntegrityCheckResult.UserAndRecordExistAndContinuit;
                    continue;
                }

                if ( lbUser.Value.GetType() == typeof( SingleLbUser )&&(lbUser.Value as SingleLbUser).DownloadTime < ProgramVariables.StartDate )continue;
                lbUser.Value.IntegrityCheckResult = LoginTableIntegrityCheckResult.UserAndRecordExistAndContinuit;
            }

            // Creates a fresh AllContinuit LbUserUsing with an empty list for each non-null merged
            // entry. Because it is deferred, new objects are made each time it is enumerated,
            // which here happens once, in the join below.
            var myUser =  from y in dict[LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit] where y.Value!=null select new LbUserUsing()
            {
                LbUser = y.Value,
                LbUsings = new List<SingleLbUsing>(),
                IntegrityCheckResult =  LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit,
            }; 
            // Default entry for every known user, with an empty list and the enum's default
            // status. It stays in the result only when no analysed entry has the same UserID.
            var users1 = 
                from x in lbUsers
                select new LbUserUsing()
                {
                    LbUser = x.Value,
                    LbUsings = new List<SingleLbUsing>(),
                    IntegrityCheckResult = default
                };
            // Left outer join of the merged users with the UserAndRecordDoNotExist groups by
            // UserID. DefaultIfEmpty yields null for a user with no such usings, and that null
            // becomes an empty list.
            var idUsingsFinal = myUser.GroupJoin(idUsings,s=>s.LbUser.UserID,s=>s.Key,(userUsing, group) => new { userUsing,group}).SelectMany(s=>s.group.DefaultIfEmpty(), (
                (joined, s) => new
                {
                    joined.userUsing,
                    singleLbUsings=s?.Value ?? new List<SingleLbUsing>()
                })).Select(
                    x=>
                    {
                        // The append is a side effect inside Select. It happens only when the
                        // sequence is enumerated by the ToDictionary call below, so it runs once
                        // per user.
                        x.userUsing.LbUsings.AddRange(x.singleLbUsings);
                        return x.userUsing;
                    });

            // The users1 entries come first in the concatenation, and the last entry per key is
            // kept. So an entry from idUsingsFinal replaces the lbUsers default, which remains
            // only for users without an analysed entry.
            var dictIdFinal =users1.ToDictionary(s => s.LbUser.UserID, s => s)
                .Concat(idUsingsFinal.ToDictionary(x => x.LbUser.UserID, x => x)).GroupBy(x => x.Key)
                .Select(x => new KeyValuePair<Guid, LbUserUsing>(x.Key, x.Last().Value)).ToDictionary();
            // UserAndRecordDoNotExist ids absent from dictIdFinal. Each value is an empty list, so
            // FirstOrDefault below yields null and a new DatabaseUsing is used instead.
            var idUsingsAbnormalFinal =idUsings.Where(x=>!dictIdFinal.Keys.Contains(x.Key!.Value)).ToDictionary(x=>x.Key, _=>new List<DatabaseUsing>());

            // Appends one AbnormalLbUser entry per such id. The final ToDictionary meets no
            // duplicate key, because these ids were just filtered out of dictIdFinal.
            var res = dictIdFinal.Concat(idUsingsAbnormalFinal.Select(
                x => new KeyValuePair<Guid, LbUserUsing>(x.Key!.Value, new LbUserUsing()
                {
                    LbUser = new AbnormalLbUser()
                    {
                        UserID = x.Key!.Value
                    },
                    LbUsings = new List<SingleLbUsing>()
                    {
                        new SingleLbUsing()
                        {
                            DatabaseUsing = x.Value.FirstOrDefault() ?? new DatabaseUsing(),
                            IntegrityCheckResult = LoginTableIntegrityCheckResult.UserAndRecordDoNotExist,
                            RecordID = null,
                            UserID = x.Key,
                            UsingDate = dictIdStatistics[x.Key].Min(u => u.UsingDate)
                        }
                    },
                    IntegrityCheckResult = LoginTableIntegrityCheckResult.UserAndRecordDoNotExist
                })
            ).ToDictionary()).Select(x => x.Value);
            return res;
        }

        /// <summary>
        /// Builds one LbUserUsing per (user, date) where a logout inside the date range follows
        /// that date's login, and one per user whose last login before the end date has no logout.
        /// </summary>
        private static IEnumerable<LbUserUsing> AnalyzeByDate(IEnumerable<SingleLbUsing> lbUsings,Dictionary<Guid,LbUser> lbUsers)
        {
            // Each user's in-range UsingDate values, grouped by a UserID that is nullable here.
            var groupByUserLoginInDate = 
                from x in lbUsings
                where x.UsingDate >= ProgramVariables.StartDate && x.UsingDate <= ProgramVariables.EndDate
                group x.UsingDate by x.UserID into g
                select
                    new
                    {
                        userId=g.Key,
                        dates=from u in g select u!
                    };
                    
            // Materialised once, so the later queries reuse these groups instead of regrouping
            // lbUsings each time.
            var groupByUserLoginInDate1 = groupByUserLoginInDate.Select(u => KeyValuePair.Create(u.userId, u.dates)).ToList();
            
            
            //在一段时间成功退出的
            var groupByAUserLogoutInDate =  (from x in groupByUserLoginInDate1 where x.Value.Any()
                from date in x.Key==null?new[]{ProgramVariables.StartDate}:x.Value
                let logout = LbUsageQueryer.QueryFirstDateAfterInThisDate(x.Key,date, lbUsings)
                where logout != null && logout >= ProgramVariables.StartDate && logout <= ProgramVariables.EndDate
                select new
                {
                    // A login date is kept only when QueryFirstDateAfterInThisDate finds a
                    // following date and that date lies in the range. A null UserID is tried once,
                    // with StartDate. The kept dates are then grouped per user.
                    userId=x.Key,
                    dates = date
                })
                .GroupBy(x => x.userId, x => x.dates, (u, d) => new { userId = u, dates = d })
                .ToDictionary(s => s.userId, s => s.dates);


            //未退出的
            
            
            var noLogout = from x in groupByUserLoginInDate1 where x.Key != null
                select x.Value.Max();
            

            // This groups each user's latest login date under the first user whose dates
            // contain it. If two users share the same latest date, both values land under
            // whichever user is found first.
            var noLogoutDictionary = from x in noLogout group x by groupByUserLoginInDate1.First(u => u.Key != null && u.Value.Contains(x)).Key;
            
            
            
            
            // Maps each user to the latest login dates grouped under it. Only these dates are
            // checked for a missing logout.
            var groupByUserNoLogout = noLogoutDictionary.ToDictionary(x=>x.Key,x=>x.ToList());
            
            
            
            
            // Keeps a latest date only when no logout follows it and it falls on a day before
            // EndDate's day. Grouping by true wraps the survivors into at most one group, so Any
            // drops users with none and First unwraps the group. With EndDate on the 10th, a last
            // login on the 10th is dropped and one on the 9th is kept.
            var groupByUserNoLogout1 = 
                from x in groupByUserNoLogout 
                select new
                {
                    userid = x.Key, 
                    DateTimes=
                        from d in x.Value 
                        where LbUsageQueryer.QueryFirstDateAfterInThisDate(x.Key, d, lbUsings) == null 
                              && d.Date < new  DateTime(ProgramVariables.EndDate.Year, ProgramVariables.EndDate.Month, ProgramVariables.EndDate.Day) 
                        group d by true}
                into g 
                where g.DateTimes.Any() 
                select new
                {
                    userid = g.userid,
                    d = g.DateTimes.First().Select(x=>x)
                };
            
            
            
            // User to surviving dates; the next step keys each entry by the user and the first of
            // those dates.
            var groupByUserNoLogout1Dictionary = groupByUserNoLogout1.ToDictionary(s => s.userid, s => s.d);

            //根据每个用户退出形成Key, 创建LbUserUsing实体
            var groupByUserNoLogout1DictionaryPlus = groupByUserNoLogout1Dictionary
                .Select(
                    x=>new KeyValuePair<KeyValuePair<Guid?, DateTime>, LbUserUsing>(
                        new KeyValuePair<Guid?, DateTime>(x.Key, x.Value.First()), new LbUserUsing
                        {
                            LbUser = 
                            (lbUsers.TryGetValue(x.Key!.Value, out var v) ? (LbUser) v : null) ?? new AbnormalLbUser()
                            {
                                UserID = x.Key.Value
                            },
                            LbUsings = new List<SingleLbUsing>
                            {
                                new()
                                {
                                    // Builds the synthetic using for a login without logout: it is
                                    // dated at that day's midnight, has an empty DatabaseUsing and
                                    // UserAndRecordDoNotExist status. Null ids were excluded when
                                    // taking each user's latest date, so Key.Value has a value.
                                    // The LbUser comes from lbUsers, else a new AbnormalLbUser.
                                    UserID = x.Key,
                                    RecordID = null!,
                                    UsingDate = x.Value.First().Date,
                                    DatabaseUsing = new DatabaseUsing
                                    {
                                    },
                                    IntegrityCheckResult = LoginTableIntegrityCheckResult.UserAndRecordDoNotExist
                                }
                            },
                            IntegrityCheckResult = LoginTableIntegrityCheckResult.UserAndRecordDoNotExist
                        }
                    ) 
                    );
            
            
            
            // For each logout-confirmed date, looks up the user's login with
            // QueryFirstLoginInThisUserInThisDateLoginBefore. The result is nested, one inner
            // sequence per user.
            var groupByAUserLogoutInDatePlus =  
                from x in groupByAUserLogoutInDate
                select x.Value.Select(u=>new
             {
                 userID = x.Key,
                 date = u,
                 lbLogin = LbUsageQueryer.QueryFirstLoginInThisUserInThisDateLoginBefore(x.Key, u, lbUsings)
             });

            // Flattens in parallel, so the lookups may run concurrently and the order of the
            // logout-based entries need not follow the input order.
            var groupByAUserLogoutInDatePlus1 = groupByAUserLogoutInDatePlus.AsParallel().SelectMany(x => x);

            //创建LbUserUsing实体对象
            var groupByAUserLogoutInDatePlus1Dictionary = groupByAUserLogoutInDatePlus1.ToDictionary(x =>
                    new KeyValuePair<Guid?, DateTime>(x.userID, x.date),
                x => new LbUserUsing
                {
                    LbUser = lbUsers.TryGetValue(x.userID!.Value, out var u) ? u : new AbnormalLbUser()
                    {
                        UserID = x.userID!.Value
                    },
                    LbUsings = new()
                    {
                        new SingleLbUsing
                        {
                            // When the date equals the found login's date, the login and logout
                            // fields are copied and the status is Continuit. Otherwise only
                            // LogoutDate is set to the date and the status is AllContinuit.
                            // RecordID falls back to LogoutId when GetId returns null.
                            DatabaseUsing = x.date == x.lbLogin.Date.Value?new DatabaseUsing()
                            {
                                LoginDate = x.lbLogin.Date,
                                LoginException = x.lbLogin.Exception,
                                LoginInfo = null,
                                LogoutDate = x.lbLogin.LogoutDate,
                                LogoutException = x.lbLogin.LogoutException,
                                LogoutInfo = null,
                                IntegratedException = x.lbLogin.Exception
                            }:new DatabaseUsing()
                            {
                                LogoutDate = x.date,
                            },
                            UserID = x.userID,
                            RecordID =x.lbLogin.GetId()??x.lbLogin.LogoutId,
                            UsingDate = x.date == x.lbLogin.Date.Value ? x.lbLogin.Date.Value.Date: x.date.Date,
                            IntegrityCheckResult = x.date == x.lbLogin.Date?LoginTableIntegrityCheckResult.UserAndRecordExistAndContinuit:LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit
                        }
                    },
                    IntegrityCheckResult = x.date == x.lbLogin.Date?LoginTableIntegrityCheckResult.UserAndRecordExistAndContinuit:LoginTableIntegrityCheckResult.UserAndRecordExistAndAllContinuit
                });
            
            // Plain concatenation: when both sources hold the same (user, date) key, both entries
            // are kept, not merged.
            var groupByAUserLogoutInDatePlus1DictionaryMergedWithGroupByUserNoLogout1DictionaryPlus =
                from k in groupByAUserLogoutInDatePlus1Dictionary.Concat(groupByUserNoLogout1DictionaryPlus)
                select k;
            
            // The logout-based entries are returned, followed by the no-logout ones.
            return groupByAUserLogoutInDatePlus1DictionaryMergedWithGroupByUserNoLogout1DictionaryPlus.Select(x => x.Value);
        }
    }
}
