/*
 * Drives a STEP robot controller through one shared instance that trades numbered trigger and
 * feedback values with the controller over an SDK object. Commands use a handshake: wait for
 * feedback 0, stage the target and parameters with a trigger code, Write, wait for the expected
 * feedback, then write trigger 0. Relative moves add the reset point and an accumulated offset,
 * then divide by LenUnitScale before sending. Continuous mode, set through CM_ModeOn, changes the
 * trigger codes and makes the done checks return at once. Done, ResetIsDone and Stop clear the
 * state that moves set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Galrovo.Driver;
using Galrovo.Platform;

namespace Galrovo.MotionMidware
{
    /// <summary>
    ///     STEP机器人控制函数类,继承自Base基类。封装了使用STEP机器人运动控制必须的数据结构和函数,有一个对象的工作环境。
    /// </summary>
    public class STEP_ROBOT : Base
    {
        /// <summary>
        /// Shared instance handed out by GetRobot; the constructor is private, so every caller
        /// works on the same robot state and the same SDK object.
        /// </summary>
        private static STEP_ROBOT _robot;                                   //STEP机器人控制函数类对象
        /// <summary>
        /// Milliseconds: the pause between digital-input polls in UpdataDIs, the wait after
        /// connecting in connete, and the settle pause before ResetIsDone returns true.
        /// </summary>
        private const int MonitorInterval = 100;                                 //STEP机器人工作状态的监视循环时间间隔
        /// <summary>
        /// SDK object obtained once in the constructor; every trigger, feedback, flag and position
        /// exchange with the controller goes through it.
        /// </summary>
        private Driver.STEPSDK _sdk;                                              //STEP机器人sdk对象模型
        /// <summary>
        /// Latest snapshot of all digital inputs, replaced every MonitorInterval by the UpdataDIs
        /// loop while the SDK reports a connection.
        /// </summary>
        private bool[] _DIs;                                                        //STEP机器人数字开关量输入
        public const float LenUnitScale = 10;                                     //长度的尺度倍数10mm-1um
        /// <summary>
        /// Offset built up from relative moves the controller has accepted; only x, y and z are
        /// accumulated. It is added to each target together with _resetPosition, and ResetIsDone
        /// and Stop set its x, y and z back to 0.
        /// </summary>
        private Coord _currentPosition;                                            //System coordinate system 
        /// <summary>
        /// Base point added to every computed target. It is only assigned through SetResetPos,
        /// which Start calls with values read from the configuration, so Start or SetResetPos has
        /// to run before any move builds a target.
        /// </summary>
        private Coord _resetPosition;                                                    //复位点

        /// <summary>
        /// 链接编号
        /// </summary>
        private static int myID;
        /// <summary>
        /// 日志
        /// </summary>
        private static Galrovo.Platform.Log myLog;

        /// <summary>
        /// Position as seen by callers, in the units of the Coord values passed in. GetPos returns
        /// it, SetPos overwrites it, Mov and the weld moves replace it with their targets, Jog adds
        /// its step to it, and ResetIsDone and Stop zero its x, y and z.
        /// </summary>
        private Coord myCurPos;

        /// <summary>
        /// Creates the instance on the first call only. The ID and the log set up here come from
        /// that first call, and later calls return the same object whatever ID they pass. The null
        /// check and the creation are not under a lock.
        /// </summary>
        public static STEP_ROBOT GetRobot(int ID)
        {
            if (_robot == null)
            {
                _robot = new STEP_ROBOT();
                myID = ID;
                // The log is created for the first ID and switched on here, so every DBP_Line call
                // in this class writes through it.
                myLog = new Platform.Log(ID);
                myLog.TurnLogOn(true);
            }
            return _robot;
        }

        /// <summary>
        /// Set once a move or reset command has been taken by the controller. Done and ResetIsDone
        /// look at it first, return true at once while it is false, and clear it when they finish.
        /// </summary>
        private bool myMovActually = false;
        /// <summary>
        /// PLC工作模式，自动模式
        /// </summary>
        private bool myCMModeOn = false;
        /// <summary>
        /// Raised by SETStopWaiting, possibly from another thread, to make the polling loops in the
        /// handshake helpers and Done give up. Only ResetIsDone and Stop lower it again, so it
        /// stays raised until one of them runs.
        /// </summary>
        private bool StopWaiting = false;

        /// <summary>
        /// Grabs the shared SDK object, creates the two position records and starts the input
        /// polling loop on the thread pool; _resetPosition is left unassigned here.
        /// </summary>
        private STEP_ROBOT()
        {
            _sdk = STEPSDK.GetSDK();

            _currentPosition = new Coord();
            myCurPos = new Coord();
            // UpdataDIs loops without end, so this keeps one thread-pool thread busy for the life
            // of the process.
            Task.Run(UpdataDIs);
        }

        /// <summary>
        /// Only raises the flag. Each waiting loop that checks it tests it once per pass, so a wait
        /// in progress ends on its next pass; while the flag stays raised, every such wait ends as
        /// soon as it enters its loop.
        /// </summary>
        public void SETStopWaiting()
        {
            StopWaiting = true;
        }
        public void WriteSDK()
        {
            _sdk.Write();
        }
        public void ReadSDK()
        {
            _sdk.GetFlages();
        }

        /// <summary>
        /// 切换连续运动模式
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public override bool CM_ModeOn(bool flag)
        {
            // A command is sent only when the mode really changes: off to on sends trigger 10 and
            // waits for feedback 10, on to off sends 20 and waits for 20. Setting the same value
            // twice sends nothing.
            if (myCMModeOn == false && flag == true)
            {
                SendCommandTrigger(10, 10);
            }
            if (myCMModeOn == true && flag == false)
            {
                SendCommandTrigger(20, 20);
            }
            // The mode is stored and true returned whether or not the handshake in
            // SendCommandTrigger ran to its end.
            myCMModeOn = flag;
            return true;
        }

        /// <summary>
        /// 用于获取机器人在绝对坐标系下的当前位置
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override bool GetAbsPos(ref Coord pos)
        {
            if (_sdk.IsConnected())
            {
                // Reads six values from the controller and multiplies each by LenUnitScale before
                // truncating to int, rotations included; for example 12.34 becomes 123.4 and is
                // stored as 123. Returns false and leaves pos untouched when disconnected.
                var posarr = _sdk.GetBasePosition();
                pos.x = (int)(posarr[0] * LenUnitScale);
                pos.y = (int)(posarr[1] * LenUnitScale);
                pos.z = (int)(posarr[2] * LenUnitScale);
                pos.rx = (int)(posarr[3] * LenUnitScale);
                pos.ry = (int)(posarr[4] * LenUnitScale);
                pos.rz = (int)(posarr[5] * LenUnitScale);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hands back the tracked myCurPos without asking the controller; GetAbsPos is the call
        /// that reads the controller.
        /// </summary>
        public override bool GetPos(ref Coord pos)
        {
                pos = myCurPos;
                return true;
        }

        public override bool IsOnline()
        {
            return _sdk.IsConnected();
        }

        /// <summary>
        /// 点动
        /// </summary>
        /// <param name="type">轴类型</param>
        /// <param name="dis">目标距离um,选值： del, add</param>
        /// <param name="speed">运动速度</param>
        /// <returns></returns>
        public override bool Jog(AxisType type, int dis, int speed)
        {
            if (_sdk.IsConnected())
            {
                // Only the chosen axis gets the distance and the other two stay 0, while the
                // rotations are copied from myCurPos; MoveLine passes rotations as absolute
                // values, so the rotations stay at their tracked values.
                var deltaPos = new Coord { x = 0, y = 0, z = 0, rx = myCurPos.rx, ry = myCurPos.ry, rz = myCurPos.rz };

                // Only _X, _Y and _Z are handled; any other AxisType returns false before anything
                // is sent. Example: _Y with dis 50 builds the step (0, 50, 0) plus the current
                // rotations.
                switch (type)
                {
                    case AxisType._X:
                        deltaPos.x = dis;
                        break;
                    case AxisType._Y:
                        deltaPos.y = dis;
                        break;
                    case AxisType._Z:
                        deltaPos.z = dis;
                        break;
                    default:
                        return false;
                }
                // Jog moves through MoveLine, so the reset-relative offset grows, and myCurPos moves
                // with it once the controller has taken the jog.
                if (MoveLine(new double[] { deltaPos.x, deltaPos.y, deltaPos.z, deltaPos.rx, deltaPos.ry, deltaPos.rz }, speed))
                {
                    myCurPos.x += deltaPos.x;
                    myCurPos.y += deltaPos.y;
                    myCurPos.z += deltaPos.z;
                }
                myLog.DBP_Line("点动速度"+speed);
                // Outside continuous mode the call spins on Done until the controller signals
                // completion and the return handshake is done; in continuous mode it returns right
                // after the command is accepted. True is returned whenever the SDK is connected,
                // even if MoveLine returned false.
                if (!myCMModeOn)
                {
                    while (!Done())
                    {

                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Sends one linear move of weld type 0 through the trigger/feedback handshake and returns
        /// true only after the controller has echoed fb and the trigger has been written back to 0.
        /// position holds x, y, z as steps and rx, ry, rz as absolute values.
        /// </summary>
        private bool SendMoveLineTrigger(double[] position, int speed, int tr, int fb)
        {
            bool[] FIO;
            int fbData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb=" + fbData);
            // Polls until feedback reads 0 before anything is staged, so the later wait for fb
            // sees the answer to this command; the loop reads the flags each pass and leaves with
            // false on the abort conditions.
            while (fbData != 0)
            {
                fbData = _sdk.GetFeedback();
                FIO = _sdk.GetFlages();
                // StopWaiting, set by SETStopWaiting from another thread, ends this wait early.
                // The method then returns false before the trigger is written, so neither the
                // move nor the position offset is recorded.
                if (FIO[0] == false || StopWaiting == true)
                {
                    return false;
                }
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb = 0");
            // Target = step + reset point + accumulated offset, divided by LenUnitScale; rotations
            // skip the offset. Example: step x 500, _resetPosition.x 1000, _currentPosition.x 200
            // gives (500 + 1000 + 200) / 10 = 170.
            var posReal = new float[]
            {
                (float)(position[0] + _resetPosition.x + _currentPosition.x)/LenUnitScale,
                (float)(position[1] + _resetPosition.y + _currentPosition.y)/LenUnitScale,
                (float)(position[2] + _resetPosition.z + _currentPosition.z)/LenUnitScale,
                (float)(position[3] + _resetPosition.rx)/LenUnitScale,
                (float)(position[4] + _resetPosition.ry)/LenUnitScale,
                (float)(position[5] + _resetPosition.rz)/LenUnitScale
            };
            myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
            myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);

            // Target, trigger, move method, weld type and speeds are all staged before the single
            // Write below, so the trigger code tr goes out in the same call as the target.
            _sdk.SetTargetPos(posReal);
            _sdk.SetTrigger(tr);
            _sdk.SetMoveMethod(1);
            _sdk.SetWeldType(0);
            _sdk.SetMoveSeep(speed);
            // Speeds up to 150 are passed on as the welding-process value; above that 20 is sent
            // instead. Example: speed 100 sends 100, speed 200 sends 20.
            if (speed <= 150)
            {
                _sdk.SetWeldingProcess(speed);
            }
            else
            {
                _sdk.SetWeldingProcess(20);
            }
            myLog.DBP_Line("焊接速度 speed(" + speed + ")");
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"set tr=" + tr);

            fbData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb=" + fbData);
            // Waits for the controller to echo fb under the same abort checks; leaving here with
            // false skips the trigger reset below, so the trigger stays at tr.
            while (fbData != fb)
            {
                fbData = _sdk.GetFeedback();
                FIO = _sdk.GetFlages();
                if (FIO[0] == false || StopWaiting == true)
                {
                    return false;
                }
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get fb=" + fb);

            // Writing trigger 0 and calling the SDK's ClearFlages ends this command's side of the
            // handshake; the next command still waits for feedback 0 before it stages anything.
            _sdk.SetTrigger(0);
            _sdk.ClearFlages();
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"set tr=0");
            // Marking the move pending lets Done run its completion handshake later. The (int)
            // casts drop fractions, so a step of 12.7 adds 12 to the offset.
            myMovActually = true;
            _currentPosition.x += (int)position[0];
            _currentPosition.y += (int)position[1];
            _currentPosition.z += (int)position[2];
            return true;
        }
        /// <summary>
        /// Bare trigger handshake with no target or parameters: wait for feedback 0, write tr, wait
        /// for feedback fb, write trigger 0. It returns nothing, so callers cannot tell whether it
        /// finished or was cut off by flag 0 or StopWaiting; unlike SendMoveLineTrigger it does not
        /// call the SDK's ClearFlages.
        /// </summary>
        private void SendCommandTrigger(int tr, int fb)
        {
            bool[] FIO;
            int fbData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + " get fb =" + fbData);
            while (fbData != 0)
            {
                fbData = _sdk.GetFeedback();
                FIO = _sdk.GetFlages();
                if (FIO[0] == false || StopWaiting == true)
                {
                    return;
                }
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + " get fb=0");
            _sdk.SetTrigger(tr);
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @" set T" + tr + "=1");
            fbData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + " read fb ... ");

            while (fbData != fb)
            {
                fbData = _sdk.GetFeedback();
                FIO = _sdk.GetFlages();
                if (FIO[0] == false || StopWaiting == true)
                {
                    myLog.DBP_Line("没上使能跳出等待");
                    return;
                }
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + " get fb =" + fb);

            _sdk.SetTrigger(0);
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + " set tr=0");
        }
        /// <summary>
        /// Same handshake as SendCommandTrigger, but the arc on and off times, voltage and current
        /// are staged with the trigger so they go out in the same Write. FireOn uses it in
        /// continuous mode with codes 11 and 13.
        /// </summary>
        private void SendFireOnCommandTrigger(int tr, int fb, int fireOnTime, int fireOffTime, float weldVoltage, float weldCurrent)
        {
            bool[] FIO;
            int feedbackData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get fb " + feedbackData);
            while (feedbackData != 0)
            {
                feedbackData = _sdk.GetFeedback();
                FIO = _sdk.GetFlages();
                if (FIO[0] == false || StopWaiting == true)
                {
                    return;
                }
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get  feedback =0， ");
            _sdk.SetTrigger(tr);
            _sdk.SetFirOnParam(fireOnTime, fireOffTime, weldVoltage, weldCurrent);
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
            feedbackData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"read fb" + feedbackData + ",wt fb =1  ");
            while (feedbackData != fb)
            {
                feedbackData = _sdk.GetFeedback();
                FIO = _sdk.GetFlages();
                if (FIO[0] == false || StopWaiting == true)
                {
                    return;
                }
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get fb 1, set tr 0");
            _sdk.SetTrigger(0);
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
        }
        /// <summary>
        /// Picks the trigger code by mode: 12 in continuous mode, 1 otherwise, with the same value
        /// expected back as feedback.
        /// </summary>
        private bool MoveLine(double[] position, int speed)
        {
            if (myCMModeOn == true)
            {
                return SendMoveLineTrigger(position, speed, 12, 12);
            }
            else
            {
                return SendMoveLineTrigger(position, speed, 1, 1);
            }
        }


        /// <summary>
        ///     清除故障
        /// </summary>
        public void ClearFault()
        {
            // Raises flag 3 and lets ClearFlages drop it again one second later, so the controller
            // sees a pulse; the call returns before the flag drops.
            _sdk.SetFlages(3, true);
            _sdk.Write();
            ClearFlages(3);
        }

        /// <summary>
        ///     启动运动
        /// </summary>
        public void FlagStart()
        {
            // Same one-second pulse as ClearFault, on flag 0.
            _sdk.SetFlages(0, true);
            _sdk.Write();
            ClearFlages(0);
        }

        /// <summary>
        ///     读取信号接收标志
        /// </summary>
        /// <returns></returns>
        public bool ReceiptSignal()
        {
            if (_sdk.IsConnected())
            {
                var flages = _sdk.GetFlages();
                // Reports flag 20 from a fresh read; false when the SDK is not connected.
                if (flages[20])
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        ///     判断是否到达待命位置,读到就位回复应答
        /// </summary>
        /// <returns></returns>
        public bool Arrive()
        {
            if (_sdk.IsConnected())
            {
                var feedbackData = _sdk.GetFeedback();

                // Feedback 1 is taken as the in-position signal and answered by setting and
                // writing flag 8; this method does not reset flag 8 afterwards.
                if (feedbackData == 1)
                {
                    myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "讀到就位");
                    _sdk.SetFlages(8, true);
                    _sdk.Write();
                    myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "發送就位應答");
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        ///     判断运动动作是否完成
        /// </summary>
        /// <returns></returns>
        public bool Done()
        {
            // Completion side of a move, started by the controller: it raises trigger 1, this side
            // answers feedback 1, waits for the trigger to leave 1 and then writes feedback 0.
            // With no pending move it returns true at once, so calling it after a failed or absent
            // move does not block.
            if (myMovActually == true)
            {
                if (_sdk.IsConnected())
                {
                    bool[] flag;
                    // Reads the trigger once; any value other than 1 means the move is still
                    // running, and false is returned so callers can poll again.
                    var trData = _sdk.GetTrigger();
                    if (trData == 1)
                    {
                        myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get tr==1");
                        _sdk.SetFeedback(1);
                        _sdk.Write();
                        myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set fb 1");
                        trData = _sdk.GetTrigger();
                        myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get tr=" + trData + ".... ");
                        // Unlike the sending-side waits, leaving this loop on flag 0 or
                        // StopWaiting still writes feedback 0, clears myMovActually and returns
                        // true.
                        while (trData != 0)
                        {
                            trData = _sdk.GetTrigger();
                            flag = _sdk.GetFlages();
                            if (flag[0] == false || StopWaiting == true)
                            {
                                break;
                            }
                        }
                        myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get tr ==0");
                        _sdk.SetFeedback(0);
                        _sdk.Write();
                        myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set fb 0");
                        myMovActually = false;
                        return true;
                    }
                    return false;
                }
                // Reached only when a move is pending but the SDK is disconnected; myMovActually
                // stays set so a later call can still finish the handshake.
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get tr==0");
                return false;
            }
            else
            {
                
                myMovActually = false;
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "myMovActually" + myMovActually);
                return true;
            }

        }

        /// <summary>
        /// Controller-started handshake for any code pair: if the trigger already equals tr it
        /// answers fb, spins until the trigger leaves tr, then answers 0 and returns true;
        /// otherwise it returns false at once. The inner wait checks neither flag 0 nor
        /// StopWaiting.
        /// </summary>
        public Boolean GetTrigger(int tr, int fb)
        {
            bool[] flag = _sdk.GetFlages();
            int trData = _sdk.GetTrigger();
            if (trData == tr)
            {
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get tr:" + tr);
                _sdk.SetFeedback(fb);
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "send fb:" + fb);
                trData = _sdk.GetTrigger();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get tr:" + trData + ",wt tr" + tr + " ==0 ..... ");
                while (trData == tr)
                {
                    trData = _sdk.GetTrigger();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "tr" + tr + " ==0");
                _sdk.SetFeedback(0);
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set fb 0");
                return true;
            }
            return false;
        }

        /// <summary>
        ///     判断机构运动动作是否完成
        /// </summary>
        /// <returns></returns>
        public override bool JogIsDone(AxisType type)
        {
            // In continuous mode moves are not waited on and this returns true at once; otherwise
            // it runs Done, which can block inside the completion handshake.
            if (myCMModeOn)
            {
                return true;
            }
            else
            {
                return Done();
            }
        }

        /// <summary>
        ///     循环读取全部数字输入
        /// </summary>
        /// <returns></returns>
        private Task UpdataDIs()
        {
            // While connected, the whole input array is replaced every MonitorInterval ms; while
            // disconnected the loop only sleeps. It has no exit.
            while (true)
            {
                if (_sdk.IsConnected())
                {
                    _DIs = _sdk.GetDIALL();
                }
                Thread.Sleep(MonitorInterval);
            }
        }

        public override bool Mov(CoordType type, Coord pos, int speed)
        {
            if (_sdk.IsConnected())
            {
                // gotoPos starts as the tracked x, y, z with the requested rotations; only the
                // axes named by type are later moved to the request, so MT_X ignores pos.y and
                // pos.z.
                var gotoPos = new Coord() { x = myCurPos.x, y = myCurPos.y, z = myCurPos.z, rx = pos.rx, ry = pos.ry, rz = pos.rz };
                var deltaX = pos.x - myCurPos.x;
                var deltaY = pos.y - myCurPos.y;
                var deltaZ = pos.z - myCurPos.z;
                // Steps start at 0 for x, y, z while rx, ry, rz carry the requested absolute
                // rotations, the layout SendMoveLineTrigger expects.
                var moveDis = new[] { 0d, 0d, 0d, pos.rx, pos.ry, pos.rz };
                // Nothing is sent when all six requested values equal the tracked ones, even if
                // type would move fewer axes.
                if (deltaX == 0 && deltaY == 0 && deltaZ == 0 && pos.rx == myCurPos.rx && pos.ry == myCurPos.ry && pos.rz == myCurPos.rz)
                {
                    return true;
                }
                // Outside continuous mode this runs Done, so a move is refused with false while
                // the previous move's completion has not been seen yet.
                if (!MovIsDone(CoordType.MT_XYZ))
                {
                    return false;
                }
                gotoPos.x = myCurPos.x;
                gotoPos.y = myCurPos.y;
                gotoPos.z = myCurPos.z;
                gotoPos.rx = pos.rx;
                gotoPos.ry = pos.ry;
                gotoPos.rz = pos.rz;
                // Example: myCurPos (100, 0, 0), pos (300, 40, 0), type MT_X gives steps (200, 0,
                // 0) and gotoPos (300, 0, 0); the y change of 40 is dropped. A type not listed
                // leaves all three steps at 0, so only rotations are sent.
                switch (type)
                {
                    case CoordType.MT_X:
                        moveDis[0] = deltaX;
                        gotoPos.x = pos.x;
                        break;
                    case CoordType.MT_Y:
                        moveDis[1] = deltaY;
                        gotoPos.y = pos.y;
                        break;
                    case CoordType.MT_Z:
                        moveDis[2] = deltaZ;
                        gotoPos.z = pos.z;
                        break;
                    case CoordType.MT_XY:
                        moveDis[0] = deltaX;
                        moveDis[1] = deltaY;
                        gotoPos.x = pos.x;
                        gotoPos.y = pos.y;
                        break;
                    case CoordType.MT_XZ:
                        moveDis[0] = deltaX;
                        moveDis[2] = deltaZ;
                        gotoPos.x = pos.x;
                        gotoPos.z = pos.z;
                        break;
                    case CoordType.MT_YZ:
                        moveDis[1] = deltaY;
                        moveDis[2] = deltaZ;
                        gotoPos.y = pos.y;
                        gotoPos.z = pos.z;
                        break;
                    // MT_XYZ_ABS takes the same path as MT_XYZ: the move still goes out as a step
                    // from the tracked position, added to the reset point and the accumulated
                    // offset.
                    case CoordType.MT_XYZ:
                    case CoordType.MT_XYZ_ABS:
                        moveDis[0] = deltaX;
                        moveDis[1] = deltaY;
                        moveDis[2] = deltaZ;
                        gotoPos.x = pos.x;
                        gotoPos.y = pos.y;
                        gotoPos.z = pos.z;
                        break;
                }
                myLog.DBP_Line(@"MoveLine: {0},{1},{2}.", moveDis[0], moveDis[1], moveDis[2]);
                // The tracked position is replaced with the target once the controller has taken
                // the command.
                if (!MoveLine(moveDis, speed))
                {
                    return false;
                }
                myCurPos = gotoPos;
                return true;
            }
            return false;
        }

        /// <summary>
        ///     判断机构运动动作是否完成
        /// </summary>
        /// <returns></returns>
        public override bool MovIsDone(CoordType type)
        {
            if (myCMModeOn)
            {
                return true;
            }
            else
            {
                return Done();
            }
        }

        /// <summary>
        ///     焊接运动,相对当前位置加上出发点，移动
        /// </summary>
        /// <param name="pos">运动的定位数据</param>
        /// <param name="fwDis">正向运动距离</param>
        /// <param name="fwSpeed">正向运动速度</param>
        /// <param name="bkDis">反向运动距离</param>
        /// <param name="bkSpeed">反向运动速度</param>
        /// <returns></returns>
        public override bool MovRec(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed)
        {
            // Deltas are taken against the old tracked position, and myCurPos takes pos before
            // anything is sent. There is no connection check, and the method returns true once the
            // handshake ends.
            var deltaX = pos.x - myCurPos.x;
            var deltaY = pos.y - myCurPos.y;
            var deltaZ = pos.z - myCurPos.z;
            myCurPos = pos;
            if (myCMModeOn == true)
            {
                var feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb " + feedbackData);
                // These waits poll feedback only: neither flag 0 nor StopWaiting ends them, so the
                // call blocks until the controller reports feedback 0 and later the expected code.
                while (feedbackData != 0)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get  fb =0");
                // Same target formula as SendMoveLineTrigger, with rotations taken absolute from
                // pos. Example: pos.x 800 against myCurPos.x 300 gives a step of 500 that is added
                // to the reset point and the offset before dividing by 10.
                var posReal = new float[]
                {
                    (float)(deltaX + _resetPosition.x + _currentPosition.x)/LenUnitScale,
                    (float)(deltaY + _resetPosition.y + _currentPosition.y)/LenUnitScale,
                    (float)(deltaZ + _resetPosition.z + _currentPosition.z)/LenUnitScale,
                    (float)(pos.rx + _resetPosition.rx)/LenUnitScale,
                    (float)(pos.ry + _resetPosition.ry)/LenUnitScale,
                    (float)(pos.rz + _resetPosition.rz)/LenUnitScale
                };
                myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
                myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);

                // Weld type 2 with the reciprocating forward and back distances and speeds. The
                // speed is staged twice and also passed as the welding-process value, without the
                // 150 limit SendMoveLineTrigger applies.
                _sdk.SetMoveSeep(fwSpeed);
                _sdk.SetTargetPos(posReal);
                _sdk.SetReciprocatingWelding(fwDis, fwSpeed, bkDis, bkSpeed);
                _sdk.SetTrigger(12);
                _sdk.SetMoveMethod(1);
                _sdk.SetWeldType(2);
                _sdk.SetMoveSeep(fwSpeed);
                _sdk.SetWeldingProcess(fwSpeed);
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
                feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb" + feedbackData + ",wt fb =1  ");
                while (feedbackData != 12)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb 1, set tr 0");
                _sdk.SetTrigger(0);
                _sdk.ClearFlages();
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
                // As in SendMoveLineTrigger, the move is marked pending and the step added to the
                // offset only after the echo; the deltas are already ints here, so nothing is
                // truncated.
                myMovActually = true;
                _currentPosition.x += deltaX;
                _currentPosition.y += deltaY;
                _currentPosition.z += deltaZ;
            }
            else
            {
                // This branch repeats the continuous one step for step; only the trigger and the
                // expected feedback differ, 1 instead of 12.
                var feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb " + feedbackData);
                while (feedbackData != 0)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get  fb =0， ");
                var posReal = new float[]
                {
                    (float)(deltaX + _resetPosition.x + _currentPosition.x)/LenUnitScale,
                    (float)(deltaY + _resetPosition.y + _currentPosition.y)/LenUnitScale,
                    (float)(deltaZ + _resetPosition.z + _currentPosition.z)/LenUnitScale,
                    (float)(pos.rx + _resetPosition.rx)/LenUnitScale,
                    (float)(pos.ry + _resetPosition.ry)/LenUnitScale,
                    (float)(pos.rz + _resetPosition.rz)/LenUnitScale
                };
                myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
                myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);

                _sdk.SetMoveSeep(fwSpeed);
                _sdk.SetTargetPos(posReal);
                _sdk.SetReciprocatingWelding(fwDis, fwSpeed, bkDis, bkSpeed);
                _sdk.SetTrigger(1);
                _sdk.SetMoveMethod(1);
                _sdk.SetWeldType(2);
                _sdk.SetMoveSeep(fwSpeed);
                _sdk.SetWeldingProcess(fwSpeed);
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
                feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "read fb" + feedbackData + ",wt fb=1");
                while (feedbackData != 1)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb 1, set tr 0:");
                _sdk.SetTrigger(0);
                _sdk.ClearFlages();
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
                myMovActually = true;
                _currentPosition.x += deltaX;
                _currentPosition.y += deltaY;
                _currentPosition.z += deltaZ;
            }

            return true;
        }
        /// <summary>
        ///     焊接运动,相对当前位置加上出发点，移动
        /// </summary>
        /// <param name="pos">运动的定位数据</param>
        /// <param name="fwDis">正向运动距离</param>
        /// <param name="fwSpeed">正向运动速度</param>
        /// <param name="bkDis">反向运动距离</param>
        /// <param name="bkSpeed">反向运动速度</param>
        /// <param name="holdTime">满足条件后保持时间</param>
        /// <param name="stopTime">运动过程中停顿时间</param>
        /// <param name="weaveAxis">横向定轴</param>
        /// <param name="weaveRange">横向范围</param>
        /// <param name="weaveSpeed">横向速度</param>
        /// <returns></returns>
        public override bool MovStack(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed, int holdTime, int stopTime, int weaveAxis, int weaveRange, int weaveSpeed, int fireCtrl)
        {
            // Surfacing move, weld type 3, with the same structure as MovRec; the forward, back,
            // hold, pause, weave and fire-control values are staged through SetSurfacing. The
            // feedback waits again check neither flag 0 nor StopWaiting.
            var deltaX = pos.x - myCurPos.x;
            var deltaY = pos.y - myCurPos.y;
            var deltaZ = pos.z - myCurPos.z;
            myCurPos = pos;

            if (myCMModeOn == true)
            {
                var feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb " + feedbackData);
                while (feedbackData != 0)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get  fb =0， ");

                var posReal = new float[]
                {
                    (float)(deltaX + _resetPosition.x + _currentPosition.x)/LenUnitScale,
                    (float)(deltaY + _resetPosition.y + _currentPosition.y)/LenUnitScale,
                    (float)(deltaZ + _resetPosition.z + _currentPosition.z)/LenUnitScale,
                    (float)(pos.rx + _resetPosition.rx)/LenUnitScale,
                    (float)(pos.ry + _resetPosition.ry)/LenUnitScale,
                    (float)(pos.rz + _resetPosition.rz)/LenUnitScale
                };
                myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
                myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);
                _sdk.SetMoveSeep(fwSpeed);
                _sdk.SetTargetPos(posReal);
                _sdk.SetTrigger(12);
                _sdk.SetSurfacing(fwDis, fwSpeed, bkDis, bkSpeed, holdTime, stopTime, weaveAxis, weaveRange, weaveSpeed, fireCtrl);
                _sdk.SetMoveMethod(1);
                _sdk.SetWeldType(3);
                _sdk.SetMoveSeep(fwSpeed);
                _sdk.SetWeldingProcess(fwSpeed);
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
                feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "read fb" + feedbackData + ",wt fb =1  ");
                while (feedbackData != 12)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb 1, set tr 0.");
                _sdk.SetTrigger(0);
                _sdk.ClearFlages();
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
                myMovActually = true;
                _currentPosition.x += deltaX;
                _currentPosition.y += deltaY;
                _currentPosition.z += deltaZ;
            }
            else
            {
                var feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb " + feedbackData);
                while (feedbackData != 0)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get  fb =0， ");

                var posReal = new float[]
                {
                    (float)(deltaX + _resetPosition.x + _currentPosition.x)/LenUnitScale,
                    (float)(deltaY + _resetPosition.y + _currentPosition.y)/LenUnitScale,
                    (float)(deltaZ + _resetPosition.z + _currentPosition.z)/LenUnitScale,
                    (float)(pos.rx + _resetPosition.rx)/LenUnitScale,
                    (float)(pos.ry + _resetPosition.ry)/LenUnitScale,
                    (float)(pos.rz + _resetPosition.rz)/LenUnitScale
                };
                myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
                myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);
                _sdk.SetMoveSeep(fwSpeed);
                _sdk.SetTargetPos(posReal);
                _sdk.SetTrigger(1);
                _sdk.SetSurfacing(fwDis, fwSpeed, bkDis, bkSpeed, holdTime, stopTime, weaveAxis, weaveRange, weaveSpeed, fireCtrl);
                _sdk.SetMoveMethod(1);
                _sdk.SetWeldType(3);
                _sdk.SetMoveSeep(fwSpeed);
                _sdk.SetWeldingProcess(fwSpeed);
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
                feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "read fb" + feedbackData + ",wt fb =1  ");
                while (feedbackData != 1)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb 1, set tr 0.");
                _sdk.SetTrigger(0);
                _sdk.ClearFlages();
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
                myMovActually = true;
                _currentPosition.x += deltaX;
                _currentPosition.y += deltaY;
                _currentPosition.z += deltaZ;
            }
            return true;
        }

        /// <summary>
        /// Weave move, weld type 1, built like MovRec with the range, interval, angle and speed
        /// staged through SetSwingWelding; unlike MovRec and MovStack it does not call
        /// SetWeldingProcess.
        /// </summary>
        public override bool MovWeave(Coord pos, int range, int interval, int angle, int speed)
        {
            var deltaX = pos.x - myCurPos.x;
            var deltaY = pos.y - myCurPos.y;
            var deltaZ = pos.z - myCurPos.z;
            myCurPos = pos;
            if (myCMModeOn == true)
            {

                var feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb " + feedbackData);
                while (feedbackData != 0)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get  feedback =0， ");

                var posReal = new float[]
                {
                    (float)(deltaX + _resetPosition.x + _currentPosition.x)/LenUnitScale,
                    (float)(deltaY + _resetPosition.y + _currentPosition.y)/LenUnitScale,
                    (float)(deltaZ + _resetPosition.z + _currentPosition.z)/LenUnitScale,
                    (float)(pos.rx + _resetPosition.rx)/LenUnitScale,
                    (float)(pos.ry + _resetPosition.ry)/LenUnitScale,
                    (float)(pos.rz + _resetPosition.rz)/LenUnitScale
                };
                myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
                myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);
                _sdk.SetMoveSeep(speed);
                _sdk.SetSwingWelding(range, interval, angle, speed);
                _sdk.SetTargetPos(posReal);
                _sdk.SetMoveMethod(1);
                _sdk.SetWeldType(1);
                _sdk.SetMoveSeep(speed);
                _sdk.SetTrigger(12);
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
                feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "read fb" + feedbackData + ",wt fb =1  ");
                while (feedbackData != 12)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb 1, set tr 0.");
                _sdk.SetTrigger(0);
                _sdk.ClearFlages();
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
                myMovActually = true;
                _currentPosition.x += deltaX;
                _currentPosition.y += deltaY;
                _currentPosition.z += deltaZ;
            }
            else
            {
                var feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb " + feedbackData);
                while (feedbackData != 0)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get  feedback =0， ");
                var posReal = new float[]
                {
                    (float)(deltaX + _resetPosition.x + _currentPosition.x)/LenUnitScale,
                    (float)(deltaY + _resetPosition.y + _currentPosition.y)/LenUnitScale,
                    (float)(deltaZ + _resetPosition.z + _currentPosition.z)/LenUnitScale,
                    (float)(pos.rx + _resetPosition.rx)/LenUnitScale,
                    (float)(pos.ry + _resetPosition.ry)/LenUnitScale,
                    (float)(pos.rz + _resetPosition.rz)/LenUnitScale
                };
                myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
                myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);
                _sdk.SetMoveSeep(speed);
                _sdk.SetSwingWelding(range, interval, angle, speed);
                _sdk.SetTargetPos(posReal);
                _sdk.SetMoveMethod(1);
                _sdk.SetWeldType(1);
                // This branch stages the speed once, before the weave parameters, while the
                // continuous branch stages it twice.
                _sdk.SetTrigger(1);
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
                feedbackData = _sdk.GetFeedback();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "read fb" + feedbackData + ",wt fb =1  ");
                while (feedbackData != 1)
                {
                    feedbackData = _sdk.GetFeedback();
                }
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb 1, set tr 0.");
                _sdk.SetTrigger(0);
                _sdk.ClearFlages();
                _sdk.Write();
                myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
                myMovActually = true;
                _currentPosition.x += deltaX;
                _currentPosition.y += deltaY;
                _currentPosition.z += deltaZ;
            }
            return true;
        }

        /// <summary>
        /// 读取一个输入点的状态
        /// </summary>
        /// <param name="type"></param>
        /// <param name="sta"></param>
        public override void ReadInput(InputType type, ref bool sta)
        {
            // Reads the input straight from the SDK, indexed by the enum's integer value, not from
            // the _DIs snapshot.
            sta = _sdk.GetDI(Convert.ToInt32(type));
        }

        /// <summary>
        ///     机器人运动到指定关节位置
        /// </summary>
        /// <returns></returns>
        public override bool Reset()
        {
            // Pulses flag 11 for one second and marks a move pending, so ResetIsDone waits for the
            // controller instead of returning true at once. No handshake, no connection check,
            // always true.
            _sdk.SetFlages(11, true);
            _sdk.Write();
            ClearFlages(11);
            myMovActually = true;
            return true;
        }

        /// <summary>
        /// The speed argument is ignored.
        /// </summary>
        public override bool Reset( int speed )
        {
            return Reset();
        }

        /// <summary>
        /// Drops the flag one second later on a thread-pool task through SetFlages1 and Write,
        /// while the caller returns at once; this is what turns the SetFlages(index, true) calls in
        /// ClearFault, FlagStart, Reset, Start and Stop into pulses. Each call schedules its own
        /// reset.
        /// </summary>
        public void ClearFlages(int flag)
        {
            Task.Run(() =>
            {
                Thread.Sleep(1000);
                _sdk.SetFlages1(flag, false);
                _sdk.Write();
            });
        }

        /// <summary>
        ///     复位是否已经完成
        /// </summary>
        /// <returns></returns>
        public override bool ResetIsDone()
        {
            Console.WriteLine("check ResetIsDone 0 ");
            // With no pending reset this returns true at once. With one, flag 19 decides: when
            // set, flag 11 is dropped, the offset and tracked x, y, z go to 0, StopWaiting is
            // lowered and true is returned after a MonitorInterval pause; otherwise false, so the
            // caller can poll.
            if (myMovActually == true)
            {
                if (_sdk.IsConnected())
                {
                    Console.WriteLine("check ResetIsDone 0 ");
                    var flag = _sdk.GetFlages();
                    Console.WriteLine("安全点 " + flag[19]);
                    if (flag[19] == true)
                    {
                        myMovActually = false;
                        myLog.DBP_Line("ResetIsDone  = true, set reset flag11 ==0");
                        // Flag 11 is also dropped by the delayed task Reset scheduled; this write
                        // drops it as soon as the reset is seen done, whichever happens first.
                        _sdk.SetFlages1(11, false);
                        _sdk.Write();
                        // From here on targets are built from _resetPosition plus new steps only;
                        // the rotations in myCurPos are kept.
                        _currentPosition.x = 0;
                        _currentPosition.y = 0;
                        _currentPosition.z = 0;
                        StopWaiting = false;
                        myCurPos.x = 0;
                        myCurPos.y = 0;
                        myCurPos.z = 0;
                        Thread.Sleep(MonitorInterval);
                        return true;
                    }
                    Console.WriteLine("ResetIsDone = false");
                    return false;
                    
                }
                return false;
            }
            else
            {
                myMovActually = false;
                return true;
            }
        }


        /// <summary>
        ///     控制传感器屏蔽
        /// </summary>
        /// <param name="flag">是否启动传感器屏蔽</param>
        public override bool SensorShieldOn(bool flag)
        {
            // Drives digital output 15 to flag and writes it; always true.
            _sdk.SetDO(15, flag);
            _sdk.Write();
            return true;
        }

        public override bool SetPos(Coord pos)
        {
            // Replaces only the tracked position: nothing is sent and the offset is unchanged, so
            // the next step is measured from this value while the target still includes the old
            // offset.
            myCurPos = pos;
            return true;
        }

        public override bool SetResetPos(Coord resetPos)
        {
            _resetPosition = resetPos;
            return true;
        }

        public override void Start(Dictionary<string, object> cfg)
        {
            // Order: connect and wait, raise flag 0, read the six reset coordinates, then schedule
            // flag 0's reset. A missing key throws KeyNotFoundException and a non-integer value
            // FormatException; either leaves before ClearFlages(0) runs, so flag 0 stays raised.
            connete();
            _sdk.SetFlages(0, true);
            _sdk.Write();
            var pos = new Coord();
            pos.x = int.Parse(cfg["ResetPosX"].ToString());
            pos.y = int.Parse(cfg["ResetPosY"].ToString());
            pos.z = int.Parse(cfg["ResetPosZ"].ToString());
            pos.rx = int.Parse(cfg["ResetPosRX"].ToString());
            pos.ry = int.Parse(cfg["ResetPosRY"].ToString());
            pos.rz = int.Parse(cfg["ResetPosRZ"].ToString());
            SetResetPos(pos);
            myLog.DBP_Line("set reset pos:" + pos);
            ClearFlages(0);
        }
        /// <summary>
        /// Connects and pauses MonitorInterval ms; Connect's result is discarded, whereas LoadPara
        /// returns it.
        /// </summary>
        public void connete()
        {
            _sdk.Connect();
            Thread.Sleep(MonitorInterval);
        }

        /// <summary>
        ///     机器机构运动停止
        /// </summary>
        /// <param name="type">轴类型</param>
        /// <returns></returns>
        public override bool Stop(AxisType type)
        {
            // Local state is reset first, even when the SDK turns out to be disconnected and false
            // is returned: no pending move, offset and tracked x, y, z at 0, StopWaiting lowered.
            myMovActually = false;
            _currentPosition.x = 0;
            _currentPosition.y = 0;
            _currentPosition.z = 0;
            StopWaiting = false;
            myCurPos.x = 0;
            myCurPos.y = 0;
            myCurPos.z = 0;
            if (_sdk.IsConnected())
            {
                // After qkwrite, flag 1 is raised and flag 5 is polled every 40 ms with no time
                // limit; once it reads true, flag 0 is pulsed for one second. Flag 1 is not reset
                // here.
                _sdk.qkwrite();
                _sdk.SetFlages(1, true);
                _sdk.Write();
                var flage = _sdk.GetFlages();
                while (flage[5] == false)
                {
                    Thread.Sleep(40);
                    flage = _sdk.GetFlages();
                    Console.WriteLine("等待卸载完成" + flage[5]);
                }
                _sdk.SetFlages(0, true);
                _sdk.Write();
                ClearFlages(0);
                return true;
            }
            return false;
        }

        /// <summary>
        ///     连接
        /// </summary>
        /// <returns></returns>
        public override bool LoadPara()
        {
            // Connects and returns the SDK's result; Start connects by itself through connete.
            myLog.DBP_Line("Connect");
            return _sdk.Connect();
        }


        public override bool SetPara(int id, Dictionary<string, object> para)
        {
            return false;
        }

        public override bool GetPara(int id, ref Dictionary<string, object> para)
        {
            return false;
        }


        /// <summary>
        ///     开启压制
        /// </summary>
        public override bool PressingOn(bool flag)
        {
            return false;
        }

        /// <summary>
        ///     开启针阀
        /// </summary>
        /// <returns></returns>
        public override bool WorkingStaOn(bool flag)
        {
            return false;
        }

        /// <summary>
        ///     机构初始化配置
        /// </summary>
        public override void AxisCfg(AxisCfgPara x, AxisCfgPara y, AxisCfgPara xy_swap)
        {
        }


        /// <summary>
        ///     设置TCP类型
        /// </summary>
        public override void TcpSelect(TcpType tcpType)
        {
        }


        /// <summary>
        ///     设置Wobj
        /// </summary>
        public override void WobjSelect(int wobjId)
        {
        }
        /// <summary>
        /// 清洗道具
        /// </summary>
        /// <param name="tp_x">清洗的陶瓷面离基准线距离</param>
        /// <param name="tp_y">清洗工件的长</param>
        /// <param name="tp_z">z轴下压高度</param>
        /// <param name="clean_x_offset">清洗枪偏移量</param>
        /// <param name="clean_y_offset">清洗枪偏移量</param>
        /// <param name="clean_down_dis">清洗下压距离</param>
        /// <param name="cut_x_offset">切割道具偏移量</param>
        /// <param name="cut_y_offset">切割道具偏移量</param>
        /// <param name="cut_down_dis">切割下压距离</param>
        /// <param name="spray_x_offset">喷漆头偏移量</param>
        /// <param name="spray_y_offset">喷漆头偏移量</param>
        /// <param name="spray_down_dis">喷漆头下压距离</param>
        /// <param name="clean_mov_speed">清洗移动速度</param>
        /// <param name="clean_gun_down_speed">清洗移动速度</param>
        /// <param name="feed_time">加注剂保持时间</param>
        /// <param name="oil_time">加油保持时间</param>
        /// <param name="clean_time">清洗保持时间</param>
        /// <returns>TRUE成功 FALSE失败</returns>
        public override bool Clean(int tp_x, int tp_y, int tp_z, int clean_x_offset, int clean_y_offset, int clean_down_dis, int cut_x_offset, int cut_y_offset, int cut_down_dis, int spray_x_offset, int spray_y_offset, int spray_down_dis, int clean_mov_speed, int clean_gun_down_speed, int feed_time, int oil_time, int clean_time)
        {
            // All the parameters are ignored; only the command handshake with trigger and feedback
            // 14 runs, and true is returned once it returns, finished or cut short.
            if (_sdk.IsConnected())
            {
                SendCommandTrigger(14, 14);
                myLog.DBP_Line("T14发送完成");
                return true;
            }
            else
            {
                return false;
            }
        }


        public override bool CM_SetPos(int id, Coord pos, int speed)
        {
            return false;
        }

        public override bool CM_SetPosInc(Coord pos, int speed)
        {
            return false;
        }

        public override bool CM_Clear()
        {
            // Calls the SDK's own Clean when connected; this does not run the trigger 14 handshake
            // that this class's Clean sends.
            if (_sdk.IsConnected())
            {
                _sdk.Clean();
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool CM_GetNum(ref int num)
        {
            return false;
        }

        public override bool CM_SetNum(int num)
        {
            return false;
        }

        public override bool CM_Run()
        {
            return false;
        }

        public override bool CM_IsDone()
        {
            // Answers a controller-raised trigger 21 with feedback 21; false when the trigger is
            // not 21 at the moment of the call.
            return GetTrigger(21, 21);
        }

        public override bool GetCpVal(ref int x, ref int y, ref int z)
        {
            return false;
        }
        

        public override bool CpModeOn(bool flag)
        {
            return true;
        }

        public override bool SetFlages(int index, bool flag)
        {
            // Any exception from staging or writing is swallowed and reported as false. Unlike
            // ClearFault or FlagStart, the flag is not reset afterwards.
            try
            {
                _sdk.SetFlages(index, flag);
                _sdk.Write();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        public override bool FireOn(bool flag, int fireOnTime, int fireOffTime, float weldVoltage, float weldCurrent)
        {
            // In continuous mode the arc command goes through the handshake, code 11 to switch on
            // and 13 to switch off; otherwise the SDK's FireOn is staged and written directly with
            // no handshake. True is returned in both cases.
            if (myCMModeOn == true)
            {
                if (flag)
                {
                    myLog.DBP_Line("T11:起弧");
                    SendFireOnCommandTrigger(11,11, fireOnTime, fireOffTime, weldVoltage, weldCurrent);
                }
                else
                {
                    myLog.DBP_Line("T13:灭弧");
                    SendFireOnCommandTrigger(13, 13,fireOnTime, fireOffTime, weldVoltage, weldCurrent);
                }
            }
            else
            {
                _sdk.FireOn(flag, fireOnTime, fireOffTime, weldVoltage, weldCurrent);
                _sdk.Write();
            }
            return true;
        }

        /// <summary>
        /// Variant of MovRec that sends pos as given: no reset point, no offset, no LenUnitScale
        /// division, always trigger 1, with flag 8 raised in the same Write. It updates neither
        /// myCurPos nor the offset and skips the SDK's ClearFlages; myMovActually is still set.
        /// </summary>
        public bool MovRec1(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed)
        {
            var feedbackData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get fb " + feedbackData);
            while (feedbackData != 0)
            {
                feedbackData = _sdk.GetFeedback();
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get  feedback =0， ");
            var posReal = new float[]
                {
                    pos.x,
                    pos.y,
                    pos.z,
                    pos.rx,
                    pos.ry,
                    pos.rz
                };
            myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
            myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);

            _sdk.SetTargetPos(posReal);
            _sdk.SetReciprocatingWelding(fwDis, fwSpeed, bkDis, bkSpeed);
            _sdk.SetFlages(8, true);
            _sdk.SetTrigger(1);
            _sdk.SetMoveMethod(1);
            _sdk.SetWeldType(2);
            _sdk.SetMoveSeep(fwSpeed);
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
            feedbackData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "read fb" + feedbackData + ",wt fb =1  ");
            while (feedbackData != 1)
            {
                feedbackData = _sdk.GetFeedback();
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb 1, set tr 0.");
            _sdk.SetTrigger(0);
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
            myMovActually = true;
            return true;
        }

        /// <summary>
        /// Weave counterpart of MovRec1: raw pos, trigger 1, flag 8 raised, weld type 1; no move
        /// speed or welding-process value is staged and neither the offset nor the tracked position
        /// changes.
        /// </summary>
        public bool MovWeave1(Coord pos, int range, int interval, int angle, int speed)
        {
            var feedbackData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get fb " + feedbackData);
            while (feedbackData != 0)
            {
                feedbackData = _sdk.GetFeedback();
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get  fb =0， ");
            var posReal = new float[]
                {
                    pos.x,
                    pos.y,
                    pos.z,
                    pos.rx,
                    pos.ry,
                    pos.rz
                };
            myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
            myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);
            _sdk.SetSwingWelding(range, interval, angle, speed);
            _sdk.SetTargetPos(posReal);
            _sdk.SetFlages(8, true);
            _sdk.SetMoveMethod(1);
            _sdk.SetWeldType(1);
            _sdk.SetTrigger(1);
            _sdk.Write();
            myLog.DBP_Line("摆焊");
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
            feedbackData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "read fb" + feedbackData + ",wt fb =1  ");
            while (feedbackData != 1)
            {
                feedbackData = _sdk.GetFeedback();
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb 1, set tr 0.");
            _sdk.SetTrigger(0);
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
            myMovActually = true;
            return true;
        }

        /// <summary>
        /// Unlike the other two variants this one scales: pos is added to the reset point and
        /// offset and divided by LenUnitScale, but it is not measured against myCurPos and the
        /// offset is not advanced. Example: pos.x 100, reset x 1000, offset 0 gives 1100 / 10 =
        /// 110.
        /// </summary>
        public bool MovStack1(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed, int holdTime, int stopTime, int weaveAxis, int weaveRange, int weaveSpeed, int fireCtrl)
        {
            var feedbackData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get fb " + feedbackData);
            while (feedbackData != 0)
            {
                feedbackData = _sdk.GetFeedback();
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + @"get  fb =0， ");

            var posReal = new float[]
                {
                    (pos.x+_resetPosition.x + _currentPosition.x)/LenUnitScale,
                    (pos.y+_resetPosition.y + _currentPosition.y)/LenUnitScale,
                    (pos.z+_resetPosition.z + _currentPosition.z)/LenUnitScale,
                    (pos.rx + _resetPosition.rx)/LenUnitScale,
                    (pos.ry + _resetPosition.ry)/LenUnitScale,
                    (pos.rz + _resetPosition.rz)/LenUnitScale
                };
            myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
            myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);
            _sdk.SetTargetPos(posReal);
            _sdk.SetTrigger(1);
            _sdk.SetSurfacing(fwDis, fwSpeed, bkDis, bkSpeed, holdTime, stopTime, weaveAxis, weaveRange, weaveSpeed, fireCtrl);
            _sdk.SetFlages(8, true);
            _sdk.SetMoveMethod(1);
            _sdk.SetWeldType(3);
            _sdk.SetMoveSeep(fwSpeed);
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 1");
            feedbackData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb" + feedbackData + ",wt fb =1  ");
            while (feedbackData != 1)
            {
                feedbackData = _sdk.GetFeedback();
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb 1, set tr 0.");
            _sdk.SetTrigger(0);
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
            myMovActually = true;
            return true;
        }

        /// <summary>
        /// Same handshake and abort rules as SendMoveLineTrigger, but the position is sent as
        /// given, with no reset point, offset or scaling, and nothing is returned. After the echo,
        /// x, y and z are still added to the offset.
        /// </summary>
        public void SendMoveLineTrigger1(double[] position, int speed, int tr, int fb)
        {
            bool[] flag;
            int fbData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb " + fbData);
            while (fbData != 0)
            {
                fbData = _sdk.GetFeedback();
                flag = _sdk.GetFlages();
                if (flag[0] == false || StopWaiting == true)
                {
                    return;
                }
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get  fb =0， ");
            float[] posReal = new float[]
            {
                (float)position[0],
                (float)position[1],
                (float)position[2],
                (float)position[3],
                (float)position[4],
                (float)position[5]
            };
            myLog.DBP_Line("Cur Pos: {0}", _currentPosition.ToString());
            myLog.DBP_Line(@"Move to target Pos: ({0}, {1}, {2}, {3}, {4}, {5})", posReal[0], posReal[1], posReal[2], posReal[3], posReal[4], posReal[5]);

            _sdk.SetTargetPos(posReal);
            _sdk.SetTrigger(tr);
            _sdk.SetMoveMethod(1);
            _sdk.SetWeldType(0);
            _sdk.SetMoveSeep(speed);

            if (speed <= 150)
            {
                _sdk.SetWeldingProcess(speed);
            }
            else
            {
                _sdk.SetWeldingProcess(20);
            }

            myLog.DBP_Line("焊接速度 speed(" + speed + ")");
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr (" + tr + ")");
            fbData = _sdk.GetFeedback();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "read fb" + fbData + ",wt fb " + fb + "  ... ");
            while (fbData != fb)
            {
                fbData = _sdk.GetFeedback();
                flag = _sdk.GetFlages();
                if (flag[0] == false || StopWaiting == true)
                {
                    return;
                }
            }
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "get fb " + fb);
            _sdk.SetTrigger(0);
            _sdk.ClearFlages();
            _sdk.Write();
            myLog.DBP_Line(DateTime.Now.ToString("yyMMdd HH:mm:ss fff ") + "set tr 0");
            myMovActually = true;
            _currentPosition.x += (int)position[0];
            _currentPosition.y += (int)position[1];
            _currentPosition.z += (int)position[2];

        }

    }

}
