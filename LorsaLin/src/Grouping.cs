/*
 * An observable collection of items tagged with a group key; the constructor fills the inner Items
 * list directly, so no change events fire while it is built.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace LorsaLin
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K GroupKey { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            GroupKey = key;
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
