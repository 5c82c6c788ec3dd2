/*
 * Event effect that breaks a given number of random objects of any kind that has durability.
 * PrepareBreakableObjects fills a static list of such object names from
 * GET_OBJECT_NAMES_WITH_DURABILITY, and every instance shares that list. CanApply and Apply both
 * call it first and then hand the list to BreakObjectsUtils.
 */
using Common;

namespace Game {
    [Group("Game.Object")]
    public class BreakRandomObjects : AcademiaEventEffect {
        public NamedInt count { get; set; }
        public NamedString customTextId { get; set; }
        static string[] BREAKABLE_OBJECTS;
        LocalizedFormattedText text;

        public BreakRandomObjects() : base("Object")
        {
        }

        public override bool CanApply {
            get {
                PrepareBreakableObjects();
                return BreakObjectsUtils.CanBreakRandomObjects(BREAKABLE_OBJECTS, count.Value);
            }
        }

        public override void Apply()
        {
            PrepareBreakableObjects();
            BreakObjectsUtils.BreakRandomFromList(BREAKABLE_OBJECTS, count.Value);
        }

        static void PrepareBreakableObjects()
        {
            // The list is built only once. An empty result counts as not built, so the query runs
            // again on the next call.
            if (BREAKABLE_OBJECTS != null && BREAKABLE_OBJECTS.Length > 0) {
                return;
            }
            var names = GameQueries.GET_OBJECT_NAMES_WITH_DURABILITY.Execute();
            var count = names.Count;
            BREAKABLE_OBJECTS = new string[count];
            for (int i = 0; i < count; i++) {
                BREAKABLE_OBJECTS[i] = names[i];
            }
        }

        public override string Text {
            get {
                if (text == null) {
                    // A blank customTextId falls back to the default template. The choice is made
                    // on the first read and kept after that.
                    text = string.IsNullOrWhiteSpace(customTextId.Value) ?
                        new LocalizedFormattedText("Events/Effect.RandomObjectsWillBeBroken", 1) :
                        new LocalizedFormattedText(customTextId.Value, 1);
                }
                text.SetParameter(0, count.Value.ToString());
                return text.ToString();
            }
        }
    }
}
