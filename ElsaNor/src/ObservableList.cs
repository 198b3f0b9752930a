/*
 * A list that raises collection-change and Count-change events so bound views update. Its range
 * operations send one event per batch instead of one per item. All items live in a private
 * List<T>. Each mutating method changes that list first and then calls OnCollectionChanged, and a
 * handler added in the constructor turns every CollectionChanged into a PropertyChanged for Count.
 * The generic and non-generic IList members share the same inner list, so both views see the same
 * items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections;
using System.Collections.Specialized;

namespace ElsaNor
{
    /// <summary>
    /// Observable list from
    /// http://stackoverflow.com/questions/5284032/observablecollection-doesnt-support-addrange-method-so-i-get-notified-for-each
    /// </summary>
    public class ObservableList<T> : IList<T>, IList, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// The constructor sets this to true. While it is false, OnCollectionChanged raises
        /// nothing.
        /// </summary>
        public bool IsNotifying { get; private set; }
        private readonly List<T> _internalList;

        public ObservableList()
        {
            this._internalList = new List<T>();
            this.IsNotifying = true;
            // Subscribed before any outside handler, so Count's PropertyChanged is raised ahead of
            // other CollectionChanged listeners, and CollectionChanged is never null afterwards.
            this.CollectionChanged += (sender, e) => 
            {
				this.OnPropertyChanged("Count");
            };
        }

        public ObservableList(IEnumerable<T> collection)
            : this()
        {
            // A null source gives an empty list. Initial items raise no events because they go
            // straight into the inner list.
            if (collection != null) 
            {
                this._internalList.AddRange(collection);
            }
        }

        public void Add(T item)
        {
            this._internalList.Add(item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        public void AddRange(IEnumerable<T> collection)
        {
            this._internalList.AddRange(collection);
            // A single Add event carries the whole batch, with no start index.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<T>(collection)));
        }

        public void Clear()
        {
            // Clearing an empty list raises no event.
            if (this._internalList.Count > 0)
            {
                this._internalList.Clear();
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public void ReplaceWith(IEnumerable<T> collection)
        {
            // Old items are copied before clearing so the Replace event can report both sides. For
            // example, 3 old items replaced by 2 new ones give 2 NewItems and 3 OldItems. A null
            // collection empties the list and still raises Replace.
            var old = this._internalList.Select(item => item).ToList();
            this._internalList.Clear();
            if (collection != null)
            {
                this._internalList.AddRange(collection);
            }
            // The new items are copied as well, so later edits to the list do not change what the
            // event reports.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new List<T>(this._internalList), old));
        }

        public void Insert(int i, T item)
        {
            this._internalList.Insert(i, item);
            // Passing i lets listeners place the item without a full reset.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, i));
        }

        public void InsertRange(int i, IEnumerable<T> collection)
        {
            // Copied once so the same items are both inserted and reported, even when the source
            // is a lazy sequence.
            var items = new List<T>(collection);
            this._internalList.InsertRange(i, items);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items, i));
        }

        public void Remove(T item)
        {
            this._internalList.Remove(item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        }

        public void RemoveAll(Predicate<T> match)
        {
            // Matches are collected before removal because List<T>.RemoveAll returns only a count.
            var removedItems = this._internalList.FindAll(match);
            this._internalList.RemoveAll(match);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems));
        }

        public void RemoveAt(int i)
        {
            // Read before removal so the event can report the item. An invalid i throws here,
            // before anything changes.
            var removedItem = this._internalList[i];
            this._internalList.RemoveAt(i);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItem));
        }

        public void RemoveRange(int index, int count)
        {
            // GetRange checks index and count and copies the slice before it is removed. Index 2
            // with count 3 reports the items at 2, 3 and 4.
            var removedItems = this._internalList.GetRange(index, count);
            this._internalList.RemoveRange(index, count);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems));
        }

        public void Sort(Comparison<T> comparison)
        {
            this._internalList.Sort(comparison);
            // Sorting reports Reset because items moved rather than changed.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public T this[int index]
        {
            get
            {
                return this._internalList[index];
            }
            set
            {
                // The previous value is kept so the Replace event can report both the old and the
                // new item.
                var oldValue = this._internalList[index];
                this._internalList[index] = value;
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldValue));
            }
        }

        #region INotifyCollectionChanged

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.IsNotifying)
            {
                if (this.CollectionChanged != null)
                {
                    // Only NotSupportedException is caught. Any other exception from a handler
                    // reaches the caller after the list has already changed.
                    try
                    {
                        this.CollectionChanged(this, e);
                    }
                    catch (NotSupportedException)
                    {
                        //WP sometimes throws an unsupported exception due to the CollectionView being 
                        //data-bound while not using an ObservableCollection. Currently No work around.
                        //See https://mvvmcross.atlassian.net/browse/MVX-458
                        //Suggested workaround is to use .Reset instead of .Replace, which is what 
                        //WrappedCollectionView does anyway. Perhaps an exception is better https://mvvmcross.atlassian.net/browse/MVX-718
                        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IList

        public int IndexOf(T item) => this._internalList.IndexOf(item);

        public bool Contains(T item) => this._internalList.Contains(item);

        public void CopyTo(T[] array, int arrayIndex) => this._internalList.CopyTo(array, arrayIndex);

        public int Count => this._internalList.Count;

        public bool IsReadOnly => false;

        bool ICollection<T>.Remove(T item)
        {
            var index = this._internalList.Find(i => i.Equals(item));
            if (EqualityComparer<T>.Default.Equals(index, default(T))) return false;
            this._internalList.Remove(item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, index));
            return true;
        }

        /// <summary>
        /// As with List&lt;T&gt;, changing the list during enumeration makes the enumerator throw.
        /// </summary>
        public IEnumerator<T> GetEnumerator() => this._internalList.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this._internalList.GetEnumerator();

        #endregion

        #region IList

        int IList.Add(object value)
        {
            // Goes through List<T>'s non-generic Add, which throws ArgumentException for a value
            // that is not a T, before any event.
            var index = ((IList)this._internalList).Add(value);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value));
            return index;
        }

        bool IList.Contains(object value) => ((IList)this._internalList).Contains(value);

        int IList.IndexOf(object value) => ((IList)this._internalList).IndexOf(value);

        void IList.Insert(int index, object value)
        {
            ((IList)this._internalList).Insert(index, value);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, index));
        }

        bool IList.IsFixedSize => ((IList)this._internalList).IsFixedSize;

        void IList.Remove(object value)
        {
            ((IList)this._internalList).Remove(value);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, value));
        }

        object IList.this[int index]
        {
            get
            {
                return ((IList)this._internalList)[index];
            }
            set
            {
                var oldValue = ((IList)this._internalList)[index];
                ((IList)this._internalList)[index] = value;
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldValue));
            }
        }

        #endregion

        #region ICollection

        void ICollection.CopyTo(Array array, int arrayIndex) 
			=>((ICollection)this._internalList).CopyTo(array, arrayIndex);

        /// <summary>
        /// Passes through the inner list's values. List&lt;T&gt; is not synchronized, so callers
        /// that share it across threads must lock on SyncRoot.
        /// </summary>
        bool ICollection.IsSynchronized => ((ICollection)this._internalList).IsSynchronized;

        object ICollection.SyncRoot => ((ICollection)this._internalList).SyncRoot;

        #endregion

    }
}
