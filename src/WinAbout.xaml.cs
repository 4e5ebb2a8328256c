namespace LiDaSt
{
    /// <summary>
    /// The program's name and assembly version.
    /// </summary>
    public partial class WinAbout : BaseWindow
    {
        public WinAbout()
        {
            InitializeComponent();
            DataContext = this;
        }

        public string Version => GetType().Assembly.GetName().Version.ToString();
    }
}
