/*
 * ECS component with a move's start and end positions and the coordinate space they are given in.
 */
using Unity.Entities;
using Unity.Mathematics;

using UnityEngine;

namespace CommonEcs
{
    [System.Serializable]
    public struct Move : IComponentData
    {
        public float3 positionFrom;
        public float3 positionTo;
        public Space space;
    }
}
