using LiDaSt.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WPFUtil;

namespace LiDaSt
{
    /// <summary>
    /// View model of the PRY model wizard. Names no WPF type: problems are reported through
    /// <see cref="PageStatus"/>, which the window shows on each page.
    /// </summary>
    public class PRYModelCreatorVM : BaseViewModel
    {
        /// <summary>
        /// The wizard's pages; the values are the tab indexes.
        /// </summary>
        public enum Page
        {
            Undefined = -1,
            SelectData = 0,
            Model = 1,
            Reproduction = 2,
            Mortality = 3,
            Save = 4
        }

        public const int CLASSES = 11;
        const int MALE_MORTALITY = 0, FEMALE_MORTALITY = 1, CULLING = 2;

        #region Fields
        DataSource _dataSource = DataSource.CowSense;
        List<string> _herdIDs = null;
        string _selectedHerdID = null;
        TimeUnit _selectedTimeUnit;
        bool _isSelectSubHerd = false;
        IEnumerable _selectedMothers = null;
        bool _reproductionLoaded = false;
        int? _boundsLifeSpan = null;
        List<AnimalInfo> _disposals = null;
        #endregion

        public PRYModelCreatorVM(DataSource ds) : base(null)
        {
            _dataSource = ds;
            TimeUnits = TimeUnit.DefaultTimeUnits;
            SelectedTimeUnit = TimeUnits[0];
            LitterSize.ClassMean = 1;
            LitterSize.ClassWidth = 1;
            foreach (var table in new[] { LowerYear, UpperYear, PopulationCount, Deaths })
                for (int t = 0; t < table.Length; t++) table[t] = new int[CLASSES];
            for (int t = 0; t < Mortality.Length; t++) Mortality[t] = new double[CLASSES];

            // Loads the herd list while constructing, so Context must already be usable here.
            LoadData(false);
        }

        public DataSource DataSource => _dataSource;

        public override void LoadData(bool reload)
        {
            base.LoadData(reload);
            HerdIDs = Context.GetHerdIDs(DataSource);
            if (Properties.Settings.Default.IsDebugMode)
            {
                if (HerdIDs.Count > 0) SelectedHerdID = HerdIDs[0];
            }
        }

        #region Select data
        public List<string> HerdIDs
        {
            get { return _herdIDs; }
            set { _herdIDs = value; OnPropertyChanged(); }
        }

        public string SelectedHerdID
        {
            get { return _selectedHerdID; }
            set
            {
                if (_selectedHerdID != value)
                {
                    _selectedHerdID = value;
                    Recalc();
                    OnPropertyChanged();
                }
            }
        }

        public TimeUnit[] TimeUnits { get; private set; }

        public TimeUnit SelectedTimeUnit
        {
            get { return _selectedTimeUnit; }
            set
            {
                _selectedTimeUnit = value;
                _reproductionLoaded = false;
                OnPropertyChanged();
            }
        }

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

        [DependsOn(nameof(SelectedHerdID))]
        [DependsOn(nameof(SelectedTimeUnit))]
        public List<CowSelectInfo> FemaleAnimals => Context.GetCowSelectInfo(DataSource, GetFilter(), SelectedTimeUnit).ToList();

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

        public int CountFemales { get; private set; }
        public int CountMales { get; private set; }
        public int CountOffspring { get; private set; }

        /// <summary>
        /// Recounts the chosen animals; the figures of the later pages are computed anew.
        /// </summary>
        void Recalc()
        {
            _reproductionLoaded = false;
            _disposals = null;
            CountFemales = CountMales = CountOffspring = 0;
            if (!string.IsNullOrEmpty(SelectedHerdID))
            {
                var filter = GetFilter();
                CountFemales = Context.GetCowsCount(DataSource, filter);
                CountMales = Context.GetBullsCount(DataSource, filter);
                CountOffspring = Context.GetOffspringCount(DataSource, filter);
            }
            OnPropertyChanged(nameof(CountFemales));
            OnPropertyChanged(nameof(CountMales));
            OnPropertyChanged(nameof(CountOffspring));
        }

