/*
 * Lets the user pick a database connection. The list comes from DBConnectInfo.GetDBInfos, the
 * window serves as its own DataContext, and SelectedDB holds the current choice.
 */
using LiDaSt.Data;
using System.Collections.Generic;
using System.Data.Entity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LiDaSt
{
    /// <summary>
    /// Interaction logic for WinDBSelect.xaml
    /// </summary>
    public partial class WinDBSelect : BaseWindow
    {
        public WinDBSelect()
        {
            InitializeComponent();
            
            DBInfos = DBConnectInfo.GetDBInfos();
            this.DataContext = this;

            this.HasHelpTexts = true;
        }

        public List<DBConnectInfo.DBInfo> DBInfos { get; private set; }
        public DBConnectInfo.DBInfo SelectedDB { get; set; }

        protected new DBConnectInfo VM
        {
            get { return (DBConnectInfo)base.VM; }
            set { base.VM = value; }
        }

        public string DatabaseName
        {
            get { return SelectedDB.ConnectionName;  }
            // Find returns null when no entry has that connection name, so an unknown name clears
            // SelectedDB.
            set { SelectedDB = DBInfos.Find(d => d.ConnectionName == value); }
        }

        private void lbDBs_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the list acts like pressing OK by raising the button's Click
            // event.
            this.btnOK.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
