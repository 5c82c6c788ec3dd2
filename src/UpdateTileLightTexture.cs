using Unity.Entities;

namespace Game {
    /// <summary>
    /// Mark entity that requires updating the room light map texture.
    /// </summary>
    public readonly struct UpdateTileLightTexture : IComponentData {
        /// <summary>
        /// Compared against RoomLabel.timestamp so that only cells relabelled in the same pass get
        /// recoloured.
        /// </summary>
        public readonly int timestamp;

        public UpdateTileLightTexture(int timestamp) {
            this.timestamp = timestamp;
        }
    }
}
