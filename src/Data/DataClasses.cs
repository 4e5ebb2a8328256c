/*
 * Declares three plain data holders with no constructors or logic, so reference and nullable
 * properties start as null and value types at their defaults.
 */
using System;
using System.Collections.Generic;

namespace LiDaSt.Data
{
    public class AnimalGroupFilter
    {
        public string HerdID { get; set; }
        /// <summary>
        /// This list starts as null, not empty, so readers must check it before iterating.
        /// </summary>
        public List<string> SelectedMothersIDs { get; set; }
    }

    public class AnimalInfo
    {
        public AnimalClass Class { get; set; }
        public string HerdID { get; set; }
        public int ID { get; set; }
        public string CharID { get; set; }
        public bool IsMale { get; set; }
        public int? Mother_ID { get; set; }
        public string Mother_CharID { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime? DisposalDate { get; set; }
        /// <summary>
        /// This is int? while CS_Cow.DisposalCode is short?, so a value copies in from there
        /// implicitly but needs a cast to copy back.
        /// </summary>
        public int? DisposalCode { get; set; }
        public DateTime? Mother_BirthDate { get; set; }
        public bool IsCull { get; set; }
    }

    public class CowSelectInfo
    {
        public string UniqueID { get; set; }
        public string AnimalName { get; set; }
        /// <summary>
        /// Unlike the interval values, this is not nullable, so an unset value reads 0.0.
        /// </summary>
        public double AgeAtFirstParturition { get; set; }
        public double? ParturitionIntervalAvg { get; set; }
        public double? ParturitionIntervalMin { get; set; }
        public double? ParturitionIntervalMax { get; set; }
        public int LifetimeProduction { get; set; }
        public DateTime? BirthDate { get; set; }
        /// <summary>
        /// No order or count is enforced, and nothing ties LifetimeProduction to the number of
        /// dates held here.
        /// </summary>
        public IEnumerable<DateTime> Parturitions { get; set; }
    }

}
