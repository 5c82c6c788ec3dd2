/*
 * Builds the list of required-object rows for a zone. Each Open first recycles the rows from the
 * previous call. Then, for every requirement in the zone's static data, it requests a row, fills
 * it with the translated name and the zone's current count of that object, and parents it under
 * requiredObjectDisplayParent.
 */
using Common;
using UnityEngine;

namespace Game
{
    public class RequiredObjectsDisplayHandler : AcademiaComponent
    {
        /// <summary>
        /// Rows currently shown; they stay owned here until Clear recycles them.
        /// </summary>
        readonly SimpleList<RequiredObjectDisplay> displays = new SimpleList<RequiredObjectDisplay>(4);

        [SerializeField]
        RectTransform requiredObjectDisplayParent;

        void Awake()
        {
            Assertion.AssertNotNull(requiredObjectDisplayParent);
        }

        public void Open(Zone zone)
        {
            Assertion.AssertNotNull(zone);
            // Without this, rows from the previous zone would stay in the layout.
            Clear();
            ZoneStaticData zoneStaticData = zone.StaticData;
            int requirementsLength = zoneStaticData.RequirementsCount;
            for (int i = 0; i < requirementsLength; i++)
            {
                ZoneObjectRequirement requirement = zoneStaticData.GetRequirementAt(i);
                string objectName = LocalizationCenter.GetTranslation(requirement.ObjectName);
                // The count is looked up by the untranslated object name.
                int count = zone.GetObjectCount(requirement.ObjectName);
                GameObject frame = GameQueries.REQUEST_REQUIRED_OBJECT_DISPLAY.Execute();
                RequiredObjectDisplay display = frame.GetRequiredComponent<RequiredObjectDisplay>();
                display.Init(objectName, count);
                displays.Add(display);
                Transform displayTransform = frame.transform;
                displayTransform.SetParent(requiredObjectDisplayParent);
                // SetParent keeps the world position by default, which can alter the local scale,
                // so the scale is reset to one.
                displayTransform.localScale = VectorUtils.ONE;
            }
        }

        void Clear()
        {
            for (int i = 0; i < displays.Count; i++)
            {
                displays[i].Recycle();
            }
            displays.Clear();
        }
    }
}
