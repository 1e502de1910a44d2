/// <summary>
/// Holds up to capacity items; index 0 is the newest and higher indexes are older. Once full, each
/// Add drops the oldest.
/// </summary>
public class CircularBuffer<T> {

    T[] items;
    // Array index of the newest item
    int newest = -1;
    int length;

    public CircularBuffer (int capacity) {
        items = new T[capacity];
    }

    public void Add (T item) {
        newest = (newest + 1) % items.Length;
        items [newest] = item;
        if (length < items.Length)
            length++;
    }

    public T this [int index] {
        get {
            return items [(newest - index + items.Length) % items.Length];
        }
        set {
            items [(newest - index + items.Length) % items.Length] = value;
        }
    }

    public int Length {
        get {
            return length;
        }
    }
}
