/*
 * Logs the hash codes of three nearby Vector2 values so that they can be compared.
 */
using UnityEngine;

namespace Game
{
	public class Vector2HashcodeTest : MonoBehaviour
	{
		private void Awake()
		{
			Debug.Log(new Vector2(0.5f, 0.0f).GetHashCode());
			Debug.Log(new Vector2(0.5f, 0.5f).GetHashCode());
			Debug.Log(new Vector2(0.5f, 0.5001f).GetHashCode());
		}
	}
}
