/*
 * Lists a student's traits as pooled, translated text items under a grid layout. Each
 * UpdateDisplay first recycles the items from the previous call. It then adds the delinquency type
 * if it is active, followed by the academic and personality traits, so at most three items are
 * shown.
 */
using Common;
using Common.Signal;
using Common.Utils;

using Game.Traits;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    using Signal = global::Common.Signal.Signal;

    public class TraitsDisplay : AcademiaComponent
    {
        [SerializeField]
        private PrefabManager pool;

        [SerializeField]
        private RectTransform gridLayoutRect;

        /// <summary>
        /// These are the pooled items added since the last Clear, kept so exactly those instances
        /// go back to the pool.
        /// </summary>
        private readonly SimpleList<SwarmItem> traits = new SimpleList<SwarmItem>(4);

        private const string TEXT_PREFAB = "TraitText";

        private void Awake()
        {
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(gridLayoutRect);
        }

        public void UpdateDisplay(Student student)
        {
            Clear();

            Delinquency delinquency = student.Delinquency;

            // only shows ACTIVE delinquency type
            if (delinquency.DelinquencyTypeInt != DelinquencyType.NONE.Id && delinquency.Active)
            {
                AddTrait(delinquency.Type.DescriptionId);
            }

            AddTrait(student.GetStudentTrait(StudentTraitType.ACADEMIC));
            AddTrait(student.GetStudentTrait(StudentTraitType.PERSONALITY));
        }

        private void AddTrait(string termId)
        {
            GameObject instance = pool.Request(TEXT_PREFAB);
            // The item is parented to the grid and placed at its local origin, so the grid layout
            // can position it.
            instance.transform.SetParent(gridLayoutRect);
            instance.transform.localPosition = VectorUtils.ZERO;
            instance.GetComponent<Text>().text = LocalizationCenter.GetTranslation(termId);
            traits.Add(instance.GetComponent<SwarmItem>());
        }

        public void Clear()
        {
            for (int i = 0; i < traits.Count; i++)
            {
                traits[i].Recycle();
            }

            // The list is emptied after recycling, so the same instance is never recycled twice.
            traits.Clear();
        }
    }
}
