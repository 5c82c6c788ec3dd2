/*
 * Declares user-reporting platform and state enums with explicit values, and an input controller
 * template interface exposing left pedal, right pedal and slide axes.
 */
using System;
using UnityEngine;

[Serializable]
public enum UserReportingPlatformType
{
    Default = 0,
    Async = 1,
}

public enum UserReportingState
{
    Idle = 0,
    CreatingUserReport = 1,
    ShowingForm = 2,
    SubmittingForm = 3,
}

namespace Rewired
{
    public interface IFlightPedalsTemplate : IControllerTemplate
    {
        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }
}
