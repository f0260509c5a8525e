using System;
using System.Collections.Generic;
using Galrovo.MotionMidware;
using Galrovo.Platform;
using Galrovo.Stubs;
using Xunit;

namespace Galrovo.Tests
{
    /// <summary>
    /// SM_3Axis against its own stand-in FX5U PLC.
    /// </summary>
    public class SM_3AxisTests : IDisposable
    {
        private Fx5uPlc myPlc = new Fx5uPlc();
        private SM_3Axis myAxis;

        /// <summary>
        /// Start gets the address and port of this test's PLC, so every test begins with myAxis
        /// online; the Log goes in by ref as the SM_3Axis constructor requires.
        /// </summary>
        public SM_3AxisTests()
        {
            Log log = new Log(0);
            myAxis = new SM_3Axis(ref log);
            myAxis.Start(new Dictionary<string, object> { { "ip", "127.0.0.1" }, { "port", myPlc.Port } });
        }

        public void Dispose()
        {
            myPlc.Dispose();
        }

        /// <summary>
        /// Only the pulse count, the distance and the two direction values vary. The other five
        /// keys carry fixed numbers so a test can find where each lands, as totalDis 500000 and
        /// resetSpeed 9 do in the SetPara test.
        /// </summary>
        private static Dictionary<string, object> Para(int pulses, int dis, int resetDir, int forward)
        {
            return new Dictionary<string, object>
            {
                { "singleCirclePulseNum", pulses }, { "singleCirceDis", dis }, { "resetDir", resetDir },
                { "resetDirIsForward", forward }, { "totalDis", 500000 }, { "resetPosCoord", 6 },
                { "jogSpeed", 7 }, { "leaveLmtStepDis", 8 }, { "resetSpeed", 9 },
            };
        }

        /// <summary>
        /// Joins two consecutive entries of myPlc.D, low word first, into one signed 32-bit value:
        /// a low word 0xFF9C with a high word 0xFFFF gives -100, as the Z jog in the LoadPara test
        /// expects.
        /// </summary>
        private int D(int addr)
        {
            return myPlc.D[addr] | myPlc.D[addr + 1] << 16;
        }

        /// <summary>
        /// Same pairing over myPlc.SD, which the GetPos test reads at 5502 as a pulse count.
        /// </summary>
        private int SD(int addr)
        {
            return myPlc.SD[addr] | myPlc.SD[addr + 1] << 16;
        }

        private static Coord At(int x, int y, int z)
        {
            return new Coord { x = x, y = y, z = z };
        }

        [Fact]
        public void Start_ConnectsToThePlc()
        {
            Log log = new Log(0);
            // A second SM_3Axis that never had Start called reports offline, while the started one
            // is online.
            Assert.False(new SM_3Axis(ref log).IsOnline());
            Assert.True(myAxis.IsOnline());
        }

        [Fact]
        public void SetPara_WritesNineDwords_GetParaReadsThemBack()
        {
            // The Y axis parameters fill nine 32-bit values from address 100 in steps of 2, so the
            // ninth, resetSpeed, lands at 100 + 8 × 2 = 116.
            Assert.True(myAxis.SetPara((int)AxisType._Y, Para(10000, 5000, 1, 0)));

            Assert.Equal(10000, D(100));
            Assert.Equal(5000, D(102));
            Assert.Equal(1, D(104));
            Assert.Equal(9, D(116));
            Dictionary<string, object> read = new Dictionary<string, object>();
            Assert.True(myAxis.GetPara((int)AxisType._Y, ref read));
            // GetPara hands the values back as strings, not ints.
            Assert.Equal("10000", read["singleCirclePulseNum"]);
            Assert.Equal("500000", read["totalDis"]);
            Assert.Equal("9", read["resetSpeed"]);
            // _ALL names no single axis, so GetPara refuses it.
            Assert.False(myAxis.GetPara((int)AxisType._ALL, ref read));
        }

        [Fact]
        public void LoadPara_TakesTheParametersFromThePlc()
        {
            myPlc.D[204] = 1; // Z: resetDir 1, resetDirIsForward 0 reverses the distance

            // LoadPara is called before the jog so the resetDir placed in the PLC is the one the
            // jog uses.
            Assert.True(myAxis.LoadPara());
            Assert.True(myAxis.Jog(AxisType._Z, 100, 10));

            Assert.Equal(-100, D(252));
        }

