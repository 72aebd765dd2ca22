// Stand-in for the Bindable.Linq library, which is not served: only AsBindable, the one member
// the program calls. It hands the rows on in a collection that raises change notifications.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bindable.Linq
{
    public static class BindableExtensions
    {
        /// <summary>
        /// Reads the source once into a collection that notifies its binding of changes.
        /// </summary>
        public static ObservableCollection<T> AsBindable<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
