/*
 * Packs every character sprite into one texture atlas when START_TEXTURE_PACKING_PROCESS fires,
 * and keeps for each sprite id the rectangle where it landed. Awake registers the two queries and
 * the listener. Pack fills the entries before it sets the atlas, so ARE_SPRITES_PACKED only turns
 * true once lookups through the static GetPackedTextureEntry can succeed.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Where a sprite lies in the packed atlas.
    /// </summary>
    public class PackedTextureEntry
    {
        public PackedTextureEntry(Rect uvRect)
        {
            UvRect = uvRect;
        }

        /// <summary>
        /// A normalized rectangle, 0 to 1 on both axes as Texture2D.PackTextures returns it, not a
        /// rectangle in pixels.
        /// </summary>
        public Rect UvRect { get; }
    }

    /// <summary>
    /// Packs the characters' sprites into one atlas when the game starts
    /// (START_TEXTURE_PACKING_PROCESS), for the portraits to draw from. It answers whether they
    /// are packed, the atlas, and each sprite's place in it.
    /// </summary>
    public class PackedTextureManager : SignalHandlerAcademiaComponent
    {
        private const int PADDING = 2;
        private const int MAX_ATLAS_SIZE = 4096;

        private static PackedTextureManager INSTANCE;

        private readonly Dictionary<string, PackedTextureEntry> entries = new Dictionary<string, PackedTextureEntry>();
        private Texture2D atlas;

        protected override void Awake()
        {
            base.Awake();
            INSTANCE = this;
            GameQueries.ARE_SPRITES_PACKED.RegisterProvider(_ => atlas != null);
            GameQueries.GET_PACKED_ATLAS.RegisterProvider(_ => atlas);
            AddSignalListener(GameSignals.START_TEXTURE_PACKING_PROCESS, Pack);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (INSTANCE == this)
            {
                INSTANCE = null;
            }
        }

        /// <summary>
        /// Static, so callers need no reference, but it reads INSTANCE and works only while a
        /// manager is alive. An id that the last pack did not include fails the assertion.
        /// </summary>
        public static PackedTextureEntry GetPackedTextureEntry(string spriteId)
        {
            Assertion.Assert(INSTANCE.entries.ContainsKey(spriteId), "Sprite not packed: " + spriteId);
            return INSTANCE.entries[spriteId];
        }

        private void Pack(ISignalParameters parameters)
        {
            var spriteIds = new List<string>();
            var textures = new List<Texture2D>();
            foreach (CharacterSpriteSet set in CharacterSpritesManager.Sets)
            {
                foreach (string spriteId in set.SpriteIds)
                {
                    spriteIds.Add(spriteId);
                    textures.Add(CharacterSpritesManager.GetSprite(spriteId).texture);
                }
            }

            // The 1x1 size is only a starting point: PackTextures resizes this texture, and scales
            // the sprites down if they would not fit within 4096 pixels.
            var packed = new Texture2D(1, 1);
            Rect[] places = packed.PackTextures(textures.ToArray(), PADDING, MAX_ATLAS_SIZE);
            entries.Clear();
            for (int i = 0; i < spriteIds.Count; i++)
            {
                // places[i] belongs to textures[i], so the two parallel lists pair each rect with
                // its id. A duplicate id keeps the later rect.
                entries[spriteIds[i]] = new PackedTextureEntry(places[i]);
            }
            atlas = packed;
        }
    }
}
