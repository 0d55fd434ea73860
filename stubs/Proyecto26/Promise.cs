// RSG promise stand-in, as RestClient hands it back: settled when made; a throwing Then callback rejects the promise it returns.
using System;

namespace RSG
{
    public sealed class Promise<T>
    {
        private readonly T _value;
        private readonly Exception _error;

        public Promise(T value, Exception error)
        {
            _value = value;
            _error = error;
        }

        public Promise<T> Then(Action<T> onResolved)
        {
            if (_error != null)
            {
                return this;
            }
            try
            {
                onResolved(_value);
                return this;
            }
            catch (Exception exception)
            {
                return new Promise<T>(default(T), exception);
            }
        }

        /// <summary>
        /// This stays rejected; RSG's Catch returns a resolved promise.
        /// </summary>
        public Promise<T> Catch(Action<Exception> onRejected)
        {
            if (_error != null)
            {
                onRejected(_error);
            }
            return this;
        }
    }
}
