namespace CanMaster
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// It includes all helper function to access data collection
    /// </summary>
    public class Collection<T> where T : Data, IEnumerable, new()
    {
        /// <summary>
        /// It contains the list of all received data
        /// </summary>
        private List<T> Dataset;

        /// <summary>
        /// Object use for sync data processing
        /// </summary>
        private readonly object dataLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="Collection&lt;T&gt;"/> class.
        /// </summary>
        public Collection()
        {
            this.Dataset = new List<T>();
        }

        /// <summary>
        /// Adds the command into collections.
        /// </summary>
        /// <param name="pItem">
        /// Pointer to as data object
        /// </param>
        public void Add(T pItem)
        {
            // Every access takes dataLock, because List<T> alone does not allow concurrent add and
            // read.
            lock (this.dataLock)
            {
                this.Dataset.Add(pItem);
            }
        }

        /// <summary>
        /// Gets the current length.
        /// </summary>
        /// <returns>Return the current lentgh of datacollection </returns>
        public int GetCurrentLength()
        {
            lock (this.dataLock)
            {
                return this.Dataset.Count();
            }
        }

        public bool GetLatestData(out T pData)
        {
            lock (this.dataLock)
            {
                if (this.Dataset.Count() > 0)
                {
                    // Items keep their arrival order, so the last one is the newest.
                    pData = this.Dataset.Last();
                    return true;
                }
                else
                {
                    // On an empty list a new default item is returned with false, so callers must
                    // check the result rather than pData.
                    pData = new T();
                    return false;
                }
            }
        }

        public bool GetLatestData(byte pNodeId, out T pData)
        {
            lock (this.dataLock)
            {
                // Walks from the end so the first match is the newest item for that node.
                for (int count = this.Dataset.Count() - 1; count >= 0; count--)
                {
                    if (this.Dataset[count].NodeId == pNodeId)
                    {
                        pData = this.Dataset[count];
                        return true;
                    }
                }

                // When no item has this node id, a new default item is returned with false.
                pData = new T();
                return false;
            }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="pData">Out parameter contains all reveice data</param>
        /// <returns> true if found otherwise false</returns>
        public bool GetDataAndClear(out List<T> pData)
        {
            lock (this.dataLock)
            {
                pData = new List<T>();

                if (this.Dataset.Count() > 0)
                {
                    // Hands back a separate list, so later adds cannot change what the caller
                    // received.
                    pData = this.Dataset.ToList();
                    // Removes exactly the copied count, so the copy and the removal stay one step
                    // under the same lock.
                    this.Dataset.RemoveRange(0, pData.Count);
                    return true;
                }
                else
                {
                    pData = new List<T>();
                    return false;
                }
            }
        }

        public bool GetDataAndClear(byte pNodeId, out List<T> pData)
        {
            lock (dataLock)
            {
                int TempLength = Dataset.Count();
                List<T> aList = new List<T>();
                List<int> index = new List<int>();
                // Returns true whenever the list is non-empty, even if no item matches pNodeId;
                // pData is then empty.
                if (TempLength == 0)
                {
                    pData = new List<T>();
                    return false;
                }
                else
                {
                    for (int count = 0; count < TempLength; count++)
                    {
                        if (Dataset[count].NodeId == pNodeId)
                        {
                            aList.Add(Dataset[count]);
                            index.Add(count);
                        }
                    }

                    pData = new List<T>(aList);

                    // Removes from the highest index down, so earlier removals never shift the
                    // positions still to be removed; with matches at 1 and 4, index 4 goes first,
                    // then 1.
                    for (int count = index.Count() - 1; count >= 0; count--)
                    {
                        Dataset.RemoveAt(index[count]);
                    }

                    return true;
                }
            }
        }

        public void Clear()
        {
            lock (this.dataLock)
            {
                this.Dataset.Clear();
            }
        }
    }
}
