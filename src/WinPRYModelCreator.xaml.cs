/*
 * Wizard window for building a PRY model on tabs. The constructor fills three grids in code, for
 * male mortality, female mortality and culling, binding each cell to an indexed view model
 * property. Editing an upper-year box triggers RecalcMortalityBounds. Each tab change is validated
 * by the view model, which may redirect to another page, and Save is delegated to it. The
 * subclasses only fix the data source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LiDaSt.Data;

namespace LiDaSt
{
	public partial class WinPRYModelCreator : BaseWindow
	{
        public WinPRYModelCreator(DataSource dataSource)
        {
            this.InitializeComponent();

            RequiresDB = true;
            HasHelpTexts = true;

            VM = new PRYModelCreatorVM(dataSource);
            DataContext = VM;

            // The order matters: the index i goes into every binding path, and i == 2 selects the
            // culling captions and read-only rule.
            Grid[] grids = new Grid[3] { Grid1, Grid2, Grid3 };

			for (int i = 0; i < 3; i++) // male mortality, female mortality, culling
			{
				// Column 0 holds captions and columns 1 to CLASSES hold one class each; all widths
				// fit their content.
				for (int j = 0; j < PRYModelCreatorVM.CLASSES + 1; j++) // 1 column for the row captions and 11 for the values
				{
					grids[i].ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Auto) });
				}

				for (int j = 0; j < 5; j++) // from, thru, rate, population, deaths
				{
					grids[i].RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Auto) });
				}

                // Captions without '@' are bound, so the first two row headers come from the view
                // model.
                AddLabel(grids[i], 0, 0, "FromTimeUnit");
                AddLabel(grids[i], 1, 0, "ThruTimeUnit");

                if (i == 2)
                    AddLabel(grids[i], 2, 0, "@Rate (%)");
                else
                    AddLabel(grids[i], 2, 0, "@Mortality (%):");

                AddLabel(grids[i], 3, 0, "@Population:");
                AddLabel(grids[i], 4, 0, "@Deaths:");

                for (int k = 0; k < PRYModelCreatorVM.CLASSES; k++)
                {
                    AddLabel(grids[i], 0, k + 1, $"LowerYear[{i}][{k}]");
                    // Only upper years can be edited. The last class is always disabled, and in
                    // the culling grid so is the first; for example i = 2, k = 0 binds
                    // UpperYear[2][0] to a disabled box.
                    AddTextBox(grids[i], 1, k + 1, $"UpperYear[{i}][{k}]", k == PRYModelCreatorVM.CLASSES - 1 || (i==2 && k==0));
                    AddLabel(grids[i], 2, k + 1, $"Mortality[{i}][{k}]");
                    AddLabel(grids[i], 3, k + 1, $"PopulationCount[{i}][{k}]");
                    AddLabel(grids[i], 4, k + 1, $"Deaths[{i}][{k}]");
                }
            }
		}

        /// <summary>
        /// A leading '@' marks literal caption text; any other string is a property path bound
        /// directly to VM, not through DataContext.
        /// </summary>
        private void AddLabel(Grid grid, int row, int column, string path)
        {
            Label label = new Label();
            label.HorizontalContentAlignment = HorizontalAlignment.Right;
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            if (path[0] == '@')
            {
                path = path.Substring(1); // remove the leading '@'
                label.Content = path;
            }
            else
            {
                Binding bnd = new Binding(path) { Source = VM };
                label.SetBinding(ContentControl.ContentProperty, bnd);
            }
            grid.Children.Add(label);
        }

        /// <summary>
        /// The PropertyChanged trigger writes to the view model on every keystroke, and
        /// NotifyOnSourceUpdated raises SourceUpdated each time, so the bounds are recalculated as
        /// the user types. A path that cannot be resolved shows 0, and a null value shows an empty
        /// box. Read-only cells are disabled instead.
        /// </summary>
        private void AddTextBox(Grid grid, int row, int column, string path, bool bReadOnly)
        {
            TextBox tb = new TextBox();
            Grid.SetRow(tb, row);
            Grid.SetColumn(tb, column);
            Binding bnd = new Binding(path) { Source = VM };
            bnd.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bnd.NotifyOnSourceUpdated = true;
            bnd.FallbackValue = 0;
            bnd.TargetNullValue = "";
            tb.SetBinding(TextBox.TextProperty, bnd);
            tb.SourceUpdated += tb_SourceUpdated;
            if (bReadOnly)
                tb.IsEnabled = false;
            grid.Children.Add(tb);
        }

        void tb_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            this.VM.RecalcMortalityBounds();
        }

        /// <summary>
        /// Defines the view model.
        /// </summary>
        protected PRYModelCreatorVM VM
        {
            get { return (PRYModelCreatorVM)base.VM; }
            set { base.VM = value; }
        }

        #region Navigation
        /// <summary>
        /// Computed from the tab index with no stored value; SelectionChanged announces the
        /// changes.
        /// </summary>
        public bool CanMovePrevious
        {
            get { return tab.SelectedIndex > 0; }
        }

        public bool CanMoveNext
        {
            // The Save page is the last of the five tabs.
            get { return tab.SelectedIndex < (int)PRYModelCreatorVM.Page.Save; }
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            if (tab.SelectedIndex > 0)
                tab.SelectedIndex--;
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            if (tab.SelectedIndex < (tab.Items.Count - 1))
                tab.SelectedIndex++;
        }

        /// <summary>
        /// SelectionChanged is a routed event that also bubbles up from selectors inside the tabs,
        /// so only removals of a TabItem trigger validation. ValidateModel gets the page being
        /// entered and returns Undefined when no redirect is needed. Setting SelectedIndex to the
        /// page it returns raises this handler again. The first selection has no removed item and
        /// is not validated.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                TabControl tabControl = sender as TabControl;
                // This local hides the tab control field for the rest of the block.
                TabItem tab = e.RemovedItems[0] as TabItem;
                if (tab != null)
                {
                    PRYModelCreatorVM.Page ret = VM.ValidateModel((PRYModelCreatorVM.Page)tabControl.SelectedIndex);
                    if (ret != PRYModelCreatorVM.Page.Undefined)
                        tabControl.SelectedIndex = (int)ret;
                }
            }

            // Raised on every selection change, including bubbled ones, so the navigation buttons
            // follow the current tab.
            this.OnPropertyChanged("CanMovePrevious");
            this.OnPropertyChanged("CanMoveNext");
        }
        #endregion

        #region Save
        protected override bool Save()
        {
            return VM.Save();
        }
        #endregion
    }

    /// <summary>
    /// Fixes the CowSense data source so the window can be built without arguments.
    /// </summary>
    public class WinPRYModelCreatorCowSense : WinPRYModelCreator
    {
        public WinPRYModelCreatorCowSense() : base(DataSource.CowSense)
        {
        }
    }

    /// <summary>
    /// Fixes the PHS data source so the window can be built without arguments.
    /// </summary>
    public class WinPRYModelCreatorPHS : WinPRYModelCreator
    {
        public WinPRYModelCreatorPHS() : base(DataSource.PHS)
        {
        }
    }
}