        AnimalGroupFilter GetFilter()
        {
            return new AnimalGroupFilter()
            {
                HerdID = SelectedHerdID,
                SelectedMothersIDs = IsSelectSubHerd ? APEModelCreatorVM.SelectedMothers2IDs(SelectedMothers) : null
            };
        }
        #endregion

        #region Model
        public string Author { get; set; }
        public string ModelName { get; set; }
        public string Project { get; set; }
        public string Species { get; set; }
        public string Description { get; set; }
        public string WeightUnit { get; set; }
        /// <summary>
        /// In whole units of <see cref="SelectedTimeUnit"/>.
        /// </summary>
        public int LifeSpan { get; set; }
        #endregion

        #region Reproduction
        /// <summary>
        /// Age at first parturition, in time units.
        /// </summary>
        public Histogram FirstParturition { get; } = new Histogram();
        /// <summary>
        /// Inter-litter interval, in time units.
        /// </summary>
        public Histogram InterLitterInterval { get; } = new Histogram();
        /// <summary>
        /// Litter size, in classes of width 1 starting at 1.
        /// </summary>
        public Histogram LitterSize { get; } = new Histogram();

        void CalcReproduction()
        {
            if (_reproductionLoaded) return;
            List<long> first, inter, litter;
            Context.GetAllParturitions(DataSource, GetFilter(), out first, out inter, out litter);
            double days = SelectedTimeUnit.Days;
            FirstParturition.SetValues((first ?? new List<long>()).Select(d => d / days), true);
            InterLitterInterval.SetValues((inter ?? new List<long>()).Select(d => d / days), true);
            LitterSize.SetValues((litter ?? new List<long>()).Select(n => (double)n), false);
            _reproductionLoaded = true;
        }
        #endregion

        #region Mortality
        /// <summary>
        /// Indexed [table][class]; tables: 0 male mortality, 1 female mortality, 2 female culling.
        /// Class k runs from LowerYear through UpperYear, in whole time units completed.
        /// </summary>
        public int[][] LowerYear { get; } = new int[3][];
        public int[][] UpperYear { get; } = new int[3][];
        /// <summary>
        /// Deaths (culls for the culling table) per population, in percent.
        /// </summary>
        public double[][] Mortality { get; } = new double[3][];
        public int[][] PopulationCount { get; } = new int[3][];
        public int[][] Deaths { get; } = new int[3][];

        void CalcMortality()
        {
            CalcReproduction();
            _disposals = Context.GetDisposals(DataSource, GetFilter());
            if (_boundsLifeSpan != LifeSpan)
            {
                // An even spread up to the life span; culling's spread starts after its first class.
                int first = FirstCullingUpperBound;
                for (int k = 0; k < CLASSES - 1; k++)
                {
                    UpperYear[MALE_MORTALITY][k] = UpperYear[FEMALE_MORTALITY][k] =
                        (int)Math.Round((k + 1) * (LifeSpan + 1) / (double)CLASSES) - 1;
                    UpperYear[CULLING][k] = first + (int)Math.Round(k * (LifeSpan - first) / (double)(CLASSES - 1));
                }
                _boundsLifeSpan = LifeSpan;
            }
            RecalcMortalityBounds();
        }

        /// <summary>
        /// Culling's first class ends at the mean age at first parturition.
        /// </summary>
        int FirstCullingUpperBound => (int)Math.Round(FirstParturition.Mean);

