/*
 * Builds an APE model text for one herd and keeps the male and female head counts shown in the
 * view current. Changing the herd, the day of simulation, the sub-herd switch or the selected
 * mothers calls Recalc, which runs CalcModel in count-only mode. Save runs CalcModel with
 * writeFile set, to build the full text, and writes that text to disk. CalcModel queries fathers,
 * then mothers, then children through one filter from GetFilter. AppendLine turns each animal into
 * a CSV row whose ages are counted back from the day of simulation in the selected TimeUnit.
 */
using LiDaSt.Data;
using MSUtil;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WPFUtil;

namespace LiDaSt
{
    public class APEModelCreatorVM : BaseViewModel
    {
        #region Fields
        DataSource _dataSource = DataSource.CowSense;
        List<string> _herdIDs = null;
        string _selectedHerdID = null;
        DateTime _dayOfSimulation;
        TimeUnit _selectedTimeUnit;
        bool _isSelectSubHerd = false;
        IEnumerable _selectedMothers = null;
        #endregion

        /// <summary>
        /// The time unit and day are set before LoadData. The DayOfSimulation setter's Recalc
        /// therefore finds no herd selected, and CalcModel returns at once.
        /// </summary>
        public APEModelCreatorVM(DataSource ds, LiDaStContext context = null) : base(context)
        {
            _dataSource = ds;
            TimeUnits = TimeUnit.DefaultTimeUnits;
            SelectedTimeUnit = TimeUnits[0];
            DayOfSimulation = DateTime.Today;

            LoadData(false);
        }

        public DataSource DataSource => _dataSource;

        public override void LoadData(bool reload)
        {
            base.LoadData(reload);
            HerdIDs = Context.GetHerdIDs(DataSource);
            // In debug mode the first herd is preselected through the property, so its setter
            // recalculates the counts at once; with no herds the selection stays unset.
            if (Properties.Settings.Default.IsDebugMode)
            {
                if (HerdIDs.Count > 0) SelectedHerdID = HerdIDs[0];
            }
        }
        #region Properties

        public List<string> HerdIDs
        {
            get
            {
                return _herdIDs;
            }

            set
            {
                _herdIDs = value;
                OnPropertyChanged();
            }
        }

