/*
 * Checks the core mail classes in two ways. A multipart Message is written with ToString, and its
 * text is searched for the declared boundary, the delimiter lines and the part headers.
 * Address-list headers get their body set through reflection and are then parsed, and their
 * addresses, display names and comments are inspected.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using com.bravoro.zendetro.email.mime;
using com.bravoro.zendetro.email.mime.headers;
using Xunit;

namespace ProTrader.Tests.Core
{
    /// <summary>
    /// The core's mail classes: address headers read back, messages written as text.
    /// </summary>
    public class MimeMessageTests
    {
        [Fact]
        public void AMultipartMessageDeclaresTheBoundaryItsPartsUse()
        {
            Message msg = new Message();
            msg.ContentType.MediaType = MimeMediaType.Multipart;
            msg.Parts.Add().BodyStream = new MemoryStream(Encoding.ASCII.GetBytes("hello"));
            string text = msg.ToString();
            // The boundary is read only after ToString, so the check uses whatever value the
            // message holds once written, and that value must appear quoted as the Content-Type
            // parameter.
            Assert.Contains("boundary=\"" + msg.ContentType.Boundary + "\"", text);
            // A part's delimiter must appear as its own line: CRLF, two hyphens, the boundary,
            // CRLF.
            Assert.Contains("\r\n--" + msg.ContentType.Boundary + "\r\n", text);
        }

        [Fact]
        public void APartWithoutABodyIsWrittenOnce()
        {
            Message msg = new Message();
            msg.ContentType.MediaType = MimeMediaType.Multipart;
            msg.ContentType.Boundary = "b1";
            msg.Parts.Add().ContentDescription = "no body";
            // The part has headers but no BodyStream; Regex.Matches counts every occurrence of its
            // description and Assert.Single demands exactly one, so writing the part twice fails.
            Assert.Single(Regex.Matches(msg.ToString(), "no body"));
        }

        static EmailListHeader Parsed(string body)
        {
            EmailListHeader header = new EmailListHeader("To");
            // SetHeaderBody is non-public on the base Header, so it is reached through reflection;
            // Parse has to follow it because the addresses come from the body set here.
            typeof(Header).GetMethod("SetHeaderBody", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(header, new object[] { body });
            header.Parse();
            return header;
        }

        [Fact]
        public void AQuotedNameWithACommaStaysOneAddress()
        {
            // The comma inside the quotes belongs to the display name, so only the comma after the
            // angle-bracketed address splits the list, giving two addresses.
            EmailListHeader to = Parsed("\"Doe, John\" <john@example.com>, jane@example.com");
            Assert.Equal(2, to.EmailAddresses.Count);
            Assert.Equal("Doe, John", to.EmailAddresses[0].Name.Trim());
            Assert.Equal("john@example.com", to.EmailAddresses[0].Email);
            Assert.Equal("jane@example.com", to.EmailAddresses[1].Email);
        }

        [Fact]
        public void ACommentAfterAnAddressIsNotPartOfIt()
        {
            EmailListHeader to = Parsed("jane@example.com (Jane)");
            Assert.Equal("jane@example.com", to.EmailAddresses[0].Email);
            // The parenthesised text is kept apart as Comments, without its brackets.
            Assert.Equal("Jane", to.EmailAddresses[0].Comments);

            // A header made from its name and body is read and written the same way.
            EmailListHeader cc = (EmailListHeader)System.Activator.CreateInstance(typeof(EmailListHeader),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { "Cc", "jane@example.com" }, null);
            // Built through the non-public name-and-body constructor, this header needs no
            // SetHeaderBody call before Parse.
            cc.Parse();
            Assert.Contains("jane@example.com", cc.ToString());
        }
    }
}
