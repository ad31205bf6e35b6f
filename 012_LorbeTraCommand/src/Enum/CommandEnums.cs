/*
 * Release divisions, whose integer values are sent as text to the web APIs.
 */
using System;

namespace LorbeTra.Command.Enum
{
	public class CommandEnums
	{
		public enum ReleaseDivision
		{
			Private = 0,
			Preview = 1,
			Public = 2,
		}
	}
}
