/*
 * Seeds an in-memory Sqlite database with users, salted login checksum chains, record-change rows
 * and a customer id, then runs AnalyzeHelper over different date windows and checks the per-user
 * report. Every context shares the one open connection, so the data written in the constructor is
 * what each analysis reads. Analyze must set the options through ProgramVariables before GetReport
 * runs, and each call replaces the previous values. The tests cover login and table activity
 * within the window, a tampered chain, users with no logins, and a Brotli save-and-reload of the
 * report.
 */
using System.Globalization;
using LBAnalyzer.Data;
using LBAnalyzer.Helper;
using LBAnalyzerEFCore;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using ZENSANIA.Cryptor;
using ZENSANIA.DataTransfer.DTO.UsingAnalyser;
using ZENSANIA.DataTransfer.Enums;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.SerializeHelper.Serializers;

namespace Backend.Tests.Part006
{
    /// <summary>
    /// Runs AnalyzeHelper over an EF Core Sqlite LbEntity. AnalyzeHelper and ProgramVariables hold static state, so
    /// these tests stay in one class and run one after another.
    /// </summary>
    public class AnalyzeHelperTests : IDisposable
    {
        // The placeholder salt that AnalyzeHelper starts every login chain with.
        private const string Salt = "YOUR_SALT_HERE";
        /// <summary>
        /// Written to SYS_LOG as the ESPCUSTOMERID event; the first test expects it back as the
        /// report's LbCustomerId.
        /// </summary>
        private readonly Guid _customerId = Guid.NewGuid();
        private readonly string _dir = Directory.CreateTempSubdirectory("lb006").FullName;
        /// <summary>
        /// An in-memory Sqlite database lives only while this connection is open, so the connection
        /// is opened once in the constructor and closed in Dispose.
        /// </summary>
        private readonly SqliteConnection _connection = new("DataSource=:memory:");
        private SYS_BENUTZER _alice, _bob, _carol, _dave;

        public AnalyzeHelperTests()
        {
            _connection.Open();
            // Registers Sqlite functions named getutcdate and newsequentialid, so SQL from the
            // model that calls them can run on Sqlite.
            _connection.CreateFunction("getutcdate", () => DateTime.UtcNow);
            _connection.CreateFunction("newsequentialid", () => Guid.NewGuid().ToString().ToUpperInvariant());
            using var ctx = NewContext();
            ctx.Database.EnsureCreated();
            ctx.SYS_LOG.Add(new SYS_LOG { SYS_LOG_ID = Guid.NewGuid(), EVENT = "ESPCUSTOMERID", DATA_1 = _customerId.ToString() });
            // Alice's contact has BUSIFIELD 3, and this de-DE code row with LFD 3 resolves it to
            // "Maschinenbau" in the report.
            ctx.SYS_CODES.Add(new SYS_CODES { SYS_CODES_ID = Guid.NewGuid(), DATAGRP = "BUSIFIELD", SPRACHE = "de-DE", LFD = 3, DEVAL = "Maschinenbau" });
            var contact = new STAMM_KONTAKT { STAMM_KONTAKT_ID = Guid.NewGuid(), NAME = "Muster", VORNAME = "Alice", BUSIFIELD = 3 };
            // Alice's first login, in December 2024, falls outside every window the tests use, yet
            // her chain verdict is still Ok, so the whole chain is checked, not only the logins
            // reported.
            _alice = AddUser(ctx, "alice", 0, contact, new(2024, 12, 20, 8, 0, 0), new(2025, 2, 1, 8, 0, 0), new(2025, 3, 1, 8, 0, 0));
            // VIEWONLY 1 makes Bob a ReadOnly user. With no logins at all, his verdict stays
            // NotChecked.
            _bob = AddUser(ctx, "bob", 1, null);
            _carol = AddUser(ctx, "carol", 0, null, new(2025, 5, 1, 8, 0, 0), new(2025, 5, 2, 8, 0, 0), new(2025, 5, 3, 8, 0, 0));
            // Dave's only login, in June 2024, is outside the 2025 window, so he is reported with
            // no usages but his Ok chain verdict.
            _dave = AddUser(ctx, "dave", 0, null, new DateTime(2024, 6, 1, 8, 0, 0));
            // Someone moved one of carol's logins after it was written.
            _carol.SYS_BENUTZER_LOGINs[1].LOGIN_DATE = new DateTime(2025, 5, 2, 9, 0, 0);
            // REC_USER and REC_DATE credit Alice with STAMM_BASE activity on 2025-03-10, and
            // CHG_USER and CHG_DATE credit Bob on 2025-03-11.
            ctx.STAMM_BASE.Add(new STAMM_BASE { STAMM_BASE_ID = Guid.NewGuid(), REC_USER = _alice.SYS_BENUTZER_ID, REC_DATE = new(2025, 3, 10, 9, 0, 0), CHG_USER = _bob.SYS_BENUTZER_ID, CHG_DATE = new(2025, 3, 11, 15, 0, 0) });
            // Bob's own record dates from November 2024, before any window used, so it adds no
            // activity.
            ctx.STAMM_BASE.Add(new STAMM_BASE { STAMM_BASE_ID = Guid.NewGuid(), REC_USER = _bob.SYS_BENUTZER_ID, REC_DATE = new(2024, 11, 1, 9, 0, 0), CHG_USER = _bob.SYS_BENUTZER_ID, CHG_DATE = new(2024, 11, 1, 9, 0, 0) });
            // Alice changes two KONFIG_PROJEKT rows on 2025-04-02, yet the expected activity lists
            // "KONFIG_PROJEKT 2025-04-02" once, so changes to one table on one day count once.
            ctx.KONFIG_PROJEKT.Add(new KONFIG_PROJEKT { KONFIG_PROJEKT_ID = Guid.NewGuid(), CHG_USER = _alice.SYS_BENUTZER_ID, CHG_DATE = new(2025, 4, 2, 9, 0, 0), REC_DATE = new(2020, 1, 1) });
            ctx.KONFIG_PROJEKT.Add(new KONFIG_PROJEKT { KONFIG_PROJEKT_ID = Guid.NewGuid(), CHG_USER = _alice.SYS_BENUTZER_ID, CHG_DATE = new(2025, 4, 2, 17, 0, 0), REC_DATE = new(2020, 1, 1) });
            // The built-in user has the empty id, which the report leaves out, and logins of its own.
            var system = AddUser(ctx, "system", 0, null, new DateTime(2025, 6, 1, 8, 0, 0));
            // The rows must be saved before the raw SQL below can rewrite their ids.
            ctx.SaveChanges();
            // Foreign key checks are off while both tables get the new id, because changing either
            // table alone would break the login's reference. The ids are compared as uppercase
            // text, the form in which EF Core's Sqlite provider stores Guids.
            ctx.Database.ExecuteSqlRaw("PRAGMA foreign_keys = OFF; UPDATE SYS_BENUTZER_LOGIN SET SYS_BENUTZER_ID = {0} WHERE SYS_BENUTZER_ID = {1}; UPDATE SYS_BENUTZER SET SYS_BENUTZER_ID = {0} WHERE SYS_BENUTZER_ID = {1}; PRAGMA foreign_keys = ON;",
                Guid.Empty.ToString().ToUpperInvariant(), system.SYS_BENUTZER_ID.ToString().ToUpperInvariant());
        }

