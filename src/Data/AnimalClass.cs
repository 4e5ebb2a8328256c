namespace LiDaSt.Data
{
    /// <summary>
    /// this enumeration will indicate to which group animals are belonging (in PHS database).
    /// Can be used for extracting animal information from the database.
    /// </summary>
    public enum AnimalClass
    {
        /// <summary>
        /// The members are numbered implicitly from 0. Inserting a member shifts every value that
        /// follows, which matters wherever these values are stored.
        /// </summary>
        Child,
        Mother,
        Father,
        Parturition
    }
}
