/*
 * Shows a small status window for the reading plugin and lets the user change its settings. The
 * button and radio handlers write EnabledTalk and TargetTalk straight into the attached plugin.
 * The timer, enabled in the designer code, and the Load event both call updateScreen, which reads
 * IsLive and EnabledTalk back into the labels. Closing only hides the window, so the plugin keeps
 * one instance and shows it again. Plugin must be assigned after construction; until then the
 * handlers do nothing and the labels go blank.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Threading;

namespace BouyomiChanPlugin
{
	public class BouyomiChanForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Null until the plugin assigns itself; every handler checks it before use.
		/// </summary>
		private BouyomiChanPlugin plugin = null;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonEnabledTalk;
		private System.Windows.Forms.Button buttonDisabledTalk;
		private System.Windows.Forms.Timer timerUpdate;
		private System.Windows.Forms.Label labelLiveTitle;
		private System.Windows.Forms.Label labelLive;
		private System.Windows.Forms.Label labelTalkTitle;
		private System.Windows.Forms.Label labelTalk;
		private System.Windows.Forms.RadioButton radioCaster0;
		private System.Windows.Forms.RadioButton radioCaster1;
		private System.Windows.Forms.RadioButton radioCaster2;
		private System.Windows.Forms.Label labelCasterTitle;

		public BouyomiChanForm()
		{
			InitializeComponent();
		}

		public BouyomiChanPlugin Plugin
		{
			get
			{
				return this.plugin;
			}
			set
			{
				this.plugin = value;
			}
		}

		private void BouyomiChanForm_Load(object sender, System.EventArgs e)
		{
			updateScreen();
		}

		private void BouyomiChanForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			//プラグインホストからプラグインが呼び出されている間に終了できないので
			//フォームのCloseで終了しないようにしています。
			e.Cancel = true;
			this.Visible = false;
		}

		/// <summary>
		/// Only stores the flag; the label changes on the next timer tick, and only once the plugin
		/// has a client.
		/// </summary>
		private void buttonEnabledTalk_Click(object sender, System.EventArgs e)
		{
			if( this.Plugin != null ) this.Plugin.EnabledTalk = true;
		}

		private void buttonDisabledTalk_Click(object sender, System.EventArgs e)
		{
			if( this.Plugin != null ) this.Plugin.EnabledTalk = false;
		}

		private void timerUpdate_Tick(object sender, System.EventArgs e)
		{
			updateScreen();
		}

		/// <summary>
		/// Each label is reassigned only when its text differs, so the repeated timer refresh
		/// leaves unchanged labels alone.
		/// </summary>
		private void updateScreen()
		{
			String str;
			if( Plugin != null ) {
				str = this.Plugin.IsLive ? "放送中" : "停止中";
				if( this.labelLive.Text != str ) this.labelLive.Text = str;
				// EnabledTalk also needs a client, so after clicking start before a live begins
				// this still shows 停止中.
				str = this.Plugin.EnabledTalk ? "読み上げ中" : "停止中";
				if( this.labelTalk.Text != str ) this.labelTalk.Text = str;
			}
			else
			{
				str = "";
				if( this.labelLive.Text != str ) this.labelLive.Text = str;
				if( this.labelTalk.Text != str ) this.labelTalk.Text = str;
			}
		}

		/// <summary>
		/// Values 0, 1 and 2 match the cases of the plugin's OnComment switch; radioCaster0 starts
		/// checked, matching the plugin's initial targetTalk of 0.
		/// </summary>
		private void radioCaster0_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this.Plugin != null ) this.Plugin.TargetTalk = 0;
		}

		private void radioCaster1_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this.Plugin != null ) this.Plugin.TargetTalk = 1;
		}

		private void radioCaster2_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this.Plugin != null ) this.Plugin.TargetTalk = 2;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナサポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.buttonEnabledTalk = new System.Windows.Forms.Button();
			this.buttonDisabledTalk = new System.Windows.Forms.Button();
			this.timerUpdate = new System.Windows.Forms.Timer(this.components);
			this.labelLiveTitle = new System.Windows.Forms.Label();
			this.labelLive = new System.Windows.Forms.Label();
			this.labelTalkTitle = new System.Windows.Forms.Label();
			this.labelTalk = new System.Windows.Forms.Label();
			this.radioCaster0 = new System.Windows.Forms.RadioButton();
			this.radioCaster1 = new System.Windows.Forms.RadioButton();
			this.radioCaster2 = new System.Windows.Forms.RadioButton();
			this.labelCasterTitle = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonEnabledTalk
			// 
			this.buttonEnabledTalk.Location = new System.Drawing.Point(12, 118);
			this.buttonEnabledTalk.Name = "buttonEnabledTalk";
			this.buttonEnabledTalk.Size = new System.Drawing.Size(88, 24);
			this.buttonEnabledTalk.TabIndex = 0;
			this.buttonEnabledTalk.Text = "読み上げ開始";
			this.buttonEnabledTalk.UseVisualStyleBackColor = true;
			this.buttonEnabledTalk.Click += new System.EventHandler(this.buttonEnabledTalk_Click);
			// 
			// buttonDisabledTalk
			// 
			this.buttonDisabledTalk.Location = new System.Drawing.Point(106, 118);
			this.buttonDisabledTalk.Name = "buttonDisabledTalk";
			this.buttonDisabledTalk.Size = new System.Drawing.Size(88, 24);
			this.buttonDisabledTalk.TabIndex = 0;
			this.buttonDisabledTalk.Text = "読み上げ終了";
			this.buttonDisabledTalk.UseVisualStyleBackColor = true;
			this.buttonDisabledTalk.Click += new System.EventHandler(this.buttonDisabledTalk_Click);
			// 
			// timerUpdate
			// 
			this.timerUpdate.Enabled = true;
			this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
			// 
			// labelLiveTitle
			// 
			this.labelLiveTitle.Location = new System.Drawing.Point(-3, 9);
			this.labelLiveTitle.Name = "labelLiveTitle";
			this.labelLiveTitle.Size = new System.Drawing.Size(80, 20);
			this.labelLiveTitle.TabIndex = 0;
			this.labelLiveTitle.Text = "Live状態:";
			this.labelLiveTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelLive
			// 
			this.labelLive.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelLive.Location = new System.Drawing.Point(76, 9);
			this.labelLive.Name = "labelLive";
			this.labelLive.Size = new System.Drawing.Size(128, 20);
			this.labelLive.TabIndex = 1;
			this.labelLive.Text = "停止中";
			this.labelLive.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelTalkTitle
			// 
			this.labelTalkTitle.Location = new System.Drawing.Point(-3, 29);
			this.labelTalkTitle.Name = "labelTalkTitle";
			this.labelTalkTitle.Size = new System.Drawing.Size(80, 20);
			this.labelTalkTitle.TabIndex = 0;
			this.labelTalkTitle.Text = "読み上げ:";
			this.labelTalkTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelTalk
			// 
			this.labelTalk.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelTalk.Location = new System.Drawing.Point(76, 29);
			this.labelTalk.Name = "labelTalk";
			this.labelTalk.Size = new System.Drawing.Size(128, 20);
			this.labelTalk.TabIndex = 1;
			this.labelTalk.Text = "停止中";
			this.labelTalk.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioCaster0
			// 
			this.radioCaster0.AutoSize = true;
			this.radioCaster0.Checked = true;
			this.radioCaster0.Location = new System.Drawing.Point(78, 52);
			this.radioCaster0.Name = "radioCaster0";
			this.radioCaster0.Size = new System.Drawing.Size(52, 16);
			this.radioCaster0.TabIndex = 3;
			this.radioCaster0.TabStop = true;
			this.radioCaster0.Text = "すべて";
			this.radioCaster0.UseVisualStyleBackColor = true;
			this.radioCaster0.CheckedChanged += new System.EventHandler(this.radioCaster0_CheckedChanged);
			// 
			// radioCaster1
			// 
			this.radioCaster1.AutoSize = true;
			this.radioCaster1.Location = new System.Drawing.Point(78, 74);
			this.radioCaster1.Name = "radioCaster1";
			this.radioCaster1.Size = new System.Drawing.Size(113, 16);
			this.radioCaster1.TabIndex = 3;
			this.radioCaster1.Text = "運営者コメントのみ";
			this.radioCaster1.UseVisualStyleBackColor = true;
			this.radioCaster1.CheckedChanged += new System.EventHandler(this.radioCaster1_CheckedChanged);
			// 
			// radioCaster2
			// 
			this.radioCaster2.AutoSize = true;
			this.radioCaster2.Location = new System.Drawing.Point(78, 96);
			this.radioCaster2.Name = "radioCaster2";
			this.radioCaster2.Size = new System.Drawing.Size(116, 16);
			this.radioCaster2.TabIndex = 3;
			this.radioCaster2.Text = "運営者コメント以外";
			this.radioCaster2.UseVisualStyleBackColor = true;
			this.radioCaster2.CheckedChanged += new System.EventHandler(this.radioCaster2_CheckedChanged);
			// 
			// labelCasterTitle
			// 
			this.labelCasterTitle.Location = new System.Drawing.Point(-3, 48);
			this.labelCasterTitle.Name = "labelCasterTitle";
			this.labelCasterTitle.Size = new System.Drawing.Size(80, 20);
			this.labelCasterTitle.TabIndex = 0;
			this.labelCasterTitle.Text = "対象:";
			this.labelCasterTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// BouyomiChanForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(206, 150);
			this.Controls.Add(this.radioCaster2);
			this.Controls.Add(this.radioCaster1);
			this.Controls.Add(this.radioCaster0);
			this.Controls.Add(this.labelTalk);
			this.Controls.Add(this.labelCasterTitle);
			this.Controls.Add(this.labelTalkTitle);
			this.Controls.Add(this.labelLive);
			this.Controls.Add(this.labelLiveTitle);
			this.Controls.Add(this.buttonDisabledTalk);
			this.Controls.Add(this.buttonEnabledTalk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BouyomiChanForm";
			this.Text = "棒読みちゃん読み上げ";
			this.Load += new System.EventHandler(this.BouyomiChanForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BouyomiChanForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
