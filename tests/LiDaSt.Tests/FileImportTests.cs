/*
 * Integration tests that run tab-separated temporary files and one spreadsheet through FileImport,
 * then read the stored rows back through LiDaStContext to check values, messages and transaction
 * outcomes. Import makes a fresh importer, a writer and a context for each run. It loads a
 * parameter file from the Resources folder under the test base directory and applies the test's
 * overrides before importing. Most tests key their rows on a new herd id from Db.NewHerd and
 * filter every query by it, so rows from other runs are not counted. Two nested subclasses steer
 * the importer into its abort path and its failed-commit path.
 */
using System;
using System.IO;
using System.Linq;
using LiDaSt.Data;
using MSUtil;
using Xunit;

namespace LiDaSt.Tests
{
    public class FileImportTests
    {
        /// <summary>
        /// The base directory under which the Resources parameter files and the Data spreadsheet
        /// are found.
        /// </summary>
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        static readonly Random Rnd = new Random();

        /// <summary>
        /// Imports <paramref name="fileName"/> with the shipped parameter file as ImportCowSenseVM does.
        /// </summary>
        static FileImport Import(string paramsFile, string fileName, out bool ok, ImportConsistencyChecker checker = null,
                                 int? commitAfterRows = null, Func<LiDaStContext, DBDataWriter> writer = null,
                                 bool autoCreateColumns = false)
        {
            var fi = new FileImport(checker) { IsTesting = true };
            // A parameter file that fails to load fails the test here, before any context or
            // writer exists.
            Assert.True(fi.ReadParamsFromXML(Path.Combine(Bin, "Resources", paramsFile)));
            // Without an override, the value from the parameter file stays in effect.
            if (commitAfterRows.HasValue) fi.Params.CommitAfterRows = commitAfterRows.Value;
            // Unlike CommitAfterRows, this value is always written, so it is false unless a test
            // asks for it, whatever the parameter file says.
            fi.Params.AutoCreateColumns = autoCreateColumns;
            using (var ctx = new LiDaStContext())
            {
                // The writer works on the context that is disposed when this block ends, so Import
                // and Close must both run inside it. The factory lets a test substitute a
                // subclass.
                fi.DBDataWriter = writer?.Invoke(ctx) ?? new MySQLDataWriter(ctx);
                fi.Params.FileName = fileName;
                ok = fi.Import();
                fi.Close();
            }
            // Once the context is gone, callers only read the importer's counts and messages.
            return fi;
        }

        static string TextFile(params string[] lines)
        {
            string path = Path.GetTempFileName();
            // Tests write cells separated by '|' for readability, and every '|' becomes a tab in
            // the file.
            File.WriteAllLines(path, lines.Select(l => l.Replace('|', '\t')));
            return path;
        }

