namespace Game
{
    public abstract class ScenarioGoal
    {
        private readonly string iconId;
        private readonly string numberTextColorId;

        protected ScenarioGoal(string iconId, string numberTextColorId)
        {
            this.iconId = iconId;
            this.numberTextColorId = numberTextColorId;
        }

        public virtual string IconId
        {
            get
            {
                return this.iconId;
            }
        }
        public string NumberTextColorId
        {
            get
            {
                return this.numberTextColorId;
            }
        }
        /// <summary>
        /// Resolves the color id through the game color query and returns it as six RRGGBB hex
        /// digits, with alpha dropped and no leading '#'.
        /// </summary>
        protected string NumberTextColorAsHex
        {
            get
            {
                return UnityEngine.ColorUtility.ToHtmlStringRGB(GameQueries.GET_GAME_COLOR.Execute(NumberTextColorId));
            }
        }
        public abstract bool IsMet { get; }
        public abstract string TodoId { get; }
        public abstract string TodoText { get; }
        public abstract string SelectionText { get; }
    }
}
