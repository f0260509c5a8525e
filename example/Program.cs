/*
 * Runs three motion devices one after another, each wrapped in ExeDev and pointed at a local PLC
 * or controller on 127.0.0.1. Each device is started with its connection settings, given a move,
 * and asked for its position, and the results are printed. The PLC and STEP controller objects sit
 * in using blocks, so each is disposed before the next device starts. Nothing is shared between
 * the three sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Controllers;
using ABB.Robotics.Controllers.Discovery;
using Galrovo.MotionMidware;
using Galrovo.Platform;
using Galrovo.Stubs;

namespace Galrovo.Example
{
    /// <summary>
    /// Drives each device class through ExeDev, as a host program does, against the stand-ins
    /// on loopback, and prints what each device reports.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // SM_3Axis on the stand-in FX5U PLC: 10000 pulses and 5000 um a turn on every axis.
            using (Fx5uPlc plc = new Fx5uPlc())
            {
                // Log stays silent until TurnLogOn(true) is called, and it never is here, so the
                // device writes no debug text.
                Log log = new Log(0);
                ExeDev gantry = new ExeDev(new SM_3Axis(ref log));
                // The port comes from the local PLC object rather than a fixed number, so this
                // works whichever port that object listens on.
                gantry.Start(new Dictionary<string, object> { { "ip", "127.0.0.1" }, { "port", plc.Port } });
                // All three axes get the same parameters, and every axis is set before LoadPara is
                // called.
                for (int axis = 0; axis < 3; axis++)
                {
                    gantry.SetPara(axis, new Dictionary<string, object>
                    {
                        { "singleCirclePulseNum", 10000 }, { "singleCirceDis", 5000 }, { "resetDir", 1 },
                        { "resetDirIsForward", 1 }, { "totalDis", 500000 }, { "resetPosCoord", 0 },
                        { "jogSpeed", 100 }, { "leaveLmtStepDis", 1000 }, { "resetSpeed", 100 },
                    });
                }
                gantry.LoadPara();
                gantry.SetPos(new Coord());
                Coord target = new Coord { x = 30000, y = 40000 };
                bool sent = gantry.Mov(CoordType.MT_XY, target, 100);
                Coord pos = new Coord();
                // GetPos fills pos through ref, so pos must be created first.
                gantry.GetPos(ref pos);
                Console.WriteLine("SM_3Axis: Mov MT_XY to {0} sent={1}; GetPos from the PLC's pulse counters: {2}", target, sent, pos);
            }

            // STEP_ROBOT on the stand-in STEP controller, reset point (1000, 2000, 3000).
            using (StepController controller = new StepController())
            {
                // STEPSDK.Connect reads these two variables when it is called. It uses port 502 if
                // the port variable is unset, and returns false if the address variable is unset.
                // Both are set before the robot is created and started.
                Environment.SetEnvironmentVariable("STEP_ROBOT_IP", "127.0.0.1");
                Environment.SetEnvironmentVariable("STEP_ROBOT_PORT", controller.Port.ToString());
                ExeDev step = new ExeDev(STEP_ROBOT.GetRobot(1));
                step.Start(new Dictionary<string, object>
                {
                    { "ResetPosX", 1000 }, { "ResetPosY", 2000 }, { "ResetPosZ", 3000 },
                    { "ResetPosRX", 0 }, { "ResetPosRY", 0 }, { "ResetPosRZ", 0 },
                });
                Coord target = new Coord { x = 500, y = 600, z = 700 };
                bool sent = step.Mov(CoordType.MT_XYZ, target, 80);
                bool done = step.MovIsDone(CoordType.MT_XYZ);
                Coord pos = new Coord();
                Coord abs = new Coord();
                step.GetPos(ref pos);
                step.GetAbsPos(ref abs);
                Console.WriteLine("STEP_ROBOT: Mov MT_XYZ to {0} sent={1} done={2}; GetPos {3}; GetAbsPos (reset point + move) {4}", target, sent, done, pos, abs);
            }

            // AbbRobot on the stand-in controller of the PC SDK replacement.
            {
                ExeDev abb = new ExeDev(new AbbRobot());
                abb.Start(new Dictionary<string, object> { { "ip", "127.0.0.1" } });
                abb.SetPos(new Coord { x = 1000, y = 2000, z = 3000 });
                Coord target = new Coord { x = 1500, y = 2000, z = 2500, rz = 900 };
                bool sent = abb.Mov(CoordType.MT_XYZ, target, 100);
                Coord pos = new Coord();
                abb.GetPos(ref pos);
                NetworkScanner scanner = new NetworkScanner();
                scanner.Scan();
                // First throws InvalidOperationException if the scan finds no controller at
                // 127.0.0.1. This Controller is separate from the device's own, so the RAPID
                // values printed below are read back from the controller side.
                Controller controller = ControllerFactory.CreateFrom(scanner.Controllers.First(c => c.IPAddress.ToString() == "127.0.0.1"));
                Console.WriteLine("AbbRobot: Mov MT_XYZ to {0} sent={1}; GetPos {2}; controller received g_line_para {3}, g_move_type {4}",
                    target, sent, pos,
                    controller.Rapid.GetRapidData("T_ROB1", "Module1", "g_line_para").Value,
                    controller.Rapid.GetRapidData("T_ROB1", "Module1", "g_move_type").Value);
            }
        }
    }
}
