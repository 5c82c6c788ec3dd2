using Common;

namespace Game
{
    /// <summary>
    /// The queries on the school's special principal.
    /// </summary>
    public static class GameQueriesSpecialPrincipal
    {
        public static readonly Query<object, SpecialPrincipalItem> GET_SPECIAL_PRINCIPAL_ITEM = new Query<object, SpecialPrincipalItem>();
    }
}
