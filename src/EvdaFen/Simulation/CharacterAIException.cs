using System;

namespace EvdaFen.Simulation
{
	/// <summary>
	/// A character AI called a grid or queue method out of turn; Method names the call.
	/// </summary>
	public class CharacterAIException : Exception
	{
		public string Method { get; private set; }

		public CharacterAIException(string method, string message) : base(method + ": " + message)
		{
			Method = method;
		}
	}
}
