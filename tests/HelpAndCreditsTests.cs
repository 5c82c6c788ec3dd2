/*
 * Tests drive the game through signals, handler methods and simulated key presses, then read
 * private UI fields back to check labels, bindings and the names of dispatched signals. Service
 * tests start a LocalServer, point ServiceAddress.Local at it, script answers by method and path,
 * and inspect the recorded requests and the Output text. The last test starts the host assembly as
 * a child process, pipes it commands, and checks its printed output against a free address and
 * against one a server already holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Common;
using DalmeTix;
using LocalServices;
using UniRx;
using Unity.Cloud.UserReporting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The help panel and hotkey rebinding, the credits, feedback and bug reports, data
    /// privacy, and the newsletter and survey services (against a local server).
    /// </summary>
    public class HelpAndCreditsTests : World
    {
        private static LocalServer StartServer()
        {
            // Callers dispose the server with using; ServiceAddress.Local is set so the service
            // calls made later in the test reach this server.
            var server = new LocalServer();
            ServiceAddress.Local = server.Url;
            return server;
        }

        /// <summary>
        /// Children come in sibling order, so the assertions compare rows in the order the UI lays
        /// them out.
        /// </summary>
        private static IEnumerable<Transform> Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild);

        private static IEnumerable<T> Items<T>(SimpleList<T> list) => Enumerable.Range(0, list.Count).Select(i => list[i]);

        /// <summary>
        /// The rows are read again on each call, so after a rebind this shows the refreshed key
        /// text; Single fails the test if no row, or more than one row, has that action name.
        /// </summary>
        private static RewiredActionKeyItem HotkeyRow(string action)
        {
            return Items(Get<SimpleList<RewiredActionKeyItem>>(Find<RewiredHotkeyHandler>(), "rows")).Single(row => row.Action.name == action);
        }

        private static void Press(KeyCode key)
        {
            Input.Press(key);
            // One frame runs after the press so that the game's handlers get the key during that
            // frame.
            Engine.Frame();
        }

        [Fact]
        public void CreditsListTheShownSectionsTheirLinesAndThePlayer()
        {
            var credits = Find<CreditsHandler>();
            // Section index 1 is hidden before the frame, so the expected list below has none of
            // its lines.
            Engine.SetField(Get<CreditsData>(credits, "creditsData").Sections[1], "isShow", false);
            Engine.Frame();

            // Rows carrying a CreditsSectionRow are headings, marked here with "# "; any other row
            // is read as an item's label.
            var lines = Children(Get<Transform>(credits, "contentRoot")).Select(row =>
                row.GetComponent<CreditsSectionRow>() is CreditsSectionRow section ? "# " + section.label.text : Get<Text>(row.GetComponent<CreditsItemRow>(), "label").text);
            Assert.Equal(new[] { "# Development", "Developer One", "Developer Two", "# Special Thanks", "Our testers", "", "You, the player" }, lines);
        }

        [Fact]
        public void HelpPanelListsTheHotkeysAndClosesWithTheBlockingUi()
        {
            var closed = Record(GameSignals.CLOSE_HELP_PANEL);
            var help = Find<HelpPanelHandler>();
            var first = Children(Get<RectTransform>(help, "contentParent")).First().GetComponent<HotkeyRowDisplay>();
            Assert.Equal("1", Get<Text>(first, "keyLabel").text);
            Assert.Equal("Normal speed", Get<Text>(first, "functionLabel").text);
            // One row is built per entry of HELP_HOTKEYS.
            Assert.Equal(Host.GameScene.HELP_HOTKEYS.Length, Get<RectTransform>(help, "contentParent").childCount);

            // Clearing the blocking UI is expected to dispatch CLOSE_HELP_PANEL exactly once.
            GameSignals.CLEAR_BLOCKING_UI.Dispatch();
            Assert.Equal(new[] { "CloseHelpPanel" }, closed);
        }

        [Fact]
        public void LanguageChangeRelabelsCreditsHelpAndHotkeys()
        {
            PassSplash();
            string path = Path.Combine(Application.persistentDataPath, "Test.xml");
            // The file holds only four terms, one each for a credits heading, the player line, a
            // hotkey function and a hotkey category.
            File.WriteAllText(path, "<Language><Term id=\"Development\">Desarrollo</Term><Term id=\"YouThePlayer\">Tú</Term>"
                + "<Term id=\"Hotkeys/NormalSpeed\">Normal</Term><Term id=\"Hotkeys/Time\">Tiempo</Term></Language>");
            try
            {
                // Applied as a language mod's file is: the loader tells the panels.
                Common.Signal.Signal parse = CommonLocalizationSignals.PARSE_LANGUAGE_XML;
                // Parameters are cleared first, so none is left on the shared signal from an
                // earlier dispatch.
                parse.ClearParameters();
                parse.AddParameter("XmlPath", path);
                parse.Dispatch();
            }
            finally
            {
                // English is reloaded even if the dispatch throws; the assertions below still
                // expect the test terms, so the panels keep the labels they took from the parse.
                LocalizationCenter.Load(Path.Combine(Application.streamingAssetsPath, LocalizationCenter.ENGLISH_MASTER));
            }

            var credits = Get<SimpleList<CreditsSectionRow>>(Find<CreditsHandler>(), "sections");
            Assert.Equal("Desarrollo", credits[0].label.text);
            Assert.Equal("Tú", Get<Text>(Get<CreditsItemRow>(Find<CreditsHandler>(), "youThePlayerItem"), "label").text);
            var help = Get<SimpleList<HotkeyRowDisplay>>(Find<HelpPanelHandler>(), "displays");
            Assert.Equal("Normal", Get<Text>(help[0], "functionLabel").text);
            // Category index 0 is the Time category, as the next test shows.
            Assert.Equal("Tiempo", Get<SimpleList<Text>>(Find<RewiredHotkeyHandler>(), "categoryTexts")[0].text);
            Assert.Equal("Normal", Get<Text>(HotkeyRow("NormalSpeed"), "actionLabel").text);
        }

        [Fact]
        public void HotkeyRowsShowEachActionsKeysAndLockMouseBindings()
        {
            PassSplash();
            // The title screen opens again (back from a game).
            GameSignals.OPEN_TITLE_SCREEN.Dispatch();

            var handler = Find<RewiredHotkeyHandler>();
            Assert.Equal(new[] { "Time", "Camera", "Building" }, Items(Get<SimpleList<Text>>(handler, "categoryTexts")).Select(text => text.text));
            Assert.Equal(Host.GameScene.ACTIONS.Length, Get<SimpleList<RewiredActionKeyItem>>(handler, "rows").Count);
            var fast = HotkeyRow("FastSpeed");
            Assert.Equal(("Fast speed", "2", ""), (Get<Text>(fast, "actionLabel").text, fast.PrimaryKeyText.text, fast.SecondaryKeyText.text));
            var rotate = HotkeyRow("RotateObject");
            Assert.Equal(("Right Mouse Button", "R"), (rotate.PrimaryKeyText.text, rotate.SecondaryKeyText.text));
            // The mouse binding's primary button is locked, while the keyboard secondary can still
            // be rebound.
            Assert.False(rotate.PrimaryKey.interactable);
            Assert.True(rotate.SecondaryKey.interactable);
        }

        [Fact]
        public void RebindingMovesTheActionToTheNewKeyUntilTheDefaultsAreLoaded()
        {
            PassSplash();
            var popup = Record(GameSignals.OPEN_BIND_KEY_POPUP, GameSignals.CLOSE_BIND_KEY_POPUP);
            var fast = Record(GameSignals.PLAY_FORWARD);

            // Clicking the primary key opens the bind popup; Escape neither binds nor closes it,
            // so only the open signal is recorded, and F then binds and closes it.
            HotkeyRow("FastSpeed").PrimaryKey.onClick.Invoke();
            Press(KeyCode.Escape);
            Assert.Equal(new[] { "OpenBindKeyPopup" }, popup);
            Press(KeyCode.F);
            Assert.Equal(new[] { "OpenBindKeyPopup", "CloseBindKeyPopup" }, popup);
            Assert.Equal("F", HotkeyRow("FastSpeed").PrimaryKeyText.text);

            // The old key 2 no longer fires PLAY_FORWARD, while F fires it once.
            Press(KeyCode.Alpha2);
            Assert.Empty(fast);
            Press(KeyCode.F);
            Assert.Single(fast);

            // Resetting brings back the default key 2.
            Find<RewiredHotkeyHandler>().ResetHotkeys();
            Assert.Equal("2", HotkeyRow("FastSpeed").PrimaryKeyText.text);
        }

        [Fact]
        public void ClosingTheBindPopupStopsListeningForAKey()
        {
            PassSplash();
            HotkeyRow("ZoomIn").SecondaryKey.onClick.Invoke();
            // The popup is closed before any key comes, so the later G press binds nothing and
            // ZoomIn keeps only its Z.
            GameSignals.CLOSE_BIND_KEY_POPUP.Dispatch();
            Press(KeyCode.G);
            Assert.Equal(("Z", ""), (HotkeyRow("ZoomIn").PrimaryKeyText.text, HotkeyRow("ZoomIn").SecondaryKeyText.text));
        }

        [Fact]
        public void BugFormOpensTheReportPanelWhichSavesAndPhotographsTheSchool()
        {
            var dispatched = Record(GameSignals.CLOSE_FEEDBACK_POPUP, GameSignals.OPEN_USER_REPORT_PANEL, GameSignals.AUTO_SAVE);
            Find<HudUserReportHandler>().DoOpenBugForm();

            // Sorted by name, since the order in which the three signals are dispatched is not
            // asserted.
            Assert.Equal(new[] { "AutoSave", "CloseFeedbackPopup", "OpenUserReportPanel" }, dispatched.OrderBy(name => name));
            Assert.Single(Find<UserReportingScript>().CurrentUserReport.Screenshots);
        }

        [Fact]
        public void OnTheTitleScreenTheReportHasNoSaveOrScreenshot()
        {
            // The recording starts before the splash, so any save made while passing it would also
            // count.
            var saves = Record(GameSignals.AUTO_SAVE);
            PassSplash();
            GameSignals.OPEN_USER_REPORT_PANEL.Dispatch();

            Assert.Empty(saves);
            Assert.Empty(Find<UserReportingScript>().CurrentUserReport.Screenshots);
        }

        [Fact]
        public void FeedbackFormOpensTheContactPage()
        {
            var closed = Record(GameSignals.CLOSE_FEEDBACK_POPUP);
            Find<HudUserReportHandler>().DoOpenFeedbackForm();
            Assert.Contains("OpenURL: http://localhost/contact/", Output);
            Assert.Single(closed);
        }

        [Fact]
        public void SentReportCarriesTheAttachedFilesThatStillExist()
        {
            using var server = StartServer();
            // The ingest path answers 200 with an empty object.
            server.Answer("POST", "/api/userreporting/ingest", 200, "{}");
            string log = Path.Combine(Application.persistentDataPath, "player.log.txt");
            string shot = Path.Combine(Application.persistentDataPath, "shot.png");
            File.WriteAllText(log, "log");
            File.WriteAllText(shot, "png");
            GameSignals.OPEN_USER_REPORT_PANEL.Dispatch();
            var handler = Find<UserReportHandler>();

            SFB.StandaloneFileBrowser.Pick(log, shot);
            handler.AttachFile();
            // Each picked path is followed by ", ", including the last one.
            Assert.Equal(log + ", " + shot + ", ", Get<Text>(handler, "attachmentLabel").text);
            // The screenshot file is deleted before sending, so only the log remains to be
            // attached.
            File.Delete(shot);
            handler.SendReport();
            // The frame lets the send complete before the recorded request is read.
            Engine.Frame();

            var report = JsonDocument.Parse(server.Requests.Single().Body).RootElement;
            var attachment = report.GetProperty("Attachments").EnumerateArray().Single();
            Assert.Equal(("player.log.txt", "text/*", "log"), (attachment.GetProperty("FileName").GetString(), attachment.GetProperty("ContentType").GetString(),
                Encoding.UTF8.GetString(Convert.FromBase64String(attachment.GetProperty("DataBase64").GetString()))));
            // This single screenshot is the one in the report, not the deleted png.
            Assert.Equal(1, report.GetProperty("Screenshots").GetArrayLength());
            Assert.Contains("User report sent", Output);
        }

        [Fact]
        public void PrivacyPageOpensTheUrlTheServiceHands()
        {
            using var server = StartServer();
            server.Answer("POST", "/token", 200, "{\"url\": \"https://privacy.example/player\"}");
            Find<DataPrivacyHandler>().OpenPrivacyDataPage();
            Engine.Frame();
            Assert.Contains("OpenURL: http://localhost/player", Output);
        }

        [Fact]
        public void PrivacyPageFailureShowsAModalMessage()
        {
            using var server = StartServer();
            var shown = new List<(object, object)>();
            // Header and body parameters are captured for each modal shown.
            GameSignals.SHOW_MODAL_MESSAGE.AddListener(p => shown.Add((p.GetParameter("HeaderText"), p.GetParameter("BodyText"))));
            // No answer is scripted for /token, so the server replies 404 and its status line ends
            // up in the modal body.
            Find<DataPrivacyHandler>().OpenPrivacyDataPage();
            Engine.Frame();
            Assert.Equal(("Data Privacy", "The data privacy page could not be opened: HTTP/1.1 404 Not Found"), shown.Single());
        }

        [Fact]
        public void NewsletterSignUpPostsTheSubscriberToTheList()
        {
            using var server = StartServer();
            server.Answer("POST", "/3.0/lists/L1/members", 200, "{}");
            // Arguments are name, email, key and list id; the list id lands in the path.
            new AddSubscriberCommand("Ann", "ann@example.com", "KEY", "L1").Execute();

            var request = server.Requests.Single();
            // The key is sent with Basic authentication, as the user name "anystring" and the key
            // as the password.
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("anystring:KEY")), request.Authorization);
            var body = JsonDocument.Parse(request.Body).RootElement;
            Assert.Equal(("ann@example.com", "subscribed", "Ann"), (body.GetProperty("email_address").GetString(), body.GetProperty("status").GetString(),
                body.GetProperty("merge_fields").GetProperty("FNAME").GetString()));
            Assert.Contains("Added Ann: ann@example.com", Output);
        }

        [Fact]
        public void NewsletterSignUpLogsTheListsRefusal()
        {
            using var server = StartServer();
            // A 400 response whose body the command is expected to write to standard error.
            server.Answer("POST", "/3.0/lists/L1/members", 400, "{\"title\": \"Member Exists\"}");
            var errors = new StringWriter();
            TextWriter originalError = System.Console.Error;
            // Standard error is redirected to capture that body and is restored in finally even if
            // Execute throws.
            System.Console.SetError(errors);
            try
            {
                new AddSubscriberCommand(null, "ann@example.com", "KEY", "L1").Execute();
            }
            finally
            {
                System.Console.SetError(originalError);
            }
            Assert.Contains("{\"title\": \"Member Exists\"}", errors.ToString());
            // The "Added" line is printed despite the refusal, with an empty name for null.
            Assert.Contains("Added : ann@example.com", Output);
        }

        [Fact]
        public void SurveyClientReadsTheQuestionAndPostsTheAnswer()
        {
            using var server = StartServer();
            server.Answer("GET", "/questions/v1/", 200, "{\"data\": [{\"text\": \"Enjoying it?\", \"version\": \"v1\", \"title\": \"Survey\"}]}");
            server.Answer("GET", "/choices/v1/", 200, "{\"data\": [{\"id\": 3, \"text\": \"Yes\", \"version\": \"v1\"}]}");
            server.Answer("POST", "/answers/v1/", 201, "{}");
            var api = new API();
            var answers = new List<string>();

            // Each subscription adds the raw response text, or the error's message, to one list,
            // so its indices follow completion order.
            api.GetQuestion("v1").Subscribe(answers.Add, e => answers.Add(e.Message));
            api.GetChoices("v1").Subscribe(answers.Add, e => answers.Add(e.Message));
            Engine.Frame();
            Assert.Equal("Enjoying it?", Serializer.FromJson<Question>(answers[0])[0].text);
            var choice = Serializer.FromJson<Choice>(answers[1])[0];
            var answer = new Answer(choice, "uuid-1");
            // IncludeFields makes System.Text.Json write public fields, which it skips by default;
            // the expected body shows the question version, choice id 3 and the user id.
            api.PostAnswer("v1", JsonSerializer.Serialize(answer, new JsonSerializerOptions { IncludeFields = true })).Subscribe(answers.Add, e => answers.Add(e.Message));
            Engine.Frame();

            Assert.Equal("{}", answers[2]);
            var posted = server.Requests.Last();
            // The client appends ?format=json to the path and posts JSON.
            Assert.Equal(("/answers/v1/?format=json", "application/json"), (posted.Path, posted.ContentType));
            Assert.Equal("{\"question\":\"v1\",\"choice\":3,\"user_id\":\"uuid-1\"}", posted.Body);
        }
    
        /// <summary>Runs the host with GAME_SERVICES_URL at the url, opens the bug form and sends it.</summary>
        private static string SendBugReportFromTheHost(string url)
        {
            // The host assembly runs under dotnet with GAME_SERVICES_URL set in its environment.
            var start = new System.Diagnostics.ProcessStartInfo("dotnet", typeof(Host.Program).Assembly.Location)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                Environment = { ["GAME_SERVICES_URL"] = url },
            };
            using var process = System.Diagnostics.Process.Start(start);
            process.StandardInput.WriteLine("click HudUserReportHandler.DoOpenBugForm");
            process.StandardInput.WriteLine("click UserReportHandler.SendReport");
            // Closing standard input ends the command stream.
            process.StandardInput.Close();
            // All output is read before waiting, so the child cannot block on a full output pipe;
            // it must exit within 30 seconds.
            string printed = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(30000));
            return printed;
        }

        [Fact]
        public void HostServesTheLocalServicesAtTheirAddressUnlessItIsTaken()
        {
            string free;
            // The probe server is disposed at once, so its url names an address nobody listens on
            // when the host starts, and the host serves the services itself.
            using (var probe = new LocalServer())
            {
                free = probe.Url;
            }
            string printed = SendBugReportFromTheHost(free);
            Assert.Contains("Local services: POST /api/userreporting/ingest", printed);
            Assert.Contains("User report sent", printed);

            // This server stays up across the run, so the host prints no local services line and
            // the report reaches it.
            using var server = new LocalServer();
            server.Answer("POST", "/api/userreporting/ingest", 200, "{}");
            printed = SendBugReportFromTheHost(server.Url);
            Assert.DoesNotContain("Local services:", printed);
            Assert.Contains("User report sent", printed);
            Assert.Equal("/api/userreporting/ingest", Assert.Single(server.Requests).Path);
        }
}
}
