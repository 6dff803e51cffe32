/*
 * Holds one comment taken from a chat XML element, an XML string or a database row, and writes it
 * back out as a chat element. Every Parse overload fills the same private fields. The string form
 * normalizes line endings, loads the XML and passes the document's first node to the node form.
 * Each failure path calls SetError with ParseError before throwing. The caster kind and the
 * anonymity flag share one packed number: values 1 and 2 mark premium and caster, and 4 marks
 * anonymity, which CasterTypeNum builds and the DataRow parser splits apart.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;

namespace NicoApi
{
    /// <summary>
    /// ニコ動のコメントを表します。
    /// </summary>
    public class Chat : NicoData
    {
        private string mail;        // コメントのコマンド
        private string message;     // コメント本文
        private string userId;      // ユーザーID
        private string thread;        // スレッド
        private int no;             // コメント番号
        private int vpos;           // コメントの時間
        private bool anonymity;     // 匿名か 184
        private DateTime date;      // 書いた日付
        /// <summary>
        /// Holds only the premium and caster values, since anonymity has its own field. From a
        /// DataRow it is masked to 0–3, while from XML the premium attribute's integer is cast
        /// without a range check.
        /// </summary>
        private CasterType casterType;

        public string Mail { get { return mail; } }
        public string Message { get { return message; } }
        public string UserId { get { return userId; } }
        public string Thread { get { return thread; } }
        public int No { get { return no; } }
        public int Vpos { get { return vpos; } }
        public bool Anonymity { get { return anonymity; } }
        /// <summary>
        /// Tests the Caster value (2) as a bit, so both 2 and 3, a premium caster, count as a
        /// caster.
        /// </summary>
        public bool IsCaster { get { return ( casterType & CasterType.Caster ) != 0; } }
        public DateTime Date { get { return date; } }

        /// <summary>
        /// Packs the type into the DataRow "type" form. For example, a premium caster posting
        /// anonymously gives 3 + 4 = 7, which Parse(DataRow) splits back into casterType 3 and
        /// anonymity true.
        /// </summary>
        public int CasterTypeNum { get { return ( int ) casterType + ( anonymity ? ( int ) CasterType.Anonymity : 0 ); } }

        public int Premium
        {
            // Returns the raw caster value, not a premium flag, so a caster yields 2 or 3 here.
            get { return ( int ) casterType; }
        }

        /// <summary>
        /// 初期化のみを行います。普通は使われません。
        /// </summary>
        internal Chat()
        {
        }

        /// <summary>
        /// コンストラクタです。文字列xmlをパースしてChatの各変数を初期化します。
        /// </summary>
        /// <param name="xml">コメントが書かれたXMLです。</param>
        public Chat( string xml )
            : this()
        {
            Parse( xml );
        }

        public Chat( Chat chat )
            : this()
        {
            // Copies all nine fields of the source one by one.
            this.anonymity = chat.anonymity;
            this.casterType = chat.casterType;
            this.date = chat.date;
            this.mail = chat.mail;
            this.message = chat.message;
            this.no = chat.no;
            this.thread = chat.thread;
            this.userId = chat.userId;
            this.vpos = chat.vpos;
        }

        /// <summary>
        /// コンストラクタです。XmlNodeをパースしてChatの各変数を初期化します。
        /// </summary>
        /// <param name="xml">コメントが書かれたXmlNodeです。</param>
        public Chat(XmlNode xml)
            : this()
        {
            Parse(xml);
        }

        /// <summary>
        /// コンストラクタです。DataRowをパースしてChatの各変数を初期化します。
        /// </summary>
        /// <param name="row">コメントが書かれたDataRowです。</param>
        public Chat(DataRow row)
            : this()
        {
            Parse(row);
        }

        /// <summary>
        /// 文字列strをパースしてChatの各変数を初期化します。
        /// </summary>
        /// <param name="str">コメントが書かれたXML文字列です。</param>
        internal override void Parse( string str )
        {
            XmlDocument xd = new XmlDocument();
            // The first Replace collapses CRLF to LF so the second does not double it. For
            // example, "a\nb\r\nc" becomes "a\r\nb\r\nc".
            str = str.Replace( "\r\n", "\n" ).Replace( "\n", "\r\n" );
            try
            {
                xd.LoadXml( str );
            }
            catch( System.Xml.XmlException xe )
            {
                // Sets the error state on this object before throwing, the same order every
                // failure path here follows.
                SetError( ErrorType.ParseError );
                throw new NicoParseException( "チャットの解析に失敗しました。XMLに問題があります。", xe );
            }
            // The string must begin with the chat element, because a leading XML declaration or
            // comment would become FirstChild and fail the name check below.
            Parse( xd.FirstChild );
        }

        internal void Parse( XmlNode node )
        {
            if( node == null )
            {
                SetError( ErrorType.ParseError );
                throw new ArgumentNullException( "XmlNodeがNullです。" );
            }
            if( !node.Name.Equals( "chat" ) )
            {
                SetError( ErrorType.ParseError );
                throw new NicoParseException( "チャットの解析に失敗しました。Chat以外のXMLノードが選択されました。" );
            }

            try
            {
                // Only the presence of the attribute counts, so anonymity="0" still marks the
                // comment anonymous.
                anonymity = node.Attributes[ "anonymity" ] != null;
                // The body is the element's whole inner text, run through Unsanitizing. The mail
                // attribute is not unsanitized here, though the DataRow path unsanitizes mail.
                message = Unsanitizing( node.InnerText );

                // Each missing attribute falls back to a default: 0 for numbers, "" for strings
                // and zero ticks for the date.
                if( node.Attributes[ "no" ] != null )
                {
                    no = int.Parse( node.Attributes[ "no" ].Value );
                }
                else
                {
                    no = 0;
                }
                if( node.Attributes[ "vpos" ] != null )
                {
                    vpos = int.Parse( node.Attributes[ "vpos" ].Value );
                }
                else
                {
                    vpos = 0;
                }
                if( node.Attributes[ "mail" ] != null )
                {
                    mail = node.Attributes[ "mail" ].Value;
                }
                else
                {
                    mail = "";
                }
                if( node.Attributes[ "user_id" ] != null )
                {
                    userId = node.Attributes[ "user_id" ].Value;
                }
                else
                {
                    userId = "";
                }
                if( node.Attributes[ "thread" ] != null )
                {
                    thread = node.Attributes[ "thread" ].Value;
                }
                else
                {
                    thread = "";
                }
                if( node.Attributes[ "date" ] != null )
                {
                    date = ParseServerDate( node.Attributes[ "date" ].Value );
                }
                else
                {
                    // Zero ticks is the same value as DateTime.MinValue.
                    date = new DateTime( 0 );
                }
                if( node.Attributes[ "premium" ] != null )
                {
                    // Any integer is accepted and cast straight to the enum, so values outside 0–3
                    // pass through unchanged.
                    casterType = ( CasterType ) int.Parse( node.Attributes[ "premium" ].Value );
                }
                else
                {
                    casterType = CasterType.Normal;
                }
            }
            catch( System.FormatException fe )
            {
                // Non-numeric no, vpos or premium values, or a date that ParseServerDate rejects
                // with a FormatException, end up here wrapped in NicoParseException.
                SetError( ErrorType.ParseError );
                throw new NicoParseException( "チャットの解析中にフォーマットエラーが発生しました。", fe );
            }
        }

        /// <summary>
        /// DataRowをパースしてChatの変数を格納します。
        /// </summary>
        /// <param name="row">コメントが書かれたDataRow</param>
        internal void Parse( DataRow row )
        {
            if( row == null )
            {
                SetError( ErrorType.ParseError );
                throw new ArgumentNullException( "DataRowがNullです。" );
            }
            try
            {
                //DataRowオブジェクトはコネクトは切断されると二度と利用できないからって
                //DataRowをそのまま持つのはやめました。それは無いとは思いますが・・・
                no = ( int ) ( long ) row[ "no" ];
                message = Unsanitizing( ( string ) row[ "message" ] );
                mail = Unsanitizing( ( string ) row[ "mail" ] );
                vpos = ( int ) ( long ) row[ "vpos" ];
                // The database column is named uid, where the XML attribute is named user_id.
                userId = ( string ) row[ "uid" ];
                // ToString accepts whatever type the thread column holds.
                thread = row[ "thread" ].ToString();
                // The column stores the date as ticks, so a stored 0 gives the same value the XML
                // path uses for a missing date.
                date = new DateTime( ( long ) row[ "date" ] );
                int type = ( int ) ( long ) row[ "type" ];
                anonymity = ( type & ( int ) CasterType.Anonymity ) != 0;
                // Masking with 3 keeps only the premium and caster bits. For example, a type of 6
                // gives anonymity true and casterType 2.
                casterType = ( CasterType ) ( type & 3 );
            }
            catch( System.FormatException fe )
            {
                SetError( ErrorType.ParseError );
                throw new NicoParseException( "チャットの解析中にフォーマットエラーが発生しました。", fe );
            }
            catch( System.NullReferenceException ne )
            {
                SetError( ErrorType.ParseError );
                throw new NicoParseException( "チャットの解析中にフォーマットエラーが発生しました。", ne );
            }
        }

        /// <summary>
        /// コメントをXMLに変換してsbに追加します。
        /// </summary>
        internal override void BuildString( StringBuilder sb )
        {
            // Attributes are written in a fixed order, and no, vpos, mail, user_id, date and
            // thread are always present, even when they are empty or zero.
            sb.Append( "<chat" );
            AddAttributeString( sb, "no", no );
            AddAttributeString( sb, "vpos", vpos );
            AddAttributeString( sb, "mail", mail );
            AddAttributeString( sb, "user_id", userId );
            AddAttributeString( sb, "date", DateToServerDateString( date ) );
            AddAttributeString( sb, "thread", thread );
            if( anonymity )
            {
                // Written as 1, but the XML parser only checks that this attribute exists.
                AddAttributeString( sb, "anonymity", 1 );
            }
            // Every caster value, such as the 3 read back from what is written here, is written as 3.
            if( casterType == CasterType.Premium )
            {
                // Only the exact Premium value writes 1. A premium caster (3) falls through to the
                // caster branch.
                AddAttributeString( sb, "premium", 1 );
            }
            else if( IsCaster )
            {
                AddAttributeString( sb, "premium", 3 );
            }
            sb.Append( '>' );
            // Unlike the attribute values, the body gets no extra quote escaping, since it sits
            // between tags.
            sb.Append( Sanitizing( message ) );
            sb.Append( "</chat>" );

        }

        protected void AddAttributeString( StringBuilder sb, string name, object value )
        {
            sb.Append( ' ' );
            sb.Append( name );
            sb.Append( "=\"" );
            // Quotes are escaped after Sanitizing so a value cannot end the double-quoted
            // attribute early.
            sb.Append( Sanitizing( Convert.ToString( value ) ).Replace( "\"", "&quot;" ) );
            sb.Append( '\"' );
        }

        /// <summary>
        /// 投稿者のタイプを表します。
        /// </summary>
        private enum CasterType : int
        {
            /// <summary>
            /// 一般会員です。
            /// </summary>
            Normal = 0,
            /// <summary>
            /// プレミアム会員です。
            /// </summary>
            Premium = 1,
            /// <summary>
            /// 生主です。
            /// </summary>
            Caster = 2,
            Anonymity = 4
        }
    }
}
