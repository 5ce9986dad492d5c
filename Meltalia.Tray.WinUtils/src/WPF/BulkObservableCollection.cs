/*
 * An observable collection that can batch changes. While the nesting counter is above zero,
 * collection-changed events are swallowed and only flagged, and when the outermost bulk operation
 * ends, a single Reset is raised in their place. AddRange and MoveItem check the dispatcher
 * captured at construction; when called from another thread, they queue themselves onto it and
 * return at once.
 */
namespace Meltalia.Tray.WinUtils.WPF
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows.Threading;

    public class BulkObservableCollection<T> : ObservableCollection<T>
    {
        #region Delegate
        private delegate void AddRangeCallback(IEnumerable<T> items);
        private delegate void SetItemCallback(int index, T item);
        private delegate void InsertItemCallback(int index, T item);
        private delegate void RemoveItemCallback(int index);
        private delegate void MoveItemCallback(int oldIndex, int newIndex);
        private delegate void ClearItemsCallback();
        #endregion

        /// <summary>
        /// Dispatcher of the constructing thread; Dispatcher.CurrentDispatcher creates one if that
        /// thread had none.
        /// </summary>
        private readonly Dispatcher dispatcher;
        private bool collectionChangedDuringRangeOperation;
        private int rangeOperationCount;
        private ReadOnlyObservableCollection<T> readOnlyAccessor;

        #region Constructors

        public BulkObservableCollection()
        {
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        public BulkObservableCollection(IEnumerable<T> enumerable)
            : base(enumerable)
        {
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        #endregion //Constructors

        #region Add Range

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }

            // From another thread, the call is queued at Send priority and returns before any item
            // is added; items is enumerated later on the dispatcher thread.
            if (!this.dispatcher.CheckAccess())
            {
                this.dispatcher.BeginInvoke(DispatcherPriority.Send, new AddRangeCallback(this.AddRange), items);
                return;
            }
            else
            {
                try
                {
                    this.BeginBulkOperation();

                    foreach (T item in items)
                    {
                        this.Add(item);
                    }
                }
                finally
                {
                    this.EndBulkOperation();
                }
            }

            // Raised even when items is empty. When the loop's adds were swallowed,
            // EndBulkOperation has already raised one Reset before this one, and inside an outer
            // bulk operation this one is swallowed too.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion //Add Range

        #region Collection Changed Event
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Only CollectionChanged is held back; the base class still raises PropertyChanged for
            // Count and the indexer on each change.
            if (this.rangeOperationCount != 0)
            {
                this.collectionChangedDuringRangeOperation = true;
            }
            else
            {
                base.OnCollectionChanged(e);
            }
        }
        #endregion //Collection Changed Event

        #region Bulk Operations
        public ReadOnlyObservableCollection<T> AsReadOnly()
        {
            if (this.readOnlyAccessor == null)
            {
                this.readOnlyAccessor = new ReadOnlyObservableCollection<T>(this);
            }

            return this.readOnlyAccessor;
        }

        public BulkOperationSession CreateBulkOperationSession()
        {
            return new BulkOperationSession(this);
        }

        public void BeginBulkOperation()
        {
            this.rangeOperationCount += 1;
        }

        public void EndBulkOperation()
        {
            // An unmatched end at depth zero is ignored, so the counter never goes negative.
            if (this.rangeOperationCount <= 0)
            {
                return;
            }

            this.rangeOperationCount -= 1;

            // Example: Begin, Begin, Add, End leaves depth 1 and raises nothing; the second End
            // reaches 0 and raises one Reset, after which the flag is cleared.
            if (this.rangeOperationCount == 0)
            {
                if (this.collectionChangedDuringRangeOperation)
                {
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    this.collectionChangedDuringRangeOperation = false;
                }
            }
        }
        #endregion //Bulk Operations

        #region MoveItem
        protected override void MoveItem(int oldIndex, int newIndex)
        {
            // Off-thread moves are queued with the indices as given and are applied to whatever
            // the list holds when the dispatcher runs them.
            if (!this.dispatcher.CheckAccess())
            {
                this.dispatcher.BeginInvoke(DispatcherPriority.Send, new MoveItemCallback(this.MoveItem), oldIndex, newIndex);
            }
            else
            {
                base.MoveItem(oldIndex, newIndex);
            }
        }
        #endregion //MoveItem

        #region BulkOperationSession Class
        /// <summary>
        /// Pairs Begin and End for using blocks; dispose each session once, because every Dispose
        /// call ends one level of nesting.
        /// </summary>
        public class BulkOperationSession : IDisposable
        {
            private readonly BulkObservableCollection<T> owner;

            public BulkOperationSession(BulkObservableCollection<T> owner)
            {
                this.owner = owner;
                owner.BeginBulkOperation();
            }

            #region IDisposable Members
            public void Dispose()
            {
                this.owner.EndBulkOperation();
            }
            #endregion //IDisposable Members
        }
        #endregion //BulkOperationSession Class
    }
}