        /// <summary>
        /// Recomputes the lower bounds and the figures after an upper bound was edited.
        /// </summary>
        public void RecalcMortalityBounds()
        {
            if (_disposals == null) _disposals = Context.GetDisposals(DataSource, GetFilter());
            for (int t = 0; t < 3; t++)
                UpperYear[t][CLASSES - 1] = LifeSpan;
            UpperYear[CULLING][0] = FirstCullingUpperBound;

            for (int t = 0; t < 3; t++)
            {
                var animals = _disposals.Where(a => a.IsMale == (t == MALE_MORTALITY))
                                        .Select(a => new { a.IsCull, Disposed = a.DisposalDate != null, Age = Age(a) })
                                        .ToList();
                for (int k = 0; k < CLASSES; k++)
                {
                    int lower = LowerYear[t][k] = (k == 0) ? 0 : UpperYear[t][k - 1] + 1;
                    int upper = UpperYear[t][k];
                    PopulationCount[t][k] = animals.Count(a => a.Age >= lower);
                    Deaths[t][k] = animals.Count(a => a.Disposed && a.IsCull == (t == CULLING) && a.Age >= lower && a.Age <= upper);
                    Mortality[t][k] = PopulationCount[t][k] == 0 ? 0 : 100.0 * Deaths[t][k] / PopulationCount[t][k];
                }
            }
            foreach (var name in new[] { nameof(LowerYear), nameof(UpperYear), nameof(Mortality), nameof(PopulationCount), nameof(Deaths) })
                OnPropertyChanged(name);
        }

        /// <summary>
        /// Whole time units completed at disposal, or today when still present.
        /// </summary>
        int Age(AnimalInfo a)
        {
            return (int)Math.Floor(((a.DisposalDate ?? DateTime.Today) - a.BirthDate.Value).TotalDays / SelectedTimeUnit.Days);
        }
        #endregion

        #region Validation
        /// <summary>
        /// Status texts of the pages SelectData to Mortality.
        /// </summary>
        public string[] PageStatus { get; } = new string[4];

        /// <summary>
        /// Called when the user moves to <paramref name="target"/>: returns the first earlier page
        /// that is not complete, with the reason in its status text; otherwise computes the
        /// figures of the target page and returns Undefined.
        /// </summary>
        public Page ValidateModel(Page target)
        {
            Page failed = Page.Undefined;
            string reason = null;
            for (int i = 0; i < (int)target && i < PageStatus.Length; i++) PageStatus[i] = null;

            if (target > Page.SelectData && string.IsNullOrEmpty(SelectedHerdID))
            {
                failed = Page.SelectData;
                reason = "Please choose a herd.";
            }
            else if (target > Page.Model && string.IsNullOrEmpty(ModelName))
            {
                failed = Page.Model;
                reason = "Please enter a model name.";
            }
            else if (target > Page.Model && LifeSpan <= 0)
            {
                failed = Page.Model;
                reason = "The life span must be above 0.";
            }
            else if (target > Page.Mortality && !UpperYear.All(u => u.Zip(u.Skip(1), (a, b) => a < b).All(x => x)))
            {
                failed = Page.Mortality;
                reason = "The upper bounds must increase from class to class.";
            }

            if (failed != Page.Undefined)
                PageStatus[(int)failed] = reason;
            else if (target == Page.Reproduction)
                CalcReproduction();
            else if (target >= Page.Mortality)
                CalcMortality();
            OnPropertyChanged(nameof(PageStatus));
            return failed;
        }
        #endregion

