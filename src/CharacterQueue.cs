/*
 * Characters waiting for one square or one piece of furniture, served first come first served
 * within a priority (a higher priority joins ahead of lower ones). One character may lock the
 * place while it waits there.
 */
using System.Collections.Generic;

public class CharacterQueue<T> where T : class
{
    private readonly List<KeyValuePair<T, int>> _items = new List<KeyValuePair<T, int>>();

    public object Locker { get; private set; }

    public int Count
    {
        get { return _items.Count; }
    }

    public void Join(T item, int priority)
    {
        int index = _items.FindIndex(x => x.Value < priority);
        if (index < 0)
        {
            index = _items.Count;
        }
        _items.Insert(index, new KeyValuePair<T, int>(item, priority));
    }

    /// <summary>The head of the queue, or null when nobody waits.</summary>
    public T First()
    {
        return _items.Count > 0 ? _items[0].Key : null;
    }

    public T RemoveFirst()
    {
        T first = First();
        if (_items.Count > 0)
        {
            _items.RemoveAt(0);
        }
        return first;
    }

    /// <summary>Takes the entries that match out of the queue, wherever they wait.</summary>
    public void Remove(System.Predicate<T> match)
    {
        _items.RemoveAll(x => match(x.Key));
    }

    public void Clear()
    {
        _items.Clear();
        Locker = null;
    }

    public void LockForWaiting(object locker)
    {
        Locker = locker;
    }

    public void ReleaseForWaiting()
    {
        Locker = null;
    }

    public bool IsLockedForWaiting()
    {
        return Locker != null;
    }
}
