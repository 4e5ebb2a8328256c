// Stand-in for the WPFUtil library (not served by any registry): only the members LiDaSt calls.
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace WPFUtil
{
    /// <summary>
    /// Marks a property whose value follows another one: a change notification for the named
    /// property also raises one for the marked property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class DependsOnAttribute : Attribute
    {
        public DependsOnAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ViewModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for <paramref name="name"/> and for every property that
        /// depends on it through <see cref="DependsOnAttribute"/>.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            foreach (var p in GetType().GetProperties())
                if (p.GetCustomAttributes(typeof(DependsOnAttribute), true).Cast<DependsOnAttribute>().Any(a => a.Name == name))
                    OnPropertyChanged(p.Name);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
