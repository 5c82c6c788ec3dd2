/*
 * A test effect whose three parameters are never read: Apply does nothing, and Text has no setter
 * and no initializer, so it always returns null.
 */
using System;
using Common;
using Common.Xml;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
	[Group("Test")]
    public class TestEffect : GameEvent.Effect
    {
        public NamedString textParam
        {
            get;
            set;
        }

        public NamedInt intParam
        {
            get;
            set;
        }

        public NamedFloat floatParam
        {
            get;
            set;
        }

        public override void Apply()
        {
        }

        public override string Text
        {
            get;
        }
    }
}
