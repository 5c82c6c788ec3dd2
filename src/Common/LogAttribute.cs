using System;

namespace Common
{
    /// <summary>
    /// The kinds of messages that a method's log may write.
    /// </summary>
    public enum LogCategory
    {
        ASSERTION
    }

    /// <summary>
    /// Marks a method whose checks log under the given categories in the development build's log
    /// viewer; it changes nothing in how the method runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LogAttribute : Attribute
    {
        public LogCategory[] Categories { get; set; }
    }
}