        public string SelectedHerdID
        {
            get
            {
                return _selectedHerdID;
            }
            set
            {
                // The wait cursor covers Recalc and is reset in finally even if the setter throws;
                // assigning the current value skips the recalculation.
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    if (_selectedHerdID != value)
                    {
                        _selectedHerdID = value;
                        Recalc();
                        OnPropertyChanged();
                    }
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Runs CalcModel without building rows, so only the counts change. Errors are shown as a
        /// message instead of reaching the binding that set the property. Notifications for the
        /// counts are raised here because their auto-property setters raise none.
        /// </summary>
        void Recalc()
        {
            try
            {
                string rst;
                int mc, fc;
                CalcModel(false, out rst, out mc, out fc);
                CountMales = mc;
                CountFemales = fc;
                OnPropertyChanged(nameof(CountFemales));
                OnPropertyChanged(nameof(CountMales));
            }
            catch (Exception ex)
            {
                Utility.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Setting the unit does not recalculate, since the counts do not depend on it; it only
        /// affects the rows built when writing.
        /// </summary>
        public TimeUnit SelectedTimeUnit
        {
            get
            {
                return _selectedTimeUnit;
            }
            set
            {
                _selectedTimeUnit = value;
                OnPropertyChanged();
            }
        }

        public DateTime DayOfSimulation
        {
            get
            {
                return _dayOfSimulation;
            }
            set
            {
                if (_dayOfSimulation != value)
                {
                    _dayOfSimulation = value;
                    Recalc();
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// Writes one row "sex,age,earTag,lastEvent,0,0", with sex 1 for male and 2 for female. Age
        /// is the days from birth to the day of simulation divided by the unit length and rounded
        /// up. For 45 days that gives 45 in days, ceil(45/7)=7 in weeks and ceil(45/30.4375)=2 in
        /// months.
        /// </summary>
        void AppendLine(StringBuilder sb, bool male, DateTime? birthDate, int earTag, DateTime? lastParturition)
        {
            int sex = male ? 1 : 2; // mannlich;weiblich
            int birthTime = 0;
            // A birth date after the day of simulation throws, and so does a missing one, because
            // the lifted comparison with null is false; the exception aborts the whole model.
            if (DayOfSimulation >= birthDate)
            {
                TimeSpan? s = DayOfSimulation - birthDate;
                birthTime = (int)(Math.Ceiling(s.Value.Days / SelectedTimeUnit.Days));
            }
            else throw new ArgumentException(string.Format("DoS < BirthDate ({0:d})", birthDate));
            // The last event is 0 for males and -1 for females with no parturition. Otherwise it
            // is the parturition age, rounded up like the birth age.
            int lastEv;
            if (male) lastEv = 0;
            else
            {
                if (lastParturition == null) lastEv = -1;
                else
                {
                    var d = DayOfSimulation - lastParturition;
                    lastEv = (int)(Math.Ceiling(d.Value.Days / SelectedTimeUnit.Days));
                }
            }

            sb.AppendLine($"{sex},{birthTime},{earTag},{lastEv},0,0");
        }

        /// <summary>
        /// With no herd selected, the out values stay null and zero. Ear tags are handed out from 1
        /// in query order: fathers, then mothers, then children.
        /// </summary>
        public void CalcModel(bool writeFile, out string resultString, out int maleCount, out int femaleCount)
        {
            resultString = null;
            maleCount = 0;
            femaleCount = 0;

            if (string.IsNullOrEmpty(SelectedHerdID)) return;

            var sb = new StringBuilder();

            int totalCount = 0;
            int earTagCounter = 1;

            var filter = GetFilter();
            // Holds father and mother IDs in both modes, so the child pass can skip them whether
            // or not rows are written.
            var pendingAnimals = new HashSet<string>();
            // Checked only in debug builds.
            Debug.Assert(DataSource != DataSource.ExternalSource);
            var animals = Context.GetAnimals(DataSource, AnimalClass.Father, filter)
                                 .DisposalDateFilter(DayOfSimulation);
            if (writeFile)
            {
                foreach (var animal in animals)
                {
                    pendingAnimals.Add(animal.CharID);
                    AppendLine(sb, true, animal.BirthDate, earTagCounter, null);
                    ++maleCount;
                    ++earTagCounter;
                    ++totalCount;
                }
            }
            else foreach (var animal in animals) { pendingAnimals.Add(animal.CharID); ++maleCount; }

            animals = Context.GetAnimals(DataSource, AnimalClass.Mother, filter)
                             .DisposalDateFilter(DayOfSimulation);
            // Parturition dates are only needed for rows, so this extra query runs only when
            // writing.
            if (writeFile)
            {
                // Latest birth date up to the day of simulation per mother, keyed by Mother_CharID.
                // ToDictionary throws if two groups share the same key.
                var parturitions = Context.GetAnimals(DataSource, AnimalClass.Parturition, filter)
                                          .Where(a => a.BirthDate <= DayOfSimulation)
                                          .GroupBy(a => a.Mother_CharID)
                                          .Select(a => new LastParturitionInfo()
                                          {
                                              Mother_ID = a.Key,
                                              LastParturition = a.Max(_ => _.BirthDate)
                                          })
                                          .ToDictionary(c => c.Mother_ID);
                foreach (var animal in animals)
                {
                    pendingAnimals.Add(animal.CharID);
                    LastParturitionInfo lp = null;
                    // The Where step drops records whose birth date is missing or later than the
                    // day of simulation, so each stored maximum is a real date. A mother missing
                    // from the dictionary gets a null date and thus -1.
                    parturitions.TryGetValue(animal.CharID, out lp);
                    AppendLine(sb, false, animal.BirthDate, earTagCounter, lp?.LastParturition);
                    ++femaleCount;
                    ++earTagCounter;
                    ++totalCount;
                }
            }
            else foreach (var animal in animals) { pendingAnimals.Add(animal.CharID); ++femaleCount; }

            animals = Context.GetAnimals(DataSource, AnimalClass.Child, filter)
                             .DisposalDateFilter(DayOfSimulation);
            // Children already listed as fathers or mothers are skipped, so nobody appears twice.
            foreach (var animal in animals)
            {
                if (!pendingAnimals.Contains(animal.CharID))
                {
                    if (writeFile)
                        AppendLine(sb, animal.IsMale, animal.BirthDate, earTagCounter, null);
                    // Children use their own sex flag and add to the counts in both modes.
                    if (animal.IsMale) ++maleCount;
                    else ++femaleCount;
                    ++earTagCounter;
                    ++totalCount;
                }
            }


            // When rows are written, the header starts with the number of data rows. For example,
            // two fathers, three mothers and one further child give 6,0,"","","",0.
            resultString = $"{totalCount},0,\"\",\"\",\"\",0\r\n" + sb.ToString();
        }

        public string GetModelAsString()
        {
            string rst;
            int mc, fc;
            this.CalcModel(true, out rst, out mc, out fc);
            return rst;
        }

        /// <summary>
        /// Returns false without writing if the user declines to overwrite. Any exception from
        /// building or writing is handled and reported, and the method then returns false.
        /// </summary>
        public bool Save(string filename)
        {
            bool bRet = false;

            if (File.Exists(filename))
            {
                var r = MessageBox.Show("File exists. Overwrite?", "Confirm", MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
                if (r != MessageBoxResult.OK) return false;
            }
            try
            {
                // The model is built before the file is opened (and truncated), so a failure in
                // CalcModel leaves an existing file as it was.
                string rst = GetModelAsString();
                using (StreamWriter sw = new StreamWriter(filename))
                {
                    sw.WriteLine(rst);
                }
                bRet = true;
            }
            catch (Exception ex)
            {
                Utility.HandleException(ex, "Error saving APE data.");
            }

            if (bRet)
            {
                var r = MessageBox.Show($"APE file created.\nFilename: {filename}\nOpen now?", "Success", MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes);
                if (r == MessageBoxResult.Yes) Utility.StartProcess(filename);
            }
            else Utility.ShowError("Error creating APE file.");
            return bRet;
        }

        public TimeUnit[] TimeUnits { get; private set; }

        #region Color Set
        /// <summary>
        /// Each brush falls back to a new default colour when the resource key is missing, because
        /// the lookup yields null and the cast keeps it null.
        /// </summary>
        SolidColorBrush ColorOK => (SolidColorBrush)Application.Current.Resources["SDSColorOK"]
                                  ?? new SolidColorBrush(Colors.LightGreen);

        SolidColorBrush ColorWarning => (SolidColorBrush)Application.Current.Resources["SDSColorWarning"]
                                      ?? new SolidColorBrush(Colors.Yellow);

        SolidColorBrush ColorError => (SolidColorBrush)Application.Current.Resources["SDSColorError"]
                                     ?? new SolidColorBrush(Colors.Red);
        #endregion

        [DependsOn(nameof(IsSelectSubHerd))]
        [DependsOn(nameof(SelectedMothers))]
        public int CountFemales { get; set; }
        [DependsOn(nameof(IsSelectSubHerd))]
        [DependsOn(nameof(SelectedMothers))]
        public int CountMales { get; set; }

        public bool IsSelectSubHerd
        {
            get { return _isSelectSubHerd; }
            set
            {
                if (_isSelectSubHerd != value)
                {
                    _isSelectSubHerd = value;
                    Recalc();
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Evaluated afresh on every read: the context is queried and the result copied into a new
        /// list.
        /// </summary>
        [DependsOn(nameof(SelectedHerdID))]
        [DependsOn(nameof(SelectedTimeUnit))]
        public List<CowSelectInfo> FemaleAnimals => Context.GetCowSelectInfo(DataSource, GetFilter(), SelectedTimeUnit).ToList();

        /// <summary>
        /// Unlike the other setters, this one recalculates on every assignment, even with the same
        /// collection.
        /// </summary>
        public IEnumerable SelectedMothers
        {
            get { return _selectedMothers; }
            set
            {
                _selectedMothers = value;
                Recalc();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each item must be a CowSelectInfo, since any other item makes the as-cast yield null and
        /// the UniqueID access throw. A null or empty selection returns null, not an empty list.
        /// </summary>
        public static List<string> SelectedMothers2IDs(IEnumerable selectedMothers)
        {
            var ret = new List<string>();
            if (selectedMothers != null)
            {
                foreach (var c in selectedMothers)
                    ret.Add((c as CowSelectInfo).UniqueID);
            }
            if (ret.Count == 0) ret = null;
            return ret;
        }

        /// <summary>
        /// With the sub-herd switch off, or on with nothing selected, SelectedMothersIDs is null,
        /// so both cases give the same filter.
        /// </summary>
        AnimalGroupFilter GetFilter()
        {
            var ret = new AnimalGroupFilter()
            {
                HerdID = SelectedHerdID,
                SelectedMothersIDs = IsSelectSubHerd ? SelectedMothers2IDs(SelectedMothers) : null
            };
            return ret;
        }

        class LastParturitionInfo
        {
            public string Mother_ID { get; set; }
            public DateTime? LastParturition { get; set; }
        }
    }

    public class TimeUnit
    {
        /// <summary>
        /// 365.25 is the average year length; the month is a twelfth of it, 365.25 / 12 = 30.4375.
        /// </summary>
        public const double DAYS_PER_YEAR = 365.25;
        public const double DAYS_PER_MONTH = 30.4375;

        /// <summary>
        /// One shared array, so every view model gets the same TimeUnit objects; index 0, Day, is
        /// the default selection.
        /// </summary>
        public static TimeUnit[] DefaultTimeUnits = new TimeUnit[]
        {
            new TimeUnit(){ Name="Day", Days=1},
            new TimeUnit(){ Name="Week", Days=7},
            new TimeUnit(){ Name="Month", Days=DAYS_PER_MONTH},
            new TimeUnit(){ Name="Year", Days=DAYS_PER_YEAR}
        };

        public string Name { get; set; }
        public double Days { get; set; }
    }
}
