/*
 * Main application window: its constructor prepares settings, culture, login mode and the shared
 * window style, and its handlers open other windows or run database commands. Commands are defined
 * in LiDaStCommands, where most command names are full type names of window classes;
 * MenuCommand_Executed passes any name containing "Win" to StartWindow, which creates the window
 * by reflection and shows it modally, asking for a database login first when the window requires
 * one. The window is its own DataContext, so bindings read WindowTitle and HasUserLogin from it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Globalization;
using System.Reflection;


using MSUtil;


namespace LiDaSt
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : BaseWindow {
        public MainWindow () {
            // check for updated user settings
            //
            Utility.CheckUserConfigs();

            // Runs before any setting is read below, so values carried over from an older version
            // are in place when IsDebugMode and DBUserLogin are checked.
            UpdateProgramSettings();

            // once for all
            //
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            // Formatting and parsing on this thread now follow en-US, with a point as decimal
            // separator as in "1.5", whatever the system's regional settings.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            // Login is required outside debug mode; in debug mode the DBUserLogin setting decides.
            DBConnectInfo.HasUserLogin =
                !Properties.Settings.Default.IsDebugMode || Properties.Settings.Default.DBUserLogin;


            InitializeComponent();
            // The style stored under the Window type key is applied here and also made the default
            // Style of the Window type, so windows created later get it without setting it
            // themselves.
            Style = (Style)FindResource (typeof(Window));
            StyleProperty.OverrideMetadata (
                    typeof(Window),new FrameworkPropertyMetadata () {
                        DefaultValue = FindResource (typeof(Window))
                    });
            
            ShowInTaskbar = true;

            // Bindings without another source resolve against this window, where WindowTitle and
            // HasUserLogin are defined.
            DataContext = this;
        }


        /// <summary>
        /// name is a full type name from this assembly; CreateInstance returns null for an unknown
        /// name, and then nothing happens. A window that requires the database is shown only if the
        /// user is already logged in or logs in now, otherwise it is dropped unshown; ShowDialog
        /// blocks until it closes.
        /// </summary>
        void StartWindow(string name)
        {
            try
            {
                Window w = typeof(LiDaStCommands).Assembly.CreateInstance(name) as Window;
                if (w != null)
                {
                    w.Owner = this;
                    var bw = w as BaseWindow;
                    if (bw != null && bw.RequiresDB && !DBConnectInfo.IsLoggedIn && !DBConnectInfo.UserLogin())
                        return;
                    w.ShowDialog();
                }
            }
            catch (Exception e)
            {
                // Errors from creating or showing the window are reported and do not propagate to
                // the command system.
                Utility.HandleException(e, Resource.Main_Window_Error);
            }
        }


        private void MenuCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RoutedUICommand rc;
            // Only names containing "Win", such as the type names of window classes, open windows;
            // other names, such as "(exit)", are ignored by this handler.
            if ((rc = e.Command as RoutedUICommand) != null && rc.Name.Contains("Win"))
                StartWindow(rc.Name);

        }


        private void Exit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }


        private void DBSelect_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DBConnectInfo.SelectDatabase();
            // The title includes the selected database name, so the binding is told to read
            // WindowTitle again.
            OnPropertyChanged("WindowTitle");
        }
        private void DBLogin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DBConnectInfo.UserLogin();
        }

        private void DBLogoff_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DBConnectInfo.Logoff();
            Utility.ShowInfo("User logged off.");
        }

        private void TraceWindow_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WinTrace.ShowTrace();
        }




        /// <summary>
        /// When version number of assembly has changed, upgrade program settings.
        /// This is required since settings are part of assembly.
        /// </summary>
        public static void UpdateProgramSettings() {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Version ver = assembly.GetName().Version;
            string s = ver.ToString();

            // Comparing the stored version string with the assembly version makes Upgrade run once
            // per new version: it copies settings from the previous version, and saving the new
            // string stops it repeating on the next start.
            if (Properties.Settings.Default.ApplicationVersion != s) {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.ApplicationVersion = s;
                Properties.Settings.Default.Save();
            }
        }


        public string WindowTitle
        {
            get
            {
                // With a database name the title reads "LiDaSt (DB: name)"; when the name is null
                // or empty only "LiDaSt" is shown.
                string dbname = DBConnectInfo.GetDatabaseName(false);
                string title = "LiDaSt";
                if (!String.IsNullOrEmpty(dbname))
                    title += String.Format(" (DB: {0})", dbname);
                return title;
            }

        }


        public bool HasUserLogin
        {
            get { return DBConnectInfo.HasUserLogin; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Properties.Settings.Default.IsShowTraceWindow)
            {
                WinTrace.ShowTrace();
                // Focus returns to the main window after the trace window opens.
                Focus();
            }

            if (!String.IsNullOrEmpty(Properties.Settings.Default.DefaultWindow))
            {
                try
                {
                    // DefaultWindow holds a class name without namespace, so a value "SomeWindow"
                    // is started as "LiDaSt.SomeWindow".
                    StartWindow("LiDaSt." +Properties.Settings.Default.DefaultWindow);
                } catch (Exception exc)
                {
                    Utility.HandleException(exc, String.Format(Resource.Main_Dialog_Error, Properties.Settings.Default.DefaultWindow));
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The trace window is closed together with the main window.
            WinTrace.CloseTrace();
        }
    }


    /// <summary>
    /// Defines the menu commands once for the application; the second constructor argument is the
    /// command Name, which for window commands is the window's full type name that StartWindow
    /// instantiates.
    /// </summary>
    public class LiDaStCommands
    {
        public static RoutedUICommand Exit { get; private set; }
        public static RoutedUICommand DBSelect { get; private set; }
        public static RoutedUICommand DBUserLogin { get; private set; }
        public static RoutedUICommand DBUserLogoff { get; private set; }


        public static RoutedUICommand ImportCowSense { get; private set; }
        public static RoutedUICommand ImportProgeny { get; private set; }

        public static RoutedUICommand ImportPRY { get; private set; }
        public static RoutedUICommand CreatePRYFromCowSense { get; private set; }
        public static RoutedUICommand CreatePRYFromPHS { get; private set; }

        public static RoutedUICommand CreateAPEFromCowSense { get; private set; }
        public static RoutedUICommand CreateAPEFromPHS { get; private set; }

        public static RoutedUICommand TraceWindow { get; private set; }
        public static RoutedUICommand Options { get; private set; }
        public static RoutedUICommand AboutThisSoftware { get; private set; }

        static LiDaStCommands () {
            // Exit is bound to Alt-F4; names in parentheses, like "(exit)", contain no "Win" and
            // so never open a window.
            Exit = new RoutedUICommand(
                 Resource.Main_Exit, "(exit)", typeof(LiDaStCommands),
                    new InputGestureCollection() {
                        new KeyGesture(Key.F4, ModifierKeys.Alt, "Alt-F4")
                    });


            // Its name is the DBConnectInfo type name, which contains no "Win", so
            // MenuCommand_Executed ignores it.
            DBSelect = new RoutedUICommand("Select DB", typeof(DBConnectInfo).FullName, typeof(LiDaStCommands));

            DBUserLogin = new RoutedUICommand("DB-Login", "(login)", typeof(LiDaStCommands));
            DBUserLogoff = new RoutedUICommand("DB-Logoff", "(logoff)", typeof(LiDaStCommands));



            ImportCowSense = new RoutedUICommand("CowSense", typeof(WinImportCowSense).FullName, typeof(LiDaStCommands));
            ImportProgeny = new RoutedUICommand("Progeny History Survey", typeof(WinImportPHS).FullName, typeof(LiDaStCommands));

            // The PRY command opens WinDefault.
            ImportPRY = new RoutedUICommand("PRY", typeof(WinDefault).FullName, typeof(LiDaStCommands));
            CreatePRYFromCowSense = new RoutedUICommand("From CowSense", typeof(WinPRYModelCreatorCowSense).FullName, typeof(LiDaStCommands));
            CreatePRYFromPHS = new RoutedUICommand("From PHS", typeof(WinPRYModelCreatorPHS).FullName, typeof(LiDaStCommands));

            CreateAPEFromCowSense = new RoutedUICommand("APE from CowSense", typeof(WinAPEModelCreatorCowSense).FullName, typeof(LiDaStCommands));
            CreateAPEFromPHS = new RoutedUICommand("APE from PHS", typeof(WinAPEModelCreatorPHS).FullName, typeof(LiDaStCommands));
            TraceWindow = new RoutedUICommand("Trace Window", "(trace)", typeof(LiDaStCommands));
            Options = new RoutedUICommand("Options", typeof(WinOptions).FullName, typeof(LiDaStCommands));
            AboutThisSoftware = new RoutedUICommand("This Software",
                typeof(WinAbout).FullName, typeof(LiDaStCommands));
        }
    }
}
