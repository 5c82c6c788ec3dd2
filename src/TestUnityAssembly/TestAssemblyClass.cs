namespace TestUnityAssembly
{
    /// <summary>
    /// The class of the library that TestLoadAssembly loads at run time from StreamingAssets: a
    /// number to which others are added.
    /// </summary>
    public class TestAssemblyClass
    {
        private readonly int value;

        public TestAssemblyClass(int value)
        {
            this.value = value;
        }

        public int Add(int other)
        {
            return value + other;
        }
    }
}