        #region Save
        /// <summary>
        /// Adds a new PRY filled from the wizard and saves it; a failure is reported.
        /// </summary>
        public new bool Save()
        {
            var pry = new PRY
            {
                ModelName = ModelName,
                Author = Author,
                Project = Project,
                Species = Species,
                Description = Description,
                TimeUnit = SelectedTimeUnit.Name,
                LifeSpan = LifeSpan,
                WeightUnit = WeightUnit,
                CreateTime = DateTime.Now,
                ModifyTime = DateTime.Now,
                FirstPartAge = (decimal)FirstParturition.Mean,
                PartInterval = (decimal)InterLitterInterval.Mean,
                LitterSize = (decimal)LitterSize.Mean,
                Age1stPartClass_1 = FirstParturition.ClassMean,
                Age1stPartClass_Width = FirstParturition.ClassWidth,
                PartIntervClass_1 = InterLitterInterval.ClassMean,
                PartIntervClass_Width = InterLitterInterval.ClassWidth,
                LitSizClass_Width = LitterSize.ClassWidth
            };
            SetClasses(pry, "Age1stPartCl_Count_", 1, FirstParturition.Counts);
            SetClasses(pry, "PartIntervC_Count_", 1, InterLitterInterval.Counts);
            SetClasses(pry, "LitSiz_Count_", 1, LitterSize.Counts);
            SetClasses(pry, "MaleMortUpBoClass_", 1, UpperYear[MALE_MORTALITY]);
            SetClasses(pry, "MaleMortClass_", 1, Mortality[MALE_MORTALITY].Select(m => (int)Math.Round(m)));
            SetClasses(pry, "FemMortUpBoClass_", 1, UpperYear[FEMALE_MORTALITY]);
            SetClasses(pry, "FemMortClass_", 1, Mortality[FEMALE_MORTALITY].Select(m => (int)Math.Round(m)));
            SetClasses(pry, "SelCullGr_UpBoClass_", 2, UpperYear[CULLING].Skip(1));
            SetClasses(pry, "SelCullGr_Rate_", 1, Mortality[CULLING].Select(m => (int)Math.Round(m)));

            Context.PRY.Add(pry);
            return base.Save();
        }

        /// <summary>
        /// Sets the numbered properties name + first, name + (first + 1), ... to the values.
        /// </summary>
        static void SetClasses(PRY pry, string name, int first, IEnumerable<int> values)
        {
            foreach (int value in values)
                typeof(PRY).GetProperty(name + first++).SetValue(pry, value);
        }
        #endregion
    }

    /// <summary>
    /// Eleven classes of values: the first centred on ClassMean, each ClassWidth wide. A value
    /// below the first class counts in the first, above the last in the last.
    /// </summary>
    public class Histogram : ViewModel
    {
        List<double> _values = new List<double>();
        int _classMean = 0;
        int _classWidth = 1;

        public double Mean { get; private set; }
        /// <summary>
        /// A new array after each count, so that bound lists show it.
        /// </summary>
        public int[] Counts { get; private set; } = new int[PRYModelCreatorVM.CLASSES];

        public int ClassMean
        {
            get { return _classMean; }
            set { _classMean = value; Count(); OnPropertyChanged(); }
        }

        public int ClassWidth
        {
            get { return _classWidth; }
            set
            {
                // A width below 1 makes no classes.
                if (value < 1) return;
                _classWidth = value;
                Count();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Takes new values; with <paramref name="spanValues"/> the classes are set so that they
        /// span them.
        /// </summary>
        public void SetValues(IEnumerable<double> values, bool spanValues)
        {
            _values = values.ToList();
            Mean = _values.Count > 0 ? _values.Average() : 0;
            if (spanValues && _values.Count > 0)
            {
                _classMean = (int)Math.Round(_values.Min());
                _classWidth = Math.Max(1, (int)Math.Ceiling((_values.Max() - _classMean) / (PRYModelCreatorVM.CLASSES - 1)));
            }
            Count();
            OnPropertyChanged(nameof(Mean));
            OnPropertyChanged(nameof(ClassMean));
            OnPropertyChanged(nameof(ClassWidth));
        }

        void Count()
        {
            var counts = new int[PRYModelCreatorVM.CLASSES];
            foreach (double v in _values)
            {
                int k = (int)Math.Floor((v - ClassMean) / ClassWidth + 0.5);
                counts[Math.Min(Math.Max(k, 0), counts.Length - 1)]++;
            }
            Counts = counts;
            OnPropertyChanged(nameof(Counts));
        }
    }
}