        [Fact]
        public void Jog_WritesSpeedAndDistanceAndTriggersTheAxis()
        {
            myAxis.SetPara((int)AxisType._X, Para(10000, 5000, 1, 1));

            // With resetDir and resetDirIsForward both 1 the distance keeps its sign: speed 20
            // lands at 50 and distance 1000 at 52.
            Assert.True(myAxis.Jog(AxisType._X, 1000, 20));

            Assert.Equal(20, D(50));
            Assert.Equal(1000, D(52));
            // 10000 pulses per 5000 of distance make 2 pulses per unit, so 1000 units give 2000 at
            // 5502.
            Assert.Equal(2000, SD(5502));
            Assert.True(myAxis.JogIsDone(AxisType._X));
            // Setting myPlc.M[2] makes JogIsDone report false for X.
            myPlc.M[2] = true;
            Assert.False(myAxis.JogIsDone(AxisType._X));
        }

        [Fact]
        public void Mov_SplitsDistancesAndSpeedsOverOneTwoAndThreeAxes()
        {
            // The factor raises the slower axes of a multi-axis move; the fastest axis keeps its
            // plain share of the speed.
            myAxis.SetSubMotorSpeedMag(0.5);
            myAxis.SetPos(At(1000, 0, 0));

            // A single-axis move gets the full speed, and its distance is measured from the kept
            // position: 2000 - 1000 = 1000.
            Assert.True(myAxis.Mov(CoordType.MT_X, At(2000, 0, 0), 50));
            Assert.Equal(50, D(50));
            Assert.Equal(1000, D(52));

            // From (2000, 0) the offsets are 3000 and 4000, a path of 5000. Speed 100 splits as
            // 100 × 3000 / 5000 = 60 for X and 80 for Y, and only X, the slower, is raised: 60 ×
            // 1.5 = 90.
            Assert.True(myAxis.Mov(CoordType.MT_XY, At(5000, 4000, 0), 100));
            Assert.Equal(90, D(50)); // 60 raised by the factor 0.5
            Assert.Equal(3000, D(52));
            Assert.Equal(80, D(150));
            Assert.Equal(4000, D(152));

            // Offsets (2000, 2000, 1000) make a path of 3000. X and Y each get 100 × 2000 / 3000,
            // truncated to 66, and Z gets 33, raised to 33 × 1.5 = 49.5 and truncated to 49, so
            // the share is cut to a whole number before the factor applies.
            Assert.True(myAxis.Mov(CoordType.MT_XYZ, At(7000, 6000, 1000), 100));
            Assert.Equal(66, D(50)); // X and Y tie for the largest speed: both unscaled
            Assert.Equal(66, D(150));
            Assert.Equal(49, D(250));
            Assert.Equal(1000, D(252));

            Assert.True(myAxis.MovIsDone(CoordType.MT_XYZ));
            // Setting myPlc.M[202] makes both three-axis checks report busy while the XY check
            // stays done.
            myPlc.M[202] = true;
            Assert.False(myAxis.MovIsDone(CoordType.MT_XYZ));
            Assert.False(myAxis.MovIsDone(CoordType.MT_XYZ_ABS));
            Assert.True(myAxis.MovIsDone(CoordType.MT_XY));
        }

        [Fact]
        public void Mov_LongOffsetsSplitTheSpeedWithoutOverflow()
        {
            // Squaring 60000 and 80000 gives 3.6e9 and 6.4e9, beyond the 32-bit int limit of about
            // 2.1e9, so the expected 3:4 shares come out only if the path length is not computed
            // in 32-bit ints.
            myAxis.SetPos(At(0, 0, 0));

            Assert.True(myAxis.Mov(CoordType.MT_XY, At(60000, 80000, 0), 100));

            // X's share of 60 arrives as 66 though SetSubMotorSpeedMag is not called in this test,
            // so a raising factor is already in force.
            Assert.Equal(66, D(50));
            Assert.Equal(80, D(150));

            Assert.True(myAxis.Mov(CoordType.MT_XY, At(60010, 180000, 0), 100));
            // 100 × 10 / 100000 is 0.01, which truncates to 0 before the floor of 1 applies.
            Assert.Equal(1, D(50)); // a short leg still runs, at speed 1
            Assert.Equal(10, D(52));
        }

