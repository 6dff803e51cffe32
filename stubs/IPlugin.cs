// Stand-in for the host program's plug-in interface: what the host calls and the plug-in implements.
using System;

namespace nwhois.plugin
{
	public interface IPlugin
	{
		string Name { get; }
		string Description { get; }
		IPluginHost Host { get; set; }
		bool IsAlive { get; }
		void Run();
		void OnComment(NicoApi.Chat chat);
		void OnLiveStart(string liveId, DateTime baseTime, int commentCount);
		void OnLiveStop();
	}

	//プラグインに渡されるホストです。プラグインからは何も呼び出されません。
	public interface IPluginHost
	{
	}
}