        [Fact]
        public void CowSenseFiles_LandWithTheirValues()
        {
            string herd = Db.NewHerd();
            // Next(1000, 9999) times 1000 gives a multiple of 1000 from 1,000,000 to 9,998,000.
            // The sequence numbers s + 1 to s + 7 therefore stay inside this run's block, unless
            // another run drew the same number.
            int s = Rnd.Next(1000, 9999) * 1000;
            bool ok;
            // Cows and bulls are imported first because the calf rows refer to cow seq s + 1 and s
            // + 2 and to bull seq s + 3 and s + 4.
            Import("CowImportParams.xml", TextFile(
                "Cow Seq|Herd ID|Cow ID|Breed|Birth Date|Disposal Code|Disposal Date",
                $"{s + 1}|{herd}|C1|Angus|3/15/2010||",
                $"{s + 2}|{herd}|C2|Hereford|4/1/2011|37|5/2/2018"), out ok);
            Assert.True(ok);
            Import("BullImportParams.xml", TextFile(
                "Herd ID|Bull ID|Bull Seq|Birth Date|Breed|Disposal Code|Disposal Date",
                $"{herd}|B1|{s + 3}|1/20/2009|Angus|60|6/30/2016",
                $"{herd}|B2|{s + 4}|2/2/2012|Angus||"), out ok);
            Assert.True(ok);
            // The calf file has an empty line between K2 and K3, and K2 has a weight written with
            // a leading dot, ".5", which must land as 0.5m.
            var fi = Import("CalfImportParams.xml", TextFile(
                "Calf Seq|Herd ID|Calf ID|Cow Seq|Bull Seq|Sex|Birth Date|Birth Weight|Disposal Code|Disposal Date",
                $"{s + 5}|{herd}|K1|{s + 1}|{s + 3}|B|2/10/2012|35.5||",
                $"{s + 6}|{herd}|K2|{s + 1}|{s + 3}|H|3/1/2013|.5|4|3/20/2013",
                "",
                $"{s + 7}|{herd}|K3|{s + 2}|{s + 4}|S|4/5/2014|40||"), out ok);
            Assert.True(ok);
            // Three rows are expected from the calf file, so the empty line does not count as a
            // data row.
            Assert.Equal(3, fi.DataRows);

            using (var ctx = new LiDaStContext())
            {
                var cows = ctx.CS_Cow.Where(c => c.Herd_ID == herd).OrderBy(c => c.ID).ToList();
                Assert.Equal(new[] { "Angus", "Hereford" }, cows.Select(c => c.Breed));
                Assert.Equal(new DateTime(2011, 4, 1), cows[1].BirthDate);
                // Code 37 from the text cell lands as a short, and C1's empty disposal cells leave
                // its date null.
                Assert.Equal((short)37, cows[1].DisposalCode);
                Assert.Null(cows[0].DisposalDate);
                var bulls = ctx.CS_Bull.Where(b => b.Herd_ID == herd).OrderBy(b => b.ID).ToList();
                Assert.Equal(new[] { "B1", "B2" }, bulls.Select(b => b.Bull_ID));
                Assert.Equal(new DateTime(2016, 6, 30), bulls[0].DisposalDate);
                var calves = ctx.CS_Calf.Where(c => c.Herd_ID == herd).OrderBy(c => c.ID).ToList();
                Assert.Equal(new[] { "K1", "K2", "K3" }, calves.Select(c => c.CalfChar_ID));
                Assert.Equal(new decimal?[] { 35.5m, 0.5m, 40m }, calves.Select(c => c.BirthWght));
                // FK_Cow_ID holds the Cow Seq value from the calf file: K1 and K2 point to s + 1,
                // and K3 points to s + 2.
                Assert.Equal(new int?[] { s + 1, s + 1, s + 2 }, calves.Select(c => c.FK_Cow_ID));
                Assert.Equal(new DateTime(2013, 3, 20), calves[1].DisposalDate);

                // The calves are linked to their cows, and their sex codes are read as the queries expect.
                var births = ctx.GetAnimals(DataSource.CowSense, AnimalClass.Parturition, new AnimalGroupFilter { HerdID = herd })
                                .OrderBy(p => p.CharID).ToList();
                Assert.Equal(new[] { "C1", "C1", "C2" }, births.Select(p => p.Mother_CharID));
                // Ordered by CharID, K1 (sex B) and K3 (sex S) read as male, and K2 (sex H) reads
                // as female.
                Assert.Equal(new[] { true, false, true }, births.Select(p => p.IsMale));
            }
        }

        [Fact]
        public void UnconvertibleValue_IsReportedAndSkipped()
        {
            string herd = Db.NewHerd();
            bool ok;
            var fi = Import("CowImportParams.xml", TextFile(
                "Herd ID|Cow ID|Birth Date|Disposal Code",
                $"{herd}|C1|3/15/2010|",
                $"{herd}|C2|15.03.2010|",
                $"{herd}|C3|3/16/2010|x"), out ok);
            Assert.False(ok);
            Assert.Equal(1, fi.DataRows);
            Assert.Equal(2, fi.Messages.Count(m => m.Severity == Logger.Severity.ERROR && m.Text.StartsWith("line")));
            Assert.Contains(fi.Messages, m => m.Text.StartsWith("line 3, column 3: Value '15.03.2010'"));
            // The missing Cow Seq column only produces a warning. Only the two bad lines are
            // errors, and they alone keep C2 and C3 out.
            Assert.Contains(fi.Messages, m => m.Severity == Logger.Severity.WARNING && m.Text.Contains("'Cow Seq' not found"));
            using (var ctx = new LiDaStContext())
                Assert.Equal(new[] { "C1" }, ctx.CS_Cow.Where(c => c.Herd_ID == herd).Select(c => c.Cow_ID).ToList());
        }

        /// <summary>
        /// Stops the import at the cow named "STOP".
        /// </summary>
        class StopChecker : ImportConsistencyChecker
        {
            public override CheckRowResult CheckRow(FileImport fi, object[] values, ref string msg)
            {
                // Every row whose Cow ID is not exactly "STOP" passes, including one where the
                // value comes back null.
                if (fi.GetValueAsString(values, "Cow ID") != "STOP") return CheckRowResult.OK;
                msg = "stop";
                return CheckRowResult.FatalError;
            }
        }

