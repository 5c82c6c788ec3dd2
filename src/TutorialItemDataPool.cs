/*
 * A data pool of TutorialItemData entries that can be created as an asset from the editor's Create
 * menu.
 */
using Common;
using UnityEngine;

namespace Game {
    [CreateAssetMenu(menuName = "Game/Tutorial/TutorialItemDataPool")]
    public class TutorialItemDataPool : DataPool<TutorialItemData> {}
}
