/*
 * Four stateless matchers each read one float cost or price modifier from an optional
 * ScenarioData. OnSome returns the matching field of the data, and OnNone returns 1.0. Each result
 * depends only on the argument.
 */
using Common;

namespace Game
{
    public struct GetWaterCostModifierMatcher : IFuncOptionMatcher<ScenarioData, float>
    {
        public float OnSome(ScenarioData data)
        {
            return data.WaterCostModifier;
        }

        public float OnNone()
        {
            // When there is no scenario data the result is 1.0, which changes nothing if the
            // caller multiplies by it.
            return 1.0f;
        }
    }

    public struct GetElectricityCostModifier : IFuncOptionMatcher<ScenarioData, float>
    {
        public float OnSome(ScenarioData data)
        {
            return data.ElectricityCostModifier;
        }

        public float OnNone()
        {
            return 1.0f;
        }
    }

    public struct GetObjectPriceModifierMatcher : IFuncOptionMatcher<ScenarioData, float>
    {
        public float OnSome(ScenarioData data)
        {
            return data.ObjectsPriceModifier;
        }

        public float OnNone()
        {
            return 1.0f;
        }
    }

    public struct GetTeacherSalaryModifierMatcher : IFuncOptionMatcher<ScenarioData, float>
    {
        public float OnSome(ScenarioData data)
        {
            return data.TeacherSalaryModifier;
        }

        public float OnNone()
        {
            return 1.0f;
        }
    }
}