        public void Dispose()
        {
            _connection.Dispose();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Analysis_ReportsCustomerUsersLoginsAndTableActivity_AndTheSavedReportReadsBack()
        {
            // The whole of 2025.
            var report = Analyze(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31));

            Assert.Equal(_customerId, report.LbCustomerId);
            // Alice, Bob, Carol and Dave; the user with the empty id is left out.
            Assert.Equal(4, report.Usings.Count);
            var alice = Using(report, _alice);
            Assert.Equal(("Alice", "Muster", "Maschinenbau", LbUserType.Standard), (alice.LbUser.FirstName, alice.LbUser.LastName, alice.LbUser.BusinessField, alice.LbUser.LbUserType));
            Assert.Equal(LbUserType.ReadOnly, Using(report, _bob).LbUser.LbUserType);
            Assert.Equal(LoginTableIntegrityCheckResult.Ok, alice.IntegrityCheckResult);
            // Only the February and March logins fall in the window; the December 2024 login is
            // checked but not reported.
            Assert.Equal(new[] { new DateTime(2025, 2, 1, 8, 0, 0), new DateTime(2025, 3, 1, 8, 0, 0) },
                alice.LbUsings.Where(x => x.AnalysisType == LbUsageAnlysisType.LoginAnalysis && x.IntegrityCheckResult == LoginTableIntegrityCheckResult.Ok).Select(x => x.UsingDate));
            Assert.Equal(new[] { "KONFIG_PROJEKT 2025-04-02", "STAMM_BASE 2025-03-10" }, Activity(alice));
            Assert.Equal(new[] { "STAMM_BASE 2025-03-11" }, Activity(Using(report, _bob)));

            // Saved as Program saves it.
            string file = Path.Combine(_dir, "report");
            // Saved with the same binary serializer and Brotli method; the reload must give the
            // same total of usage entries and the same customer id.
            Assert.True(BinarySerializer.SerializeToFile(report, file, BinarySerializeMethod.Brotli).Successful);
            var read = BinarySerializer.Deserialize<LbUsingReport>(file, BinarySerializeMethod.Brotli);
            Assert.True(read.Successful);
            Assert.Equal(report.Usings.Sum(x => x.LbUsings.Count), read.Value.Usings.Sum(x => x.LbUsings.Count));
            Assert.Equal(_customerId, read.Value.LbCustomerId);
        }

