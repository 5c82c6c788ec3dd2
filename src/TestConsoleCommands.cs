/*
 * Defines a single console command, "Test", that logs a greeting when invoked.
 */
using RTC.Base;
using UnityEngine;

namespace Game
{
	public static class TestConsoleCommands
	{
		[Command(Alias = "Test", Description = "Just a test", Usage = "Test")]
		public static void Test()
		{
			Debug.Log("Hello Dev Console");
		}
	}
}
