/*
 * One dam entry: string IDs, nullable birth and exit dates, and a nullable sbyte disposal code,
 * wide enough for DisposalCode's codes up to 65.
 */
namespace LiDaSt.Data
{
    using System;

    public partial class PHS_Dam
    {
        public int ID { get; set; }
        public string Animal_ID { get; set; }
        public string Herd_ID { get; set; }
        public string Animal_CharID { get; set; }
        public Nullable<System.DateTime> BirthDate { get; set; }
        public Nullable<System.DateTime> ExitDate { get; set; }
        public Nullable<sbyte> DisposalCode { get; set; }
    }
}
