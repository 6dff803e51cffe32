// Stand-in for the speech program's client. The real client hands each text to the speech
// program to be read aloud; this one writes each text to standard output, one line each.
using System;

namespace FNF.Utility
{
	public class BouyomiChanClient : IDisposable
	{
		public void AddTalkTask(string text)
		{
			Console.WriteLine(text);
		}

		public void Dispose()
		{
		}
	}
}
