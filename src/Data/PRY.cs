/*
 * Holds one flat set of numeric and text parameters, with repeated values spread over numbered
 * properties instead of collections. It has eleven-slot int series (one of them,
 * SelCullGr_UpBoClass, starts at slot 2), seven-slot decimal series, and five-slot string and
 * decimal series. Nearly every value is nullable, so each slot can be absent on its own and
 * readers must check HasValue before use. The class is partial, so further members may be declared
 * elsewhere. Nothing here validates or relates fields; any consistency between a width, a class
 * value and its counts is left to the code that reads them.
 */
namespace LiDaSt.Data
{
    using System;

    public partial class PRY
    {
        /// <summary>
        /// ID is the only non-nullable int here, so a fresh instance carries 0 until it is
        /// assigned.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// ModelNr is nullable, so an unset value reads as null rather than 0, unlike ID above.
        /// </summary>
        public Nullable<int> ModelNr { get; set; }
        /// <summary>
        /// CreateTime may be null while ModifyTime may not; an unassigned ModifyTime holds
        /// DateTime.MinValue, so comparing the two must handle both the null case and that default.
        /// </summary>
        public Nullable<System.DateTime> CreateTime { get; set; }
        public System.DateTime ModifyTime { get; set; }
        /// <summary>
        /// These descriptive strings carry no length or content checks here and may be null.
        /// </summary>
        public string ModelName { get; set; }
        public string Project { get; set; }
        public string Author { get; set; }
        public string Species { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Year, Month and Day are stored apart; Month and Day are sbyte, whose range of -128 to
        /// 127 covers 1-12 and 1-31 but also admits 0 and negatives. Building a DateTime from them
        /// needs all three present and in range, e.g. Month 2 with Day 30 makes the DateTime
        /// constructor throw.
        /// </summary>
        public Nullable<int> Year { get; set; }
        public Nullable<sbyte> Month { get; set; }
        public Nullable<sbyte> Day { get; set; }
        /// <summary>
        /// TimeUnit and WeightUnit are free text; nothing in this class converts or checks the
        /// numeric fields against them.
        /// </summary>
        public string TimeUnit { get; set; }
        public Nullable<int> LifeSpan { get; set; }
        public string WeightUnit { get; set; }
        /// <summary>
        /// These scalar decimals are nullable and lifted arithmetic propagates null, so
        /// FirstPartAge + PartInterval is null whenever either is unset.
        /// </summary>
        public Nullable<decimal> FirstPartAge { get; set; }
        public Nullable<decimal> PartInterval { get; set; }
        public Nullable<decimal> LitterSize { get; set; }
        public Nullable<decimal> LivewghtMatureFem { get; set; }
        public Nullable<decimal> LivewghtMatureMale { get; set; }
        public Nullable<decimal> RefMonetary { get; set; }
        public Nullable<decimal> MetEnContFeed { get; set; }
        /// <summary>
        /// NBW_Yield and NBWY_Rate are numbered 1-5 while NBWY_Unit, NBWY_Value and NBWY_Quantity
        /// are numbered 11-15, so a loop from 1 to 5 that builds names must add 10 for the latter
        /// three, e.g. 3 gives NBWY_Rate_3 but NBWY_Unit_13.
        /// </summary>
        public string NBW_Yield_1 { get; set; }
        public string NBW_Yield_2 { get; set; }
        public string NBW_Yield_3 { get; set; }
        public string NBW_Yield_4 { get; set; }
        public string NBW_Yield_5 { get; set; }
        /// <summary>
        /// Unit labels are strings, one per slot 11-15, and may be null.
        /// </summary>
        public string NBWY_Unit_11 { get; set; }
        public string NBWY_Unit_12 { get; set; }
        public string NBWY_Unit_13 { get; set; }
        public string NBWY_Unit_14 { get; set; }
        public string NBWY_Unit_15 { get; set; }
        /// <summary>
        /// Value and quantity are separate nullable decimals, so a slot can hold a value without a
        /// quantity or the reverse.
        /// </summary>
        public Nullable<decimal> NBWY_Value_11 { get; set; }
        public Nullable<decimal> NBWY_Value_12 { get; set; }
        public Nullable<decimal> NBWY_Value_13 { get; set; }
        public Nullable<decimal> NBWY_Value_14 { get; set; }
        public Nullable<decimal> NBWY_Value_15 { get; set; }
        public Nullable<decimal> NBWY_Quantity_11 { get; set; }
        public Nullable<decimal> NBWY_Quantity_12 { get; set; }
        public Nullable<decimal> NBWY_Quantity_13 { get; set; }
        public Nullable<decimal> NBWY_Quantity_14 { get; set; }
        public Nullable<decimal> NBWY_Quantity_15 { get; set; }
        /// <summary>
        /// Rate slots are strings, not numbers, so any numeric use needs parsing, and null or
        /// non-numeric text has to be handled by the caller.
        /// </summary>
        public string NBWY_Rate_1 { get; set; }
        public string NBWY_Rate_2 { get; set; }
        public string NBWY_Rate_3 { get; set; }
        public string NBWY_Rate_4 { get; set; }
        public string NBWY_Rate_5 { get; set; }
        /// <summary>
        /// FemMortUpBoClass, FemMortClass, MaleMortUpBoClass and MaleMortClass each have eleven
        /// nullable int slots, 1-11; slot n of one series has no enforced link to slot n of
        /// another.
        /// </summary>
        public Nullable<int> FemMortUpBoClass_1 { get; set; }
        public Nullable<int> FemMortUpBoClass_2 { get; set; }
        public Nullable<int> FemMortUpBoClass_3 { get; set; }
        public Nullable<int> FemMortUpBoClass_4 { get; set; }
        public Nullable<int> FemMortUpBoClass_5 { get; set; }
        public Nullable<int> FemMortUpBoClass_6 { get; set; }
        public Nullable<int> FemMortUpBoClass_7 { get; set; }
        public Nullable<int> FemMortUpBoClass_8 { get; set; }
        public Nullable<int> FemMortUpBoClass_9 { get; set; }
        public Nullable<int> FemMortUpBoClass_10 { get; set; }
        public Nullable<int> FemMortUpBoClass_11 { get; set; }
        /// <summary>
        /// A missing slot is null rather than 0, so a sum across slots with lifted + is null if any
        /// slot is unset, e.g. 3 + null gives null.
        /// </summary>
        public Nullable<int> FemMortClass_1 { get; set; }
        public Nullable<int> FemMortClass_2 { get; set; }
        public Nullable<int> FemMortClass_3 { get; set; }
        public Nullable<int> FemMortClass_4 { get; set; }
        public Nullable<int> FemMortClass_5 { get; set; }
        public Nullable<int> FemMortClass_6 { get; set; }
        public Nullable<int> FemMortClass_7 { get; set; }
        public Nullable<int> FemMortClass_8 { get; set; }
        public Nullable<int> FemMortClass_9 { get; set; }
        public Nullable<int> FemMortClass_10 { get; set; }
        public Nullable<int> FemMortClass_11 { get; set; }
        /// <summary>
        /// The male series repeat the female layout, with the same 1-11 numbering and nullable int
        /// type.
        /// </summary>
        public Nullable<int> MaleMortUpBoClass_1 { get; set; }
        public Nullable<int> MaleMortUpBoClass_2 { get; set; }
        public Nullable<int> MaleMortUpBoClass_3 { get; set; }
        public Nullable<int> MaleMortUpBoClass_4 { get; set; }
        public Nullable<int> MaleMortUpBoClass_5 { get; set; }
        public Nullable<int> MaleMortUpBoClass_6 { get; set; }
        public Nullable<int> MaleMortUpBoClass_7 { get; set; }
        public Nullable<int> MaleMortUpBoClass_8 { get; set; }
        public Nullable<int> MaleMortUpBoClass_9 { get; set; }
        public Nullable<int> MaleMortUpBoClass_10 { get; set; }
        public Nullable<int> MaleMortUpBoClass_11 { get; set; }
        public Nullable<int> MaleMortClass_1 { get; set; }
        public Nullable<int> MaleMortClass_2 { get; set; }
        public Nullable<int> MaleMortClass_3 { get; set; }
        public Nullable<int> MaleMortClass_4 { get; set; }
        public Nullable<int> MaleMortClass_5 { get; set; }
        public Nullable<int> MaleMortClass_6 { get; set; }
        public Nullable<int> MaleMortClass_7 { get; set; }
        public Nullable<int> MaleMortClass_8 { get; set; }
        public Nullable<int> MaleMortClass_9 { get; set; }
        public Nullable<int> MaleMortClass_10 { get; set; }
        public Nullable<int> MaleMortClass_11 { get; set; }
        /// <summary>
        /// SelCullGr_UpBoClass is numbered 2-11, ten slots, while SelCullGr_Rate below is numbered
        /// 1-11, so by number Rate_1 has no UpBoClass partner in this declaration.
        /// </summary>
        public Nullable<int> SelCullGr_UpBoClass_2 { get; set; }
        public Nullable<int> SelCullGr_UpBoClass_3 { get; set; }
        public Nullable<int> SelCullGr_UpBoClass_4 { get; set; }
        public Nullable<int> SelCullGr_UpBoClass_5 { get; set; }
        public Nullable<int> SelCullGr_UpBoClass_6 { get; set; }
        public Nullable<int> SelCullGr_UpBoClass_7 { get; set; }
        public Nullable<int> SelCullGr_UpBoClass_8 { get; set; }
        public Nullable<int> SelCullGr_UpBoClass_9 { get; set; }
        public Nullable<int> SelCullGr_UpBoClass_10 { get; set; }
        public Nullable<int> SelCullGr_UpBoClass_11 { get; set; }
        /// <summary>
        /// Rates are nullable ints, so fractional values cannot be held here and an unset slot is
        /// null.
        /// </summary>
        public Nullable<int> SelCullGr_Rate_1 { get; set; }
        public Nullable<int> SelCullGr_Rate_2 { get; set; }
        public Nullable<int> SelCullGr_Rate_3 { get; set; }
        public Nullable<int> SelCullGr_Rate_4 { get; set; }
        public Nullable<int> SelCullGr_Rate_5 { get; set; }
        public Nullable<int> SelCullGr_Rate_6 { get; set; }
        public Nullable<int> SelCullGr_Rate_7 { get; set; }
        public Nullable<int> SelCullGr_Rate_8 { get; set; }
        public Nullable<int> SelCullGr_Rate_9 { get; set; }
        public Nullable<int> SelCullGr_Rate_10 { get; set; }
        public Nullable<int> SelCullGr_Rate_11 { get; set; }
        /// <summary>
        /// Only Width and Class_1 are stored as single values ahead of eleven count slots; no other
        /// per-slot class value is declared for this group.
        /// </summary>
        public Nullable<int> Age1stPartClass_Width { get; set; }
        public Nullable<int> Age1stPartClass_1 { get; set; }
        public Nullable<int> Age1stPartCl_Count_1 { get; set; }
        public Nullable<int> Age1stPartCl_Count_2 { get; set; }
        public Nullable<int> Age1stPartCl_Count_3 { get; set; }
        public Nullable<int> Age1stPartCl_Count_4 { get; set; }
        public Nullable<int> Age1stPartCl_Count_5 { get; set; }
        public Nullable<int> Age1stPartCl_Count_6 { get; set; }
        public Nullable<int> Age1stPartCl_Count_7 { get; set; }
        public Nullable<int> Age1stPartCl_Count_8 { get; set; }
        public Nullable<int> Age1stPartCl_Count_9 { get; set; }
        public Nullable<int> Age1stPartCl_Count_10 { get; set; }
        public Nullable<int> Age1stPartCl_Count_11 { get; set; }
        /// <summary>
        /// PartIntervClass has the same shape: a Width, a single Class_1 and eleven count slots,
        /// with the shorter PartIntervC_Count prefix on the counts.
        /// </summary>
        public Nullable<int> PartIntervClass_Width { get; set; }
        public Nullable<int> PartIntervClass_1 { get; set; }
        public Nullable<int> PartIntervC_Count_1 { get; set; }
        public Nullable<int> PartIntervC_Count_2 { get; set; }
        public Nullable<int> PartIntervC_Count_3 { get; set; }
        public Nullable<int> PartIntervC_Count_4 { get; set; }
        public Nullable<int> PartIntervC_Count_5 { get; set; }
        public Nullable<int> PartIntervC_Count_6 { get; set; }
        public Nullable<int> PartIntervC_Count_7 { get; set; }
        public Nullable<int> PartIntervC_Count_8 { get; set; }
        public Nullable<int> PartIntervC_Count_9 { get; set; }
        public Nullable<int> PartIntervC_Count_10 { get; set; }
        public Nullable<int> PartIntervC_Count_11 { get; set; }
        /// <summary>
        /// The LitSiz group has a Width and eleven counts but, unlike the two groups above, no
        /// Class_1 field.
        /// </summary>
        public Nullable<int> LitSizClass_Width { get; set; }
        public Nullable<int> LitSiz_Count_1 { get; set; }
        public Nullable<int> LitSiz_Count_2 { get; set; }
        public Nullable<int> LitSiz_Count_3 { get; set; }
        public Nullable<int> LitSiz_Count_4 { get; set; }
        public Nullable<int> LitSiz_Count_5 { get; set; }
        public Nullable<int> LitSiz_Count_6 { get; set; }
        public Nullable<int> LitSiz_Count_7 { get; set; }
        public Nullable<int> LitSiz_Count_8 { get; set; }
        public Nullable<int> LitSiz_Count_9 { get; set; }
        public Nullable<int> LitSiz_Count_10 { get; set; }
        public Nullable<int> LitSiz_Count_11 { get; set; }
        /// <summary>
        /// From here through EnEffCoeff each series has seven nullable decimal slots numbered 1-7,
        /// starting with MaleWght and FemWght.
        /// </summary>
        public Nullable<decimal> MaleWght_1 { get; set; }
        public Nullable<decimal> MaleWght_2 { get; set; }
        public Nullable<decimal> MaleWght_3 { get; set; }
        public Nullable<decimal> MaleWght_4 { get; set; }
        public Nullable<decimal> MaleWght_5 { get; set; }
        public Nullable<decimal> MaleWght_6 { get; set; }
        public Nullable<decimal> MaleWght_7 { get; set; }
        public Nullable<decimal> FemWght_1 { get; set; }
        public Nullable<decimal> FemWght_2 { get; set; }
        public Nullable<decimal> FemWght_3 { get; set; }
        public Nullable<decimal> FemWght_4 { get; set; }
        public Nullable<decimal> FemWght_5 { get; set; }
        public Nullable<decimal> FemWght_6 { get; set; }
        public Nullable<decimal> FemWght_7 { get; set; }
        /// <summary>
        /// MaleWght_Value_n shares its number with MaleWght_n, but nothing here keeps the two in
        /// step; either may be null on its own.
        /// </summary>
        public Nullable<decimal> MaleWght_Value_1 { get; set; }
        public Nullable<decimal> MaleWght_Value_2 { get; set; }
        public Nullable<decimal> MaleWght_Value_3 { get; set; }
        public Nullable<decimal> MaleWght_Value_4 { get; set; }
        public Nullable<decimal> MaleWght_Value_5 { get; set; }
        public Nullable<decimal> MaleWght_Value_6 { get; set; }
        public Nullable<decimal> MaleWght_Value_7 { get; set; }
        public Nullable<decimal> FemWght_Value_1 { get; set; }
        public Nullable<decimal> FemWght_Value_2 { get; set; }
        public Nullable<decimal> FemWght_Value_3 { get; set; }
        public Nullable<decimal> FemWght_Value_4 { get; set; }
        public Nullable<decimal> FemWght_Value_5 { get; set; }
        public Nullable<decimal> FemWght_Value_6 { get; set; }
        public Nullable<decimal> FemWght_Value_7 { get; set; }
        /// <summary>
        /// DeadWght has only a _Value series, with no plain DeadWght_n counterpart in this class.
        /// </summary>
        public Nullable<decimal> DeadWght_Value_1 { get; set; }
        public Nullable<decimal> DeadWght_Value_2 { get; set; }
        public Nullable<decimal> DeadWght_Value_3 { get; set; }
        public Nullable<decimal> DeadWght_Value_4 { get; set; }
        public Nullable<decimal> DeadWght_Value_5 { get; set; }
        public Nullable<decimal> DeadWght_Value_6 { get; set; }
        public Nullable<decimal> DeadWght_Value_7 { get; set; }
        /// <summary>
        /// EnDensWghtGain, MaintReq and EnEffCoeff are further seven-slot decimal series; decimal
        /// keeps values such as 0.1 exact, unlike double.
        /// </summary>
        public Nullable<decimal> EnDensWghtGain_1 { get; set; }
        public Nullable<decimal> EnDensWghtGain_2 { get; set; }
        public Nullable<decimal> EnDensWghtGain_3 { get; set; }
        public Nullable<decimal> EnDensWghtGain_4 { get; set; }
        public Nullable<decimal> EnDensWghtGain_5 { get; set; }
        public Nullable<decimal> EnDensWghtGain_6 { get; set; }
        public Nullable<decimal> EnDensWghtGain_7 { get; set; }
        public Nullable<decimal> MaintReq_1 { get; set; }
        public Nullable<decimal> MaintReq_2 { get; set; }
        public Nullable<decimal> MaintReq_3 { get; set; }
        public Nullable<decimal> MaintReq_4 { get; set; }
        public Nullable<decimal> MaintReq_5 { get; set; }
        public Nullable<decimal> MaintReq_6 { get; set; }
        public Nullable<decimal> MaintReq_7 { get; set; }
        public Nullable<decimal> EnEffCoeff_1 { get; set; }
        public Nullable<decimal> EnEffCoeff_2 { get; set; }
        public Nullable<decimal> EnEffCoeff_3 { get; set; }
        public Nullable<decimal> EnEffCoeff_4 { get; set; }
        public Nullable<decimal> EnEffCoeff_5 { get; set; }
        public Nullable<decimal> EnEffCoeff_6 { get; set; }
        public Nullable<decimal> EnEffCoeff_7 { get; set; }
        /// <summary>
        /// The remaining fields are single nullable decimals with no slot numbering.
        /// </summary>
        public Nullable<decimal> EnContLact { get; set; }
        public Nullable<decimal> EnEffLact { get; set; }
        public Nullable<decimal> LitterWeightGainFromMilk { get; set; }
        public Nullable<decimal> MetabWghtExpo { get; set; }
        public Nullable<decimal> EnEffGesta { get; set; }
        public Nullable<decimal> MetEnReqPower { get; set; }
        /// <summary>
        /// PRY_Datasetscol is a lone string with no checks and is the last member declared here.
        /// </summary>
        public string PRY_Datasetscol { get; set; }
    }
}
