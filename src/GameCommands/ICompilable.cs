using UnityEngine;

namespace GameCommands
{
	public interface ICompilable
	{
		/// <summary>
		/// Receives the words of one command line.
		/// </summary>
		void Compile(Compiler cc, string[] words);
		
		// scrObject is mostly going to be null, except in events
		void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext);
	}
}
