namespace Common
{
    /// <summary>
    /// Where a part's vertices lie in a CombinedMesh: from the first, that many.
    /// </summary>
    public readonly struct MeshPartHandle
    {
        public readonly int vertexStart;
        public readonly int vertexCount;

        public MeshPartHandle(int vertexStart, int vertexCount)
        {
            this.vertexStart = vertexStart;
            this.vertexCount = vertexCount;
        }
    }
}
