namespace LiDaSt.Data
{
    /// <summary>
    /// this enumeration will indicate where the data in AnimalInfo came from
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// The values are set explicitly, so they keep their meaning if members are reordered. 0 is
        /// also the default, so an unset DataSource reads as CowSense.
        /// </summary>
        CowSense = 0,
        PHS = 1,
        ExternalSource = 2,
    }
}