        [Fact]
        public void TimeWindow_LeavesOutLoginsAndActivityOutsideIt()
        {
            // The end of 23:59:59 on 10 March keeps Alice's 09:00 record that day but drops Bob's
            // change on the 11th; the 1 March 08:00 login counts, so the start is inclusive.
            var report = Analyze(new DateTime(2025, 3, 1), new DateTime(2025, 3, 10, 23, 59, 59));

            var alice = Using(report, _alice);
            Assert.Equal(new[] { new DateTime(2025, 3, 1, 8, 0, 0) }, alice.LbUsings.Where(x => x.AnalysisType == LbUsageAnlysisType.LoginAnalysis).Select(x => x.UsingDate));
            Assert.Equal(new[] { "STAMM_BASE 2025-03-10" }, Activity(alice));
            // Bob's only activity in 2025 is on 11 March, outside this window, so he has no
            // usages.
            Assert.Empty(Using(report, _bob).LbUsings);
        }

        [Fact]
        public void TamperedChain_FlagsTheChangedLoginAndTheUser()
        {
            var carol = Using(Analyze(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31)), _carol);

            Assert.Equal(new[] { LoginTableIntegrityCheckResult.Ok, LoginTableIntegrityCheckResult.ChecksumChainFailed, LoginTableIntegrityCheckResult.Ok },
                carol.LbUsings.Select(x => x.IntegrityCheckResult));
            // One failed login is enough for the user's overall verdict to be ChecksumChainFailed.
            Assert.Equal(LoginTableIntegrityCheckResult.ChecksumChainFailed, carol.IntegrityCheckResult);
        }

        [Fact]
        public void NoLogins_InTheWindowKeepsTheUserChecksumVerdict_NoneAtAllStaysNotChecked()
        {
            var report = Analyze(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31));

            Assert.Empty(Using(report, _dave).LbUsings);
            // Dave has no logins in the window, but his verdict comes from the whole chain and
            // stays Ok.
            Assert.Equal(LoginTableIntegrityCheckResult.Ok, Using(report, _dave).IntegrityCheckResult);
            // Bob has no logins at all, so the chain is never checked.
            Assert.Equal(LoginTableIntegrityCheckResult.NotChecked, Using(report, _bob).IntegrityCheckResult);
        }

        private LbEntity NewContext() => new(new DbContextOptionsBuilder<LbEntity>().UseSqlite(_connection).Options);

        private LbUsingReport Analyze(DateTime start, DateTime end)
        {
            // The connection string is only parsed as an option; AnalyzeHelper gets a context on
            // the shared connection directly.
            var options = new CommandLineOptions { ConnectionString = "Data Source=:memory:", StartDate = start, EndDate = end, LogFile = Path.Combine(_dir, "LBAnalyzer.log") };
            ProgramVariables.SetProgramVariables(options, out var parsed);
            // Parsing must succeed before GetReport; the assertion stops the test at the options
            // step if it does not.
            Assert.True(parsed.Successful);
            // A new context, so the analysis reads from the database instead of from entities
            // tracked during seeding.
            var result = new AnalyzeHelper(NewContext()).GetReport(out var report);
            Assert.True(result.Successful, result.DetailedMessage);
            return report;
        }

        /// <summary>
        /// Single throws if the user is missing from the report or appears twice.
        /// </summary>
        private static LbUserUsing Using(LbUsingReport report, SYS_BENUTZER user) => report.Usings.Single(x => x.LbUser.UserID == user.SYS_BENUTZER_ID);

        /// <summary>
        /// Table activity as "TABLE yyyy-MM-dd" strings, sorted so that the assertions do not
        /// depend on report order.
        /// </summary>
        private static string[] Activity(LbUserUsing userUsing) => userUsing.LbUsings.Where(x => x.AnalysisType == LbUsageAnlysisType.DatabaseAnalysis)
            .Select(x => $"{x.TableName} {x.UsingDate:yyyy-MM-dd}").Order().ToArray();

        /// <summary>
        /// Adds a user with a login checksum chain as the product writes it.
        /// </summary>
        private static SYS_BENUTZER AddUser(LbEntity ctx, string name, int viewOnly, STAMM_KONTAKT contact, params DateTime[] logins)
        {
            var user = new SYS_BENUTZER { SYS_BENUTZER_ID = Guid.NewGuid(), USERNAME = name, VIEWONLY = viewOnly, STAMM_KONTAKT = contact };
            string salt = Salt;
            foreach (var date in logins)
            {
                // Each login hashes its invariant-culture date, the user id and the type 10,
                // salted with the previous login's checksum; the first uses Salt, so login 2 is
                // salted with checksum 1, and so on.
                string checksum = HashingTools.ComputeHash(date.ToString(CultureInfo.InvariantCulture) + user.SYS_BENUTZER_ID + 10, salt);
                user.SYS_BENUTZER_LOGINs.Add(new SYS_BENUTZER_LOGIN { SYS_BENUTZER_LOGIN_ID = Guid.NewGuid(), SYS_BENUTZER_ID = user.SYS_BENUTZER_ID, LOGIN_DATE = date, TYPE = 10, CHECKSUM = checksum });
                salt = checksum;
            }

            // The user checksum hashes the last login checksum with Salt. With no logins, such as
            // Bob, it hashes Salt with itself.
            user.LOGIN_CHECKSUM = HashingTools.ComputeHash(salt, Salt);
            ctx.SYS_BENUTZER.Add(user);
            return user;
        }
    }
}
