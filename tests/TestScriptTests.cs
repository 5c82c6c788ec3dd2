/*
 * Adds the game's in-game test scripts to objects, runs engine frames, and checks what they
 * printed to Output and what they left in their private fields, read with Get. Scripts arrive
 * three ways: AddComponent, Scene.Add with named field values followed by activation, or the
 * console's "script" line. Runs that must stay quiet go through CaptureErrors, which swaps
 * standard error for a buffer and returns what was written. Outside services are replaced by a
 * local Steam folder, a local HTTP server or an unused port. Keys and clicks come through
 * simulated input.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The in-game test scripts, run in the player loop.
    /// </summary>
    public class TestScriptTests : World
    {
        /// <summary>Runs the action with standard error captured, and returns what it printed.</summary>
        private static string CaptureErrors(Action action)
        {
            // The original writer is kept so the finally block can restore it even when the action
            // throws; otherwise later tests would write to a dead buffer.
            TextWriter original = System.Console.Error;
            var errors = new StringWriter();
            System.Console.SetError(errors);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetError(original);
            }
            return errors.ToString();
        }

        /// <summary>
        /// Wrapping the text in newlines matches a whole line, so Line("2, 2") does not match
        /// inside "20, 20".
        /// </summary>
        private static string Line(object text) => Environment.NewLine + text + Environment.NewLine;

        [Fact]
        public void QueryManagerTestRequestorGetsTheProvidersObject()
        {
            var go = new GameObject("QueryManagerTest");
            go.AddComponent<QueryManagerTestProvider>();
            go.AddComponent<QueryManagerTestRequestor>();
            // The requestor and provider share one object, and a single frame is enough for the
            // query's parameters and the object's name to be printed.
            Engine.Frame();

            Assert.Contains("intParam: 77", Output);
            Assert.Contains("stringParam: Hello Query Manager", Output);
            Assert.Contains("result: QueryManagerTest", Output);
        }

        [Fact]
        public void ScriptsThatCheckOnceLogTheirResults()
        {
            string errors = CaptureErrors(() =>
            {
                var go = Scene.Create("Checks");
                Scene.Add<ExecuteInEditModeTest>(go);
                Scene.Add<IntVector2HashCodeTest>(go);
                Scene.Add<UnmanagedMemoryTest>(go);
                Scene.Add<ValueTypeTest>(go);
                Scene.Add<Vector2HashcodeTest>(go);
                Scene.Add<StringTest>(go);
                Scene.Add<PlanetTest>(go);
                Scene.Add<UnmanagedMemoryCleaner>(go);
                // StaticBatchingTest gets a fresh object as its target field; the last two scripts
                // are added by type name.
                Scene.Add<StaticBatchingTest>(go, "target", new GameObject("StaticObjects"));
                Scene.Add(go, "TestLoadAssembly");
                Scene.Add(go, "ConditionIdTest");
                go.SetActive(true);
                // The fields are set before SetActive(true); two frames are run after it.
                Engine.Frame();
                Engine.Frame();
            });

            // An empty error buffer shows that none of the scripts wrote to standard error.
            Assert.Equal("", errors);
            Assert.Contains("ExecuteInEditModeTest.Awake(): True", Output);
            Assert.Contains("Success!", Output);
            Assert.Contains("555, True, 456", Output);
            Assert.Contains("NonRef X: 1", Output);
            Assert.Contains("Ref X: 6", Output);
            // The printed Vector2 hash codes must match the runtime's own, each on a line of its
            // own.
            Assert.Contains(Line(new Vector2(0.5f, 0.0f).GetHashCode()), Output);
            Assert.Contains(Line(new Vector2(0.5f, 0.5f).GetHashCode()), Output);
            Assert.Contains(Line(new Vector2(0.5f, 0.5001f).GetHashCode()), Output);
            Assert.Contains("Assembly loaded!", Output);
            Assert.Contains("Result: 7", Output);
            Assert.Contains("TestDictionary passed!", Output);
        }

        [Fact]
        public void CoroutineScriptsRunAcrossFrames()
        {
            var go = new GameObject("Coroutines");
            go.AddComponent<TestCoroutineRecursion>();
            var mecTest = go.AddComponent<MecTest>();
            go.AddComponent<MecNestedCoroutineTest>();
            Engine.Frame();

            // The recursion goes 1000 levels down, then each level logs the deeper level's value.
            string[] lines = Output.Split(Environment.NewLine);
            // One "Value:" line per level, 1000 in all, printed from 999 down to 0.
            Assert.Equal(1000, lines.Count(line => line.StartsWith("Value: ")));
            int deepest = Array.IndexOf(lines, "Value: 0");
            Assert.True(Array.IndexOf(lines, "Value: 999") < deepest);
            // The 1000 lines after "Value: 0" are the unwinding, from "Previous: 0" up to
            // "Previous: 999".
            Assert.Equal("Previous: 0", lines[deepest + 1]);
            Assert.Equal("Previous: 999", lines[deepest + 1000]);

            // The delegate is set within the first frame; the Same check later shows it is not
            // replaced while the coroutines run.
            var cachedProcess = Get<Action<int>>(mecTest, "cachedProcess");
            Assert.NotNull(cachedProcess);

            // Ten times ten increments, one a frame.
            for (int i = 0; i < 90; i++)
            {
                Engine.Frame();
            }
            // After 91 frames the total is still missing, and after 111 it is there, followed by a
            // line holding 100.
            Assert.DoesNotContain("Total:", Output);
            for (int i = 0; i < 20; i++)
            {
                Engine.Frame();
            }
            Assert.Contains("Total: 100" + Line(100), Output);
            Assert.Same(cachedProcess, Get<Action<int>>(mecTest, "cachedProcess"));
        }

        [Fact]
        public void KeyAndClickScriptsActOnTheirInput()
        {
            var shown = new GameObject("Shown");
            var hidden = new GameObject("Hidden");
            hidden.SetActive(false);
            var toggles = Scene.Create("Toggles");
            // The targets start with one object active and one inactive, so a toggle swaps them.
            Scene.Add<ToggleActiveOnKey>(toggles, "targets", new[] { shown, hidden });
            Scene.Add<StructListTest>(toggles);
            toggles.SetActive(true);
            Engine.Frame();

            // A is not the toggle key: neither object changes.
            Input.Press(KeyCode.A);
            Engine.Frame();
            Assert.True(shown.activeSelf);
            Assert.False(hidden.activeSelf);

            Input.Press(KeyCode.Space);
            Engine.Frame();
            Assert.False(shown.activeSelf);
            Assert.True(hidden.activeSelf);
            Assert.DoesNotContain("Remain:", Output);

            // The first click prints "Remain:" followed by "2, 2" and "20, 20", but never "1, 1".
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            Assert.Contains("Remain:" + Line("2, 2"), Output);
            Assert.Contains(Line("20, 20"), Output);
            Assert.DoesNotContain(Line("1, 1"), Output);

            // Nineteen more clicks, twenty in all, still leave entries. The twenty-first click
            // prints "No more entries".
            for (int i = 0; i < 19; i++)
            {
                Input.Press(KeyCode.Mouse0);
                Engine.Frame();
            }
            Assert.DoesNotContain("No more entries", Output);
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            Assert.Contains("No more entries", Output);
        }

        [Fact]
        public void XmlScriptsPrintTheTree()
        {
            // The comment before the root and the one among the children give the script comments
            // to skip.
            const string xml = "<?xml version=\"1.0\"?>\n<!-- Before the root -->\n<Root>\n  <!-- Among the children -->\n  <Child>\n    <Grandchild />\n  </Child>\n  <Other />\n</Root>\n";
            var go = Scene.Create("Xml");
            Scene.Add<XmlCommentTest>(go, "xmlFile", new TextAsset(xml));
            Scene.Add<XmlInnerTextTest>(go);
            // No frame is run, so both scripts print while the object is being activated. The
            // inner-text values are not in this XML; XmlInnerTextTest is given no fields.
            go.SetActive(true);

            string n = Environment.NewLine;
            Assert.Contains("Root" + n + "Child" + n + "Grandchild" + n + "Other" + n, Output);
            Assert.DoesNotContain("Among the children", Output);
            Assert.Contains("Root: This is the innertext" + n + "PublishedFileId: 1140853417" + n + "Name: ReplaceKitchenSink" + n
                + "Description: Replaces the kitchen sink" + n + "IconFileName: Image.png" + n + "Empty: " + n + "TerminalTag: " + n, Output);
        }

        [Fact]
        public unsafe void BenchmarkScriptsRunEveryFrame()
        {
            var points = new[] { new Vector3(0, 0), new Vector3(0, 1), new Vector3(1, 1), new Vector3(1, 0) };
            // The four control points are the corners of the unit square, in the order t1 to t4.
            var transforms = points.Select(point => new GameObject("Point") { transform = { position = point } }.transform).ToArray();
            var agent = new GameObject("Agent").transform;
            var go = Scene.Create("Benchmarks");
            Scene.Add<BezierTest>(go, "t1", transforms[0], "t2", transforms[1], "t3", transforms[2], "t4", transforms[3], "agent", agent);
            var optionTest = Scene.Add<StructOptionSpeedTest>(go, "count", 1000);
            var dataTest = Scene.Add<DataLocalityTest>(go);
            var jobTest = Scene.Add<ManagedCodeInJob>(go);
            Scene.Add<HashSetGarbageTest>(go);

            // Activation and six frames run with errors captured, so an exception logged by any
            // benchmark would make the string non-empty.
            string errors = CaptureErrors(() =>
            {
                go.SetActive(true);
                for (int i = 0; i < 6; i++)
                {
                    Engine.Frame();
                }
            });
            Assert.Equal("", errors);

            // A fifth of the way along the curve from t1 to t4.
            Assert.Equal(0.104f, agent.position.x, 3);
            Assert.Equal(0.48f, agent.position.y, 3);
            Engine.RunFor(0.3f);
            // The cubic curve at its midpoint gives x = 0.375·1 + 0.125·1 = 0.5 and y = 0.375 +
            // 0.375 = 0.75. The earlier point, 0.104 and 0.48, is the same curve at 0.2.
            Assert.Equal(0.5f, agent.position.x, 3);
            Assert.Equal(0.75f, agent.position.y, 3);

            // Each option holds the same data as its pointer, some of it and none.
            var pointers = Get<object[]>(optionTest, "pointers");
            var options = Get<Array>(optionTest, "options");
            for (int i = 0; i < pointers.Length; i++)
            {
                object option = options.GetValue(i);
                // IsSome is read by reflection and must be true exactly where the pointer at the
                // same index is non-null.
                Assert.Equal(pointers[i] != null, (bool)option.GetType().GetProperty("IsSome").GetValue(option));
            }
            Assert.Contains(pointers, pointer => pointer == null);
            Assert.Contains(pointers, pointer => pointer != null);

            // The same square roots in classes, structs and unmanaged memory.
            foreach (TestClass instance in Get<TestClass[]>(dataTest, "classes"))
            {
                Assert.Equal(Mathf.Sqrt(instance.value), instance.result);
            }
            foreach (TestStruct instance in Get<TestStruct[]>(dataTest, "structs"))
            {
                Assert.Equal(Mathf.Sqrt(instance.value), instance.result);
            }
            var unmanaged = Get<Common.UnmanagedArray>(dataTest, "unmanagedStructs");
            for (int i = 0; i < unmanaged.Length; i++)
            {
                // Each element is read through a pointer into unmanaged memory, which is why the
                // test is unsafe.
                var instance = (TestStruct*)unmanaged[i];
                Assert.InRange(instance->value, 1, 1000);
                Assert.Equal(Mathf.Sqrt(instance->value), instance->result);
            }

            // Every frame's job has run and its handle has been freed.
            Assert.Empty(Get<IList>(jobTest, "gcHandles"));
            Assert.Empty(Get<IList>(jobTest, "jobHandles"));

            // The set's items are logged every frame.
            string before = Output;
            Engine.Frame();
            // Only what the one extra frame printed is kept; blank lines left by Split are dropped
            // before the comparison.
            string[] frameLines = Output.Substring(before.Length).Split(Environment.NewLine);
            Assert.Equal(Enumerable.Range(0, 10).Select(i => i.ToString()), frameLines.Where(line => line.Length > 0));
        }
    
        // Outside services: Steam, a web form and a reactive value.

        [Fact]
        public void SteamTestLogsThePersonaNameOnceSteamIsUp()
        {
            string folder = Steamworks.LocalSteam.folder;
            // With the folder unset, Steam is not up, so two frames print no name and the script
            // stays enabled.
            Steamworks.LocalSteam.folder = null;
            var go = new GameObject("Steam");
            var steamTest = go.AddComponent<SteamTest>();
            Engine.Frame();
            Engine.Frame();
            Assert.DoesNotContain("Steam name:", Output);
            Assert.True(steamTest.enabled);

            // The folder is restored only after the persona file is written, so the script sees a
            // complete name when it retries.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PersonaName.txt"), "Principal Skinner\n");
            Steamworks.LocalSteam.folder = folder;
            Engine.Frame();
            Engine.Frame();
            Engine.Frame();
            Assert.Contains("Steam name: Principal Skinner" + Environment.NewLine, Output);
            // The name is printed once, and the script then disables itself.
            Assert.Single(Output.Split(Environment.NewLine), line => line.StartsWith("Steam name:"));
            Assert.False(steamTest.enabled);
        }

        [Fact]
        public void PostRequestTestPostsItsFormToTheLocalServer()
        {
            // The using declaration disposes the server when the test ends.
            using var server = new LocalServices.LocalServer();
            server.Answer("POST", "/process", 200, "{}");
            // PostRequestTest's requests go to this server's address.
            LocalServices.ServiceAddress.Local = server.Url;
            new GameObject("Post").AddComponent<PostRequestTest>();
            Engine.Frame();
            Engine.Frame();
            Engine.Frame();

            Assert.Contains("Form sent successfully!" + Environment.NewLine, Output);
            var request = Assert.Single(server.Requests);
            Assert.Equal("POST", request.Method);
            Assert.Equal("/process", request.Path);
            Assert.StartsWith("multipart/form-data; boundary=", request.ContentType);
            string boundary = request.ContentType.Substring("multipart/form-data; boundary=".Length);
            // The form is multipart with the boundary taken from the content type, and its one
            // field carries selection=0 before the closing boundary.
            Assert.StartsWith("--" + boundary + "\r\nContent-Disposition: form-data\r\n", request.Body);
            Assert.Contains("\r\n\r\nselection=0\r\n--" + boundary + "--", request.Body);
        }

        [Fact]
        public void PostRequestTestLogsTheErrorWithoutAServer()
        {
            // Binding port 0 picks a free port; stopping the listener leaves nothing there, so the
            // POST cannot connect.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            LocalServices.ServiceAddress.Local = "http://127.0.0.1:" + port + "/";
            new GameObject("Post").AddComponent<PostRequestTest>();
            Engine.Frame();
            Engine.Frame();
            Engine.Frame();

            Assert.Contains("Cannot connect to destination host" + Environment.NewLine, Output);
            Assert.DoesNotContain("Form sent successfully!", Output);
        }

        [Fact]
        public void UniRxTestLogsTheHpAsClicksRaiseIt()
        {
            string[] HpLines() => Output.Split(Environment.NewLine).Where(line => line.StartsWith("HP:")).ToArray();
            var go = Scene.Create("UniRx");
            Scene.Add(go, "UniRxTest");
            go.SetActive(true);
            // "HP: 0" is printed on activation, before any frame runs.
            Assert.Equal(new[] { "HP: 0" }, HpLines());
            Engine.Frame();

            // A click counts when the button comes up.
            for (int i = 0; i < 2; i++)
            {
                // While the button is held, no new HP line appears: after the first hold only "HP:
                // 0" exists, and after the second only the line from the first release is added.
                Input.Hold(KeyCode.Mouse0, true);
                Engine.Frame();
                Engine.Frame();
                Assert.Equal(i + 1, HpLines().Length);
                Input.Hold(KeyCode.Mouse0, false);
                Engine.Frame();
            }
            // The extra frame lets the second release raise the HP to 2.
            Engine.Frame();
            Assert.Equal(new[] { "HP: 0", "HP: 1", "HP: 2" }, HpLines());
        }
    
        [Fact]
        public void ScriptLineAddsEachScriptWithItsFieldsAndItRunsInTheLoop()
        {
            using var server = new LocalServices.LocalServer();
            server.Answer("POST", "/process", 200, "{}");
            LocalServices.ServiceAddress.Local = server.Url;
            string[] names = { "MecTest", "UniRxTest", "PostRequestTest", "SteamTest", "BezierTest", "StaticBatchingTest", "XmlCommentTest", "ToggleActiveOnKey" };
            string errors = CaptureErrors(() =>
            {
                foreach (string name in names)
                {
                    // Each name must resolve to a script, or "No such script" would appear in
                    // Output.
                    Host.Program.Execute("script " + name);
                }
                Engine.RunFor(0.5f);
                // The drag at one point and the Space press give the click and key scripts their
                // input between the two half-second runs.
                Host.Program.Execute("drag 20 30 20 30");
                Host.Program.Execute("press Space");
                Engine.RunFor(0.5f);
            });

            Assert.Equal("", errors);
            Assert.DoesNotContain("No such script", Output);
            Assert.NotNull(Get<Action<int>>(Find<MecTest>(), "cachedProcess"));
            Assert.Contains("HP: 1" + Environment.NewLine, Output);
            Assert.Contains("Form sent successfully!", Output);
            Assert.Equal("/process", Assert.Single(server.Requests).Path);
            Assert.Contains("Steam name: ", Output);
            Assert.Contains(string.Join(Environment.NewLine, "Root", "Child", "Grandchild", "Other"), Output);
            Assert.DoesNotContain("Among the children", Output);
            Assert.NotEqual(Vector3.zero, GameObject.Find("BezierTest/Agent").transform.position);
            // After Space, Shown is inactive and GameObject.Find returns null, while Hidden is now
            // active and found.
            Assert.False(GameObject.Find("ToggleActiveOnKey/Shown") != null);
            Assert.True(GameObject.Find("ToggleActiveOnKey/Hidden") != null);
        }
}
}
