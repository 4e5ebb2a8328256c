/*
 * Plain window that is its own data context.
 */
using System.Windows;

namespace LiDaSt
{
    public partial class WinDefault : BaseWindow
    {
        public WinDefault()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }
    }
}