        [Fact]
        public void GetPos_ReadsTheTargetBackFromThePulseCounters()
        {
            // All three axes get 10000 pulses per 5000 of distance, that is 2 pulses per unit.
            for (int axis = 0; axis < 3; axis++)
            {
                myAxis.SetPara(axis, Para(10000, 5000, 1, 1));
            }
            // The X counter starts at 123 before LoadPara, and the move adds to it rather than
            // replacing it.
            myPlc.SD[5502] = 123;
            Assert.True(myAxis.LoadPara());
            Assert.True(myAxis.SetPos(At(1000, 2000, 3000)));

            // X travels 3000 - 1000 = 2000 units, or 4000 pulses. GetPos must map the counters
            // back to the targets, including Y's move in the negative direction.
            Assert.True(myAxis.Mov(CoordType.MT_XYZ, At(3000, 1000, 3500), 100));

            Coord pos = new Coord();
            Assert.True(myAxis.GetPos(ref pos));
            Assert.Equal((3000, 1000, 3500), (pos.x, pos.y, pos.z));
            Assert.Equal(123 + 4000, SD(5502));
        }

        [Theory]
        [InlineData(1, 1, 1000)]
        [InlineData(0, 1, -1000)]
        [InlineData(1, 0, -1000)]
        [InlineData(0, 0, 1000)]
        public void DirectionRules_AJogAndItsReadBackAgreeInSign(int resetDir, int forward, int sent)
        {
            // The sent distance is +1000 when resetDir and resetDirIsForward agree and -1000 when
            // they differ, as the four rows show.
            myAxis.SetPara((int)AxisType._X, Para(10000, 5000, resetDir, forward));
            myAxis.SetPos(At(0, 0, 0));

            myAxis.Jog(AxisType._X, 1000, 10);

            Assert.Equal(sent, D(52));
            int pos = 0;
            // GetPos undoes the sign rule, so every row reads back +1000.
            Assert.True(myAxis.GetPos(AxisType._X, ref pos));
            Assert.Equal(1000, pos);

            Assert.True(myAxis.Mov(CoordType.MT_X, At(3000, 0, 0), 10));
            Assert.Equal(2 * sent, D(52)); // measured from where the jog went
        }

        [Fact]
        public void MotorRun_ZeroSpeedOrDistanceSendsNothing_BusyAxisRefuses()
        {
            // Zero speed and zero distance each return true yet leave both values at 0.
            Assert.True(myAxis.Jog(AxisType._X, 1000, 0));
            Assert.True(myAxis.Jog(AxisType._X, 0, 10));
            Assert.Equal(0, D(50));
            Assert.Equal(0, D(52));

            // With myPlc.M[2] set, Jog refuses and writes no distance.
            myPlc.M[2] = true;
            Assert.False(myAxis.Jog(AxisType._X, 1000, 10));
            Assert.Equal(0, D(52));
        }

        [Fact]
        public void CombinedMotion_QueuesPointsCountsRunsAndClears()
        {
            // Point 0 is the start: offsets are measured from it, and CM_GetNum does not count it.
            Assert.True(myAxis.CM_SetPos(0, At(100, 100, 100), 0));
            Assert.True(myAxis.CM_SetPos(1, At(400, 500, 100), 100));
            // Each point takes six 32-bit values, 12 words, from address 1000 + 12 × id. Point 1
            // at 1012 holds offsets 300, 400, 0 from point 0 and speeds 66, 80, 0, split from 100
            // over the 500-long path.
            Assert.Equal(new[] { 300, 400, 0, 66, 80, 0 }, new[] { D(1012), D(1014), D(1016), D(1018), D(1020), D(1022) });

            // Only z changes from point 1 (100 to 600), so point 2, at 1024, has 500 in its third
            // value at 1028.
            Assert.True(myAxis.CM_SetPosInc(At(400, 500, 600), 50));
            Assert.Equal(500, D(1028)); // point 2, offset from point 1
            int num = 0;
            Assert.True(myAxis.CM_GetNum(ref num));
            Assert.Equal(2, num);
            // CM_SetNum writes the count straight to address 998 without checking it against the
            // two points queued.
            Assert.True(myAxis.CM_SetNum(5));
            Assert.Equal(5, D(998));

            Assert.True(myAxis.CM_Run());
            // CM_Run sets myPlc.M[1000], and CM_IsDone reports done only once that bit is cleared
            // again.
            Assert.True(myPlc.M[1000]);
            Assert.False(myAxis.CM_IsDone());
            myPlc.M[1000] = false;
            Assert.True(myAxis.CM_IsDone());

            // CM_Clear zeroes the count at 998, after which id 1 is accepted again as the next
            // point.
            Assert.True(myAxis.CM_Clear());
            Assert.Equal(0, D(998));
            Assert.True(myAxis.CM_SetPos(1, At(400, 500, 600), 100));
        }

