/*
 * On Awake, sets the console's type source to the test command provider.
 */
using RTC.Core;
using UnityEngine;

namespace Game
{
	public class TestConsoleCommandsInstaller : MonoBehaviour
	{
		private void Awake()
		{
			RTConsole.Instance.Types = new TestConsoleCommandsProvider();
		}
	}
}
