namespace Game
{
    /// <summary>
    /// Why a student leaves the school: expelled by the player, sent away by the school (an
    /// event's exclusion), or dropping out.
    /// </summary>
    public enum LeaveType
    {
        NONE,
        EXPEL,
        EXCLUDED,
        SELECTED_DROP_OUT
    }
}
