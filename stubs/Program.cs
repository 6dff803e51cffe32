// Stand-in for the host program: it loads the plug-in from BouyomiChanPlugin.dll beside it,
// opens its window, and turns each line of standard input into what the host would report:
// "start <liveId>" starts recording, "stop" stops it, any other line is a chat element.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using nwhois.plugin;

namespace PluginHost
{
	class Program : IPluginHost
	{
		private static IPlugin plugin = null;
		private static int commentCount = 0;

		[STAThread]
		static void Main()
		{
			Console.InputEncoding = Console.OutputEncoding = new UTF8Encoding(false);
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BouyomiChanPlugin.dll");
			foreach( Type type in Assembly.LoadFrom(path).GetTypes() )
			{
				if( typeof(IPlugin).IsAssignableFrom(type) ) plugin = (IPlugin)Activator.CreateInstance(type);
			}
			plugin.Host = new Program();
			Console.WriteLine(plugin.Name);
			Console.WriteLine(plugin.Description);
			plugin.Run();

			//入力はフォームのスレッドで処理します。
			SynchronizationContext context = new WindowsFormsSynchronizationContext();
			Thread reader = new Thread(() => {
				string line;
				while( (line = Console.ReadLine()) != null )
				{
					context.Send(state => onLine((string)state), line);
				}
				context.Send(state => {
					plugin.OnLiveStop();
					Application.ExitThread();
				}, null);
			});
			reader.IsBackground = true;
			reader.Start();
			Application.Run();
		}

		private static void onLine(string line)
		{
			if( line.StartsWith("start ") )
			{
				plugin.OnLiveStart(line.Substring(6).Trim(), DateTime.Now, commentCount);
				Console.WriteLine(plugin.Name);
			}
			else if( line.Trim() == "stop" )
			{
				plugin.OnLiveStop();
				Console.WriteLine(plugin.Name);
			}
			else
			{
				try
				{
					plugin.OnComment(new NicoApi.Chat(line));
					commentCount++;
				}
				catch( NicoApi.NicoParseException e )
				{
					Console.WriteLine(e.Message);
				}
			}
		}
	}
}
