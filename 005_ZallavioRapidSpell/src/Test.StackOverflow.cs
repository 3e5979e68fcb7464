/*
 * Builds a long HTML-like string from an opening fragment, 500 repeated empty paragraphs and a
 * closing fragment, then runs one spell check over it with IgnoreXML enabled.
 */
using System.Windows.Forms;
using System.Text;

namespace Zallavio.RapidSpell
{
    partial class Test
    {
        #region Test checking a long XML document for stack overflow

        void testStackOverflow()
        {
            StringBuilder test = new StringBuilder(@"<P class=MsoNormal style=""MARGIN: 0cm 0cm 0pt"">CHIEF COMPLAINT:</P><P class=MsoNormal style=""MARGIN: 0cm 0cm 0pt"">Patient is a 77 year old male employee of Sample Industries who complains about his back which was injured on <?xml:namespace prefix = st1 ns = ""urn:schemas-microsoft-com:office:smarttags"" /><st1:date Month=""3"" Day=""31"" Year=""2004"">3/31/2004</st1:date> <st1:time Hour=""12"" Minute=""0"">12:00:00 PM</st1:time>.</P><P class=MsoNormal style=""MARGIN: 0cm 0cm 0pt""><?xml:namespace prefix = o ns = ""urn:schemas-microsoft-com:office:office"" /><o:p>&nbsp;</o:p></P><P class=MsoNormal style=""MARGIN: 0cm 0cm 0pt"">PATIENT STATEMENT:</P><P class=MsoNormal style=""MARGIN: 0cm 0cm 0pt"">Patient states :""While at work, I was lifting a monitor and twisted my back.""</P>");
            // Each of the 500 copies adds an empty paragraph holding an o:p element and an &nbsp;
            // entity, so the input grows long and repetitive without adding any words.
            for (int i = 0; i < 500; i++)
                test.Append(@"<P class=MsoNormal style=""MARGIN: 0cm 0cm 0pt""><o:p>&nbsp;</o:p></P>");
            test.Append(@"<P class=MsoNormal style=""MARGIN: 0cm 0cm 0pt""></P><P>&nbsp;</P>");
            RapidSpellChecker spell = new RapidSpellChecker();
            spell.IgnoreXML = true;
            // The result is not examined; the test only needs this call to complete.
            spell.Check(test.ToString());
        }

        #endregion
    }
}
