using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using ABB.Robotics.Controllers;
using ABB.Robotics.Controllers.Discovery;
using ABB.Robotics.Controllers.RapidDomain;
using Galrovo.MotionMidware;
using Xunit;

namespace Galrovo.Tests
{
    /// <summary>
    /// AbbRobot on the stand-in controller at 127.0.0.1, read back through the same PC SDK
    /// calls. Each test starts with the controller idle (g_move_type 0).
    /// </summary>
    public class AbbRobotTests
    {
        /// <summary>
        /// ControllerFactory keeps one controller per address for the whole process, so the data of
        /// earlier tests is still present when a test begins.
        /// </summary>
        private Controller myController;
        private AbbRobot myRobot = new AbbRobot();

        public AbbRobotTests()
        {
            NetworkScanner.AddRemoteController("127.0.0.1");
            NetworkScanner scanner = new NetworkScanner();
            scanner.Scan();
            myController = ControllerFactory.CreateFrom(scanner.Controllers.First(c => c.IPAddress.ToString() == "127.0.0.1"));
            // Clears any move type left by an earlier test; otherwise the robot would see a move
            // still running and refuse new ones.
            Set("g_move_type", "0");
            myRobot.Start(new Dictionary<string, object> { { "ip", "127.0.0.1" } });
        }

        private RapidData Data(string name)
        {
            return myController.Rapid.GetRapidData("T_ROB1", "Module1", name);
        }

        private string Get(string name)
        {
            // Data never written reads "0"; otherwise this is the text last stored.
            return Data(name).Value.ToString();
        }

        /// <summary>
        /// Writes a RAPID datum, as the RAPID program would.
        /// </summary>
        private void Set(string name, string text)
        {
            // Reading Value yields a text copy, FillFromString replaces that text verbatim, and
            // assigning Value stores it back, so Set("x", "12.7") makes Get("x") return "12.7".
            RapidData data = Data(name);
            IRapidData value = data.Value;
            value.FillFromString(text);
            data.Value = value;
        }

        private float Signal(string name)
        {
            return myController.IOSystem.GetSignal(name).Value;
        }

        private static Coord Pos(int x, int y, int z, int rx = 0, int ry = 0, int rz = 0)
        {
            return new Coord { x = x, y = y, z = z, rx = rx, ry = ry, rz = rz };
        }

        [Fact]
        public void Start_ConnectsToTheController()
        {
            AbbRobot robot = new AbbRobot();
            // Before Start the robot is offline and refuses a move.
            Assert.False(robot.IsOnline());
            Assert.False(robot.Mov(CoordType.MT_X, Pos(100, 0, 0), 10));

            robot.Start(new Dictionary<string, object> { { "ip", "127.0.0.1" } });

            Assert.True(robot.IsOnline());
        }

        [Fact]
        public void Mov_WritesTheLineRecordAndMoveType()
        {
            myRobot.SetPos(Pos(1000, 2000, 3000));

            // The record holds the offset from the tracked position: 1500 − 1000 = 500, 2000 −
            // 2000 = 0, 2500 − 3000 = −500, then the angles, the speed and a final 0.
            Assert.True(myRobot.Mov(CoordType.MT_XYZ, Pos(1500, 2000, 2500, 10, 20, 30), 100));
            Assert.Equal("[500,0,-500,10,20,30,100,0]", Get("g_line_para"));
            Assert.Equal("1", Get("g_move_type"));
            Assert.False(myRobot.MovIsDone(CoordType.MT_XYZ));
            // Refused because g_move_type is still 1, and no program has cleared it yet.
            Assert.False(myRobot.Mov(CoordType.MT_X, Pos(0, 0, 0, 10, 20, 30), 100)); // busy
            Set("g_move_type", "0");
            Assert.True(myRobot.MovIsDone(CoordType.MT_XYZ));

            Assert.True(myRobot.Mov(CoordType.MT_Y, Pos(0, 2300, 0, 10, 20, 30), 50));
            // MT_Y moves only Y, so from the tracked 2000 the offset is 2300 − 2000 = 300 and X
            // and Z are 0.
            Assert.Equal("[0,300,0,10,20,30,50,0]", Get("g_line_para"));
            Set("g_move_type", "0");
            Assert.True(myRobot.Mov(CoordType.MT_XYZ_ABS, Pos(1600, 2300, 2500, 10, 20, 30), 50));
            // The absolute variant still writes the offset from the tracked 1500 to 1600, with a
            // final 1 in place of 0.
            Assert.Equal("[100,0,0,10,20,30,50,1]", Get("g_line_para"));

            Set("g_move_type", "0");
            Assert.True(myRobot.Mov(CoordType.MT_XYZ, Pos(1600, 2300, 2500, 10, 20, 30), 70));
            // The target equals the tracked position, so Mov succeeds without writing a move type.
            Assert.Equal("0", Get("g_move_type")); // already there: nothing sent
            Coord pos = new Coord();
            Assert.True(myRobot.GetPos(ref pos));
            Assert.Equal((1600, 2300, 2500), (pos.x, pos.y, pos.z));
        }

