/*
 * Provides a ThreadLocal whose Dispose also disposes the value created on every thread, not just
 * the slot itself. The static Create helper builds one from a factory. Dispose disposes each
 * tracked value, logs and collects any exceptions, releases the base ThreadLocal, and then throws
 * the collected exceptions together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


namespace GalmeRen.Core.Utils
{


    public static class DisposableThreadLocal
    {
        /// <summary>
        /// デフォルト値を定義して、IDisposableを実装したクラスのインスタンスを返すためのヘルパーメソッド
        /// </summary>
        /// <typeparam name="T">IDisposableを実装したクラスの型</typeparam>
        /// <param name="valueFactory">デフォルト値</param>
        /// <returns>IDisposableを実装したクラスのインスタンス</returns>
        public static DisposableThreadLocal<T> Create<T>(Func<T> valueFactory) where T : IDisposable
        {
            return new DisposableThreadLocal<T>(valueFactory);
        }
        
    }

    /// <summary>
    /// ThreadLocalクラスを継承してDisposeメソッドをオーバーライドした独自クラス
    /// </summary>
    /// <typeparam name="T">IDisposableを実装したクラスの型</typeparam>
    public class DisposableThreadLocal<T> : ThreadLocal<T> where T : IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// trackAllValues is true so that Values lists the values from every thread; without it
        /// Values throws and Dispose could not reach them.
        /// </summary>
        public DisposableThreadLocal(Func<T> valueFactory) : base(valueFactory, true) { }

        protected override void Dispose(bool disposing)
        {
            // The finalizer path and repeat calls skip value disposal and only forward to the
            // base.
            if (!disposing || _disposed)
            {
                base.Dispose(disposing);
                return;
            }
            _disposed = true;

            var exceptions = new List<Exception>();

            // OfType drops null values, so a factory that returned null on some thread is skipped.
            foreach (var disposable in Values.OfType<IDisposable>())
            {
                try
                {
                    disposable.Dispose();
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Debug(ex);
                    exceptions.Add(ex);
                }
            }

            // The base is released before any exception is thrown, so one failing value does not
            // leave the ThreadLocal undisposed.
            base.Dispose(disposing);

            if (exceptions.Any()) throw new AggregateException(exceptions);
        }

    }
}