        [Fact]
        public void FatalStop_RollsBackWhatIsNotCommitted()
        {
            // With 100, which is more than the rows in the file, nothing is committed before the
            // stop. With 1, each row is committed as it is written.
            foreach (int commitAfterRows in new[] { 100, 1 })
            {
                string herd = Db.NewHerd();
                bool ok;
                var fi = Import("CowImportParams.xml", TextFile(
                    "Herd ID|Cow ID",
                    $"{herd}|C1",
                    $"{herd}|STOP",
                    $"{herd}|C3"), out ok, new StopChecker(), commitAfterRows);
                Assert.False(ok);
                // Counting the header as row 1, row 3 is the STOP row. C3 is never stored in
                // either run.
                Assert.Contains(fi.Messages, m => m.Text == "Fatal error in row 3: stop. Import aborted.");
                using (var ctx = new LiDaStContext())
                {
                    var cows = ctx.CS_Cow.Where(c => c.Herd_ID == herd).Select(c => c.Cow_ID).ToList();
                    // With a commit after each row, the row before the stop was committed.
                    Assert.Equal(commitAfterRows == 1 ? new[] { "C1" } : new string[0], cows);
                }
            }
        }

        /// <summary>
        /// A writer whose commits fail and leave the rows in the open transaction.
        /// </summary>
        class FailingCommitWriter : MySQLDataWriter
        {
            public FailingCommitWriter(LiDaStContext context) : base(context) { }
            public override bool Commit() => false;
        }

        [Fact]
        public void FailedCommit_FailsTheImportAndKeepsNoRows()
        {
            // After every row, and once for the rows still pending at the end.
            foreach (int commitAfterRows in new[] { 1, 0 })
            {
                string herd = Db.NewHerd();
                bool ok;
                // Neither run may leave C1 or C2 in the database, whether the commit fails after a
                // row or at the end of the file.
                var fi = Import("CowImportParams.xml", TextFile("Herd ID|Cow ID", $"{herd}|C1", $"{herd}|C2"), out ok,
                                commitAfterRows: commitAfterRows, writer: ctx => new FailingCommitWriter(ctx));
                Assert.False(ok);
                Assert.Contains(fi.Messages, m => m.Severity == Logger.Severity.ERROR);
                using (var ctx = new LiDaStContext())
                    Assert.Empty(ctx.CS_Cow.Where(c => c.Herd_ID == herd).ToList());
            }
        }

        [Fact]
        public void AutoCreatedColumn_NeedsAnSQLName()
        {
            string herd = Db.NewHerd();
            bool ok;
            // With AutoCreateColumns on, the importer is expected to reject the heading "Calving
            // Ease" as a column name and throw rather than report a message.
            var exc = Assert.ThrowsAny<Exception>(() => Import("CowImportParams.xml",
                TextFile("Herd ID|Cow ID|Calving Ease", $"{herd}|C1|2"), out ok, autoCreateColumns: true));
            // ThrowsAny accepts any exception so that IsType can then demand exactly
            // ArgumentException, not a subclass.
            Assert.StartsWith("Illegal column name", Assert.IsType<ArgumentException>(exc).Message);
            Assert.Equal("Calving Ease", ((ArgumentException)exc).ParamName);
        }

        [Fact]
        public void PHSDamSheet_LandsWithDatesAndCodes()
        {
            bool ok;
            // The herd id PHSXLSX comes from the fixed spreadsheet, not from Db.NewHerd.
            var fi = Import("PHSDamImportParams.xml", Path.Combine(Bin, "Data", "PHSDam.xlsx"), out ok);
            Assert.True(ok);
            Assert.Equal(3, fi.DataRows);
            using (var ctx = new LiDaStContext())
            {
                var dams = ctx.PHS_Dam.Where(d => d.Herd_ID == "PHSXLSX").OrderBy(d => d.Animal_ID).ToList();
                Assert.Equal(new[] { "D-1", "D-2", "D-3" }, dams.Select(d => d.Animal_ID));
                Assert.Equal(new[] { "Bella", "Clara", "Dora" }, dams.Select(d => d.Animal_CharID));
                Assert.Equal(new DateTime(2013, 2, 10), dams[1].BirthDate);
                Assert.Equal(new DateTime(2019, 9, 30), dams[1].ExitDate);
                // DisposalCode is a nullable sbyte, and the first dam's code is empty, so it reads
                // back as null.
                Assert.Equal(new sbyte?[] { null, 33, 11 }, dams.Select(d => d.DisposalCode));
            }
        }
    }
}
