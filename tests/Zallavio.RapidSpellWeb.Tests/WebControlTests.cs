using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Zallavio.RapidSpellWeb.Tests
{
    public class WebControlTests
    {
        static readonly string[] TwoErrors = { "textToCheck", "Thiss is sume text", "mode", "popup", "InterfaceObject", "rsTCIntl1" };

        static string BadWords(string html)
        {
            return Regex.Match(html, @"badWords = \[(.*?)\]; ", RegexOptions.Singleline).Groups[1].Value;
        }

        /// <summary>Gets the page and checks that it holds each part.</summary>
        static string Render(string page, params string[] parts)
        {
            string html = WebHost.Get().Request(page, null, null);
            foreach (string part in parts)
                Assert.Contains(part, html);
            return html;
        }

        /// <summary>A new file name in the test site's folder, where posted dictionary paths must lie.</summary>
        static string TempFile()
        {
            WebHost.Get();
            return Path.Combine(WebHost.SiteDir, "rswdict-" + Guid.NewGuid().ToString("N") + ".txt");
        }

        [Fact]
        public void CheckDialogListsBothBadWordsWithSuggestionsAndTheText()
        {
            string html = WebHost.Get().Request("check.aspx", null, TwoErrors);
            string bad = BadWords(html);
            Assert.Matches("^\\{text:\"Thiss\",e:\"Thiss\",start:0,end:5,suggestions:\\[[^\\]]*\"[Tt]his\"", bad);
            Assert.Matches("\\{text:\"sume\",e:\"sume\",start:9,end:13,suggestions:\\[[^\\]]*\"some\"", bad);
            Assert.Contains("var text = \"Thiss is sume text\";", html);
            Assert.Contains("popup.js", html);
            Assert.Contains("name='documentTextPanel'", html);
        }

        [Fact]
        public void ComNamespacePageRendersTheSameDialog()
        {
            Assert.Equal(BadWords(WebHost.Get().Request("check.aspx", null, TwoErrors)),
                BadWords(WebHost.Get().Request("checkcom.aspx", null, TwoErrors)));
        }

        [Fact]
        public void AddWordWritesTheUserDictionaryAndTheNextCheckAcceptsIt()
        {
            string dict = TempFile();
            File.WriteAllText(dict, "");
            try
            {
                string added = WebHost.Get().Request("check.aspx", "fMessage=addWord&UserDictionaryFile=" + Uri.EscapeDataString(dict) + "&word=Thiss", null);
                Assert.Contains("parent.onWordAdded()", added);
                Assert.Contains("Thiss", File.ReadAllText(dict));

                string html = WebHost.Get().Request("check.aspx", null, new[] { "textToCheck", "Thiss is sume text", "mode", "popup", "UserDictionaryFile", dict });
                Assert.DoesNotContain("\"Thiss\"", BadWords(html));
                Assert.Contains("text:\"sume\"", BadWords(html));
                Assert.Contains("name=\"addButton\"", html);
            }
            finally { File.Delete(dict); }
        }

        [Fact]
        public void AddWordToAUserDictionaryOutsideTheApplicationFolderIsRefused()
        {
            string dict = Path.Combine(Path.GetTempPath(), "rswdict-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(dict, "");
            try
            {
                string added = WebHost.Get().Request("check.aspx", "fMessage=addWord&UserDictionaryFile=" + Uri.EscapeDataString(dict) + "&word=Thiss", null);
                Assert.Contains("An error occured writing to the user dictionary", added);
                Assert.Equal("", File.ReadAllText(dict));
            }
            finally { File.Delete(dict); }
        }

        [Fact]
        public void UnlicensedServerGetsTheLicenceMessageInsteadOfTheDialog()
        {
            string html = WebHost.Get().Request("check.aspx", null, TwoErrors, "10.1.2.3");
            Assert.Contains("not licensed to run on this server", html);
            Assert.DoesNotContain("badWords", html);
        }

        [Fact]
        public void InlineHelperAnswersACheckWithTheErrorsMarkedUp()
        {
            string html = WebHost.Get().Request("helper.aspx", null, new[] { "textToCheck", "Thiss is sume & so", "IAW", "" });
            Assert.StartsWith("<script type=\"text/javascript\">parent._rsCallBack(\"\\x3cspan class=rs_err_hl onmouseup=\\\"rsw_showMenu([", html.Trim());
            Assert.Matches(">Thiss\\\\x3c/span> is \\\\x3cspan class=rs_err_hl[^>]*>sume\\\\x3c/span> &amp; so\", 2\\);", html);
        }

        [Fact]
        public void InlineHelperKeepsIgnoreXMLMarkupWithAClosingScriptTagInOneCallbackString()
        {
            string html = WebHost.Get().Request("helperxml.aspx", null, new[] { "textToCheck", "<b>Thiss</b></script> is sume", "IAW", "", "IgnoreXML", "true" });
            Assert.Matches("^<script type=\"text/javascript\">parent._rsCallBack\\(\"[^<]*\", 2\\);</script>$", html.Trim());
            Assert.Contains("\\x3c/b>\\x3c/script> is ", html);
        }

        [Fact]
        public void InlineHelperIgnoresIgnoreAllWordsAndAddsWords()
        {
            string dict = TempFile();
            try
            {
                string html = WebHost.Get().Request("helper.aspx", null, new[] { "textToCheck", "Thiss is sume", "IAW", "Thiss|x" });
                Assert.Contains("\", 1);", html);
                WebHost.Get().Request("helper.aspx", null, new[] { "action", "add", "w", "sume", "UserDictionaryFile", dict });
                Assert.Contains("sume", File.ReadAllText(dict));
            }
            finally { File.Delete(dict); }
        }

        [Fact]
        public void InlinePageRendersTheCheckerObjectsForItsTextBox()
        {
            string html = Render("inline.aspx", "/Zallavio_RapidSpell_Web_Common/inline.js", "id=\"rswinline\"",
                "var rsi_SpellChecker = new RapidSpellWInline('rsi', '/helper.aspx', 'tb1', '',",
                "var rsc = new RapidSpellCheckerClient(\"/helper.aspx\");rsc.config =");
            Assert.Matches("<input [^>]*onclick=\"rsi_SpellChecker.OnSpellButtonClicked\\(\\)\"", html);
        }

        [Fact]
        public void LauncherRendersItsButtonAndClientObjects()
        {
            string html = Render("launcher.aspx", "/Zallavio_RapidSpell_Web_Common/launcher.js", "function RSStandardInterface(",
                "var rsTCIntl1 = new RSStandardInterface(\"t1\");", "var RSWL_l1 = new RapidSpellWebLauncher(\"l1\", \"/check.aspx\",",
                "\"FinishedListener\"");
            Assert.Matches("<input [^>]*onClick=\"RSWL_l1.OnSpellButtonClicked\\(\\)\"", html);
        }

        [Fact]
        public void MultipleRunsOverTwoLaunchersAndItsFinishPostbackRaisesFinish()
        {
            string html = Render("multi.aspx", "function m1_RunSpellCheck(buttonClick){rapidSpellControls = [\"l1\",\"l2\"];",
                "function _rsPostBackm1(){__doPostBack('m1','')");
            // each launcher reports back to the multiple control and keeps the popup open
            Assert.Equal(2, Regex.Matches(html, "\"m1_NotifyDone\"").Count);
            // an empty second box is passed on as finished, so the message and the postback still come
            Assert.Contains(".getText()==\"\"'))m1_NotifyDone(true); else {", html);
            Assert.DoesNotContain("Finish raised", html);

            string viewState = Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            string posted = WebHost.Get().Request("multi.aspx", null, new[] { "__EVENTTARGET", "m1", "__EVENTARGUMENT", "", "__VIEWSTATE", viewState });
            Assert.Contains("Finish raised", posted);
        }

        [Fact]
        public void TwoCheckerClientsOnOnePageEachGetTheirClientObject()
        {
            Render("twoclients.aspx", "var rsc1 = new RapidSpellCheckerClient(\"/helper.aspx\");rsc1.config =",
                "var rsc2 = new RapidSpellCheckerClient(\"/helper.aspx\");rsc2.config =");
        }

        [Fact]
        public void MultipleFinishedTextWithAnApostropheStaysOneScriptString()
        {
            Render("multifinished.aspx", "if(spellCheckFinished)alert('That\\'s all');");
        }

        [Fact]
        public void FieldDisplayTextWithAnApostropheStaysOneStringInTheUpdateScript()
        {
            string html = WebHost.Get().Request("check.aspx", null, new[] { "textToCheck", "Thiss is sume text", "mode", "popup",
                "InterfaceObject", "rsTCIntl1", "UseUpdate", "true", "FieldDisplayText", "Driver's notes" });
            Assert.Contains(".innerHTML='Driver&#39;s notes';}", html);
        }

        [Fact]
        public void DisabledMultipleWithAnImageButtonDoesNotStartTheCheck()
        {
            string html = Render("multidisabled.aspx", "<img border='0' src=\"out.gif\"");
            Assert.DoesNotContain("onClick=\"m1_RunSpellCheck(true)\"", html);
        }
    }
}
