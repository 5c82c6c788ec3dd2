/*
 * Each frame, writes an offset based on the pointer's direction to the shadow material's _Offset
 * vector.
 */
using Common;
using UnityEngine;

namespace Game
{
	public class TestTileShadow : MonoBehaviour
	{
		[SerializeField] private float radius = 1.5f;
		[SerializeField] private Material shadowMaterial = null;
		[SerializeField] private CameraPointerInput pointerInput;

		private static Vector4 MATERIAL_OFFSET;

		private void Awake()
		{
			Assertion.AssertNotNull(shadowMaterial);
			Assertion.AssertNotNull(pointerInput);
		}

		private void Update()
		{
			var position = pointerInput.PointerWorldPosition;

			// Normalizing keeps the offset's length equal to radius (1.5 by default) however far
			// the pointer is; a pointer at the origin gives zero.
			MATERIAL_OFFSET = position.normalized * radius;
			shadowMaterial.SetVector("_Offset", MATERIAL_OFFSET);
		}
	}
}
