/*
 * Signals that comment data could not be parsed. Chat throws it after setting its error state, and
 * wraps the underlying XML or format exception as the inner exception.
 */
using System;

namespace NicoApi
{
    /// <summary>
    /// ニコ動の情報の解析に失敗した場合にスローされる例外クラスです。
    /// </summary>
    public class NicoParseException : System.Exception
    {
        public NicoParseException() : base()
        {
        }

        public NicoParseException( string message ) : base( message )
        {
        }

        public NicoParseException( string message, System.Exception innerException ) : base( message, innerException )
        {
        }
    }
}
