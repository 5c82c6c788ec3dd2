using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A kind of principal that the school can have: its name (also its term under
    /// "SpecialPrincipals/"), the image that shows it, if it has one, else the sprite sets its
    /// portrait is made of (a unique character has its body set alone).
    /// </summary>
    [Serializable]
    public class SpecialPrincipalItem
    {
        [SerializeField]
        private string principalName;

        [SerializeField]
        private string imageId;

        [SerializeField]
        private string bodySetId;

        [SerializeField]
        private string headId;

        [SerializeField]
        private string faceSetId;

        public string PrincipalName => principalName;

        public string ImageId => imageId;

        public string BodySetId => bodySetId;

        public string HeadId => headId;

        public string FaceSetId => faceSetId;
    }
}
