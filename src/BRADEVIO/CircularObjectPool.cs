namespace BRADEVIO
{
    /// <summary>
    /// Fixed set of objects handed out in turn, the first again after the last.
    /// </summary>
    public class CircularObjectPool<T> where T : new()
    {
        private readonly T[] items;
        private int next;

        public CircularObjectPool(int size)
        {
            items = new T[size];
            for (int i = 0; i < size; i++)
            {
                items[i] = new T();
            }
        }

        /// <summary>
        /// The next object of the pool.
        /// </summary>
        public T GetNext()
        {
            T item = items[next];
            next = (next + 1) % items.Length;
            return item;
        }
    }
}
