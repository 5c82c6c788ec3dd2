/*
 * Component that only holds a serialized reference to a root view object.
 */
using Common;
using UnityEngine;

namespace Game
{
    internal class MainHudHandler : AcademiaComponent
    {
        [SerializeField]
        private GameObject rootView;
    }
}
