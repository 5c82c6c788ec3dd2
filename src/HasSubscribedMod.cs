namespace Game
{
    /// <summary>
    /// Asks whether the mod with the Steam id (or temporary id, for a mod in development) is
    /// among the subscribed mods.
    /// </summary>
    public readonly struct HasSubscribedMod
    {
        public readonly ulong steamId;

        public HasSubscribedMod(ulong steamId)
        {
            this.steamId = steamId;
        }
    }
}
