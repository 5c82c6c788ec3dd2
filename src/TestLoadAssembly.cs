/*
 * At startup, loads a DLL from streaming assets, finds a type by name through reflection,
 * constructs it with an int, calls its Add method and logs the result.
 */
using System;
using System.Reflection;
using System.IO;
using Common;
using UnityEngine;

namespace Game
{
	class TestLoadAssembly : MonoBehaviour
	{
		private bool loaded = false;
		private Assembly assembly;

		private object instance;

		private void Start()
		{
			var sourcePath = Application.streamingAssetsPath + "/BaseGame/Code/TestUnityAssembly.dll";

			Debug.Log("Path: " + sourcePath);

			// ReadAllBytes throws if the file is missing, and LoadAssembly does not catch that; it
			// only turns Assembly.Load failures into null.
			var bytes = File.ReadAllBytes(sourcePath);
			assembly = LoadAssembly(bytes);

			Assertion.AssertNotNull(assembly);

			Debug.Log("Assembly loaded!");

			var type = assembly.GetType("TestUnityAssembly.TestAssemblyClass");
			Assertion.AssertNotNull(type);

			var constructor = type.GetConstructor(new[] {typeof(int)});

			if (constructor != null)
			{
				// The instance is constructed with 5 and Add is called with 2, and the boxed
				// return value is cast to int.
				instance = constructor.Invoke(new object[] {5});

				var method = type.GetMethod("Add");
				var result = (int) method.Invoke(instance, new object[] {2});

				Debug.Log("Result: " + result);
			}
			else
			{
				Debug.LogError("Can't find constructor");
			}
		}

		private static Assembly LoadAssembly(byte[] bytes)
		{
			try
			{
				return Assembly.Load(bytes);
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
				return null;
			}
		}
	}
}
