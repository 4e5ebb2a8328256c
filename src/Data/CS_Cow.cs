/*
 * Holds one cow's record as a flat set of settable properties, almost all nullable, so a missing
 * value stays null rather than becoming a default zero or date. The constructor only fills the
 * calf collection. Every other property starts as null, or 0 for ID, until a caller sets it. No
 * property checks its input, so ranges, formats and consistency between related fields are left to
 * the code that fills or reads the object.
 */
namespace LiDaSt.Data
{
using System;
using System.Collections.Generic;
    
public partial class CS_Cow
{
    /// <summary>
    /// Only the calf collection is set up here, and no other property gets a value.
    /// </summary>
    public CS_Cow()
    {
        // A new cow can take calves through Add at once, without a null check. A HashSet ignores
        // an Add of a calf it already holds, judged by CS_Calf's equality (reference identity
        // unless that type overrides Equals), so adding the same object twice leaves one entry.
        this.CS_Calf = new HashSet<CS_Calf>();
    }

    /// <summary>
    /// ID is not nullable, so a new instance reads 0 here until it is set, and that cannot be told
    /// apart from a real 0.
    /// </summary>
    public int ID { get; set; }
    public Nullable<int> Model_ID { get; set; }
    /// <summary>
    /// Herd_ID, Cow_ID and the other string fields take any text with no length or format check,
    /// and null and the empty string stay distinct values.
    /// </summary>
    public string Herd_ID { get; set; }
    public Nullable<int> Counter { get; set; }
    public string Cow_ID { get; set; }
    /// <summary>
    /// The Avg* values, AVGAdjBW included, are stored as whole numbers, so any fractional average
    /// is lost before it reaches this object. They are plain stored values and are never recomputed
    /// from CS_Calf.
    /// </summary>
    public Nullable<int> AvgInterval { get; set; }
    public Nullable<int> AvgRatioBW { get; set; }
    public Nullable<int> AvgRatioWW { get; set; }
    public Nullable<int> AvgRatioYW { get; set; }
    public Nullable<int> AVGAdjBW { get; set; }
    public Nullable<int> AvgAdjWW { get; set; }
    public Nullable<int> AvgAdjYW { get; set; }
    public Nullable<int> AvgBrthWt { get; set; }
    public Nullable<int> AvgWeanWt { get; set; }
    public Nullable<int> AvgYrlgWt { get; set; }
    public Nullable<int> MPPA { get; set; }
    public Nullable<int> Age { get; set; }
    public Nullable<int> Pelvis { get; set; }
    public Nullable<int> Weight { get; set; }
    public Nullable<decimal> PrctBodyWt { get; set; }
    public string Breed { get; set; }
    public string Herd { get; set; }
    public string Origin { get; set; }
    public Nullable<decimal> AccBirthWeight { get; set; }
    public Nullable<decimal> AccMilk { get; set; }
    public string AccTotMat { get; set; }
    public Nullable<decimal> AccWeanWgt { get; set; }
    public Nullable<decimal> AccYrlWt { get; set; }
    public Nullable<int> BangNr { get; set; }
    public string BangPrefix { get; set; }
    public Nullable<int> BreedPct { get; set; }
    /// <summary>
    /// The DateTime? fields use null for "not recorded" and enforce no order, so RetiDate may hold
    /// a date earlier than AquiDate or BirthDate.
    /// </summary>
    public Nullable<System.DateTime> BirthDate { get; set; }
    public Nullable<decimal> Cost { get; set; }
    public string Name { get; set; }
    public Nullable<System.DateTime> AquiDate { get; set; }
    public Nullable<System.DateTime> RetiDate { get; set; }
    /// <summary>
    /// These decimal EPD_* values are separate from the numbered int? slots EPD_01 to EPD_10 below,
    /// and setting one leaves the other unchanged.
    /// </summary>
    public Nullable<decimal> EPD_BirthWgt { get; set; }
    public Nullable<decimal> EPD_Milk { get; set; }
    public Nullable<decimal> EPD_TotMatern { get; set; }
    public Nullable<decimal> EPD_WeanWt { get; set; }
    public Nullable<decimal> EPDYrlWgt { get; set; }
    /// <summary>
    /// Pedigree entries are plain strings, not references to other CS_Cow objects, so a value
    /// written here is not checked against any existing animal.
    /// </summary>
    public string Dam { get; set; }
    public string DamDam { get; set; }
    public string DamSire { get; set; }
    public string Sire { get; set; }
    public string SireDam { get; set; }
    public string SireSire { get; set; }
    public string Poll { get; set; }
    public Nullable<int> Registration { get; set; }
    public string Remarks { get; set; }
    public string Tattoo { get; set; }
    public string Status { get; set; }
    public Nullable<int> Treatments { get; set; }
    public string Mouth { get; set; }
    public Nullable<int> CurrCondition { get; set; }
    public Nullable<System.DateTime> DisposalDate { get; set; }
    public string TransferFlag { get; set; }
    public Nullable<int> Marked { get; set; }
    public Nullable<int> Archive_ID { get; set; }
    public string Herd_ID_2 { get; set; }
    public string Season { get; set; }
    public string Supp_ID { get; set; }
    public string EID { get; set; }
    public Nullable<int> Internal_ID { get; set; }
    /// <summary>
    /// Each Own* weight, its adjusted form and its ratio are independent values. For example,
    /// changing OwnWeanWgt leaves OwnWeanWgtAdj and OwnWeanWgtRatio as they were.
    /// </summary>
    public Nullable<decimal> OwnBrthWgt { get; set; }
    public Nullable<decimal> OwnWeanWgt { get; set; }
    public Nullable<decimal> OwnYrlWgt { get; set; }
    public Nullable<decimal> OwnBrthWgtAdj { get; set; }
    public Nullable<decimal> OwnWeanWgtAdj { get; set; }
    public Nullable<decimal> OwnYrlWgtAdj { get; set; }
    public Nullable<decimal> OwnBrthWgtRatio { get; set; }
    public Nullable<decimal> OwnWeanWgtRatio { get; set; }
    public Nullable<decimal> OwnYrlWgtRatio { get; set; }
    /// <summary>
    /// There are ten numbered int? slots each for EPD_ and Accur_. The class gives the index no
    /// meaning and does not tie, say, EPD_03 to Accur_03.
    /// </summary>
    public Nullable<int> EPD_01 { get; set; }
    public Nullable<int> EPD_02 { get; set; }
    public Nullable<int> EPD_03 { get; set; }
    public Nullable<int> EPD_04 { get; set; }
    public Nullable<int> EPD_05 { get; set; }
    public Nullable<int> EPD_06 { get; set; }
    public Nullable<int> EPD_07 { get; set; }
    public Nullable<int> EPD_08 { get; set; }
    public Nullable<int> EPD_09 { get; set; }
    public Nullable<int> EPD_10 { get; set; }
    public Nullable<int> Accur_01 { get; set; }
    public Nullable<int> Accur_02 { get; set; }
    public Nullable<int> Accur_03 { get; set; }
    public Nullable<int> Accur_04 { get; set; }
    public Nullable<int> Accur_05 { get; set; }
    public Nullable<int> Accur_06 { get; set; }
    public Nullable<int> Accur_07 { get; set; }
    public Nullable<int> Accur_08 { get; set; }
    public Nullable<int> Accur_09 { get; set; }
    public Nullable<int> Accur_10 { get; set; }
    public Nullable<System.DateTime> WeightDate { get; set; }
    public Nullable<decimal> SalePrice { get; set; }
    public Nullable<int> HasSaleRecord { get; set; }
    public Nullable<System.DateTime> SaleDate { get; set; }
    public string ObservedHeat { get; set; }
    public string NextHeat { get; set; }
    /// <summary>
    /// DisposalCode is short?, not int?, so assigning an int needs an explicit cast, and values
    /// outside -32768 to 32767 do not fit.
    /// </summary>
    public Nullable<short> DisposalCode { get; set; }
    public Nullable<int> UdderScore { get; set; }
    public string TransponderID { get; set; }
    public Nullable<decimal> CarcBackfat { get; set; }
    /// <summary>
    /// CarcDressPct, CarcPctRetail and CarcPrelimYG are strings, while the carcass measures around
    /// them are decimal?, so they cannot be compared or summed numerically without parsing first.
    /// </summary>
    public string CarcDressPct { get; set; }
    public Nullable<decimal> CarcFinalYG { get; set; }
    public Nullable<decimal> CarcHotWgt { get; set; }
    public Nullable<decimal> CarcKPH { get; set; }
    public Nullable<decimal> CarcMarblNr { get; set; }
    public Nullable<int> CarcMuscleScore { get; set; }
    public Nullable<decimal> CarcNetReturn { get; set; }
    public string CarcPctRetail { get; set; }
    public string CarcPrelimYG { get; set; }
    public Nullable<decimal> CarcREA { get; set; }
    public Nullable<decimal> CarcREACWT { get; set; }
    public Nullable<decimal> CarcReturnCWT { get; set; }
    public Nullable<decimal> CarcReturnHerd { get; set; }
    public Nullable<int> CntBackfat { get; set; }
    public Nullable<int> PctCarcCertAngus { get; set; }
    public Nullable<int> PctCarcCondemned { get; set; }
    public Nullable<int> PctCarcDarkCutter { get; set; }
    public Nullable<int> PctCarcTender { get; set; }
    /// <summary>
    /// The Feed* values are int? and carry no fractional part, unlike Cost and SalePrice, which are
    /// decimal?.
    /// </summary>
    public Nullable<int> FeedAvgADG { get; set; }
    public Nullable<int> FeedAdjNetReturn { get; set; }
    public Nullable<int> FeedConversion { get; set; }
    public Nullable<int> FeedCost { get; set; }
    public Nullable<int> FeedCostGrain { get; set; }
    public Nullable<int> FeedSostOther { get; set; }
    public Nullable<int> FeedCostProcessing { get; set; }
    public Nullable<int> FeedCostTreatment { get; set; }
    public Nullable<int> FeedDays { get; set; }
    public Nullable<int> FeedFinalWeight { get; set; }
    public Nullable<int> FeedValue { get; set; }
    public Nullable<int> HipHeight { get; set; }
    /// <summary>
    /// HipHeightDate, PregCheckDate, EstCalvDate and AI_Calv_Date are int?, not DateTime?, so they
    /// cannot be compared with fields such as AIDate without converting them first.
    /// </summary>
    public Nullable<int> HipHeightDate { get; set; }
    public Nullable<int> FrameScore { get; set; }
    public Nullable<int> PregCheckDate { get; set; }
    public Nullable<int> PregStatus { get; set; }
    public Nullable<int> PregStage { get; set; }
    public Nullable<int> DaysBred { get; set; }
    public Nullable<int> EstCalvDate { get; set; }
    public Nullable<int> RETattoo { get; set; }
    public Nullable<System.DateTime> AIDate { get; set; }
    public Nullable<int> AI_Calv_Date { get; set; }
    /// <summary>
    /// AI_Sire is int? while NaturalSire is a string, so a value cannot be copied between the two
    /// sire fields directly.
    /// </summary>
    public Nullable<int> AI_Sire { get; set; }
    public Nullable<int> AI_SireSeqID { get; set; }
    /// <summary>
    /// The bull in and out dates are independent, and nothing requires BullOutDate to fall after
    /// BullInDate.
    /// </summary>
    public Nullable<System.DateTime> BullInDate { get; set; }
    public Nullable<System.DateTime> BullOutDate { get; set; }
    public Nullable<System.DateTime> BullInCalfDate { get; set; }
    public Nullable<System.DateTime> BullOutCalfDate { get; set; }
    public string NaturalSire { get; set; }
    public Nullable<int> NaturalSireSeqID { get; set; }
    public string OnlineStatus { get; set; }
    public Nullable<int> Recipient_ET { get; set; }
    public Nullable<int> Donor_ET { get; set; }
    public string GU_ID { get; set; }
    public string Location { get; set; }
    public Nullable<System.DateTime> LocationDate { get; set; }
    public Nullable<int> Premises_ID { get; set; }
    public Nullable<System.DateTime> FlushDate { get; set; }
    public Nullable<int> SaleLot { get; set; }
    public string PlannedSire { get; set; }
    public string DNA_Case { get; set; }
    public Nullable<System.DateTime> LastCalf { get; set; }
    /// <summary>
    /// There are only two fixed weight and date pairs, and changing AdultWeight1 leaves
    /// AdultWeightDate1 as it was, so keeping each pair matched is up to the caller.
    /// </summary>
    public Nullable<decimal> AdultWeight1 { get; set; }
    public Nullable<System.DateTime> AdultWeightDate1 { get; set; }
    public Nullable<decimal> AdultWeight2 { get; set; }
    public Nullable<System.DateTime> AdultWeightDate2 { get; set; }
    public Nullable<System.DateTime> FirstBullExposure { get; set; }
    public string Color { get; set; }

    /// <summary>
    /// The setter can replace the HashSet from the constructor, null included, so code that walks
    /// this collection must allow for null if a caller has assigned it. Being virtual, a derived
    /// type can override the accessor.
    /// </summary>
    public virtual ICollection<CS_Calf> CS_Calf { get; set; }
}
}
