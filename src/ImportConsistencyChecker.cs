namespace LiDaSt
{
    /// <summary>
    /// Implements consistency checks for import files.
    /// Derive and override custom checks.
    /// </summary>
    /// <remarks>Default implementation does no checking at all.</remarks>
    public class ImportConsistencyChecker
    {
        /// <summary>
        /// FileImport acts on these: Warning still writes the row, Error skips it, FatalError ends
        /// the import.
        /// </summary>
        public enum CheckRowResult
        {
            OK = 0,
            Warning,
            Error,
            FatalError
        }

        public virtual void Reset()
        {
        }

        public virtual CheckRowResult CheckRow(FileImport fi, object[] values, ref string msg)
        {
            return CheckRowResult.OK;
        }
        
    }

}
