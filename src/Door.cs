namespace Game
{
    /// <summary>
    /// A door on the lot: who may pass it (a DoorPermission's id), everyone at first.
    /// </summary>
    public class Door : ObjectDataClassAdapter
    {
        public string DoorPermissionId { get; set; } = DoorPermission.EVERYONE.Id;
    }
}