        [Fact]
        public void CombinedMotion_RefusesIdsOutOfSequenceOrAbove100()
        {
            myAxis.CM_SetPos(0, At(0, 0, 0), 0);
            // Ids must follow on without gaps: after point 0, id 2 is refused and nothing is
            // written at 1024, point 2's place.
            Assert.False(myAxis.CM_SetPos(2, At(10, 0, 0), 10));
            Assert.Equal(0, D(1024));

            // Ids 1 to 100 fill the table; 101 is refused.
            for (int id = 1; id <= 100; id++)
            {
                Assert.True(myAxis.CM_SetPos(id, At(id, 0, 0), 10));
            }
            Assert.False(myAxis.CM_SetPos(101, At(101, 0, 0), 10));
        }

        [Fact]
        public void Stop_ClearsTheBusyBitOrSetsTheGlobalStop()
        {
            // Y's busy bit is set so the single-axis Stop has something to clear.
            myPlc.M[102] = true;

            Assert.True(myAxis.Stop(AxisType._Y));
            Assert.False(myPlc.M[102]);
            // _ALL takes a different route from the single-axis stop, setting myPlc.M[1001]
            // instead of clearing a bit.
            Assert.True(myAxis.Stop(AxisType._ALL));
            Assert.True(myPlc.M[1001]);
        }

        [Fact]
        public void Reset_StartsHomingAndZeroesTheKeptPositions()
        {
            // The kept positions start at 1000 so that a move after Reset shows whether they were
            // zeroed.
            myAxis.SetPos(At(1000, 1000, 1000));

            Assert.True(myAxis.Reset());
            Assert.True(myPlc.M[1002]);
            Assert.False(myAxis.ResetIsDone());
            myPlc.M[1002] = false;
            Assert.True(myAxis.ResetIsDone());

            // From a zeroed X the move to 500 sends 500, where a kept 1000 would have sent -500.
            myAxis.Mov(CoordType.MT_X, At(500, 0, 0), 10);
            Assert.Equal(500, D(52));
        }

        [Fact]
        public void OutputsAndInputs_ReachTheirPlcBits()
        {
            // Four different outputs are switched on, and exactly entries 3, 9, 10 and 11 of
            // myPlc.Y end up set, 3 of them from WriteY.
            Assert.True(myAxis.FireOn(true, 0, 0, 0, 0));
            Assert.True(myAxis.SensorShieldOn(true));
            Assert.True(myAxis.PressingOn(true));
            Assert.True(myAxis.WriteY(3, Galrovo.Driver.BIT_STA.SET));
            Assert.Equal(new[] { 3, 9, 10, 11 }, Array.FindAll(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, i => myPlc.Y[i]));
            // FireOn(false) clears entry 9, so that entry follows FireOn.
            Assert.True(myAxis.FireOn(false, 0, 0, 0, 0));
            Assert.False(myPlc.Y[9]);

            Assert.True(myAxis.WriteM(500, true));
            Assert.True(myPlc.M[500]);
            bool sta = false;
            Assert.True(myAxis.ReadM(500, ref sta));
            Assert.True(sta);

            // ReadInput reads myPlc.X at the InputType value, and the stop button's entry stays
            // false.
            myPlc.X[(int)InputType._BTN_START] = true;
            myAxis.ReadInput(InputType._BTN_START, ref sta);
            Assert.True(sta);
            myAxis.ReadInput(InputType._BTN_STOP, ref sta);
            Assert.False(sta);
        }

        [Fact]
        public void ExeDev_PassesCallsAndResultsThrough()
        {
            // ExeDev forwards to the SM_3Axis it wraps: the Y move lands at 152, and the bit set
            // in myPlc.M[102] reaches MovIsDone.
            ExeDev dev = new ExeDev(myAxis);
            dev.SetPos(At(0, 0, 0));

            Assert.True(dev.Mov(CoordType.MT_Y, At(0, 700, 0), 30));
            Assert.Equal(700, D(152));
            myPlc.M[102] = true;
            Assert.False(dev.MovIsDone(CoordType.MT_Y));
        }
    }
}
