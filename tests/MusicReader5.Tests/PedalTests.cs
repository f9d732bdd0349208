// Tests of the foot pedals: AlteLorDirect and MyAlteLorCallback over the simulated pedal SDK, FootPedal's actions, the key block time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using COMMON.FUNCTION;
using Microsoft.Xna.Framework.Input;
using MusicReader_Common.COMMON.UTILS;
using Newtonsoft.Json.Linq;
using Xunit;
using AlteLorSimulator = JavaSdk.Altelor.AlteLorSimulator;

namespace MusicReader5.Tests
{
    /// <summary>
    /// Each test gets a new instance, so the constructor below runs before every test and resets
    /// the pedal environment, the pedal count and the main thread's queue.
    /// </summary>
    public class PedalTests : IClassFixture<DisplayFixture>
    {
        /// <summary>
        /// Each address belongs to one of the two pedal types named in the environment variable
        /// below, and tests match the ids reported by scans and connections against them.
        /// </summary>
        const string PedalMac = "00:11:22:33:44:55", OtherMac = "66:77:88:99:AA:BB";

        public PedalTests()
        {
            // The simulator reports one pedal per entry, given as type=address=name and joined by
            // ';'. The scan test expects exactly these two, so adding an entry breaks its length
            // check.
            Environment.SetEnvironmentVariable("MUSICREADER_PEDALS", "BT200=" + PedalMac + "=Test Pedal;PED=" + OtherMac + "=Other");
            // The button-to-action mapping depends on this count. One test raises it to 4, so it
            // is put back to 2 here before each test.
            Settings.setInt(Settings.pedals_count_int, 2);
            // Clearing under the lock drops actions left by earlier tests before any frame can run
            // them.
            held(() => queue().Clear());
        }

        /// <summary>Runs a test while the game loop waits between frames (it takes sqlLock for each), so the test alone runs the main thread's queue.</summary>
        static void held(Action test)
        {
            // While this lock is held the game loop cannot start a frame, so actions queued by the
            // test stay in the queue for the assertions to inspect.
            lock (MusicReader5_DB.DatabaseActionScheduler.sqlLock())
                test();
        }

        /// <summary>The main thread's pending actions (MainThreadScheduler's queue).</summary>
        static List<Action> queue() => (List<Action>)typeof(MainThreadScheduler).GetField("pendingActions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>Reads on the main thread, where the pedal SDK reports what its scan finds.</summary>
        static string onMain(Func<string> read)
        {
            string result = null;
            var done = new ManualResetEventSlim();
            // result is written before done.Set(), so the waiting thread reads the value the main
            // thread produced.
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => { result = read(); done.Set(); });
            // If the main looper is not running, the assertion fails after 10 seconds instead of
            // hanging the test.
            Assert.True(done.Wait(10000), "the main thread runs");
            return result;
        }

        /// <summary>
        /// Turns each JSON entry into "id name type", for example "&lt;address&gt; Test Pedal
        /// BT200". The strings are sorted so the comparison does not depend on the order of the
        /// reply.
        /// </summary>
        static string[] devices(string json) => JArray.Parse(json).Select(d => d["id"] + " " + d["name"] + " " + d["type"]).OrderBy(s => s).ToArray();

        /// <summary>Presses a pedal button and runs the main thread once: FootPedal queues the button's action.</summary>
        static Action press(int button)
        {
            // Clearing first means the single matching action below can only come from this press.
            queue().Clear();
            // The simulator reports 1 for a press while a pedal is connected and 0 once it has
            // been disconnected, as the disconnect steps check.
            Assert.Equal(1, AlteLorSimulator.press(button));
            // Runs one pass of the main thread's work, which handles the pedal event and queues
            // the button's action.
            MainThreadScheduler.runAction();
            // Only named actions from Actions.all count, so other queued work is ignored.
            // Assert.Single fails if the press queued no named action or more than one.
            return Assert.Single(queue().Where(a => Actions.all.Any(named => named.action == a)));
        }

        [Fact]
        public void ScanConnectPressDisconnect()
        {
            AlteLorDirect altelor = AlteLorDirect.getInstance();
            // Discovery is asynchronous and reported on the main thread, which is why the wait
            // below reads through onMain.
            altelor.startScan();
            // Each type's scan starts before any finds a pedal, so none clears what another found.
            TestHome.waitUntil(() => devices(onMain(altelor.getDiscoveredAlteLors)).Length == 2, 10, "the scan finds both pedals");
            // Once the wait has seen two entries, a direct read must list both pedals with their
            // names and types.
            Assert.Equal(new[] { PedalMac + " Test Pedal BT200", OtherMac + " Other PED" }, devices(altelor.getDiscoveredAlteLors()));
            // The presses must run under the lock, or the game loop could drain their actions
            // before press() finds them.
            held(() => connectPressDisconnect(altelor));
        }

