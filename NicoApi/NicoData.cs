/*
 * Serves as the base class for data read from text and written back as XML. Each subclass
 * implements Parse to read its fields from a string and BuildString to append its XML, and
 * ToString runs BuildString into a new builder. Static helpers escape and unescape the characters
 * &, < and > in element text, and convert between a local DateTime and a string of Unix seconds.
 */
using System;
using System.Text;

namespace NicoApi
{
    /// <summary>
    /// 解析エラーの種類です。
    /// </summary>
    public enum ErrorType
    {
        None,
        ParseError
    }

    /// <summary>
    /// ニコ動から取得したデータの基底クラスです。
    /// 文字列から解析し、XMLに書き戻します。
    /// </summary>
    public abstract class NicoData
    {
        private ErrorType error = ErrorType.None;    // 最後に起きたエラー

        internal NicoData()
        {
        }

        internal abstract void Parse( string str );

        internal abstract void BuildString( StringBuilder sb );

        // エラーを記録します。
        protected void SetError( ErrorType error )
        {
            this.error = error;
        }

        // XMLの本文に書けるように置き換えます。
        protected static string Sanitizing( string str )
        {
            // "&" must be replaced first, or the "&" inside "&lt;" would become "&amp;lt;". For
            // example, "a<b" becomes "a&lt;b".
            return str.Replace( "&", "&amp;" ).Replace( "<", "&lt;" ).Replace( ">", "&gt;" );
        }

        // Sanitizingで置き換えた文字を元に戻します。
        protected static string Unsanitizing( string str )
        {
            // "&amp;" is undone last, so "&amp;lt;" becomes "&lt;" and not "<". Quote entities are
            // left as they are.
            return str.Replace( "&lt;", "<" ).Replace( "&gt;", ">" ).Replace( "&amp;", "&" );
        }

        // サーバーの日付はUNIX時間の秒数です。
        protected static DateTime ParseServerDate( string str )
        {
            // For example, "0" gives midnight on 1970-01-01 UTC, shown in local time. A string
            // that is not numeric makes long.Parse throw FormatException.
            return new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( long.Parse( str ) ).ToLocalTime();
        }

        protected static string DateToServerDateString( DateTime date )
        {
            // The cast to long drops any fraction of a second. ToUniversalTime treats a date of
            // Unspecified kind as local time.
            return ( ( long ) ( date.ToUniversalTime() - new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ) ).TotalSeconds ).ToString();
        }

        /// <summary>
        /// BuildStringが書くXMLを返します。
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            BuildString( sb );
            return sb.ToString();
        }
    }
}
