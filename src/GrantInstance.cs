namespace Game
{
    /// <summary>
    /// A grant that the school applied for; GRANT_COMPLETED carries it as "GrantInstance".
    /// </summary>
    public class GrantInstance
    {
        public GrantInstance(string grantId)
        {
            GrantId = grantId;
        }

        public string GrantId { get; }
    }
}
