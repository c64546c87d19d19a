/*
 * Keeps Message objects in a first-in, first-out Queue and tracks their combined Size in a running
 * byte count, with a wait handle that is set while items are present. Enqueue and Dequeue go
 * through the virtual DoEnqueue and DoDequeue hooks, which lock the shared sync object. They then
 * update the byte count, the signal, the IBindingList change events and the Notify subscribers, in
 * that order. An optional element cap trims the oldest messages after each enqueue. The queue is
 * served over remoting with an unlimited lease and can be saved to and restored from a binary
 * file, where only the queue, the cap and the byte count persist.
 */
using System;
using System.Collections;
using System.Threading;
using System.IO;
using System.Runtime.Remoting;
using System.ComponentModel;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


using DrariFen.Utility;

namespace DrariFen.EvriMex.MessageQueue
{
  [Serializable]
  [CLSCompliant(false)]
  [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
  [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
  public class MessageQueueServer : MarshalByRefObject, IMessageQueue, IBindingList, IList, ICollection, IEnumerable, ISerializable
  {
    #region PROTECTED_METHODS

    /// <summary>
    /// Backing FIFO. Adds and removals take mSyncRoot, but reads such as Count, IsEmpty and Copy
    /// touch it without the lock.
    /// </summary>
    protected Queue mQ;
    /// <summary>
    /// Cap on queued messages, set only through MaxElements. The default 0, or any negative value,
    /// turns trimming off in RemoveExcessElements.
    /// </summary>
    private Int32 mMaxElements;

    /// <summary>
    /// Lock object guarding mQ in DoEnqueue, DoDequeue, Peek and Purge, and the signal reset in
    /// Dequeue. IsSynchronized still reports false.
    /// </summary>
    public object SyncRoot
    {
      get { return mSyncRoot; }
    }

    /// <summary>
    /// Sum of Size over the queued messages. It is unsigned, so a removal larger than the total
    /// wraps to a huge value instead of going negative; Dequeue casts it to Int64 to spot that.
    /// </summary>
    protected UInt64 mBytes = 0;

    /// <summary>
    /// Not serialized. The serialization constructor creates a fresh lock, and a signal that
    /// matches whether the restored queue has items.
    /// </summary>
    [NonSerialized]
    protected Object mSyncRoot = new Object();
    [NonSerialized]
    private ManualResetEvent mQueueContainsItemsSignal = new ManualResetEvent(false);

    #endregion

    #region Constructors

    public MessageQueueServer()
    {
      DBG.VERBOSE("In MessageQueueServer::MessageQueueServer");

      mQ = new Queue();
    }

    /// <summary>
    /// Rebuilds state from the three values that GetObjectData writes. The signal starts set when
    /// the restored queue is non-empty, so a thread waiting on GetWaitHandle wakes without needing
    /// a new Enqueue.
    /// </summary>
    protected MessageQueueServer(SerializationInfo info, StreamingContext context)
    {
      DBG.VERBOSE("In MessageQueueServer::MessageQueueServer (serialized)");

      this.mMaxElements = info.GetInt32("mMaxElements");
      this.mQ = (Queue)info.GetValue("mQ", typeof(Queue));
      this.mBytes = info.GetUInt64("mBytes");
      this.mSyncRoot = new Object();
      this.mQueueContainsItemsSignal = new ManualResetEvent(this.mQ != null && this.mQ.Count > 0);
    }

    #endregion PUBLIC

    #region IMessageQueue Members

    /// <summary>
    /// Set from an accepted Enqueue until a Dequeue empties the queue, so consumers can wait on it
    /// instead of polling.
    /// </summary>
    public WaitHandle GetWaitHandle()
    {
      return mQueueContainsItemsSignal;
    }

    public object GetSyncRoot()
    {
      return this.SyncRoot;
    }

	/// <summary>
	/// When the hook accepts the message, the bookkeeping runs after its lock is released: byte
	/// total, signal, an ItemAdded event at the tail index Count - 1, then the Notify subscribers.
	/// Trimming runs even when the hook refuses the message.
	/// </summary>
	public void Enqueue(Message obj, string label)
	{
	  bool ret = DoEnqueue(obj, label);

      if (ret)
      {
        this.mBytes += (UInt64)obj.Size;

        mQueueContainsItemsSignal.Set();

        if (onListChanged != null)
        {
          onListChanged(this, new ListChangedEventArgs(ListChangedType.ItemAdded, (this.Count - 1), 0));
        }

        // Call our notify
        DoNotify(new MessageQueueEventArgs(obj, MessageQueueEventArgs.OperationCode.Enqueue));
      }

	  RemoveExcessElements();
	}

	public void AddMessagesFromQueue(Queue q)
	{
		// nothing to do here
	}

	/// <summary>
	/// Returns null on an empty queue, and then no counter, signal, event or notification changes.
	/// </summary>
	public Message Dequeue()
    {
      Message ret = DoDequeue();

      if (ret != null)
      {
        this.mBytes -= (UInt64)ret.Size;

        // Once this removal has emptied the queue, any leftover byte count is a bookkeeping
        // mismatch, so it is logged and forced to 0.
        if (mQ.Count == 0)
        {
          if (mBytes != 0)
          {
            DBG.ERROR("No items in queue, but MessageBytes is " + (Int64)mBytes);
            mBytes = 0;
          }

          // Set the static event indicator to false since there are no
          // more items in the queue
          lock (mSyncRoot)
          {
            // Count is checked again under the lock because an Enqueue may have added an item
            // since the check above. Resetting at that point would leave a waiter asleep on a
            // non-empty queue.
            if (mQ.Count == 0)
            {
              mQueueContainsItemsSignal.Reset();
            }
          }
        }
        else if ((Int64)this.mBytes < 0)
        {
          // Reached when the Size total has underflowed. For example, a total of 10 minus a
          // message of Size 15 wraps to 2^64 - 5, which the Int64 cast shows as -5.
          DBG.ERROR("MessageBytes went below 0: " + (Int64)mBytes);
        }

        if (onListChanged != null)
        {
          // Items always leave from the head, so the deleted index is 0.
          onListChanged(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, 0, 0));
        }

        // Call our notify
        DoNotify(new MessageQueueEventArgs(ret, MessageQueueEventArgs.OperationCode.Dequeue));
      }
      return ret;
    }

    /// <summary>
    /// Return an array version of this queue
    /// </summary>
    public virtual Array Copy()
    {
      // Snapshot in queue order, head first, taken without the lock.
      Array ret = Array.CreateInstance(typeof(Message), this.mQ.Count);
      this.mQ.CopyTo(ret, 0);
      return ret;
    }

    public virtual Message Peek()
    {
      DBG.VERBOSE("In MessageQueueServer::Peek");

      Message ret = null;

      lock (mSyncRoot)
      {
        try
        {
          // Queue.Peek throws InvalidOperationException on an empty queue; that is turned into a
          // null return.
          ret = (Message)mQ.Peek();
        }
        catch (InvalidOperationException)
        {
          return null;
        }
      }

      return ret;
    }

    public virtual int GetCount()
    {
      return this.mQ.Count;
    }

    public virtual UInt64 GetBytes()
    {
      return this.MessageBytes;
    }

    public virtual bool IsEmpty()
    {
      return mQ.Count == 0;
    }

    /// <summary>
    /// This function will do all the needed cleanup when this
    /// class is terminating.  I have no need to create a Dispose()
    /// method at this level in the object hierarchy.
    /// </summary>
    public virtual void Cleanup()
    {
    }

    public virtual Message Dequeue(string filePath)
    {
      return null; // don't know how to do this at this level
    }

    public virtual int Find(Message msg)
    {
      return (-1);
    }

    public long GetCountForPath(String path)
    {
      return 0;
    }

    /// <summary>
    /// Empties our member queue of all items
    /// </summary>
    public virtual void Purge()
    {
      // Clears the items and the byte total under the lock but raises no events. Clear calls this
      // and then sends a Reset list change.
      DBG.VERBOSE("In MessageQueueServer::Purge");
      lock (mSyncRoot)
      {
        mQ.Clear(); // empty our queue of all items
        this.mBytes = 0;
      }
    }

    public static void SerializeMessageQueue(MessageQueueServer q, String qFileName)
    {
      try
      {
        // Open the file, or create if not exists. 
        if (q.Count > 0)
        {
          DoSerializeMessageQueue(q, qFileName);
        }
        else
        {
          if (File.Exists(qFileName))
          {
            File.Delete(qFileName);
          }
        }
      }
      catch (UnauthorizedAccessException)
      {
        DBG.WARNING("Unauthorized access exception in SerializeMessageQueue.  Ignore if we're uninstalling.");
        return;
      }
      catch (Exception e)
      {
        DBG.ERROR(e.ToString());
        return;
      }
    }

    // Do serialize operation here

    #region PRIVATE

    private static void DoSerializeMessageQueue(MessageQueueServer q, string fileName)
    {
      // BinaryFormatter goes through GetObjectData, so only mQ, mMaxElements and mBytes are
      // written. File.Create truncates an existing file.
      IFormatter formatter = new BinaryFormatter();
      using (Stream stream = File.Create(fileName))
      {
        formatter.Serialize(stream, q);
        stream.Close();
      }
    }

    #endregion

    // Do deserialize operation here

    public static MessageQueueServer DeserializeMessageQueue(string fileName)
    {
      // Stays null when the file is missing or fails to deserialize; in the second case the file
      // is deleted so the next load does not fail on it again. Exceptions other than
      // SerializationException propagate.
      MessageQueueServer q = null;

      if (File.Exists(fileName))
      {
        using (FileStream stream = File.OpenRead(fileName))
        {
          try
          {
            IFormatter formatter = new BinaryFormatter();
            q = (MessageQueueServer)formatter.Deserialize(stream);

            stream.Close();
          }
          catch (SerializationException e)
          {
            DBG.WARNING("Failed to deserialize " + fileName + ": " + e);

            try
            {
              stream.Close();
              File.Delete(fileName);
            }
            catch (Exception ee)
            {
              DBG.ERROR("Failed to delete bad message queue serialized files: " + ee);
            }
          }
        }
      }

      return q;
    }

    #endregion PUBLIC

    #region IMessageQueue Members

    public virtual void DoNotify(MessageQueueEventArgs args)
    {
      bool remove = true;
      if (Notify != null)
      {
        // Each subscriber is called on its own, so one that throws does not stop the rest. Any
        // subscriber that throws, including a remote client raising RemotingException, is
        // unsubscribed from Notify; the flag named remove is false for those.
        foreach (EventArrivedHandler d in Notify.GetInvocationList())
        {
          EventArrivedHandler ch = null;
          remove = true;
          try
          {
            ch = (EventArrivedHandler)d;
            ch(args);
          }
          catch (RemotingException e)
          {
            DBG.VERBOSE("MessageQueueServer::DoNotify - RemotingException occured, will remove Delegate");
            DBG.VERBOSE(e.ToString());
            remove = false;
          }
          catch (Exception e)
          {
            DBG.ERROR("MessageQueueServer::DoNotify - Exception occured, will remove Delegate");
            DBG.ERROR(e.ToString());
            remove = false;
          }
          finally
          {
            if (!remove)
            {
              try
              {
                Notify -= ch;
              }
              catch
              {
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Raised after each accepted Enqueue and each non-null Dequeue, carrying the message and the
    /// operation code.
    /// </summary>
    public event EventArrivedHandler Notify;

    #endregion

    #region PROTECTED_METHODS

    /// <summary>
    /// Hook for derived queues. Returning false makes Enqueue skip the byte count, the signal and
    /// the events.
    /// </summary>
    protected virtual bool DoEnqueue(Message obj, string label)
    {
      lock (mSyncRoot)
      {
        mQ.Enqueue(obj);
      }
      return true;
    }

    protected virtual Message DoDequeue()
    {
      Message ret = null;

      lock (mSyncRoot)
      {
        try
        {
          ret = (Message)mQ.Dequeue();
        }
        catch (InvalidOperationException)
        {
          return null;
        }
      }

      return ret;
    }

    /// <summary>
    /// Drops the oldest messages through the public Dequeue, so bytes, signal and events stay
    /// consistent. For example, a cap of 100 with a count of 103 gives three Dequeue calls.
    /// </summary>
    private void RemoveExcessElements()
    {
      if (mMaxElements > 0)
      {
        int count = GetCount();

        int nRemove = count - mMaxElements;

        if (nRemove > 0)
        {
          for (int i = 0; i < nRemove; i++)
          {
            Dequeue();
          }
        }
      }
    }

    #endregion PROTECTED

    public override object InitializeLifetimeService()
    {
      // A null lease means remoting never expires this object; it lives as long as its app domain.
      return null;
    }

    #region IMessageQueue Members

    #region MessageQueueEnumerator

    /// <summary>
    /// Wraps the inner Queue enumerator without locking. That enumerator's MoveNext throws if the
    /// queue changes during a walk.
    /// </summary>
    public class MessageQueueEnumerator : MarshalByRefObject, System.Collections.IEnumerator
    {
      public MessageQueueEnumerator(MessageQueueServer queue)
      {
        mQ = queue;
        mInternalQEnumerator = queue.mQ.GetEnumerator();
      }

      public virtual void Reset()
      {
        mInternalQEnumerator.Reset();
      }

      public virtual object Current
      {
        get
        {
          Message ret = null;

          try
          {
            // Current throws InvalidOperationException before the first MoveNext or past the end;
            // that is reported as null.
            ret = (Message)mInternalQEnumerator.Current;
          }
          catch (InvalidOperationException)
          {
            return null;
          }
          return ret;
        }
      }

      public virtual bool MoveNext()
      {
        return mInternalQEnumerator.MoveNext();
      }

      #region PROTECTED

      protected MessageQueueServer mQ;
      protected IEnumerator mInternalQEnumerator;

      #endregion
    }

    #endregion

    #endregion

    #region IEnumerable Members

    public virtual IEnumerator GetEnumerator()
    {
      return new MessageQueueEnumerator(this);
    }

    #endregion

    #region ICollection Members

    /// <summary>
    /// Writes items from the head into array, starting at index, one slot per item.
    /// </summary>
    public void CopyTo(Array array, int index)
    {
      foreach (Object o in this)
      {
        array.SetValue(o, index++);
      }
    }

    public int Count
    {
      get { return mQ.Count; }
    }

    public bool IsSynchronized
    {
      get { return false; }
    }

    #endregion

    #region IList Members

    public int Add(Object o)
    {
      throw new NotSupportedException(
        "MessageQueueServer does not support the 'Add' " +
        "method. Use the 'Enqueue' method instead.");
    }

    public void Clear()
    {
      Purge();

      if (onListChanged != null)
        onListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, 0, 0));
    }

    public bool Contains(Object o)
    {
      foreach (Object o2 in this)
      {
        if (o2.Equals(o))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Position is counted from the head, with 0 for the oldest message, and is -1 when absent.
    /// </summary>
    public int IndexOf(Object o)
    {
      int i = 0;

      IEnumerator en = GetEnumerator();

      while (en.MoveNext())
      {
        if (en.Current.Equals(o))
          return i;
        else
          i++;
      }

      return -1;
    }

    public void Insert(int index, Object o)
    {
      throw new NotSupportedException(
        "MessageQueueServer does not support the 'Insert' " +
        "method. Use the 'Enqueue' method instead.");
    }

    public bool IsFixedSize
    {
      get { return false; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public void Remove(Object o)
    {
      throw new NotSupportedException(
        "MessageQueueServer does not support the 'Remove' " +
        "method. Use the 'Dequeue' method instead.");
    }

    public void RemoveAt(int index)
    {
      throw new NotSupportedException(
        "MessageQueueServer does not support the 'RemoveAt' " +
        "method. Use the 'Dequeue' method instead.");
    }

    public object this[int index]
    {
      get
      {
        // The indexer walks from the head on each call. Index 2 takes three MoveNext calls: one to
        // reach element 0 and two more.
        if (index > (Count - 1))
          throw new ArgumentOutOfRangeException("index",
                                                "Index out of range.");

        IEnumerator e = GetEnumerator();
        e.MoveNext();

        for (int i = 0; i < index; i++)
        {
          e.MoveNext();
        }

        return e.Current;
      }
      set
      {
        throw new NotSupportedException(
          "MessageQueueServer does not support the '[]' method. " +
          "Use the 'Enqueue' method instead.");
      }
    }

    #endregion

    #region IBindingList Members

    public void AddIndex(PropertyDescriptor pe)
    { }

    public bool AllowEdit
    {
      get { return true; }
    }

    public bool AllowNew
    {
      get { return false; }
    }

    public bool AllowRemove
    {
      get { return false; }
    }

    public object AddNew()
    {
      throw new NotSupportedException(
        "MessageQueueServer does not support the 'AddNew' " +
        "method. Use the 'Enqueue' method instead.");
    }

    public void ApplySort(PropertyDescriptor pe,
                          ListSortDirection dir)
    {
      throw new NotSupportedException(
        "MessageQueueServer does not support the 'ApplySort' method.");
    }

    public void RemoveSort()
    {
      throw new NotSupportedException(
        "MessageQueueServer does not support the 'RemoveSort' method.");
    }

    public int Find(PropertyDescriptor pe, object key)
    {
      throw new NotSupportedException(
        "MessageQueueServer does not support the 'Find' method.");
    }

    public void RemoveIndex(PropertyDescriptor pe)
    { }

    public bool IsSorted
    {
      get { return false; }
    }

    public ListSortDirection SortDirection
    {
      get
      {
        throw new NotSupportedException(
          "MessageQueueServer does not support the 'SortDirection' " +
          "property.");
      }
      set
      {
        throw new NotSupportedException(
          "MessageQueueServer does not support the 'SortDirection' " +
          "property.");
      }
    }

    public PropertyDescriptor SortProperty
    {
      get
      {
        throw new NotSupportedException(
          "MessageQueueServer does not support the 'SortProperty' " +
          "property.");
      }
      set
      {
        throw new NotSupportedException(
          "MessageQueueServer does not support the 'SortProperty' " +
          "property.");
      }
    }

    public bool SupportsChangeNotification
    {
      get { return true; }
    }

    public bool SupportsSearching
    {
      get { return false; }
    }

    public bool SupportsSorting
    {
      get { return false; }
    }

    /// <summary>
    /// Notify other objects of this object when it changes.
    /// </summary>
    protected virtual void OnListChanged(ListChangedEventArgs ev)
    {
      if (onListChanged != null)
      {
        onListChanged(this, ev);
      }
    }

    /// <summary>
    /// Backs the explicitly implemented IBindingList.ListChanged event. It is not serialized, so a
    /// restored queue starts with no list listeners.
    /// </summary>
    [NonSerialized]
    private ListChangedEventHandler onListChanged;

    event ListChangedEventHandler IBindingList.ListChanged
    {
      add
      {
        onListChanged += value;
      }
      remove
      {
        onListChanged -= value;
      }
    }

    /// <summary>
    /// Write-only. A new cap takes effect at the next Enqueue, not when it is set.
    /// </summary>
    public int MaxElements
    {
      set { mMaxElements = value; }
    }


    #endregion


    #region ISerializable Members

    public virtual void GetObjectData(SerializationInfo info,
                                      StreamingContext context)
    {
      // These key names must match those read by the serialization constructor.
      info.AddValue("mQ", this.mQ);
      info.AddValue("mMaxElements", this.mMaxElements);
      info.AddValue("mBytes", this.mBytes);
    }

    #endregion

    #region IMessageQueue Members

    /// <summary>
    /// Running total kept by Enqueue, Dequeue and Purge rather than computed from the items.
    /// </summary>
    public ulong MessageBytes
    {
      get { return mBytes; }
    }

    #endregion
  }
}
