/*
 * Fixed-size FIFO buffer that drops the oldest item when a new one would exceed Capacity; it wraps
 * a Queue<T> and enumerates items oldest first.
 */
using System.Collections;
using System.Collections.Generic;

namespace GalmeRen.UserControls.FolderList.Models
{
    /// <summary>
    /// 指定した個数以上は入らないキュー
    /// </summary>
    public class LimitQueue<T> : IEnumerable<T>
    {
        private Queue<T> _queue = null;

        /// <summary>
        /// 今入っている個数
        /// </summary>
        public int Count { get => _queue.Count; }
        /// <summary>
        /// キャパシティ
        /// </summary>
        public int Capacity { get; private set; }

        public LimitQueue(int capacity) 
        {
            Capacity = capacity;
            // Capacity only sets the initial allocation here; Queue<T> throws for a negative
            // value.
            _queue = new Queue<T>(capacity);
        }
        public void Enqueue(T item)
        {
            _queue.Enqueue(item);
            // With capacity 3 and 3 items held, a fourth Enqueue removes the first one; with
            // capacity 0 the queue is empty again after each Enqueue.
            if (Count > Capacity) Dequeue();
        }
        /// <summary>
        /// Dequeue and Peek throw InvalidOperationException on an empty queue, as Queue&lt;T&gt;
        /// does.
        /// </summary>
        public T Dequeue() => _queue.Dequeue();
        public T Peek() => _queue.Peek();
        public void Clear() => _queue.Clear();

        public IEnumerator<T> GetEnumerator() => _queue.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _queue.GetEnumerator();
    }
}
