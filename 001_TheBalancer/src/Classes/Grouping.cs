/*
 * Observable collection tagged with a group key and filled once from a sequence.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace TheBalancer.Classes
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            // Adds to the inner Items list, so filling raises no change notifications.
            foreach (var item in items)
                this.Items.Add(item);
        }
    }                                                                                                            
}
