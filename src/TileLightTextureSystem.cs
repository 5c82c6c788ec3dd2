/*
 * Owns the tile light texture and the native colour array that UpdateTileLightTextureSystem's job
 * writes into. Both are created on first access, sized one entry per grid cell, with every channel
 * set to 255. When an ApplyTileLightTexture signal arrives, the system waits for the writer's last
 * job, copies the native colours into a managed array and uploads them to the texture. The native
 * array is persistent and is released when the system is destroyed.
 */
using CommonEcs;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Game {
    [UpdateInGroup(typeof(PresentationSystemGroup))]
    [UpdateAfter(typeof(UpdateTileLightTextureSystem))]
    public class TileLightTextureSystem : SignalHandlerSystem<ApplyTileLightTexture, TileLightTextureSystem> {
        private Texture2D tileLightTexture;
        private Color32[] colors;
        private NativeArray<Color32> nativeColors;
        private UpdateTileLightTextureSystem updateTileLightTextureSystem;

        protected override void OnCreate() {
            base.OnCreate();
            updateTileLightTextureSystem = World.GetOrCreateSystem<UpdateTileLightTextureSystem>();
        }

        /// <summary>
        /// Called when a enitity is marked with the <see cref="ApplyTileLightTexture"/> signal component.
        /// Updates the tile light texture using the most recent color data.
        /// </summary>
        protected override void OnDispatch(Entity entity, ApplyTileLightTexture parameter) {
            if (tileLightTexture == null) {
                Prepare();
            }

            // wait for the update texture job to complete
            updateTileLightTextureSystem.LastJobHandle.Complete();
            // Copying only after Complete means the data is read once the colour job has finished
            // writing.
            nativeColors.CopyToFast(colors);

            tileLightTexture.SetPixels32(colors);
            // Apply uploads the pixels to the GPU, and only then does the material that samples
            // this texture see the change.
            tileLightTexture.Apply();
        }

        /// <summary>
        /// Prepare the tile light texture with the necessary dimensions and
        /// default colours.
        /// </summary>
        private void Prepare() {
            TileGrid tileGrid = TileUtils.ResolveTileGrid();
            tileLightTexture = new Texture2D(tileGrid.ColumnCount, tileGrid.RowCount);
            // For example, a 40 by 30 grid gives 1,200 cells, and the texture, managed array and
            // native array all hold that count in the same order.
            int numberOfCells = tileGrid.ColumnCount * tileGrid.RowCount;
            colors = new Color32[numberOfCells];
            nativeColors = new NativeArray<Color32>(numberOfCells, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);

            Color32 black = new Color32(b: byte.MaxValue, g: byte.MaxValue, r: byte.MaxValue, a: byte.MaxValue);
            for (int i = 0; i < numberOfCells; i++) {
                colors[i] = black;
                nativeColors[i] = black;
            }
        }

        protected override void OnDestroy() {
            // Prepare may never have run, so the array is disposed only if it was allocated.
            if (nativeColors.IsCreated) {
                nativeColors.Dispose();
            }
        }

        public NativeArray<Color32> NativeColors {
            get {
                if (tileLightTexture == null) {
                    Prepare();
                }
                // The array is returned by value, but the copy shares the same native memory, so
                // the job's writes land in the buffer that OnDispatch reads.
                return nativeColors;
            }
        }

        public Texture2D TileLightTexture {
            get {
                if (tileLightTexture == null) {
                    Prepare();
                }
                return tileLightTexture;
            }
        }
    }
}
