/*
 * Event effect that breaks a given number of objects chosen at random among the object names
 * listed in objectsToDestroy. On first use, SplitObjects turns that string into an array through
 * StringArraysPool and keeps it. CanApply and Apply both pass that array and count to
 * BreakObjectsUtils.
 */
using Common;
using UnityEngine;

namespace Game {
    [Group("Game.Object")]
    public class BreakSpecificObjects : AcademiaEventEffect {
        public NamedString objectsToDestroy { get; set; }
        public NamedInt count { get; set; }
        public NamedString textId { get; set; }

        string[] splitObjects;
        LocalizedFormattedText text;

        public BreakSpecificObjects() : base("Object")
        {
        }

        public override void Apply()
        {
            BreakObjectsUtils.BreakRandomFromList(SplitObjects, count.Value);
        }

        public override bool CanApply {
            get { return BreakObjectsUtils.CanBreakRandomObjects(SplitObjects, count.Value); }
        }

        public override string Text {
            get {
                // With no textId the effect shows no text at all. Otherwise the id is looked up
                // under "Events/" with count as its one parameter.
                if (string.IsNullOrWhiteSpace(textId.Value)) {
                    return string.Empty;
                }
                if (text == null) {
                    text = new LocalizedFormattedText($"Events/{textId.Value}", 1);
                }
                text.SetParameter(0, count.Value.ToString());
                return text.ToString();
            }
        }

        string[] SplitObjects {
            get {
                if (splitObjects == null) {
                    Assertion.AssertNotEmpty(objectsToDestroy.Value);
                    splitObjects = StringArraysPool.Request(objectsToDestroy.Value);
                }
                return splitObjects;
            }
        }
    }
}