        [Fact]
        public void Jog_WritesOneAxisDistance()
        {
            myRobot.SetPos(Pos(1000, 1000, 1000, 10, 20, 30));

            // A jog of −300 on Z leaves the tracked Z at 700.
            Assert.True(myRobot.Jog(AxisType._Z, -300, 50));

            Assert.Equal("[0,0,-300,10,20,30,50,0]", Get("g_line_para"));
            Assert.Equal("1", Get("g_move_type"));
            Assert.False(myRobot.JogIsDone(AxisType._Z));
            Set("g_move_type", "0");
            Assert.True(myRobot.JogIsDone(AxisType._Z));

            Assert.True(myRobot.Mov(CoordType.MT_Z, Pos(1000, 1000, 1000, 10, 20, 30), 50));
            // Returning Z to 1000 from the tracked 700 gives +300.
            Assert.Equal("[0,0,300,10,20,30,50,0]", Get("g_line_para")); // back up from the jog
        }

        [Fact]
        public void WeldingMoves_WriteTheirRecordsAndMoveTypes()
        {
            myRobot.SetPos(Pos(0, 0, 0, 1, 2, 3));

            Assert.True(myRobot.MovWeave(Pos(100, 0, 0, 4, 5, 6), 11, 12, 13, 14));
            Assert.Equal("[100,0,0,4,5,6,11,12,13,14]", Get("g_weave_para"));
            Assert.Equal("2", Get("g_move_type"));

            Assert.True(myRobot.MovRec(Pos(100, 200, 0, 7, 8, 9), 21, 22, 23, 24));
            // The last three values 4, 5, 6 are the angles of the preceding weave target, not of
            // this one.
            Assert.Equal("[0,200,0,7,8,9,21,22,23,24,4,5,6]", Get("g_rec_para"));
            Assert.Equal("3", Get("g_move_type"));

            Assert.True(myRobot.MovStack(Pos(100, 200, 300, 7, 8, 9), 31, 32, 33, 34, 35, 36, 1, 38, 39, 1));
            Assert.Equal("[0,0,300,7,8,9,31,32,33,34,35,36,1,38,39,7,8,9,1]", Get("g_stack_para"));
            Assert.Equal("4", Get("g_move_type"));
        }

        [Fact]
        public void CombinedMode_QueuesNodesAndRunsThem()
        {
            // Marks g_line_para so the check below shows that queued moves do not touch it.
            Set("g_line_para", "0");
            Assert.True(myRobot.CM_ModeOn(true));
            Assert.Equal(("FALSE", "0"), (Get("g_cm_data_done"), Get("g_cm_node_num")));

            Assert.True(myRobot.Mov(CoordType.MT_X, Pos(500, 0, 0), 100));
            // In combined mode a queued move reports done at once.
            Assert.True(myRobot.MovIsDone(CoordType.MT_X));
            Assert.True(myRobot.FireOn(true, 100, 200, 18.5f, 150f));
            Assert.True(myRobot.MovWeave(Pos(600, 0, 0), 1, 2, 3, 4));

            Assert.Equal("3", Get("g_cm_node_num"));
            RapidData nodes = Data("g_cm_node_buf");
            // Items are read back as records; the first value of each is the node kind: 1 for the
            // line move, 5 for the fire node and 2 for the weave.
            Assert.Equal("[1,[500,0,0,0,0,0,100,0]]", nodes.ReadItem(0).ToString());
            Assert.Equal("[5,0,0,0,0,[1,100,200]]", nodes.ReadItem(1).ToString());
            Assert.Equal("[2,0,[100,0,0,0,0,0,1,2,3,4]]", nodes.ReadItem(2).ToString());
            Assert.Equal(("0", "0"), (Get("g_line_para"), Get("g_move_type")));

            Assert.True(myRobot.CM_Run());
            Assert.Equal("20", Get("g_move_type"));
            Assert.False(myRobot.CM_IsDone());
            Set("g_move_type", "0");
            Assert.True(myRobot.CM_IsDone());
            Assert.True(myRobot.CM_ModeOn(false));
            Assert.Equal("TRUE", Get("g_cm_data_done"));
        }