        static void connectPressDisconnect(AlteLorDirect altelor)
        {

            // Connecting moves the pedal from the discovered list to the connected list, records
            // it in devicesList under its type, and saves it as type=address.
            altelor.connectToAlteLor(PedalMac, "Test Pedal");
            Assert.Equal(new[] { PedalMac + " Test Pedal BT200" }, devices(altelor.getConnectedAlteLors()));
            Assert.Equal(new[] { OtherMac + " Other PED" }, devices(altelor.getDiscoveredAlteLors()));
            Assert.Equal(PedalMac, AlteLorDirect.devicesList["BT200"]);
            // This saved entry lets init() reconnect the pedal on the next start, which
            // SavedPedalConnectsAtStart relies on.
            Assert.Contains("BT200=" + PedalMac, Settings.getStringArray(AlteLorDirect.pedals_saved_string_array, null));

            // With a pedal count of 2, buttons 3 and 4 both turn to the next page, 1 turns back
            // and 6 does a full page turn.
            Assert.Same(Actions.PageNext.action, press(3));
            Assert.Same(Actions.PagePrevious.action, press(1));
            Assert.Same(Actions.PageNext.action, press(4));
            Assert.Same(Actions.PageNextFullTurn.action, press(6));
            // The count is read at press time: with 4 pedals, button 2 goes to the first page and
            // button 4 now goes to the last page instead of the next one.
            Settings.setInt(Settings.pedals_count_int, 4);
            Assert.Same(Actions.PageFirst.action, press(2));
            Assert.Same(Actions.PageLast.action, press(4));

            // Disconnecting undoes every step of the connect: the connected list, devicesList and
            // the saved entry. Afterwards presses reach no pedal.
            altelor.disconnectAlteLor(PedalMac, "Test Pedal");
            Assert.Equal("[]", altelor.getConnectedAlteLors());
            Assert.False(AlteLorDirect.devicesList.ContainsKey("BT200"));
            Assert.DoesNotContain("BT200=" + PedalMac, Settings.getStringArray(AlteLorDirect.pedals_saved_string_array, null));
            Assert.Equal(0, AlteLorSimulator.press(3));
            altelor.stopScan();
        }

        [Fact]
        public void SavedPedalConnectsAtStart()
        {
            // Only the PED pedal is saved, so init() must connect that pedal alone.
            Settings.setStringArray(AlteLorDirect.pedals_saved_string_array, new[] { "PED=" + OtherMac });
            // Emptying devicesList makes the assertion below prove that init() rebuilt it from the
            // saved setting.
            AlteLorDirect.devicesList.Clear();
            AlteLorDirect.init();
            Assert.Equal(OtherMac, AlteLorDirect.devicesList["PED"]);
            TestHome.waitUntil(() => onMain(AlteLorDirect.getInstance().getConnectedAlteLors) != "[]", 10, "the saved pedal connects");
            Assert.Equal(new[] { OtherMac + " Other PED" }, devices(AlteLorDirect.getInstance().getConnectedAlteLors()));
            // Button 3 gives the next page on the PED pedal as well, because the count is still 2
            // from the constructor.
            held(() => Assert.Same(Actions.PageNext.action, press(3)));
            // Disconnecting leaves no connected pedal behind for later tests.
            AlteLorDirect.getInstance().disconnectAlteLor(OtherMac, "Other");
            Assert.Equal("[]", AlteLorDirect.getInstance().getConnectedAlteLors());
        }

        [Fact]
        public void KeyWithinBlockTimeIsIgnored()
        {
            DisplayFixture.settle();
            held(() =>
            {
                // Keys arriving within 500 ms of the last accepted key are dropped.
                Settings.setInt(Settings.pedals_block_time_int, 500);
                MainInterfaceScene scene = MainInterfaceScene.sharedInstance;
                // The page actions the keys queued (the app may queue other work meanwhile).
                Action[] key(Keys k)
                {
                    // The queue is not cleared between calls, so each returned array holds every
                    // page action queued so far in this test.
                    scene.KeyPressed(k);
                    scene.KeyReleased(k);
                    return queue().Where(a => a == Actions.PageNext.action || a == Actions.PagePrevious.action).ToArray();
                }

                // Waiting longer than the block time makes sure the first key counts even if an
                // earlier key was accepted just before.
                Thread.Sleep(600);
                Assert.Equal(new[] { Actions.PageNext.action }, key(Keys.PageDown));
                // PageUp comes inside the 500 ms after PageDown, so it is dropped and the array
                // still holds only the earlier PageNext.
                Assert.Equal(new[] { Actions.PageNext.action }, key(Keys.PageUp));
                Thread.Sleep(600);
                // After another 600 ms PageUp is accepted, and its PagePrevious is added after the
                // earlier PageNext.
                Assert.Equal(new[] { Actions.PageNext.action, Actions.PagePrevious.action }, key(Keys.PageUp));
            });
        }
    }
}
