/*
 * Runs imports of herd data files. The data source picks a list of import kinds, and each kind
 * names an XML parameter file. Import loads the selected file's parameters into a FileImport,
 * attaches a MySQL writer and the optional Checker, runs it and builds a report string in Output.
 * PHSChecker is the checker used for PHS files: it reads the herd ID from the first row after
 * Reset and asks the user before adding to an existing herd. It also requires a Dam ID for
 * offspring and checks exit dates. Reset reads the VM's current selection, so the selection must
 * be set before Reset runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Windows;
using LiDaSt.Data;
using MSUtil;
using Microsoft.Win32;

namespace LiDaSt
{
    internal class PHSChecker : ImportConsistencyChecker
    {
        private ImportCowSenseVM _vm = null;
        /// <summary>
        /// Herd IDs are loaded on first need and cached for the life of the checker; Reset does not
        /// clear them.
        /// </summary>
        private List<string> _herdIDs = null;
        /// <summary>
        /// Empty until a row supplies a herd ID, so a row with no herd ID leaves it empty and the
        /// next row tries again.
        /// </summary>
        private string _herdID = null;
        private bool _isSire = false;

        public PHSChecker(ImportCowSenseVM vm)
        {
            _vm = vm;
        }

        /// <summary>
        /// Clears the herd ID so the next row reads it and asks again, and recomputes _isSire, so a
        /// change of import kind needs a fresh Reset.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _herdID = string.Empty;
            // "Offspring" is the PHS entry that uses PHSSireImportParams.xml.
            _isSire = (_vm.SelectedCowSenseInfo.Name == "Offspring");
        }

        /// <summary>
        /// The checks run in stages, and each stage runs only while the result is still OK; msg is
        /// written only when a check fails.
        /// </summary>
        public override CheckRowResult CheckRow(FileImport fi, object[] values, ref string msg)
        {
            CheckRowResult res = CheckRowResult.OK;

            // is there a herd ID, and does it exist?
            if (string.IsNullOrEmpty(_herdID))
            {
                _herdID = fi.GetValueAsString(values, "Herd ID");
                if (string.IsNullOrEmpty(_herdID))
                {
                    msg = "No herd specified";
                    res = CheckRowResult.Error;
                }
                else
                {
                    if (_herdIDs == null)
                        _herdIDs = _vm.GetHerdIDs();

                    // If the user answers Cancel, or closes the box (default Cancel), the row is
                    // FatalError; OK lets rows be added to the existing herd. Because _herdID
                    // stays set, this prompt appears once per Reset.
                    if (_herdIDs.Find(h => (h == _herdID)) != null)
                        if (MessageBox.Show("HerdID already exists. OK: add to herd, Cancel: abort.", "Herd exists",
                                             MessageBoxButton.OKCancel, MessageBoxImage.Question,
                                             MessageBoxResult.Cancel) != MessageBoxResult.OK)
                        {
                            msg = "Herd exists";
                            res = CheckRowResult.FatalError;
                        }
                }
            }

            if (res == CheckRowResult.OK)
                if (_isSire)
                {
                    // Only the presence of a Dam ID is tested here, and only in offspring mode.
                    object damId = fi.GetValue(values, "Dam ID");
                    if (damId == null)
                    {
                        msg = "Dam ID not defined";
                        res = CheckRowResult.Error;
                    }
                }

            if (res == CheckRowResult.OK)
            {
                DateTime? exitDate = fi.GetValueAsDateTime(values, "Exit Date");
                DateTime? birthDate = fi.GetValueAsDateTime(values, "Birth Date");
                int? reason = fi.GetValueAsInt(values, "Exit Reason");

                // Dates are compared only when both are present, so a row with only an exit date
                // passes this test.
                if (exitDate.HasValue && birthDate.HasValue && (exitDate < birthDate))
                {
                    msg = "exit date < birth date";
                    res = CheckRowResult.Error;
                }

                // Runs even when the date test failed, so a row with both faults reports the
                // missing exit reason.
                if (exitDate.HasValue && !reason.HasValue)
                {
                    msg = "exit date given, but no exit reason";
                    res = CheckRowResult.Error;
                }
            }

            return res;
        }
    }

    public class ImportCowSenseVM : BaseViewModel
    {
        private string _output = null;

        /// <summary>
        /// Pairs the name shown for an import kind with its parameter file in the Resources folder
        /// next to the executable.
        /// </summary>
        public class CowSenseInfo
        {
            public string Name { get; set; }
            public string ImportParamsFile { get; set; }
        }

        /// <summary>
        /// Only CowSense and PHS add entries; the first entry becomes the default selection, so the
        /// list must not be empty.
        /// </summary>
        public ImportCowSenseVM(DataSource ids) : base(null)
        {
            this.ImportInfos = new List<CowSenseInfo>();
            switch (ids)
            {
                case DataSource.CowSense:
                    ImportInfos.Add(new CowSenseInfo() { Name = "Calves", ImportParamsFile = "CalfImportParams.xml" });
                    ImportInfos.Add(new CowSenseInfo() { Name = "Cows", ImportParamsFile = "CowImportParams.xml" });
                    ImportInfos.Add(new CowSenseInfo() { Name = "Bulls", ImportParamsFile = "BullImportParams.xml" });
                    break;

                case DataSource.PHS:
                    ImportInfos.Add(new CowSenseInfo() { Name = "Dam", ImportParamsFile = "PHSDamImportParams.xml" });
                    ImportInfos.Add(new CowSenseInfo() { Name = "Offspring", ImportParamsFile = "PHSSireImportParams.xml" });
                    break;
            }
            this.SelectedCowSenseInfo = ImportInfos[0];
        }

        /// <summary>
        /// Always looks up PHS herds; PHSChecker calls this lazily on its first row with a herd ID.
        /// </summary>
        public List<string> GetHerdIDs()
        {
            return Context.GetHerdIDs(DataSource.PHS);
        }

        public List<CowSenseInfo> ImportInfos { get; set; }

        public CowSenseInfo SelectedCowSenseInfo { get; set; }

        /// <summary>
        /// Returns false if the parameter file cannot be read (Output is then left unchanged), if
        /// the import fails, or if an exception is handled here. The FileImport is closed in every
        /// case once it exists.
        /// </summary>
        public bool Import(string fileName)
        {
            bool res = false;

            FileImport fi = null;
            try
            {
                fi = new FileImport(this.Checker);
                if (fi.ReadParamsFromXML(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName),
                    @".\Resources", SelectedCowSenseInfo.ImportParamsFile)))
                {
                    fi.DBDataWriter = new MySQLDataWriter(this.Context);
                    fi.Params.FileName = fileName;

                    res = fi.Import();

                    // The report starts with the row count on success, then lists every message
                    // FileImport collected.
                    StringBuilder sb = new StringBuilder();
                    if (res)
                        sb.AppendFormat("Successfully imported {0} rows of data.\n", fi.DataRows);
                    else
                        sb.AppendFormat("Import failed.\n");

                    foreach (var msg in fi.Messages)
                        sb.AppendFormat("{0}\n", msg);

                    Output = sb.ToString();
                }
            }
            catch (Exception ex)
            {
                Utility.HandleException(ex, "Error during import.");
            }
            finally
            {
                if (fi != null)
                    fi.Close();
            }
            return res;
        }

        public string Output
        {
            get { return _output; }
            set { _output = value; OnPropertyChanged("Output"); }
        }

        /// <summary>
        /// Handed to FileImport at construction; only WinImportPHS sets it, so CowSense imports run
        /// with it null.
        /// </summary>
        public ImportConsistencyChecker Checker { get; set; }
    }
}
