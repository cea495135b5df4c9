// Stand-in for NGUI's BetterList<T>: a growable array whose first `size` slots of `buffer` are the items.
using System;

public class BetterList<T>
{
    public delegate int CompareFunc(T left, T right);

    public T[] buffer = new T[0];
    public int size;

    public T this[int i] { get { return buffer[i]; } }

    public void Add(T item)
    {
        if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, buffer.Length * 2));
        buffer[size++] = item;
    }

    public bool Contains(T item)
    {
        return Array.IndexOf(buffer, item, 0, size) >= 0;
    }

    public bool Remove(T item)
    {
        int i = Array.IndexOf(buffer, item, 0, size);
        if (i < 0) return false;
        Array.Copy(buffer, i + 1, buffer, i, size - i - 1);
        buffer[--size] = default(T);
        return true;
    }

    public void Clear()
    {
        size = 0;
    }

    // Stable, like NGUI's own sort: equal items keep their order.
    public void Sort(CompareFunc comparer)
    {
        for (int i = 1; i < size; i++)
        {
            T item = buffer[i];
            int j = i - 1;
            for (; j >= 0 && comparer(buffer[j], item) > 0; j--) buffer[j + 1] = buffer[j];
            buffer[j + 1] = item;
        }
    }
}
