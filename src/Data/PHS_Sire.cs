/*
 * One sire entry; unlike PHS_Dam it adds Sex and Dam_ID, keeps BirthDate non-nullable
 * (DateTime.MinValue if unset) and widens DisposalCode to short.
 */
namespace LiDaSt.Data
{
    using System;

    public partial class PHS_Sire
    {
        public int ID { get; set; }
        public string Animal_ID { get; set; }
        public string Herd_ID { get; set; }
        public string Animal_CharID { get; set; }
        public string Sex { get; set; }
        public string Dam_ID { get; set; }
        public System.DateTime BirthDate { get; set; }
        public Nullable<System.DateTime> ExitDate { get; set; }
        public Nullable<short> DisposalCode { get; set; }
    }
}
