namespace Game
{
    /// <summary>
    /// A task of the to-do panel's "other tasks" list: its id, its text (with the parameters that
    /// fill it, if any) and whether it shows (false takes it off the list).
    /// </summary>
    public readonly struct OtherTasksParameter
    {
        public readonly string id;
        public readonly string text;
        public readonly object[] parameters;
        public readonly bool active;

        public OtherTasksParameter(string id, string text, bool active)
        {
            this.id = id;
            this.text = text;
            parameters = null;
            this.active = active;
        }

        public OtherTasksParameter(string id, string text, object[] parameters, bool active = true)
        {
            this.id = id;
            this.text = text;
            this.parameters = parameters;
            this.active = active;
        }

        /// <summary>
        /// A task that is taken off, or whose text stays as it was.
        /// </summary>
        public OtherTasksParameter(string id, bool active) : this(id, string.Empty, active)
        {
        }
    }

    /// <summary>
    /// A goal of the loaded scenario as the to-do panel lists it: its id, its text and whether it
    /// is met.
    /// </summary>
    public readonly struct ScenarioTasksParameter
    {
        public readonly string id;
        public readonly string text;
        public readonly bool completed;

        public ScenarioTasksParameter(string id, string text, bool completed)
        {
            this.id = id;
            this.text = text;
            this.completed = completed;
        }
    }
}
