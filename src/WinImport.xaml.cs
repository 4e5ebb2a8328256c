/*
 * Import windows share one base class: it lets the user pick a file and runs VM.Import under a
 * wait cursor. Each subclass sets the title, builds the view model for its data source, sets the
 * file filter and keeps the last file name in application settings. The PHS window also attaches a
 * PHSChecker before binding the view model.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Win32;
using LiDaSt.Data;

namespace LiDaSt
{
    // common base class
	public abstract partial class WinImport : BaseWindow
	{
        public WinImport()
        {
            this.InitializeComponent();

            RequiresDB = true;
            HasHelpTexts = true;
        }

        /// <summary>
        /// Defines the view model.
        /// </summary>
        protected ImportCowSenseVM VM
        {
            // The stored view model must be an ImportCowSenseVM, or this cast throws.
            get { return (ImportCowSenseVM)base.VM; }
            set { base.VM = value; }
        }

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            // The cursor is overridden for the whole application while the import runs
            // synchronously; the returned flag is ignored because results reach the user through
            // Output.
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
            VM.Import(FileName);
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        private void FileName_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.AddExtension = true;
            // A file name that does not exist may be entered here; it is only checked when the
            // import opens it.
            dlg.CheckFileExists = false;
            dlg.DefaultExt = FileDefaultExt;
            dlg.Filter = FileFilter;
            dlg.FileName = this.FileName;
            bool? res = dlg.ShowDialog();
            // ShowDialog returns null or false when the dialog is cancelled, and the stored name
            // is then kept.
            if ((res.HasValue) && res.Value)
                this.FileName = dlg.FileName;
        }

        private string _windowTitle = string.Empty;
        public string WindowTitle
        {
            get { return _windowTitle;  }
            set { _windowTitle = value;  OnPropertyChanged("WindowTitle"); }
        }

        public string FileDefaultExt { get; set; }

        public string FileFilter { get; set; }

        /// <summary>
        /// Each subclass backs this with its own setting, so each window remembers its last file
        /// separately.
        /// </summary>
        public abstract string FileName { get; set; }
    }

    // import CowSense data (calves, bulls and/or cows)
    public class WinImportCowSense : WinImport
    {
        public WinImportCowSense()
        {
            WindowTitle = "Import CowSense";

            VM = new ImportCowSenseVM(DataSource.CowSense);
            DataContext = VM;

            FileDefaultExt = "txt";
            FileFilter = "Text files (*.txt)|*.txt";
        }

        public override string FileName
        {
            get { return Properties.Settings.Default.ImportCowSense_FileName; }
            // Saving on every assignment keeps the choice across restarts; the notification
            // refreshes the bound text.
            set { Properties.Settings.Default.ImportCowSense_FileName = value; Properties.Settings.Default.Save(); OnPropertyChanged("FileName"); }
        }

    }

    // import PHS data
    public class WinImportPHS : WinImport
    {
        public WinImportPHS()
        {
            WindowTitle = "Import Progeny History Survey";

            VM = new ImportCowSenseVM(DataSource.PHS);
            // PHSChecker needs the VM because it reads the selected import kind and the herd list
            // from it.
            VM.Checker = new PHSChecker(VM);
            DataContext = VM;

            FileDefaultExt = "xlsx";
            FileFilter = "Excel files (*.xlsx)|*.xlsx|Excel 2003 files (*.xls)|*.xls";
        }

        public override string FileName
        {
            get { return Properties.Settings.Default.ImportPHS_FileName; }
            set { Properties.Settings.Default.ImportPHS_FileName = value; Properties.Settings.Default.Save(); OnPropertyChanged("FileName"); }
        }
    }
}
