/*
 * Window that writes an APE model file from one data source. The abstract base creates an
 * APEModelCreatorVM for the given DataSource and binds to it; the two subclasses only pick the
 * source and set the title. The output path is kept in application settings, and choosing it
 * through the file dialog normalizes the name. Write saves the model to that path through the view
 * model while a wait cursor is shown.
 */
using LiDaSt.Data;
using Microsoft.Win32;
using MSUtil;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LiDaSt
{
    /// <summary>
    /// Interaction logic for WinAPEModelCreator.xaml
    /// </summary>
    public abstract partial class WinAPEModelCreator: BaseWindow
    {
        public WinAPEModelCreator(DataSource dataSource)
        {
            InitializeComponent();
            this.RequiresDB = true;
            HasHelpTexts = true;

            this.VM = new APEModelCreatorVM(dataSource);
            this.DataContext = VM;
        }
        
        /// <summary>
        /// Hides the base property with a typed view; the cast relies on VM having been set to an
        /// APEModelCreatorVM, as the constructor does.
        /// </summary>
        protected new APEModelCreatorVM VM
        {
            get { return (APEModelCreatorVM)base.VM; }
            set { base.VM = value; }
        }

        string _windowTitle = string.Empty;
        protected override bool Save()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The finally block resets the cursor whether Save returns or throws.
                return (VM.Save(FileName));
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void Write_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(FileName))
                Utility.ShowError("Filename must not be empty.");
            else
                Save();
        }

        private void FileName_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.AddExtension = true;
            dlg.CheckFileExists = false;
            dlg.DefaultExt = ".ini";
            dlg.Filter = "APE config files (*.ini)|*.ini";
            dlg.FileName = FileName;
            bool? res = dlg.ShowDialog();
            if (res == true)
            {
                string fname = dlg.FileName;
                string base_name = System.IO.Path.GetFileNameWithoutExtension(fname);
                // The loop runs backward so that removing a character does not shift the ones
                // still to be checked; only ASCII letters and digits are kept.
                for (int i = base_name.Length - 1; i >= 0; i--)
                    if (!"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789".Contains(base_name.Substring(i, 1)))
                        base_name = base_name.Remove(i, 1);
                // Example: "My Model_v2.txt" yields the base "MyModelv2" and the path
                // "…\MyModelv2.ini". That differs from the chosen path, so the user is told.
                base_name = base_name.Left(10);
                fname = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fname), base_name + ".ini");
                // The comparison ignores case, so the notice appears only when characters or the
                // extension actually changed.
                if (!string.Equals(fname, dlg.FileName, StringComparison.OrdinalIgnoreCase))
                    Utility.ShowInfo("Filename changed to conform to requirements.");
                FileName = fname;
            }
        }

        public string WindowTitle
        {
            get { return _windowTitle; }
            set { _windowTitle = value; OnPropertyChanged("WindowTitle"); }
        }

        public string FileName
        {
            get
            {
                string s = Properties.Settings.Default.APE_Export_FileName;
                // An empty setting is replaced by "ApeModel.ini" in the user's documents folder.
                // Assigning it through the setter stores and saves that default on the first read.
                if (string.IsNullOrEmpty(s))
                {
                    s = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ApeModel.ini");
                    FileName = s;
                }
                return s;
            }
            set
            {
                // Every assignment saves the settings at once and raises change notices for both
                // FileName and FileNameAbbreviated, since both are read from the same setting.
                Properties.Settings.Default.APE_Export_FileName = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("FileName");
                OnPropertyChanged("FileNameAbbreviated");
            }
        }
        public string FileNameAbbreviated
        {
            get
            {
                string s = Properties.Settings.Default.APE_Export_FileName;
                // Returns only the file-name part of the stored path, e.g. "ApeModel.ini".
                s = System.IO.Path.GetFileName(s);
                return s;
            }
        }
    }

    /// <summary>
    /// Interaction logic for WinAPEModelCreator.xaml
    /// </summary>
    public class WinAPEModelCreatorCowSense : WinAPEModelCreator
    {
        public WinAPEModelCreatorCowSense()
            : base(DataSource.CowSense)
        {
            WindowTitle = "APE Model Creator (CowSense)";
        }
    }

    /// <summary>
    /// Interaction logic for WinAPEModelCreator.xaml
    /// </summary>
    public class WinAPEModelCreatorPHS : WinAPEModelCreator
    {
        public WinAPEModelCreatorPHS()
            : base(DataSource.PHS)
        {
            WindowTitle = "APE Model Creator (PHS)";
        }
    }
}
