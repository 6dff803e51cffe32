/*
 * Calls the plug-in in the same order as the host: Run to show its window, then OnLiveStart,
 * OnComment and OnLiveStop. The tests press the window's controls by their names. Spoken text is
 * caught by redirecting Console output, because the client writes each text as one line. The
 * labels update on a timer, so checks on them keep pumping messages until the text matches.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NicoApi;
using Xunit;

namespace Tests
{
	//ホストと同じ順でプラグインを呼び出し、ウィンドウを操作します。
	public class PluginTests
	{
		/// <summary>
		/// xUnit creates a new test-class instance for each test, so each test gets a new plug-in.
		/// </summary>
		private BouyomiChanPlugin.BouyomiChanPlugin plugin = new BouyomiChanPlugin.BouyomiChanPlugin();

		/// <summary>
		/// Returns the open form that belongs to this plug-in instance, or null if there is none.
		/// </summary>
		private Form run()
		{
			this.plugin.Run();
			foreach( Form form in Application.OpenForms )
			{
				if( form is BouyomiChanPlugin.BouyomiChanForm && ((BouyomiChanPlugin.BouyomiChanForm)form).Plugin == this.plugin ) return form;
			}
			return null;
		}

		private static void click(Form form, string name)
		{
			// Only the form's top-level controls are searched. Any control that is not a
			// RadioButton is cast to Button.
			Control control = form.Controls[name];
			if( control is RadioButton ) ((RadioButton)control).PerformClick();
			else ((Button)control).PerformClick();
		}

		//タイマーで更新されるラベルを待ちます。
		private static string label(Form form, string name, string expected)
		{
			// Tries up to 50 times with 20 ms between tries, about one second in all, and pumps
			// messages so the timer can fire. It returns the last text even if that text never
			// matched, so a failing assertion shows the actual value.
			for( int i = 0; i < 50 && form.Controls[name].Text != expected; i++ )
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return form.Controls[name].Text;
		}

		private string talk(params string[] xml)
		{
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try {
				foreach( string line in xml ) this.plugin.OnComment(new Chat(line));
			}
			finally {
				// Console output is restored even when parsing a line throws, so later tests do
				// not keep writing into this buffer.
				Console.SetOut(console);
			}
			// Newlines are changed to "\n" so the expected strings do not depend on the platform.
			return output.ToString().Replace("\r\n", "\n");
		}

		[Fact]
		public void RunShowsTheSameWindowAgain()
		{
			Assert.Equal("棒読みちゃん", this.plugin.Name);
			Assert.Equal("コメントを棒読みちゃんが読みます。", this.plugin.Description);
			Assert.True(this.plugin.IsAlive);
			Form form = this.run();
			Assert.Equal("棒読みちゃん読み上げ", form.Text);
			Assert.True(form.Visible);
			// Closing is expected to hide the form without disposing it, so the next Run shows the
			// same form again.
			form.Close();
			Assert.False(form.Visible);
			Assert.False(form.IsDisposed);
			Assert.Same(form, this.run());
			Assert.True(form.Visible);
		}

		[Fact]
		public void RecordingShowsInTheWindow()
		{
			Form form = this.run();
			this.plugin.OnLiveStart("lv1", DateTime.Now, 0);
			Assert.True(this.plugin.IsLive);
			Assert.Equal("放送中", label(form, "labelLive", "放送中"));
			this.plugin.OnLiveStop();
			Assert.False(this.plugin.IsLive);
			Assert.Equal("停止中", label(form, "labelLive", "停止中"));
		}

		[Fact]
		public void ReadingIsOnOnlyWhileRecordingAndChosen()
		{
			Form form = this.run();
			// Choosing reading before recording starts leaves EnabledTalk false. The choice takes
			// effect at OnLiveStart, and while reading is on, Name gets the suffix " [読み上げ中]".
			click(form, "buttonEnabledTalk");
			Assert.False(this.plugin.EnabledTalk);
			this.plugin.OnLiveStart("lv1", DateTime.Now, 0);
			Assert.True(this.plugin.EnabledTalk);
			Assert.Equal("棒読みちゃん [読み上げ中]", this.plugin.Name);
			Assert.Equal("読み上げ中", label(form, "labelTalk", "読み上げ中"));
			click(form, "buttonDisabledTalk");
			Assert.False(this.plugin.EnabledTalk);
			Assert.Equal("棒読みちゃん", this.plugin.Name);
			Assert.Equal("停止中", label(form, "labelTalk", "停止中"));
			click(form, "buttonEnabledTalk");
			// Stopping turns reading off even though it is still chosen. Starting again, here with
			// a comment count of 3, turns it back on.
			this.plugin.OnLiveStop();
			Assert.False(this.plugin.EnabledTalk);
			Assert.Equal("停止中", label(form, "labelTalk", "停止中"));
			this.plugin.OnLiveStart("lv2", DateTime.Now, 3);
			Assert.True(this.plugin.EnabledTalk);
		}

		[Fact]
		public void TargetChoosesWhichCommentsAreRead()
		{
			string[] comments = { "<chat no=\"1\">一般</chat>", "<chat no=\"2\" premium=\"1\">プレミアム</chat>", "<chat no=\"3\" premium=\"3\">運営</chat>" };
			Form form = this.run();
			click(form, "buttonEnabledTalk");
			// No comment is spoken before recording starts.
			Assert.Equal("", this.talk(comments));
			this.plugin.OnLiveStart("lv1", DateTime.Now, 0);
			Assert.Equal("一般\nプレミアム\n運営\n", this.talk(comments));
			// radioCaster1 reads only caster comments (premium 3), radioCaster2 reads only the
			// others, and radioCaster0 reads all of them.
			click(form, "radioCaster1");
			Assert.Equal("運営\n", this.talk(comments));
			click(form, "radioCaster2");
			Assert.Equal("一般\nプレミアム\n", this.talk(comments));
			click(form, "radioCaster0");
			click(form, "buttonDisabledTalk");
			Assert.Equal("", this.talk(comments));
			click(form, "buttonEnabledTalk");
			this.plugin.OnLiveStop();
			Assert.Equal("", this.talk(comments));
		}
	}
}
