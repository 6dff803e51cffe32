/*
 * Tests the Chat type when it is built from an XML string, an XmlNode, a DataRow or another Chat.
 * Other tests check the round trip through ToString, the rejection of broken elements with
 * NicoParseException, and the Complete flag of DownloadEventArgs. The shared Xml sample sets every
 * attribute and escapes its body, so the same sample tests both decoding and re-escaping.
 */
using System;
using System.Data;
using System.Xml;
using NicoApi;
using Xunit;

namespace Tests
{
    public class ChatTests
    {
        /// <summary>
        /// The date is 1199113200 Unix seconds. The body should decode to "&lt;b&gt; &amp; c".
        /// </summary>
        private const string Xml = "<chat no=\"5\" vpos=\"120\" mail=\"184 red\" user_id=\"u1\" date=\"1199113200\" thread=\"99\" anonymity=\"1\" premium=\"1\">&lt;b&gt; &amp; c</chat>";

        [Fact]
        public void ParsesEveryAttributeFromStringAndNode()
        {
            XmlDocument xd = new XmlDocument();
            xd.LoadXml( Xml );
            // The same assertions run on the string path and the node path, so both ways of
            // parsing must give the same fields.
            foreach( Chat chat in new[] { new Chat( Xml ), new Chat( xd.DocumentElement ) } )
            {
                Assert.Equal( 5, chat.No );
                Assert.Equal( 120, chat.Vpos );
                Assert.Equal( "184 red", chat.Mail );
                Assert.Equal( "u1", chat.UserId );
                Assert.Equal( "99", chat.Thread );
                Assert.True( chat.Anonymity );
                Assert.Equal( 1, chat.Premium );
                // premium="1" is expected to mark a premium user, not a caster.
                Assert.False( chat.IsCaster );
                Assert.Equal( "<b> & c", chat.Message );
                Assert.Equal( DateTimeOffset.FromUnixTimeSeconds( 1199113200 ).LocalDateTime, chat.Date );
            }
            // An element with no attributes is not an error. Its numeric fields default to 0 and
            // Anonymity defaults to false.
            Chat plain = new Chat( "<chat>x</chat>" );
            Assert.Equal( 0, plain.No );
            Assert.False( plain.Anonymity );
            Assert.Equal( 0, plain.Premium );
        }

        [Fact]
        public void RefusesBrokenElements()
        {
            // The cases are an unclosed element, the wrong element name, a non-numeric no and a
            // non-numeric date. Each is expected to raise NicoParseException, not a general parse
            // exception.
            Assert.Throws<NicoParseException>( () => new Chat( "<chat no=\"1\">x" ) );
            Assert.Throws<NicoParseException>( () => new Chat( "<thread no=\"1\"/>" ) );
            Assert.Throws<NicoParseException>( () => new Chat( "<chat no=\"one\">x</chat>" ) );
            Assert.Throws<NicoParseException>( () => new Chat( "<chat date=\"today\">x</chat>" ) );
        }

        [Fact]
        public void ParsesStoredRow()
        {
            DataTable table = new DataTable();
            foreach( string name in new[] { "no", "vpos", "date", "type" } )
                table.Columns.Add( name, typeof( long ) );
            foreach( string name in new[] { "message", "mail", "uid", "thread" } )
                table.Columns.Add( name, typeof( string ) );
            // In a stored row the date is in DateTime ticks, not Unix seconds. The text columns
            // hold escaped text that the row constructor is expected to unescape. A type of 6 is
            // expected to give a caster, with Anonymity true and CasterTypeNum 6.
            DataRow row = table.Rows.Add( 7L, 300L, 633349332000000000L, 6L, "a &amp; b", "&lt;red&gt;", "u2", "42" );

            Chat chat = new Chat( row );
            Assert.Equal( 7, chat.No );
            Assert.Equal( 300, chat.Vpos );
            Assert.Equal( new DateTime( 633349332000000000L ), chat.Date );
            Assert.Equal( "a & b", chat.Message );
            Assert.Equal( "<red>", chat.Mail );
            Assert.Equal( "u2", chat.UserId );
            Assert.Equal( "42", chat.Thread );
            Assert.True( chat.Anonymity );
            Assert.True( chat.IsCaster );
            Assert.Equal( 6, chat.CasterTypeNum );
            // A null row must throw ArgumentNullException and not return an empty Chat.
            Assert.Throws<ArgumentNullException>( () => new Chat( ( DataRow ) null ) );
        }

        [Fact]
        public void WritesBackAsXmlAndCopies()
        {
            Chat chat = new Chat( Xml );
            string xml = chat.ToString();
            // ToString is expected to escape the body again.
            Assert.Contains( "&lt;b&gt; &amp; c</chat>", xml );
            Chat caster = new Chat( "<chat premium=\"2\">x</chat>" );
            // premium="2" is expected to mark a caster, and this must still hold after one and
            // after two round trips through ToString.
            Assert.True( new Chat( caster.ToString() ).IsCaster );
            Assert.True( new Chat( new Chat( caster.ToString() ).ToString() ).IsCaster );
            // A mail attribute that holds &quot; and &amp; must keep the quote and the ampersand
            // after writing and reparsing.
            Chat quoted = new Chat( "<chat mail=\"a&quot;b &amp; c\">x</chat>" );
            Assert.Equal( "a\"b & c", new Chat( quoted.ToString() ).Mail );

            // Reparsing the written XML and using the copy constructor must both keep every field.
            foreach( Chat back in new[] { new Chat( xml ), new Chat( chat ) } )
            {
                Assert.Equal( chat.No, back.No );
                Assert.Equal( chat.Vpos, back.Vpos );
                Assert.Equal( chat.Mail, back.Mail );
                Assert.Equal( chat.UserId, back.UserId );
                Assert.Equal( chat.Thread, back.Thread );
                Assert.Equal( chat.Anonymity, back.Anonymity );
                Assert.Equal( chat.Premium, back.Premium );
                Assert.Equal( chat.Message, back.Message );
                Assert.Equal( chat.Date, back.Date );
            }
        }

        [Fact]
        public void DownloadCompleteOnlyWhenCountsAreEqual()
        {
            // Complete is true only when the first two counts are equal, so a count of 11 out of
            // 10 is false. The third argument is optional.
            Assert.True( new DownloadEventArgs( 10, 10, "a.xml" ).Complete );
            Assert.False( new DownloadEventArgs( 5, 10 ).Complete );
            Assert.False( new DownloadEventArgs( 11, 10 ).Complete );
        }
    }
}
