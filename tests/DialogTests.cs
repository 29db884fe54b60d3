using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SafeQUIClient.Parsers;
using Xunit;
using static SafeQUIClient.Tests.Client;

namespace SafeQUIClient.Tests
{
    public class DialogTests
    {
        [Fact]
        public void UsernamePasswordIsSentAndRememberedForNextTime()
        {
            // Clears any saved login so the first request starts empty; false means no error if
            // the key is absent.
            Registry.CurrentUser.DeleteSubKeyTree("Software\\PrintersF", false);

            // Only the password is typed; the login comes from the request.
            var first = Request("AuthUserPass", d =>
            {
                Find<MaskedTextBox>(d, "passwordTextBox").Text = "secret";
                Press(d, "OK");
            }, "jobname=Report.pdf", "login=alice", "usermessage=Please log in", "timeout=60");
            Assert.Equal(MessageType.Response, first.MessageType);
            Assert.Equal("alice", first.MessageContents["login"]);
            Assert.Equal("secret", first.MessageContents["password"]);

            // The saved login and password fill the dialog; unchecking Remember forgets them.
            var second = Request("AuthUserPass", d =>
            {
                All(d).OfType<CheckBox>().Single().Checked = false;
                Press(d, "OK");
            }, "jobname=Report.pdf", "login=bob");
            // The second request sent login=bob, yet alice comes back, so the remembered login
            // wins over the one sent.
            Assert.Equal("alice", second.MessageContents["login"]);
            Assert.Equal("secret", second.MessageContents["password"]);
            // CreateSubKey opens the key, creating it if needed, so GetValue always has a key to
            // read.
            Assert.Null(Registry.CurrentUser.CreateSubKey("Software\\PrintersF").GetValue("username"));
        }

        [Fact]
        public void CodeDialogRefusesAnEmptyCode()
        {
            DialogResult afterEmptyOk = DialogResult.Abort;
            var reply = Request("AuthPass", d =>
            {
                // With the box empty, this OK must leave DialogResult at None so the dialog stays
                // open for the second try.
                Press(d, "OK");
                afterEmptyOk = d.DialogResult;
                Find<MaskedTextBox>(d, "codeTextBox").Text = "4711";
                Press(d, "OK");
            }, "jobname=Report.pdf", "usermessage=Enter your PIN");
            Assert.Equal(DialogResult.None, afterEmptyOk);
            Assert.Equal("4711", reply.MessageContents["code"]);
            Assert.Equal("OK", reply.MessageContents["result"]);
        }

        [Fact]
        public void CardNumberIsTypedThenEnter()
        {
            var reply = Request("AuthCardKbd", d =>
            {
                // Sets the text as the reader would type it, then clicks AcceptButton as the
                // reader's Enter does.
                Find<TextBox>(d, "cardTextBox").Text = "0123456789";
                ((Button)d.AcceptButton).PerformClick();
            });
            Assert.Equal("0123456789", reply.MessageContents["cardnumber"]);
        }

        [Fact]
        public void UnansweredDialogEndsWithCancelAtItsTimeout()
        {
            // With no action the dialog is left alone until timeout=1 runs out, which ends it as a
            // cancel and gives an Error reply.
            var reply = Request("AuthCardKbd", null, "timeout=1");
            Assert.Equal(MessageType.Error, reply.MessageType);
        }

        [Fact]
        public void CancelledDialogSendsNoValues()
        {
            var reply = Request("AuthUserPass", d => Press(d, "Cancel"), "jobname=Report.pdf");
            Assert.Equal(MessageType.Error, reply.MessageType);
            // The message names the result that was wanted, not the Cancel that came.
            Assert.Equal("Command not executed with result OK", reply.MessageContents["errorMessage"]);
        }

        [Fact]
        public void QuestionMessageAnswersYesOrNo()
        {
            string caption = null;
            // The reply carries the name of the button pressed.
            var reply = Request("Message", d => { caption = d.Text; Press(d, "No"); }, "text=Print now?", "captionText=SafeQ", "icon=question");
            Assert.Equal("SafeQ", caption);
            Assert.Equal("No", reply.MessageContents["result"]);
        }

        [Fact]
        public void ProjectIsFoundByTyping()
        {
            int listed = 0;
            var reply = Request("SSLAuthenticationProjects", d =>
            {
                listed = Find<ListBox>(d, "projectsListBox").Items.Count;
                // Typing RES picks Research, id 9, over the ProjectID=7 preselection, so the match
                // ignores case.
                Find<TextBox>(d, "projectTextBox").Text = "RES";
                Press(d, "OK");
            }, "project1=7#Sales#S01", "project2=9#Research#R02", "ProjectID=7");
            // The no-project entry comes first when NoProjectOption is not sent.
            Assert.Equal(3, listed);
            Assert.Equal("9", reply.MessageContents["projectId"]);
        }

        [Fact]
        public void NoProjectEntryIsPreselectedForProjectZero()
        {
            string shown = null;
            // An entry after ProjectID leaves the preselection as it is.
            var reply = Request("SSLAuthenticationProjects", d =>
            {
                // Joins the box text and the selected entry so one assertion covers both: empty
                // text, then No project.
                shown = Find<TextBox>(d, "projectTextBox").Text + "|" + ((SafeQUIClient.Dialogs.ProjectsDialog.Project)Find<ListBox>(d, "projectsListBox").SelectedItem).Text;
                Press(d, "OK");
            }, "project1=7#Sales#S01", "ProjectID=0", "project2=9#Research#R02", "NoProjectOption=1");
            Assert.Equal("|No project", shown);
            Assert.Equal("0", reply.MessageContents["projectId"]);
        }

        [Fact]
        public void PriceEstimationOffersColourOnlyWhenSupported()
        {
            int columns = 0, rows = 0;
            // PriceValues runs as a name and two prices per printer: P1 1.20 2.40 and P2 0.80 1.60
            // give 2 rows of 3 columns.
            var colour = Request("PriceEstimation", d =>
            {
                var list = Find<ListView>(d, "listView");
                columns = list.Columns.Count;
                rows = list.Items.Count;
                Press(d, "Print color");
            }, "JobName=Report.pdf", "PriceValues=P1\n1.20\n2.40\nP2\n0.80\n1.60\n", "Color=1", "ColorPages=2", "MonoPages=3");
            Assert.Equal(3, columns);
            Assert.Equal(2, rows);
            Assert.Equal("Color", colour.MessageContents["result"]);

            bool colourShown = true;
            var mono = Request("PriceEstimation", d =>
            {
                // With Color=0 the colour button still exists but is hidden.
                colourShown = Find<Button>(d, "printColor").Visible;
                Press(d, "Print B/W");
            }, "JobName=Report.pdf", "PriceValues=P1\n1.20", "Color=0");
            Assert.False(colourShown);
            Assert.Equal("BW", mono.MessageContents["result"]);
        }

        [Fact]
        public void GenericDialogReportsTheButtonPressed()
        {
            string title = null;
            // button_2 is Later, so the reply is B2: the letter B and the button's number, not its
            // text.
            var reply = Request("DisplayGenericDialog", d => { title = d.Text; Press(d, "Later"); },
                "title=Toner", "body=Toner is low", "button_1=Print", "button_2=Later", "button_3=Cancel job", "buttonDefault=1");
            Assert.Equal("Toner", title);
            Assert.Equal("B2", reply.MessageContents["result"]);
        }
    }
}
