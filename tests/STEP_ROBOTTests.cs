/*
 * Runs STEP_ROBOT against a StepController through a ModbusRecorder and checks the values the
 * robot leaves in the controller's Out slots, while tests set In slots as the controller's
 * feedback. StepFixture starts all three once for the class. The test constructor then puts the
 * robot back to a stopped state at (0, 0, 0) with the usual reset point and marks where this
 * test's recorded writes begin. Triggers reads command codes from the recorder, and Target decodes
 * slots 8 to 13 as floats. Coordinates go out added to the reset point and divided by 10: x 500
 * from 0 is sent as (1000 + 500) / 10 = 150.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Galrovo.MotionMidware;
using Galrovo.Stubs;
using Xunit;

namespace Galrovo.Tests
{
    /// <summary>
    /// The one stand-in controller and the one STEP_ROBOT of the process, started once.
    /// </summary>
    public class StepFixture : IDisposable
    {
        /// <summary>
        /// Built first so its port exists before the recorder is pointed at it.
        /// </summary>
        public StepController Controller = new StepController();
        public ModbusRecorder Recorder;
        public STEP_ROBOT Robot;

        public StepFixture()
        {
            // Each flag pulse holds a pool thread for a second; the input poll holds one for good.
            ThreadPool.SetMinThreads(32, 32);
            Recorder = new ModbusRecorder(Controller.Port);
            Environment.SetEnvironmentVariable("STEP_ROBOT_IP", "127.0.0.1");
            // The robot is given the recorder's port, not the controller's, so every frame it
            // sends passes through the recorder.
            Environment.SetEnvironmentVariable("STEP_ROBOT_PORT", Recorder.Port.ToString());
            // GetRobot and Start run once here and every test shares this robot, which is why the
            // test constructor resets its state instead of building a new one.
            Robot = STEP_ROBOT.GetRobot(1);
            Robot.Start(Cfg(1000, 2000, 3000, 10, 20, 30));
        }

        /// <summary>
        /// Start needs all six ResetPos keys; the missing-key test shows one absent key throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, object> Cfg(int x, int y, int z, int rx, int ry, int rz)
        {
            return new Dictionary<string, object>
            {
                { "ResetPosX", x }, { "ResetPosY", y }, { "ResetPosZ", z },
                { "ResetPosRX", rx }, { "ResetPosRY", ry }, { "ResetPosRZ", rz },
            };
        }

        public void Dispose()
        {
            Recorder.Dispose();
            Controller.Dispose();
        }
    }

    /// <summary>
    /// STEP_ROBOT through STEPSDK against the stand-in controller. Each test starts from a
    /// stopped robot at (0, 0, 0) with the reset point (1000, 2000, 3000, 10, 20, 30).
    /// </summary>
    public class STEP_ROBOTTests : IClassFixture<StepFixture>
    {
        private StepController myCtrl;
        private ModbusRecorder myRec;
        private STEP_ROBOT myRobot;
        private int myMark;

        /// <summary>
        /// xUnit builds this class for each test, so these steps run before each one. In[2] = 1
        /// raises controller flag 0, which later tests treat as enabled, and In[0] and In[1] drop
        /// any feedback a previous test left.
        /// </summary>
        public STEP_ROBOTTests(StepFixture fixture)
        {
            myCtrl = fixture.Controller;
            myRec = fixture.Recorder;
            myRobot = fixture.Robot;
            myCtrl.In[0] = 0;
            myCtrl.In[1] = 0;
            myCtrl.In[2] = 1;
            // Tests change the reset point, so it is restored here. Stop and SetPos then clear the
            // tracked positions so every move starts from (0, 0, 0).
            myRobot.SetResetPos(Pos(1000, 2000, 3000, 10, 20, 30));
            myRobot.Stop(AxisType._ALL);
            myRobot.SetPos(new Coord());
            // Writes recorded before this count belong to earlier tests and to the fixture;
            // Triggers skips them.
            myMark = myRec.Writes.Count;
        }

        private static Coord Pos(int x, int y, int z, int rx = 0, int ry = 0, int rz = 0)
        {
            return new Coord { x = x, y = y, z = z, rx = rx, ry = ry, rz = rz };
        }

        /// <summary>
        /// The command codes written since the test began, repeats and 0 left out.
        /// </summary>
        private int[] Triggers()
        {
            List<int> codes = new List<int>();
            foreach (int[] block in myRec.Writes.Skip(myMark))
            {
                // Only a change of code is kept, and a 0 between two equal codes does not split
                // them: first values 1, 1, 0, 1 give [1], while 10, 12, 11 give all three.
                if (block[0] != 0 && (codes.Count == 0 || codes[codes.Count - 1] != block[0]))
                {
                    codes.Add(block[0]);
                }
            }
            return codes.ToArray();
        }

        private int[] Slots(int first, int count)
        {
            return myCtrl.Out.Skip(first).Take(count).ToArray();
        }

        /// <summary>
        /// Reinterprets the slot's int bits as a float, the form in which targets and arc values
        /// are sent.
        /// </summary>
        private float Float(int slot)
        {
            return BitConverter.Int32BitsToSingle(myCtrl.Out[slot]);
        }

        private float[] Target()
        {
            // Slots 8 to 13 hold x, y, z, rx, ry and rz.
            return Enumerable.Range(8, 6).Select(Float).ToArray();
        }

        private static bool Bit(int value, int index)
        {
            return (value >> index & 1) != 0;
        }

        [Fact]
        public void Start_ConnectsRaisesFlag0AndKeepsTheResetPoint()
        {
            // Start runs again with a zero reset point, so the following move goes out as 100 / 10
            // = 10 with no offset.
            myRobot.Start(StepFixture.Cfg(0, 0, 0, 0, 0, 0));

            Assert.True(myRobot.IsOnline());
            // Flag 0 shows in the third value of a recorded block, which is slot 2 of the written
            // output.
            Assert.Contains(myRec.Writes.Skip(myMark), block => Bit(block[2], 0));
            myRobot.Mov(CoordType.MT_X, Pos(100, 0, 0), 50);
            Assert.Equal(new float[] { 10, 0, 0, 0, 0, 0 }, Target());
            Assert.True(myRobot.MovIsDone(CoordType.MT_X));
            Assert.True(myRobot.LoadPara());
            Assert.True(myRobot.IsOnline());
        }

        [Fact]
        public void Start_StopsAtAMissingResetPosKey()
        {
            Dictionary<string, object> cfg = StepFixture.Cfg(0, 0, 0, 0, 0, 0);
            cfg.Remove("ResetPosRZ");

            Assert.Throws<KeyNotFoundException>(() => myRobot.Start(cfg));
        }

        [Fact]
        public void Mov_SendsTheTargetFromTheResetPointAndCompletesTheHandshake()
        {
            // Each coordinate goes out as (reset + target) / 10: x as (1000 + 500) / 10 = 150 and
            // rx as (10 + 100) / 10 = 11.
            Assert.True(myRobot.Mov(CoordType.MT_XYZ, Pos(500, 600, 700, 100, 200, 300), 80));

            Assert.Equal(new[] { 1 }, Triggers());
            Assert.Equal(new float[] { 150, 260, 370, 11, 22, 33 }, Target());
            // Slots 4 to 7 read 1, 0, 80, 80; the speed 80 shows in both 6 and 7, which the
            // faster-than-150 test tells apart.
            Assert.Equal(new[] { 1, 0, 80, 80 }, Slots(4, 4));
            // When Mov returns, the trigger slot is back at 0 and In[1] holds the controller's 1,
            // which the robot has not yet answered.
            Assert.Equal(0, myCtrl.Out[0]);
            Assert.Equal(1, myCtrl.In[1]);
            myCtrl.In[1] = 0;
            Assert.False(myRobot.MovIsDone(CoordType.MT_XYZ));
            myCtrl.In[1] = 1;
            // JogIsDone, asked about X after a three-axis move, completes the same handshake by
            // clearing both In[1] and Out[1].
            Assert.True(myRobot.JogIsDone(AxisType._X));
            Assert.Equal(new[] { 0, 0 }, new[] { myCtrl.In[1], myCtrl.Out[1] });
            Coord pos = new Coord();
            // GetPos returns the requested coordinates, not the scaled values that were sent.
            Assert.True(myRobot.GetPos(ref pos));
            Assert.Equal((500, 600, 700, 100), (pos.x, pos.y, pos.z, pos.rx));

            Assert.True(myRobot.Mov(CoordType.MT_X, Pos(800, 0, 0, 100, 200, 300), 80));
            Assert.Equal(new float[] { 180, 260, 370 }, Target().Take(3)); // 300 more after 500 travelled
            Assert.True(myRobot.MovIsDone(CoordType.MT_X));
        }

        [Fact]
        public void SetPosAndSetResetPos_MoveTheReferencePoints()
        {
            myRobot.SetPos(Pos(100, 100, 100));
            myRobot.SetResetPos(Pos(0, 0, 0));

            // With the position at 100 and the reset at 0, x goes out as (0 + 600 - 100) / 10 =
            // 50, and y and z, already at their targets, go out as 0.
            Assert.True(myRobot.Mov(CoordType.MT_XYZ, Pos(600, 100, 100), 50));

            Assert.Equal(new float[] { 50, 0, 0, 0, 0, 0 }, Target());
            Assert.True(myRobot.MovIsDone(CoordType.MT_XYZ));
        }

        [Fact]
        public void Mov_FasterThan150SendsWeldingProcess20()
        {
            Assert.True(myRobot.Mov(CoordType.MT_X, Pos(100, 0, 0), 200));

            // Above 150 the speed 200 still goes to slot 6, but slot 7 takes 20 instead of the
            // speed, where the 80 of the first Mov test filled both.
            Assert.Equal(new[] { 200, 20 }, Slots(6, 2));
            Assert.True(myRobot.MovIsDone(CoordType.MT_X));
        }

        [Fact]
        public void Jog_MovesOneAxisAndReturnsWhenTheMoveIsFinished()
        {
            Assert.True(myRobot.Jog(AxisType._Y, 300, 50));

            Assert.Equal(new[] { 1 }, Triggers());
            // Only Y moves: (2000 + 300) / 10 = 230, while the other axes go out as the reset
            // point over 10.
            Assert.Equal(new float[] { 100, 230, 300, 1, 2, 3 }, Target());
            // Jog waits for the move and completes the handshake itself, so In[1] is already 0.
            Assert.Equal(0, myCtrl.In[1]);
            Coord pos = new Coord();
            myRobot.GetPos(ref pos);
            Assert.Equal(300, pos.y);

            Assert.True(myRobot.Mov(CoordType.MT_Y, Pos(0, 500, 0), 50));
            Assert.Equal(250f, Float(9)); // 200 more after the jog's 300
        }

        [Fact]
        public void WeldingMoves_SingleModeSendTheirTypeAndValues()
        {
            // Weave sends type 1 in slot 5 and its four values in slots 14 to 17; x is (1000 +
            // 100) / 10 = 110.
            Assert.True(myRobot.MovWeave(Pos(100, 0, 0), 11, 12, 13, 14));
            Assert.Equal(1, myCtrl.Out[5]);
            Assert.Equal(new[] { 11, 12, 13, 14 }, Slots(14, 4));
            Assert.Equal(110f, Float(8));

            Assert.True(myRobot.MovRec(Pos(200, 0, 0), 21, 22, 23, 24));
            // Rec sends type 2, puts its second value, 22, in both slots 6 and 7, and puts its
            // four values in 18 to 21.
            Assert.Equal(new[] { 2, 22, 22 }, Slots(5, 3));
            Assert.Equal(new[] { 21, 22, 23, 24 }, Slots(18, 4));
            Assert.Equal(120f, Float(8));

            Assert.True(myRobot.MovStack(Pos(300, 0, 0), 31, 32, 33, 34, 35, 36, 37, 38, 39, 40));
            Assert.Equal(3, myCtrl.Out[5]);
            // Stack sends type 3 with its ten values in slots 22 to 31.
            Assert.Equal(Enumerable.Range(31, 10), Slots(22, 10));
            Assert.Equal(130f, Float(8));

            // Each of the three moves sends trigger 1, and Triggers folds the repeats into one
            // entry.
            Assert.Equal(new[] { 1 }, Triggers());
            Assert.True(myRobot.MovIsDone(CoordType.MT_XYZ));
        }

        [Fact]
        public void WeldingMoves_ContinuousModeGoAsTrigger12()
        {
            // In continuous mode the three welding moves go out as trigger 12, after the mode's
            // own 10.
            myRobot.CM_ModeOn(true);

            Assert.True(myRobot.MovWeave(Pos(100, 0, 0), 11, 12, 13, 14));
            Assert.True(myRobot.MovRec(Pos(200, 0, 0), 21, 22, 23, 24));
            Assert.True(myRobot.MovStack(Pos(300, 0, 0), 31, 32, 33, 34, 35, 36, 37, 38, 39, 40));

            Assert.Equal(new[] { 10, 12 }, Triggers());
            Assert.Equal(3, myCtrl.Out[5]);
            // In[4] holds 130, the last target's x as a float, and In[1] is 0 afterwards.
            Assert.Equal(130f, BitConverter.Int32BitsToSingle(myCtrl.In[4]));
            Assert.Equal(0, myCtrl.In[1]);
            myRobot.CM_ModeOn(false);
            Assert.True(myRobot.CM_IsDone());
        }

        [Fact]
        public void ContinuousMode_SendsModeMovesAndArcAsHandshakes()
        {
            Assert.True(myRobot.CM_ModeOn(true));
            Assert.True(myRobot.Mov(CoordType.MT_X, Pos(100, 0, 0), 50));
            Assert.True(myRobot.MovIsDone(CoordType.MT_X));
            Assert.True(myRobot.FireOn(true, 100, 200, 18.5f, 150f));
            // The arc values reach slots 33 to 36 as in single mode, but the switching goes out as
            // triggers.
            Assert.Equal(new[] { 100, 200 }, Slots(33, 2));
            Assert.Equal((18.5f, 150f), (Float(35), Float(36)));
            Assert.True(myRobot.FireOn(false, 100, 200, 18.5f, 150f));
            // CM_IsDone stays false while the mode is still on.
            Assert.False(myRobot.CM_IsDone());

            Assert.True(myRobot.CM_ModeOn(false));

            // The five codes line up with the five sending calls in order: mode on 10, the move
            // 12, arc on 11, arc off 13, mode off 20.
            Assert.Equal(new[] { 10, 12, 11, 13, 20 }, Triggers());
            Assert.True(myRobot.CM_IsDone());
            Assert.Equal(new[] { 0, 0 }, new[] { myCtrl.In[1], myCtrl.Out[1] });
            Assert.True(myRobot.CM_Clear());
            // CM_Clear zeroes every Out slot, not only those used by continuous mode.
            Assert.All(myCtrl.Out, v => Assert.Equal(0, v));
        }

        [Fact]
        public void FireOn_SingleModeWritesTheArcSlotsAtOnce()
        {
            // Single mode writes 1 and the arc values straight into slots 32 to 36 and sends no
            // trigger; FireOn(false) puts slot 32 back to 0.
            Assert.True(myRobot.FireOn(true, 100, 200, 18.5f, 150f));

            Assert.Equal(new[] { 1, 100, 200 }, Slots(32, 3));
            Assert.Equal((18.5f, 150f), (Float(35), Float(36)));
            Assert.Empty(Triggers());
            Assert.True(myRobot.FireOn(false, 0, 0, 0, 0));
            Assert.Equal(0, myCtrl.Out[32]);
        }

        [Fact]
        public void Reset_RaisesFlag11AndResetIsDoneWaitsForFlag19()
        {
            // Rotations 1, 2, 3 are set so the check after the reset can show that only x, y and z
            // are zeroed.
            myRobot.SetPos(Pos(100, 200, 300, 1, 2, 3));

            Assert.True(myRobot.Reset());
            Assert.True(Bit(myCtrl.Out[2], 11));
            // ResetIsDone looks at flag 19 of In[2]: while it is cleared the answer is false; once
            // it is set the answer is true and flag 11 is lowered again.
            myCtrl.In[2] &= ~(1 << 19);
            Assert.False(myRobot.ResetIsDone());
            myCtrl.In[2] |= 1 << 19;
            Assert.True(myRobot.ResetIsDone());

            Assert.False(Bit(myCtrl.Out[2], 11));
            Coord pos = new Coord();
            myRobot.GetPos(ref pos);
            Assert.Equal((0, 0, 0, 1, 2, 3), (pos.x, pos.y, pos.z, pos.rx, pos.ry, pos.rz));
        }

        [Fact]
        public void Stop_RaisesFlag1WaitsForFlag5AndClearsTheTrackedPositions()
        {
            // A finished move to 500 gives the robot a tracked x of 500 for Stop to clear.
            myRobot.Mov(CoordType.MT_X, Pos(500, 0, 0), 50);
            myRobot.MovIsDone(CoordType.MT_X);

            Assert.True(myRobot.Stop(AxisType._ALL));

            Assert.True(Bit(myCtrl.Out[2], 1));
            // Bit 5 of In[2], the controller's answer that Stop waits for, is set once Stop
            // returns.
            Assert.True(Bit(myCtrl.In[2], 5));
            Coord pos = new Coord();
            myRobot.GetPos(ref pos);
            Assert.Equal(0, pos.x);
            myRobot.Mov(CoordType.MT_X, Pos(500, 0, 0), 50);
            Assert.Equal(150f, Float(8)); // not 200: the 500 travelled was cleared
            Assert.True(myRobot.MovIsDone(CoordType.MT_X));
        }

        [Fact]
        public void Clean_SendsTrigger14()
        {
            // Clean sends the single trigger 14 and returns with the trigger slot back at 0.
            Assert.True(myRobot.Clean(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17));

            Assert.Equal(new[] { 14 }, Triggers());
            Assert.Equal(0, myCtrl.Out[0]);
        }

        [Fact]
        public void InputsAndOutputs_ReachTheirSlots()
        {
            Assert.True(myRobot.SensorShieldOn(true));
            // SensorShieldOn uses bit 15 of slot 3 and SetFlages(6) uses bit 6 of slot 2; both are
            // switched off again so later tests start with those bits off.
            Assert.True(Bit(myCtrl.Out[3], 15));
            Assert.True(myRobot.SetFlages(6, true));
            Assert.True(Bit(myCtrl.Out[2], 6));
            myRobot.SensorShieldOn(false);
            myRobot.SetFlages(6, false);

            bool sta = false;
            // In[3] holds the buttons, one bit per InputType value.
            myCtrl.In[3] = 1 << (int)InputType._BTN_START;
            myRobot.ReadInput(InputType._BTN_START, ref sta);
            Assert.True(sta);
            myRobot.ReadInput(InputType._BTN_STOP, ref sta);
            Assert.False(sta);
            myCtrl.In[3] = 0;

            // GetAbsPos multiplies each float by 10 and drops the fraction rather than rounding:
            // 125.07 gives 1250, not 1251.
            float[] basePos = { 125.07f, -20.5f, 300f, 45.05f, 0f, -90f };
            for (int i = 0; i < 6; i++)
            {
                myCtrl.In[4 + i] = BitConverter.SingleToInt32Bits(basePos[i]);
            }
            Coord pos = new Coord();
            Assert.True(myRobot.GetAbsPos(ref pos));
            Assert.Equal((1250, -205, 3000, 450, 0, -900), (pos.x, pos.y, pos.z, pos.rx, pos.ry, pos.rz));
        }

        [Fact]
        public void HandshakeHelpers_AnswerTheController()
        {
            myRobot.ClearFault();
            Assert.True(Bit(myRec.Writes.Last()[2], 3));
            // Bits 0 and 3 of slot 2 (mask 0b1001) are pulses; the loop waits up to 4 seconds for
            // both to fall.
            for (int i = 0; i < 40 && (myCtrl.Out[2] & 0b1001) != 0; i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(Bit(myCtrl.Out[2], 3)); // the pulse falls after a second
            myRobot.FlagStart();
            Assert.True(Bit(myRec.Writes.Last()[2], 0));

            // ReceiptSignal reads bit 20 of In[2].
            Assert.False(myRobot.ReceiptSignal());
            myCtrl.In[2] |= 1 << 20;
            Assert.True(myRobot.ReceiptSignal());

            // Arrive is true once In[0] is nonzero, and answering it raises flag 8 of slot 2.
            Assert.False(myRobot.Arrive());
            myCtrl.In[0] = 1;
            Assert.True(myRobot.Arrive());
            Assert.True(Bit(myCtrl.Out[2], 8));
            myCtrl.In[0] = 0;

            myCtrl.In[1] = 7;
            // GetTrigger(7, 7) matches the 7 in In[1] and clears In[1] and Out[1], so it fails
            // when called again.
            Assert.True(myRobot.GetTrigger(7, 7));
            Assert.Equal(new[] { 0, 0 }, new[] { myCtrl.In[1], myCtrl.Out[1] });
            Assert.False(myRobot.GetTrigger(7, 7));

            // Between them, ReadSDK and WriteSDK add exactly one block that starts at address 0,
            // the only kind the recorder keeps.
            int count = myRec.Writes.Count;
            myRobot.ReadSDK();
            myRobot.WriteSDK();
            Assert.Equal(count + 1, myRec.Writes.Count);
        }

        [Fact]
        public async Task HandshakeWaits_EndOnStopWaitingOrADisabledController()
        {
            myCtrl.In[0] = 9; // a feedback that never clears
            // Called ahead of Mov, SETStopWaiting still ends Mov's wait on the feedback, so Mov
            // returns false before any trigger is sent.
            myRobot.SETStopWaiting();
            Assert.False(myRobot.Mov(CoordType.MT_X, Pos(100, 0, 0), 50));
            Assert.Empty(Triggers());
            Coord pos = new Coord();
            myRobot.GetPos(ref pos);
            Assert.Equal(0, pos.x); // the target was never sent

            myRobot.Stop(AxisType._ALL);
            myCtrl.In[0] = 9;
            myCtrl.In[2] = 0; // flag 0 off: disabled
            Assert.False(myRobot.Mov(CoordType.MT_X, Pos(100, 0, 0), 50));
            Assert.Empty(Triggers());

            myRobot.Stop(AxisType._ALL);
            Thread.Sleep(1500); // the flag pulses' writes, which would clear the feedback, are over
            myCtrl.In[0] = 9;
            myCtrl.In[2] = 1;
            // Mov runs on the pool so the test can drop the enable flag while Mov is waiting; the
            // 200 ms sleep gives Mov time to reach its wait.
            Task<bool> mov = Task.Run(() => myRobot.Mov(CoordType.MT_X, Pos(100, 0, 0), 50));
            Thread.Sleep(200);
            myCtrl.In[2] = 0; // enable drops during the wait
            // The 5-second delay bounds the wait: Mov must finish first, returning false with x
            // still 0.
            Assert.Same(mov, await Task.WhenAny(mov, Task.Delay(5000)));
            Assert.False(await mov);
            myRobot.GetPos(ref pos);
            Assert.Equal(0, pos.x);
        }

        [Fact]
        public void UnscaledHelpers_SendCoordinatesAsGiven()
        {
            // MovRec1 sends its coordinates as given, without the reset point or the division by
            // 10, with type 2 and flag 8 of slot 2 raised.
            Assert.True(myRobot.MovRec1(Pos(1, 2, 3, 4, 5, 6), 21, 22, 23, 24));
            Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6 }, Target());
            Assert.Equal(2, myCtrl.Out[5]);
            Assert.True(Bit(myCtrl.Out[2], 8));

            Assert.True(myRobot.MovWeave1(Pos(7, 8, 9, 10, 11, 12), 11, 12, 13, 14));
            Assert.Equal(new float[] { 7, 8, 9, 10, 11, 12 }, Target());
            Assert.Equal(1, myCtrl.Out[5]);

            // MovStack1 differs from the other two: x goes out as (1000 + 100) / 10 = 110, with
            // the reset point in the other slots.
            Assert.True(myRobot.MovStack1(Pos(100, 0, 0), 31, 32, 33, 34, 35, 36, 37, 38, 39, 40));
            Assert.Equal(new float[] { 110, 200, 300, 1, 2, 3 }, Target());
            Assert.Equal(3, myCtrl.Out[5]);

            // The doubles also go out as given, as trigger 1.
            myRobot.SendMoveLineTrigger1(new double[] { 50, 60, 70, 1, 2, 3 }, 100, 1, 1);
            Assert.Equal(new float[] { 50, 60, 70, 1, 2, 3 }, Target());
            Assert.Equal(new[] { 1 }, Triggers());

            // x goes out as (1000 + 50 + 100) / 10 = 115.
            myRobot.Mov(CoordType.MT_X, Pos(100, 0, 0), 50);
            Assert.Equal(115f, Float(8)); // the 50 sent above counts as travelled
            Assert.True(myRobot.MovIsDone(CoordType.MT_X));
        }
    }
}
