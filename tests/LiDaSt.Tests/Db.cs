using System;
using System.Configuration;
using System.Data.Entity.Core.EntityClient;
using LiDaSt.Data;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LiDaSt.Tests
{
    /// <summary>
    /// The test database of tests/run. DBConnectInfo's handler of LiDaStContext.OnGetDBConfig names
    /// a WPF window and so cannot run under Mono; this one gives its answer outside login mode, the
    /// chosen connection name. (Login mode cannot run here either: MySql.Data refuses the
    /// IntegratedSecurity setting that LiDaStContext makes, on any system but Windows.)
    /// </summary>
    public static class Db
    {
        public static string ConnectionName = "LiDaStContext";

        static Db()
        {
            LiDaStContext.OnGetDBConfig += (sender, e) => e.DatabaseName = ConnectionName;
        }

        public static MySqlConnectionStringBuilder Builder => new MySqlConnectionStringBuilder(
            new EntityConnectionStringBuilder(ConfigurationManager.ConnectionStrings["LiDaStContext"].ConnectionString).ProviderConnectionString);

        /// <summary>
        /// Runs <paramref name="sql"/> with the values as @p0, @p1, ...; returns LAST_INSERT_ID().
        /// </summary>
        public static int Exec(string sql, params object[] values)
        {
            using (var connection = new MySqlConnection(Builder.ConnectionString))
            using (var cmd = new MySqlCommand(sql + "; SELECT LAST_INSERT_ID();", connection))
            {
                connection.Open();
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        public static string NewHerd() => "H" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public static int Cow(string herd, string cowId, DateTime? birth, DateTime? disposal = null, int? code = null) =>
            Exec("INSERT INTO CS_Cow (Herd_ID, Cow_ID, BirthDate, DisposalDate, DisposalCode) VALUES (@p0, @p1, @p2, @p3, @p4)",
                 herd, cowId, birth, disposal, code);

        public static int Calf(string herd, int? cow, string calfId, string sex, DateTime? birth, DateTime? disposal = null, int? code = null) =>
            Exec("INSERT INTO CS_Calf (Herd_ID, FK_Cow_ID, CalfChar_ID, Sex, BirthDate, DisposalDate, DisposalCode) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                 herd, cow, calfId, sex, birth, disposal, code);

        public static int Bull(string herd, string bullId, DateTime? birth, DateTime? disposal = null, int? code = null) =>
            Exec("INSERT INTO CS_Bull (Herd_ID, Bull_ID, BirthDate, DisposalDate, DisposalCode) VALUES (@p0, @p1, @p2, @p3, @p4)",
                 herd, bullId, birth, disposal, code);

        public static int Dam(string herd, string damId, DateTime? birth, DateTime? exit = null, int? code = null) =>
            Exec("INSERT INTO PHS_Dam (Herd_ID, Animal_ID, Animal_CharID, BirthDate, ExitDate, DisposalCode) VALUES (@p0, @p1, @p1, @p2, @p3, @p4)",
                 herd, damId, birth, exit, code);

        public static int Offspring(string herd, string damId, string animalId, string sex, DateTime birth, DateTime? exit = null, int? code = null) =>
            Exec("INSERT INTO PHS_Sire (Herd_ID, Dam_ID, Animal_ID, Animal_CharID, Sex, BirthDate, ExitDate, DisposalCode) VALUES (@p0, @p1, @p2, @p2, @p3, @p4, @p5, @p6)",
                 herd, damId, animalId, sex, birth, exit, code);
    }
}
