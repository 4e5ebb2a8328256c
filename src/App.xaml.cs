using System.Windows;

namespace LiDaSt
{
    public partial class App : Application
    {
    }
}
