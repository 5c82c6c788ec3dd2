namespace Game
{
    /// <summary>
    /// The parameter of GET_SPRITE_LAYER_ENTITY: the layer's name.
    /// </summary>
    public readonly struct GetSpriteLayerEntity
    {
        public readonly string layerName;

        public GetSpriteLayerEntity(string layerName)
        {
            this.layerName = layerName;
        }
    }
}
