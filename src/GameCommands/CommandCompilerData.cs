/*
 * Attribute placed on a command class once per script keyword, pairing that keyword with an
 * optional parameter count that stays -1 when not given.
 */
using System;
namespace GameCommands
{
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
	public class CommandCompilerData : Attribute
	{
		public string Name;
		public int RequiredParamCount = -1;
		public Type ClassType;
		public CommandCompilerData( string name ) 
		{
			Name = name;
			RequiredParamCount = -1;
		}
		public CommandCompilerData( string name, int paramCount )
		{
			Name = name;
			RequiredParamCount = paramCount;
		}
	}
}
