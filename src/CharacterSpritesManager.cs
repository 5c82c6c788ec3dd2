using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The sprites of one part of a character (the whole body, for a unique character) for each
    /// way it faces, by sprite id, in the order of ObjectOrientation.ALL.
    /// </summary>
    [Serializable]
    public class CharacterSpriteSet
    {
        [SerializeField]
        private string id;

        [SerializeField]
        private string[] spriteIds;

        public string Id => id;

        public string DownSpriteId => GetSpriteId(ObjectOrientation.DOWN);

        internal IReadOnlyList<string> SpriteIds => spriteIds;

        public string GetSpriteId(ObjectOrientation orientation)
        {
            return spriteIds[orientation.Index];
        }
    }

    /// <summary>
    /// The characters' sprite sets and sprites by id, for the views and portraits. The scene's
    /// instance registers them when it loads.
    /// </summary>
    public class CharacterSpritesManager : MonoBehaviour
    {
        private static readonly Dictionary<string, CharacterSpriteSet> SETS = new Dictionary<string, CharacterSpriteSet>();
        private static SpriteDictionary SPRITES;

        [SerializeField]
        private CharacterSpriteSet[] spriteSets;

        [SerializeField]
        private SpriteDictionary sprites;

        private void Awake()
        {
            Assertion.AssertNotNull(sprites);
            SETS.Clear();
            foreach (CharacterSpriteSet set in spriteSets)
            {
                SETS[set.Id] = set;
            }
            SPRITES = sprites;
        }

        internal static IEnumerable<CharacterSpriteSet> Sets => SETS.Values;

        public static CharacterSpriteSet GetCharacterSpriteSet(string setId)
        {
            Assertion.Assert(SETS.ContainsKey(setId), "No character sprite set " + setId);
            return SETS[setId];
        }

        public static Sprite GetSprite(string spriteId)
        {
            Sprite sprite = SPRITES.Get(spriteId);
            Assertion.AssertNotNull(sprite, spriteId);
            return sprite;
        }
    }
}