        [Fact]
        public void ResetAndClean_WriteTheirRecordsAndMoveTypes()
        {
            Assert.True(myRobot.Reset());
            Assert.Equal(("[400]", "6"), (Get("g_reset_para"), Get("g_move_type")));
            Assert.False(myRobot.ResetIsDone());
            // Refused while the first reset's move type 6 is still set.
            Assert.False(myRobot.Reset(250)); // still homing
            Set("g_move_type", "0");
            Assert.True(myRobot.ResetIsDone());
            Assert.True(myRobot.Reset(250));
            Assert.Equal("[250]", Get("g_reset_para"));

            Assert.True(myRobot.Clean(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17));
            // The expected record is the 17 arguments 1 to 17 in order.
            Assert.Equal("[" + string.Join(",", Enumerable.Range(1, 17)) + "]", Get("g_clean_trm"));
            Assert.Equal("7", Get("g_move_type"));
        }

        [Fact]
        public void Configuration_WritesAxesTcpAndWobj()
        {
            myRobot.AxisCfg(AxisCfgPara.X_REV, AxisCfgPara.Y_NORMAL, AxisCfgPara.XY_SWAP);
            Assert.Equal(("TRUE", "FALSE", "TRUE"), (Get("g_x_reverse"), Get("g_y_reverse"), Get("g_xy_swap")));

            myRobot.TcpSelect(TcpType.SENSOR);
            Assert.Equal(("2", "TRUE"), (Get("g_tcp_id"), Get("g_tcp_select")));

            myRobot.WobjSelect(3);
            Assert.Equal(("3", "TRUE"), (Get("g_wobj_id"), Get("g_wobj_select")));
        }

        [Fact]
        public void Stop_PulsesTheStopFlagAndReleasesMastership()
        {
            // Starts from TRUE so the check below shows that Stop writes FALSE.
            Set("g_stop", "TRUE");

            Assert.True(myRobot.Stop(AxisType._ALL));

            Assert.Equal("FALSE", Get("g_stop"));
            // Request throws while mastership is held, so this succeeds only if Stop gave it back.
            Mastership master = Mastership.Request(myController.Rapid);
            // With the test holding mastership, Stop cannot write and returns false.
            Assert.False(myRobot.Stop(AxisType._ALL)); // another master holds it
            // Released so that later tests, which share this controller, can take mastership.
            master.Release();
        }

        [Fact]
        public void InputsAndOutputs_ReachTheirSignals()
        {
            Assert.True(myRobot.FireOn(true, 0, 0, 0, 0));
            Assert.True(myRobot.SensorShieldOn(true));
            Assert.True(myRobot.WorkingStaOn(true));
            // DO13 stays 0 because none of the three calls sets it.
            Assert.Equal((1f, 1f, 1f, 0f), (Signal("DO15"), Signal("DO16"), Signal("DO12"), Signal("DO13")));
            myRobot.FireOn(false, 0, 0, 0, 0);
            Assert.Equal(0f, Signal("DO15"));

            myController.IOSystem.GetSignal("DI11").Value = 1;
            bool sta = false;
            myRobot.ReadInput(InputType._BTN_START, ref sta);
            Assert.True(sta);
            // The stop button's signal was never set and reads 0, so the same variable is set back
            // to false.
            myRobot.ReadInput(InputType._BTN_STOP, ref sta);
            Assert.False(sta);
        }

        [Fact]
        public void GetAbsPos_ReadsTheRobotTargetInTenthsOfMmAndDegrees()
        {
            // Rotations about X, then Y, then Z, combined in the order ToEulerAngles expects; the
            // angles are 10.05, 20.05 and 30.05 so that float rounding still leaves tenths of 100,
            // 200 and 300.
            Quaternion q = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, Rad(30.05))
                * Quaternion.CreateFromAxisAngle(Vector3.UnitY, Rad(20.05))
                * Quaternion.CreateFromAxisAngle(Vector3.UnitX, Rad(10.05));
            myController.MotionSystem.ActiveMechanicalUnit.Position = new RobTarget
            {
                Trans = new Pos { X = 123.45f, Y = -50f, Z = 300f },
                Rot = new Orient { Q1 = q.W, Q2 = q.X, Q3 = q.Y, Q4 = q.Z },
            };

            Coord pos = new Coord();
            Assert.True(myRobot.GetAbsPos(ref pos));

            // Values are truncated to tenths: 123.45 mm becomes 1234 and −50 mm becomes −500.
            Assert.Equal((1234, -500, 3000, 100, 200, 300), (pos.x, pos.y, pos.z, pos.rx, pos.ry, pos.rz));
        }

        private static float Rad(double degrees)
        {
            return (float)(degrees * Math.PI / 180);
        }

        [Fact]
        public void GetCpVal_TruncatesTheSeamOffsets()
        {
            Set("g_cp_x", "12.7");
            Set("g_cp_y", "-12.7");
            Set("g_cp_z", "3");

            int x = 0, y = 0, z = 0;
            Assert.True(myRobot.GetCpVal(ref x, ref y, ref z));

            // Truncation goes toward zero: −12.7 gives −12, not −13.
            Assert.Equal((12, -12, 3), (x, y, z));
        }
    }
}
