/*
 * Wraps a List<T> so that every member takes one private lock, and each mutating call raises the
 * Changed event after the change. Single operations raise the event after leaving the lock.
 * ReplaceItems and the replace path of ReplaceOrAddItem raise it while still holding the lock, so
 * their handlers run under it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeNix.DtmRuntime.Data;

namespace MelmeNix.Runtime.Persistence.Utilities
{
    [CollectionDataContract]
    public sealed class TrackingChangeList<T> : ITrackingChangeList<T>
    {
        private readonly List<T> _list;
        /// <summary>
        /// A private lock object, so no outside code can take the same lock.
        /// </summary>
        private readonly object _lockObject;

        public TrackingChangeList()
        {
            _list = new List<T>();
            _lockObject = new object();
        }

        public event Action Changed;

        public void Add(T item)
        {
            lock (_lockObject)
            {
                _list.Add(item);
            }

            // Raised after leaving the lock, so handlers do not run while it is held.
            OnChanged();
        }

        public void AddRange(IEnumerable<T> items)
        {
            lock (_lockObject)
            {
                _list.AddRange(items);
            }

            OnChanged();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (_lockObject)
            {
                _list.CopyTo(array, arrayIndex);
            }
        }

        bool ICollection<T>.Remove(T t)
        {
            bool ret;

            lock (_lockObject)
            {
                ret = _list.Remove(t);
            }

            // Changed fires even when the item was not found and ret is false.
            OnChanged();

            return ret;
        }

        public int Count
        {
            get { lock (_lockObject) { return _list.Count; } }
        }

        public bool IsReadOnly
        {
            get { lock (_lockObject) { return ((ICollection<T>)_list).IsReadOnly; } }
        }

        public void Remove(T item)
        {
            lock (_lockObject)
            {
                // As with the explicit Remove, Changed fires whether or not anything was removed.
                _list.Remove(item);
            }

            OnChanged();
        }

        public int IndexOf(T item)
        {
            lock (_lockObject)
            {
                return _list.IndexOf(item);
            }
        }

        public void Insert(int index, T item)
        {
            lock (_lockObject)
            {
                _list.Insert(index, item);
            }

            OnChanged();
        }

        public void RemoveAt(int index)
        {
            lock (_lockObject)
            {
                _list.RemoveAt(index);
            }

            OnChanged();
        }

        public T this[int index]
        {
            get
            {
                lock (_lockObject)
                {
                    return _list[index];
                }
            }
            set
            {
                lock (_lockObject)
                {
                    _list[index] = value;
                }

                OnChanged();
            }
        }

        public void Clear()
        {
            lock (_lockObject)
            {
                _list.Clear();
            }

            OnChanged();
        }

        public bool Contains(T item)
        {
            lock (_lockObject)
            {
                return _list.Contains(item);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_lockObject)
            {
                // The enumerator is obtained under the lock but is used by the caller after the
                // lock is released.
                return _list.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (_lockObject)
            {
                return _list.GetEnumerator();
            }
        }

        public void ReplaceItems(IEnumerable<T> items)
        {
            lock (_lockObject)
            {
                // Monitor locks are re-entrant, so Clear and AddRange take _lockObject again on
                // this thread. Changed fires once for the clear and once more for the add, both
                // while the lock is held.
                Clear();

                // A null items leaves the list empty, with only the Changed event from the clear.
                if (items != null)
                {
                    AddRange(items);
                }
            }
        }

        public void ReplaceOrAddItem(Predicate<T> match, T item)
        {
            lock (_lockObject)
            {
                // Only the first match is replaced. For example, with [1, 2, 2] and a match of x
                // == 2, index 1 becomes item and index 2 stays 2.
                for (int i = 0; i < _list.Count; i++)
                {
                    if (match(_list[i]))
                    {
                        _list[i] = item;
                        // The return skips the OnChanged below, so a replacement raises Changed
                        // once, inside the lock.
                        OnChanged();
                        return;
                    }
                }

                // With no match, item is appended and Changed fires once after the lock is
                // released.
                _list.Add(item);
            }

            OnChanged();
        }

        private void OnChanged()
        {
            // The null-conditional call does nothing when there are no subscribers.
            Changed?.Invoke();
        }
    }
}
