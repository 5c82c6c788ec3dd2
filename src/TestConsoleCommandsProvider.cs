/*
 * Gives the console a one-element array holding TestConsoleCommands as its only type.
 */
using System;
using RTC.Core.Extension;
using RTC.Interface;

namespace Game
{
	public class TestConsoleCommandsProvider : ITypesProvider
	{
		public Type[] GetTypes()
		{
			return typeof(TestConsoleCommands).ToOneItemArray();
		}
	}
}
