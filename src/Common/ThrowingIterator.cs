using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Runs a coroutine and hands an exception of any of its steps to a handler, which ends it,
    /// instead of throwing out of the coroutine runner.
    /// </summary>
    public static class ThrowingIterator
    {
        public static IEnumerator<float> RunThrowingIterator(this IEnumerator<float> iterator, IExceptionHandler handler)
        {
            while (true)
            {
                float current;
                try
                {
                    if (!iterator.MoveNext())
                    {
                        yield break;
                    }
                    current = iterator.Current;
                }
                catch (Exception e)
                {
                    handler.Handle(e);
                    yield break;
                }
                yield return current;
            }
        }
    }
}
