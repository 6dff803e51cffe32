/*
 * Reads live-stream comments aloud by queuing them on a 棒読みちゃん client. The host calls Run to show
 * the status form, OnLiveStart to create the client and OnLiveStop to dispose it. OnComment speaks
 * each comment that passes the TargetTalk filter while EnabledTalk holds. Since EnabledTalk needs
 * both the user flag and a client, speech happens only between a live start and its stop, and the
 * form polls IsLive and EnabledTalk to show this.
 */
using System;

//棒読みちゃんバインディングを使います。
using FNF.Utility;

//プラグインを作るには下記のネームスペースを使います。
using nwhois.plugin;

namespace BouyomiChanPlugin
{
	//プラグインはnwhois.plugin.IPluginを実装します。
	public class BouyomiChanPlugin : IPlugin
	{
		//棒読みちゃん、フォーム、有効か、対象
		private BouyomiChanClient bouyomiChanClient = null;
		private IPluginHost host = null;
		private BouyomiChanForm bouyomiChanForm = null;
		private bool enabledTalk = false;
		/// <summary>
		/// 0 reads all comments, 1 only caster comments, 2 all others; any other value falls to the
		/// default case and reads all.
		/// </summary>
		private int targetTalk = 0;

		//放送中、放送番号、基準時刻、コメント数
		private bool currentLive = false;
		private string currentLiveId = null;
		private DateTime currentBaseTime = DateTime.MinValue;
		private int currentCommentCount = 0;

		//プラグイン表示名、プラグインの説明
		public string Name
		{
			get
			{
				return EnabledTalk ? "棒読みちゃん [読み上げ中]" : "棒読みちゃん";
			}
		}
		public string Description
		{
			get
			{
				return "コメントを棒読みちゃんが読みます。";
			}
		}

		//ホスト
		public IPluginHost Host
		{
			get
			{
				return host;
			}
			set
			{
				host = value;
			}
		}

		//プラグイン実行の成否
		public bool  IsAlive
		{
			get
			{
				return true;
			}
		}

		//プラグイン実行・終了時に呼び出されます。
		public void Run()
		{
			//本来はここでフォームを表示するべきでは無く
			//調査等をするだけですが
			//このプラグインは起動通知のAPIが無いので
			//フォームのロードタイプに付随したスタイルにしています。
			if( this.bouyomiChanForm == null )
			{
				// Created once and kept, because closing the form only hides it.
				this.bouyomiChanForm = new BouyomiChanForm();
				this.bouyomiChanForm.Plugin = this;
			}
			this.bouyomiChanForm.Show();
		}

		//コメントが届くたびに呼び出されます。
		public void OnComment(NicoApi.Chat chat)
		{
			if( !this.EnabledTalk ) return;
			switch(this.TargetTalk)
			{
				case 1:
					if( chat.IsCaster == true ) this.talkBouyomiChan(chat.Message);
					break;
				case 2:
					if( chat.IsCaster == false ) this.talkBouyomiChan(chat.Message);
					break;
				default:
					this.talkBouyomiChan(chat.Message);
					break;
			}
		}

		//記録開始時に呼び出されます。
		public void OnLiveStart(string liveId, DateTime baseTime, int commentCount)
		{
			this.currentLive = true;
			this.currentLiveId = liveId;
			this.currentBaseTime = baseTime;
			this.currentCommentCount = commentCount;
			if( this.bouyomiChanClient == null )
				this.bouyomiChanClient = new BouyomiChanClient();
		}

		//記録停止時に呼び出されます。
		public void OnLiveStop()
		{
			this.currentLive = false;
			// Clearing the client makes EnabledTalk false, but the user's enabledTalk flag stays,
			// so reading resumes by itself at the next OnLiveStart.
			if( this.bouyomiChanClient != null ) {
				this.bouyomiChanClient.Dispose();
				this.bouyomiChanClient = null;
			}
		}

		//放送中か否か
		public bool IsLive
		{
			get
			{
				return this.currentLive;
			}
		}

		//読み上げ動作ON、読み上げ動作対象
		public bool EnabledTalk
		{
			get
			{
				return (this.enabledTalk && this.bouyomiChanClient != null);
			}
			set
			{
				this.enabledTalk = value;
			}
		}
		public int TargetTalk
		{
			get
			{
				return this.targetTalk;
			}
			set
			{
				this.targetTalk = value;
			}
		}

		//棒読みちゃんに読み上げさせます。
		private bool talkBouyomiChan(string talk)
		{
			// Returns true only when the text was queued; exceptions from AddTalkTask are
			// swallowed and give false, and OnComment ignores the result.
			bool ret = false;
			try {
				if( this.bouyomiChanClient != null ) {
					this.bouyomiChanClient.AddTalkTask(talk);
					ret = true;
				}
			}
			catch {
			}
			return ret;
		}
	}
}
