using System;

namespace Common
{
    /// <summary>
    /// Takes an exception that was caught where it could not be thrown on, such as in a coroutine.
    /// </summary>
    public interface IExceptionHandler
    {
        void Handle(Exception e);
    }
}
