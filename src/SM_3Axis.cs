/*
 * Drives a three-axis stage through the myPLC connection, turning Base calls into reads and writes
 * of fixed bit and 32-bit register addresses. Each axis has a parameter block, a command block
 * with a trigger bit, a busy bit and a pulse counter, and continuous-motion points have numbered
 * slots of their own. LoadPara caches the per-axis parameters that DisDirConvert and PulseToPos
 * depend on, so it belongs after Start. Mov and Jog work from positions kept in myMotorStaArray:
 * they split the speed across axes and send a relative command to an axis only when that axis
 * reads as stopped. Nothing waits for motion to finish; callers poll MovIsDone, CM_IsDone or
 * ResetIsDone, while GetPos converts live pulse counts against the reference taken by SetPos.
 */
using Galrovo.Platform;
using Galrovo.Driver;
using System;
using System.Collections.Generic;

namespace Galrovo.MotionMidware
{
    public class SM_3Axis : Base
    {
        /// <summary>
        /// Mirrors, in order, the nine 32-bit values held per axis at PLC address 0, 100 or 200;
        /// GetMotorPara and SetMotorPara copy them by position, so the field order must match that
        /// layout.
        /// </summary>
        private struct MotorPara
        {
            public uint singleCirclePulseNum; /* 电机旋转一周所需的控制脉冲数 */
            public uint singleCirceDis; /* 运动轴方向, 移动单圈的距离, 单位: um */
            public uint resetDir; /* 回零方向， 0：负方向 1：正方向 */
            public uint resetDirIsForward; /* 回零方向为电机正向时， 将该参数置为1 */
            public uint totalDis; /* 轴总行程，单位：um */
            public uint resetPosCoord; /* 回零点坐标 */
            public uint jogSpeed; /* 点动速度.单位：us/pulse */
            public uint leaveLmtStepDis; /* 回零时， 若处于极限位置， 需要的退出行程 */
            public uint resetSpeed; /* 回零速度 */
        };

        /// <summary>
        /// Software state per axis: curPos is where the last accepted command aims, while posValSet
        /// and posPulseNumSet pair a coordinate with the pulse count read when SetPos ran, as the
        /// reference PulseToPos measures from.
        /// </summary>
        private struct MotorSta
        {
            public int curPos;
            public int posValSet;
            public int posPulseNumSet;
        }

        /// <summary>
        /// Only the ordinal is used, as the output index passed to WriteY: _FIRE is 9, _SHIELD 10
        /// and _RESERVE 11.
        /// </summary>
        enum OutputType
        {
            Y0,
            Y1,
            Y2,
            Y3,
            Y4,
            Y5,
            Y6,
            Y7,

            _WARNING,
            _FIRE,
            _SHIELD,
            _RESERVE,

            Y14,
            Y15,
            Y16,
            Y17,
        };

        private Log myLog;
        private Fx5U myPLC = new Fx5U();
        /// <summary>
        /// Indexed by (int)AxisType and all zero until LoadPara or SetMotorPara fills it; with zero
        /// flags, DisDirConvert leaves distance signs unchanged.
        /// </summary>
        private MotorPara[] myMotorParaArray = new MotorPara[3];
        private MotorSta[] myMotorStaArray = new MotorSta[3];
        /// <summary>
        /// Last point written to the continuous-motion list and its id; CM_SetPos accepts a new
        /// point only when its id is exactly one more than this.
        /// </summary>
        private Coord myLastPos_CM = new Coord();
        private int myLastPosId_CM = 0;
        private double mySubMotorSpeedMag = 0.1; /* 子电机速度调整倍率，用以保证各电机之间的速度匹配 */

        public SM_3Axis(ref Log log)
        {
            myLog = log;
        }

        public string Version()
        {
            return "01.01.001";
        }

        void Start(SocketCfg cfgPara)
        {
            // Sets the PLC address and port before enabling the link.
            myPLC.Cfg(cfgPara.ip, cfgPara.port);
            myPLC.Enable();
        }

        public bool ReadM(uint startAddr, ref bool sta)
        {
            BIT_STA result = BIT_STA.RESET;
            // Converts the bit read into a bool; a failed read forces sta to false and returns
            // false, so callers must check the return to tell a reset bit from an unreadable one.
            if (myPLC.ReadM(startAddr, ref result))
            {
                if (result == BIT_STA.SET)
                {
                    sta = true;
                }
                else
                {
                    sta = false;
                }
                return true;
            }
            else
            {
                sta = false;
                return false;
            }
        }

        public bool WriteM(uint startAddr, bool sta)
        {
            BIT_STA result = BIT_STA.RESET;
            if (sta)
            {
                result = BIT_STA.SET;
            }
            else
            {
                result = BIT_STA.RESET;
            }

            if (myPLC.WriteM(startAddr, result))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool SetFlages(int index, bool flag)
        {
            return false;
        }
        public override void Start(Dictionary<string, object> cfg)
        {
            SocketCfg param = new SocketCfg();

            // Needs "ip" and "port" entries: a missing key throws KeyNotFoundException, and a port
            // that cannot be converted throws from Convert.ToInt32.
            param.ip = Convert.ToString(cfg["ip"]);
            param.port = Convert.ToInt32(cfg["port"]);

            this.Start(param);
        }

        public override bool IsOnline()
        {
            return this.myPLC.IsOnline();
        }

        public override bool LoadPara()
        {
            int index, size;

            // Walks the axes from _X up to, but not including, _ALL and caches each block; it logs
            // and stops at the first failed read, leaving earlier axes loaded and later ones as
            // they were.
            index = (int)AxisType._X;
            size = (int)AxisType._ALL;
            for (; index < size; index++)
            {
                if (!this.GetMotorPara((AxisType)index, ref this.myMotorParaArray[index]))
                {
                    myLog.DBP("获取电机{0}参数失败！\r\n", (AxisType)index);
                    return false;
                }
            }
            return true;
        }

        public bool WriteY(int id, BIT_STA sta)
        {
            return this.myPLC.WriteY(id, sta);
        }

        public override bool FireOn(bool flag, int fireOnTime, int fireOffTime, float weldVoltage, float weldCurrent)
        {
            // Only flag is used: it becomes 0 or 1, cast to BIT_STA and written to output 9; the
            // timing, voltage and current arguments are ignored.
            return WriteY((int)OutputType._FIRE, (BIT_STA)Convert.ToInt32(flag));
        }

        public override bool SensorShieldOn(bool flag)
        {
            return WriteY((int)OutputType._SHIELD, (BIT_STA)Convert.ToInt32(flag));
        }

        public override bool PressingOn(bool flag)
        {
            return WriteY((int)OutputType._RESERVE, (BIT_STA)Convert.ToInt32(flag));
        }

        public override bool WorkingStaOn(bool flag)
        {
            return false;
        }

        public override void ReadInput(InputType type, ref bool sta)
        {
            myPLC.ReadInput((int)type, ref sta);
        }
        /*
            功能：读取用户侧参数
            参数：
            改变量：myMotorParaArray[对应的电机下标]
            返  回true -- 获取成功; false-- 功能执行错误
         */
        bool GetMotorPara(AxisType type, ref MotorPara para)
        {
            // Reads nine consecutive 32-bit values from the axis block into para by position; an
            // axis other than X, Y or Z, or a failed read, returns false and leaves para
            // untouched.
            UInt32[] argv = new UInt32[9];
            UInt32 startAddr;

            /* 根据运动类型发送不同指令 */
            switch (type)
            {
                case AxisType._X:
                    startAddr = 0;
                    break;
                case AxisType._Y:
                    startAddr = 100;
                    break;
                case AxisType._Z:
                    startAddr = 200;
                    break;
                default:
                    return false;
            }

            if (myPLC.ReadDwordBuffer(startAddr, ref argv, 9) == true)
            {
                para.singleCirclePulseNum = argv[0];
                para.singleCirceDis = argv[1];
                para.resetDir = argv[2];
                para.resetDirIsForward = argv[3];
                para.totalDis = argv[4];
                para.resetPosCoord = argv[5];
                para.jogSpeed = argv[6];
                para.leaveLmtStepDis = argv[7];
                para.resetSpeed = argv[8];

                return true;
            }
            else
            {
                return false;
            }
        }
        public override bool GetPara(int id, ref Dictionary<string, object> para)
        {
            // Reads straight from the PLC into a local, so the cache in myMotorParaArray is not
            // refreshed here. Each value is cast to Int32 before becoming a string, so a stored
            // value above Int32.MaxValue shows as negative.
            MotorPara motorData = new MotorPara();

            if (!GetMotorPara((AxisType)id, ref motorData))
            {
                return false;
            }

            para.Clear();
            para.Add("singleCirclePulseNum", Convert.ToString((Int32)motorData.singleCirclePulseNum));
            para.Add("singleCirceDis", Convert.ToString((Int32)motorData.singleCirceDis));
            para.Add("resetDir", Convert.ToString((Int32)motorData.resetDir));
            para.Add("resetDirIsForward", Convert.ToString((Int32)motorData.resetDirIsForward));
            para.Add("totalDis", Convert.ToString((Int32)motorData.totalDis));
            para.Add("resetPosCoord", Convert.ToString((Int32)motorData.resetPosCoord));
            para.Add("jogSpeed", Convert.ToString((Int32)motorData.jogSpeed));
            para.Add("leaveLmtStepDis", Convert.ToString((Int32)motorData.leaveLmtStepDis));
            para.Add("resetSpeed", Convert.ToString((Int32)motorData.resetSpeed));

            return true;
        }

        /*
            功能：保存用户侧参数
            参数：
            改变量：myMotorParaArray[对应的电机下标]
            返  回true -- 设置成功; false-- 功能执行错误
         */
        bool SetMotorPara(AxisType type, MotorPara para)
        {
            // Builds the nine values in the same order GetMotorPara reads them.
            UInt32[] d = new UInt32[] { para.singleCirclePulseNum, para.singleCirceDis,
                                      para.resetDir, para.resetDirIsForward,
                                      para.totalDis, para.resetPosCoord,
                                      para.jogSpeed, para.leaveLmtStepDis,
                                      para.resetSpeed
                                     };
            UInt32 startAddr;

            /* 根据运动类型发送不同指令 */
            switch (type)
            {
                case AxisType._X:
                    startAddr = 0;
                    break;
                case AxisType._Y:
                    startAddr = 100;
                    break;
                case AxisType._Z:
                    startAddr = 200;
                    break;
                default:
                    myLog.DBP("电机类型错误！\r\n");
                    return false;
            }

            if (myPLC.WriteDwordBuffer(startAddr, d, 9) == true)
            {
                // The cache changes only after the PLC write succeeds, so a failed write leaves
                // the cached values as they were.
                myMotorParaArray[(int)type] = para;
                return true;
            }
            else
            {
                return false;
            }
        }
        public override bool SetPara(int id, Dictionary<string, object> para)
        {
            AxisType type;
            MotorPara motorPara = new MotorPara();

            type = (AxisType)id;
            // All nine keys must be present or the indexer throws KeyNotFoundException; each value
            // goes through Convert.ToUInt32, so negative text throws OverflowException.
            motorPara.singleCirclePulseNum = Convert.ToUInt32(para["singleCirclePulseNum"]);
            motorPara.singleCirceDis = Convert.ToUInt32(para["singleCirceDis"]);
            motorPara.resetDir = Convert.ToUInt32(para["resetDir"]);
            motorPara.resetDirIsForward = Convert.ToUInt32(para["resetDirIsForward"]);
            motorPara.totalDis = Convert.ToUInt32(para["totalDis"]);
            motorPara.resetPosCoord = Convert.ToUInt32(para["resetPosCoord"]);
            motorPara.jogSpeed = Convert.ToUInt32(para["jogSpeed"]);
            motorPara.leaveLmtStepDis = Convert.ToUInt32(para["leaveLmtStepDis"]);
            motorPara.resetSpeed = Convert.ToUInt32(para["resetSpeed"]);

            return this.SetMotorPara(type, motorPara);
        }

        /*
            功能：设置子电机速度系数。用于保证各电机之间速度同步
            参数：magnification 需为正数
            可能的副作用：无
         */
        public void SetSubMotorSpeedMag(double magnification)
        {
            // Stored without checks and read by every later speed split; for example, 0.2 makes
            // each slower axis run at 1.2 times its proportional speed.
            this.mySubMotorSpeedMag = magnification;
        }

        public override void AxisCfg(AxisCfgPara x, AxisCfgPara y, AxisCfgPara xy_swap)
        {
        }
        public override void TcpSelect(TcpType tcpType)
        {
        }
        public override void WobjSelect(int wobjId)
        {
        }
        /*
            功能：电机直线运动控制
            参数：
            AxisType type 运动轴
            int dis 运动距离（负值即为负方向）
            int speed 运动速度
            改变量：
            返  回true -- 执行成功， false--执行失败。
         */
        bool MotorRun(AxisType type, int dis, int speed)
        {
            // Sends one relative move: after the checks it writes speed and then signed distance
            // as two 32-bit values to the axis command block (50, 150 or 250), and only then sets
            // the axis trigger bit (1, 101 or 201).
            UInt32[] d = new UInt32[2];
            UInt32 nextCmdAddr;
            UInt32 triggerAddr;

            int nRealDis;

            //判断速度参数及行程参数是否正常
            if (speed == 0)
            {
                // A zero speed or zero distance is logged and reported as success with nothing
                // sent, so in a multi-axis move an axis that does not travel leaves the others'
                // commands valid.
                myLog.DBP("电机速度参数错误！id:{0}, 速度:{1}\r\n", type, speed);
                return true;
            }
            else if (dis == 0)
            {
                myLog.DBP("电机行程参数可能错误！id:{0}, 行程:{1}\r\n", type, dis);
                return true;
            }

            /* 根据运动类型发送不同指令 */
            switch (type)
            {
                case AxisType._X:
                    nextCmdAddr = 50;
                    triggerAddr = 1;
                    break;
                case AxisType._Y:
                    nextCmdAddr = 150;
                    triggerAddr = 101;
                    break;
                case AxisType._Z:
                    nextCmdAddr = 250;
                    triggerAddr = 201;
                    break;
                default:
                    myLog.DBP("电机类型错误！\r\n");
                    return false;
            }

            /** 为确保安全，只有电机处于静止状态，才允许发送运动命令 */
            if (!MotorIsStopped(type))
            {
                return false;
            }

            // The sign is matched to the motor's direction setup only after the checks; speed and
            // distance are cast to UInt32, so a negative distance is sent as its two's-complement
            // bit pattern.
            nRealDis = dis;
            DisDirConvert(type, ref nRealDis);

            d[0] = (UInt32)speed;
            d[1] = (UInt32)nRealDis;
            if (myPLC.WriteDwordBuffer(nextCmdAddr, d, 2) == false)
            {
                return false;
            }
            if (myPLC.WriteM(triggerAddr, BIT_STA.SET) == false)
            {
                return false;
            }
            return true;
        }

        /*
            功能：获取电机运动状态
            参数：
            AxisType type 运动轴
            改变量：
            返  回true -- 运动停止， false--正在运动。
         */
        bool MotorIsStopped(AxisType type)
        {
            // Reads the axis busy bit (2, 102 or 202), where set means moving; a failed read also
            // returns false, so MotorRun refuses to start when the state cannot be read.
            UInt32 startAddr;
            BIT_STA state = BIT_STA.RESET;
            bool result = false;

            switch (type)
            {
                case AxisType._X:
                    startAddr = 2;
                    break;
                case AxisType._Y:
                    startAddr = 102;
                    break;
                case AxisType._Z:
                    startAddr = 202;
                    break;
                default:
                    myLog.DBP("电机类型错误！");
                    return false;
            }

            if (myPLC.ReadM(startAddr, ref state))
            {
                if (BIT_STA.SET == state)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                return false;
            }

            return result;
        }

        public override bool Jog(AxisType type, int dis, int speed)
        {
            // The kept position follows a jog that was sent, so a later Mov measures from there.
            bool result = MotorRun(type, dis, speed);
            if (result && speed != 0 && dis != 0)
            {
                myMotorStaArray[(int)type].curPos += dis;
            }
            return result;
        }

        public override bool JogIsDone(AxisType type)
        {
            return MotorIsStopped(type);
        }

        /*
            将正负向距离，转换为电机击打脉冲正负值 
         */
        void DisDirConvert(AxisType type, ref int dis)
        {
            // The sign is kept when resetDirIsForward and resetDir are both 1 or both not 1, and
            // flipped otherwise; for example, resetDirIsForward 1 with resetDir 0 turns 500 into
            // -500. PulseToPos uses the same pairing to turn pulse changes back into coordinate
            // changes.
            MotorPara motorPara = myMotorParaArray[(int)type];

            if (1 == motorPara.resetDirIsForward)
            {
                if (1 == motorPara.resetDir)
                {
                    // The sign is kept.
                }
                else
                {
                    dis = 0 - dis;
                }
            }
            else
            {
                if (1 == motorPara.resetDir)
                {
                    dis = 0 - dis;
                }
                else
                {
                    // The sign is kept.
                }
            }
        }
        /// <summary>
        ///  
        ///  A
        ///   \
        ///    \
        ///     \ direction_vector
        ///      \
        ///       \
        ///    B---------------
        ///  replace the vector by x-axis speed and y axis speed 
        /// </summary>
        void SpeedDecomposition2D(int totalSpeed, int disA, int disB, ref int speedA, ref int speedB)
        {
            int speedC = 0;

            // Runs the 3D split with a zero third leg, so speedC always comes back 0 and is
            // dropped.
            SpeedDecomposition3D(totalSpeed, disA, disB, 0, ref speedA, ref speedB, ref speedC);
        }
        void SpeedDecomposition3D(int totalSpeed, int disA, int disB, int disC, ref int speedA, ref int speedB, ref int speedC)
        {
            int maxSpeed;
            double total = 0.0;

            // With no travel on any axis every speed is 0, which also avoids dividing by a zero
            // length.
            if (disA ==0 && disB == 0 && disC == 0)
            {
                speedC = speedB = speedA = 0;
            }
            else
            {
                // Speeds are split in proportion to each axis's share of the straight-line length,
                // so every axis finishes at about the same time. With a speed of 100 and offsets
                // 3000 and 4000 the length is 5000, giving 60 and 80.
                total = Math.Sqrt((double)disA * disA + (double)disB * disB + (double)disC * disC);
                speedA = (int)(totalSpeed * Math.Abs(disA) / total);
                speedB = (int)(totalSpeed * Math.Abs(disB) / total);
                speedC = (int)(totalSpeed * Math.Abs(disC) / total);
                // A short leg would truncate to 0, which MotorRun skips; it runs at 1 instead.
                if (totalSpeed > 0)
                {
                    speedA = disA == 0 ? 0 : Math.Max(speedA, 1);
                    speedB = disB == 0 ? 0 : Math.Max(speedB, 1);
                    speedC = disC == 0 ? 0 : Math.Max(speedC, 1);
                }
                // The axis with the largest speed keeps it and every other axis is raised by
                // mySubMotorSpeedMag; with the default 0.1, the 60 and 80 example becomes 66 and
                // 80, and an axis at 0 stays 0. Axes tied at the maximum are all left as they are.
                maxSpeed = Math.Max(speedA, speedB);
                maxSpeed = Math.Max(maxSpeed, speedC);
                if (maxSpeed != speedA)
                {
                    speedA = (int)(speedA * (1 + mySubMotorSpeedMag));
                }
                if (maxSpeed != speedB)
                {
                    speedB = (int)(speedB * (1 + mySubMotorSpeedMag));
                }
                if (maxSpeed != speedC)
                {
                    speedC = (int)(speedC * (1 + mySubMotorSpeedMag));
                }
            }
        }
        bool Mov1D(CoordType type, Coord target, int speed)
        {
            int startPos = 0; /* 起始位置 */
            int dest = 0; /* 目标位置 */
            int offsetPos = 0; /* 偏移量 */

            AxisType axis = AxisType._X;
            switch (type)
            {
                case CoordType.MT_X:
                    axis = AxisType._X;
                    dest = target.x;
                    break;
                case CoordType.MT_Y:
                    axis = AxisType._Y;
                    dest = target.y;
                    break;
                case CoordType.MT_Z:
                    axis = AxisType._Z;
                    dest = target.z;
                    break;
            }

            // Turns the absolute target into an offset from the kept position: curPos 2000 and
            // target 5000 send 3000. curPos becomes the target only when MotorRun returns true,
            // which includes the zero-offset case.
            startPos = myMotorStaArray[(int)axis].curPos;
            offsetPos = dest - startPos;
            if (MotorRun(axis, offsetPos, speed))
            {
                myMotorStaArray[(int)axis].curPos = dest;
                return true;
            }
            else
            {
                return false;
            }
        }

        bool Mov2D(CoordType type, Coord target, int speed)
        {
            int startPos = 0;
            int destA = 0, destB = 0, offsetPosA = 0, offsetPosB = 0;
            int speedA = 0, speedB = 0;
            AxisType axisA, axisB;
            axisA = AxisType._X;
            axisB = AxisType._Y;

            switch (type)
            {
                case CoordType.MT_XY:
                    axisA = AxisType._X;
                    axisB = AxisType._Y;
                    destA = target.x;
                    destB = target.y;
                    break;
                case CoordType.MT_YZ:
                    axisA = AxisType._Y;
                    axisB = AxisType._Z;
                    destA = target.y;
                    destB = target.z;
                    break;
                case CoordType.MT_XZ:
                    axisA = AxisType._X;
                    axisB = AxisType._Z;
                    destA = target.x;
                    destB = target.z;
                    break;
            }

            // Both offsets come from kept positions, not from a fresh PLC read, so they are only
            // as right as the last SetPos, Reset or accepted move.
            startPos = myMotorStaArray[(int)axisA].curPos;
            offsetPosA = destA - startPos;
            startPos = myMotorStaArray[(int)axisB].curPos;
            offsetPosB = destB - startPos;

            SpeedDecomposition2D(speed, offsetPosA, offsetPosB, ref speedA, ref speedB);
            // Axis A is started first and B only if A was accepted; the kept positions change only
            // when both calls return true.
            if (MotorRun(axisA, offsetPosA, speedA) && MotorRun(axisB, offsetPosB, speedB))
            {
                myMotorStaArray[(int)axisA].curPos = destA;
                myMotorStaArray[(int)axisB].curPos = destB;
                return true;
            }
            else
            {
                return false;
            }
        }
        bool Mov3D(Coord target, int speed)
        {
            int speedA = 0, speedB = 0, speedC = 0;
            int offsetPosA = 0, offsetPosB = 0, offsetPosC = 0;

            // Same scheme on all three axes: offsets from kept positions, one proportional speed
            // split, then X, Y and Z started in that order with &&, so a refused axis keeps the
            // later ones from starting.
            offsetPosA = target.x - myMotorStaArray[(int)AxisType._X].curPos;
            offsetPosB = target.y - myMotorStaArray[(int)AxisType._Y].curPos;
            offsetPosC = target.z - myMotorStaArray[(int)AxisType._Z].curPos;

            SpeedDecomposition3D(speed, offsetPosA, offsetPosB, offsetPosC, ref speedA, ref speedB, ref speedC);
            if (MotorRun(AxisType._X, offsetPosA, speedA) 
                && MotorRun(AxisType._Y, offsetPosB, speedB)
                && MotorRun(AxisType._Z, offsetPosC, speedC))
            {
                myMotorStaArray[(int)AxisType._X].curPos = target.x;
                myMotorStaArray[(int)AxisType._Y].curPos = target.y;
                myMotorStaArray[(int)AxisType._Z].curPos = target.z;

                return true;
            }
            else
            {
                return false;
            }
        }
        /*
            功能：直线运动控制
            参数：
            CoordType type 运动类型
            Coord target 目标位置
            int speed 运动速度
            改变量：
            返  回true -- 执行成功， false--执行失败。
         */
        public override bool Mov(CoordType type, Coord target, int speed)
        {
            // MT_XYZ_ABS takes the same path as MT_XYZ; a type matching no case returns false with
            // nothing sent.
            bool result = false;

            /* 根据不同运动类型计算移动位置距离 */
            switch (type)
            {
                case CoordType.MT_X:
                case CoordType.MT_Y:
                case CoordType.MT_Z:
                    result = Mov1D(type, target, speed);
                    break;
                case CoordType.MT_XY:
                case CoordType.MT_XZ:
                case CoordType.MT_YZ:
                    result = Mov2D(type, target, speed);
                    break;
                case CoordType.MT_XYZ:
                case CoordType.MT_XYZ_ABS:
                    result = Mov3D(target, speed);
                    break;
            }

            return result;
        }

        public override bool MovWeave(Coord pos, int range, int interval, int angle, int speed)
        {
            return false;
        }

        public override bool MovRec(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed)
        {
            return false;
        }

        public override bool MovStack(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed, int holdTime, int stopTime, int weaveAxis, int weaveRange, int weaveSpeed, int fireCtrl)
        {
            return false;
        }
        public override bool Clean(int tp_x, int tp_y, int tp_z, int clean_x_offset, int clean_y_offset, int clean_down_dis, int cut_x_offset, int cut_y_offset, int cut_down_dis, int spray_x_offset, int spray_y_offset, int spray_down_dis, int clean_mov_speed, int clean_gun_down_speed, int feed_time, int oil_time, int clean_time)
        {
            return false;
        }
        /*
            检测运动是否执行完毕
               input:
                 type: 检测电机类型， 联动检测时，使用or
               return：
                true  停止运动
                false 正在移动
         */
        public override bool MovIsDone(CoordType type)
        {
            // Checks the chosen axes in X, Y, Z order and returns false at the first one that is
            // moving or unreadable, so true means every chosen axis read as stopped.
            bool checkX = false, checkY = false, checkZ = false;
            switch (type)
            {
                case CoordType.MT_X:
                    checkX = true;
                    break;
                case CoordType.MT_Y:
                    checkY = true;
                    break;
                case CoordType.MT_Z:
                    checkZ = true;
                    break;
                case CoordType.MT_XY:
                    checkX = true;
                    checkY = true;
                    break;
                case CoordType.MT_YZ:
                    checkY = true;
                    checkZ = true;
                    break;
                case CoordType.MT_XZ:
                    checkX = true;
                    checkZ = true;
                    break;
                case CoordType.MT_XYZ:
                case CoordType.MT_XYZ_ABS:
                    checkX = true;
                    checkY = true;
                    checkZ = true;
                    break;
            }

            if (checkX)
            {
                if (!MotorIsStopped(AxisType._X))
                {
                    return false;
                }
            }
            if (checkY)
            {
                if (!MotorIsStopped(AxisType._Y))
                {
                    return false;
                }
            }
            if (checkZ)
            {
                if (!MotorIsStopped(AxisType._Z))
                {
                    return false;
                }
            }

            return true;
        }

        /*
            设置电机当前位置数值
         */
        public bool SetPos(AxisType type, int pos)
        {
            // Allowed only while the axis is stopped and its pulse count can be read; it then sets
            // the kept position and records the current pulse count beside pos as the new
            // reference, so later GetPos readings are pos plus the converted pulse change.
            int curPulseNum = 0;

            /* 仅X、Y、Z 允许设置位置 */
            if (type >= AxisType._ALL)
            {
                myLog.DBP("电机类型错误！");
                return false;
            }

            if (!this.MotorIsStopped(type))
            {
                myLog.DBP("{0}电机运行中，不允许设置位置！\r\n", type);
                return false;
            }

            if (!this.GetCurPulseNum(type, ref curPulseNum))
            {
                myLog.DBP("获取电机脉冲计数失败！");
                return false;
            }

            myMotorStaArray[(int)type].curPos = pos;
            myMotorStaArray[(int)type].posValSet = pos;
            myMotorStaArray[(int)type].posPulseNumSet = curPulseNum;

            return true;
        }
        public override bool SetPos(Coord pos)
        {
            // Sets X, Y and Z in that order and stops at the first refusal, so any axis set before
            // it keeps its new value.
            if (!this.SetPos(AxisType._X, pos.x))
            {
                return false;
            }

            if (!this.SetPos(AxisType._Y, pos.y))
            {
                return false;
            }

            if (!this.SetPos(AxisType._Z, pos.z))
            {
                return false;
            }

            return true;
        }
        /*
          获取当前坐标
          功能：根据电机脉冲数目转换为对应的坐标值
         */
        int PulseToPos(AxisType type, int curPulseNum)
        {
            int curPos = 0;
            int offset;
            int offsetLen;

            MotorPara motorPara = myMotorParaArray[(int)type];
            MotorSta motorSta = myMotorStaArray[(int)type];

            offset = curPulseNum - motorSta.posPulseNumSet;
            // Pulses counted since the SetPos reference become distance at singleCirceDis per
            // singleCirclePulseNum pulses. The product is taken in long so a large count cannot
            // overflow before the division; a zero singleCirclePulseNum, as before LoadPara, makes
            // it throw DivideByZeroException.
            offsetLen = (int)((long)(offset) * motorPara.singleCirceDis / motorPara.singleCirclePulseNum);

            // Example: 20000 pulses at 5000 per 10000 give 10000, so with posValSet 1000 the
            // result is 11000 when both flags are 1, or -9000 when only one is.
            if (1 == motorPara.resetDir)
            {
                if (1 == motorPara.resetDirIsForward)
                {
                    curPos = motorSta.posValSet + offsetLen;
                }
                else
                {
                    curPos = motorSta.posValSet - offsetLen;
                }
            }
            else
            {
                if (1 == motorPara.resetDirIsForward)
                {
                    curPos = motorSta.posValSet - offsetLen;
                }
                else
                {
                    curPos = motorSta.posValSet + offsetLen;
                }
            }

            return curPos;
        }

        public bool GetPos(AxisType type, ref int pos)
        {
            // Reads the axis pulse counter (5502, 5542 or 5582) as a signed 32-bit value and
            // converts it through PulseToPos, so the result reflects actual travel rather than the
            // kept curPos.
            UInt32 startAddr = 0;
            UInt32 curPulseNum = 0;

            switch (type)
            {
                case AxisType._X:
                    startAddr = 5502;
                    break;
                case AxisType._Y:
                    startAddr = 5542;
                    break;
                case AxisType._Z:
                    startAddr = 5582;
                    break;
                default:
                    myLog.DBP("电机类型错误！");
                    return false;
            }

            if (myPLC.ReadSDword(startAddr, ref curPulseNum) == false)
            {
                return false;
            }

            pos = this.PulseToPos(type, (int)curPulseNum);

            return true;
        }

        public override bool GetAbsPos(ref Coord pos)
        {
            return false;
        }

        public override bool GetPos(ref Coord pos)
        {
            // Fills x, y and z one at a time; a failure returns false after any earlier fields
            // have already been written.
            int temp = 0;

            if (!this.GetPos(AxisType._X, ref temp))
            {
                return false;
            }
            else
            {
                pos.x = temp;
            }

            if (!this.GetPos(AxisType._Y, ref temp))
            {
                return false;
            }
            else
            {
                pos.y = temp;
            }

            if (!this.GetPos(AxisType._Z, ref temp))
            {
                return false;
            }
            else
            {
                pos.z = temp;
            }

            return true;
        }

        bool GetCurPulseNum(AxisType type, ref int pulseNum)
        {
            UInt32 curPulseNum = 0;
            // Same counter addresses as GetPos, but the raw count is returned unconverted; SetPos
            // uses it as the reference pulse count.
            UInt32 startAddr = 0;

            /** 目前从PLC读取得到电机的有效脉冲数
             *  注意：PLC 的值与实际情况可能存在差异
             * */
            switch (type)
            {
                case AxisType._X:
                    startAddr = 5502;
                    break;
                case AxisType._Y:
                    startAddr = 5542;
                    break;
                case AxisType._Z:
                    startAddr = 5582;
                    break;
                default:
                    return false;
            }

            if (myPLC.ReadSDword(startAddr, ref curPulseNum))
            {
                pulseNum = (int)curPulseNum;
            }
            else
            {
                myLog.DBP("电机类型错误！");
                return false;
            }

            return true;
        }

        public override bool CM_SetPos(int id, Coord pos, int speed)
        {
            UInt32[] d = new UInt32[6];
            // Each point id has a slot of six values at 1000 + 12 * id, so id 1 goes to 1012 and
            // id 100 to 2200.
            UInt32 nextCmdAddr = (UInt32)(1000 + 12 * id);
            int offsetPosA = 0, offsetPosB = 0, offsetPosC = 0;
            int speedA = 0, speedB = 0, speedC = 0;


            // Id 0 only records the starting point for the first offset; nothing is written to the
            // PLC.
            if (id == 0)
            {
                myLastPos_CM = pos;
                myLastPosId_CM = 0;
                return true;
            }

            // Ids must rise by exactly one from the last accepted id, up to 100; any gap, repeat,
            // negative or larger id is refused.
            if (id > 100)
            {
                return false;
            }
            if (id != (myLastPosId_CM + 1))
            {
                return false;
            }

            // Offsets are relative to the previous point: from (0,0,0) to (3000,4000,0) at speed
            // 100, the write holds offsets 3000, 4000 and 0 with speeds 66, 80 and 0.
            offsetPosA = pos.x - myLastPos_CM.x;
            offsetPosB = pos.y - myLastPos_CM.y;
            offsetPosC = pos.z - myLastPos_CM.z;

            SpeedDecomposition3D(speed, offsetPosA, offsetPosB, offsetPosC, ref speedA, ref speedB, ref speedC);
            d[0] = (UInt32)offsetPosA;
            d[1] = (UInt32)offsetPosB;
            d[2] = (UInt32)offsetPosC;
            d[3] = (UInt32)speedA;
            d[4] = (UInt32)speedB;
            d[5] = (UInt32)speedC;
            if (myPLC.WriteDwordBuffer(nextCmdAddr, d, 6) == false)
            {
                return false;
            }

            // The reference moves only after a successful write, so a failed point can be retried
            // with the same id.
            myLastPos_CM = pos;
            myLastPosId_CM = id;

            return true;
        }

        public override bool CM_SetPosInc(Coord pos, int speed)
        {
            // Adds pos as the point after the last one, then writes the new id as the count.
            if (!CM_SetPos(myLastPosId_CM + 1, pos, speed))
            {
                return false;
            }
            // Because CM_SetPos has just advanced myLastPosId_CM, the count written equals the
            // number of points after the origin, for example 3 after the third call.
            if (!CM_SetNum(myLastPosId_CM))
            {
                return false;
            }

            return true;
        }

        public override bool CM_Clear()
        {
            // Writes two zero values starting at address 996 and resets the expected id so the
            // next point must be 1. myLastPos_CM is kept, so unless id 0 is set again the next
            // offset is measured from the last point stored.
            UInt32 cmCmdAddr = 996;
            UInt32[] d = new UInt32[2] { 0, 0 };

            if (this.myPLC.WriteDwordBuffer(cmCmdAddr, d, 2) == false)
            {
                return false;
            }

            myLastPosId_CM = 0;

            return true;
        }

        public override bool CM_GetNum(ref int num)
        {
            UInt32 val = 0;
            // Reads the point count at 998, the address CM_SetNum writes.
            UInt32 cmCmdAddr = 998;

            if (this.myPLC.ReadDword(cmCmdAddr, ref val) == false)
            {
                return false;
            }

            num = (int)val;
            return true;
        }

        public override bool CM_SetNum(int num)
        {
            UInt32 cmCmdAddr = 998;

            if (this.myPLC.WriteDword(cmCmdAddr, (UInt32)num) == false)
            {
                return false;
            }

            return true;
        }

        public override bool CM_ModeOn(bool flag)
        {
            return false;
        }

        public override bool CM_Run()
        {
            // Setting bit 1000 starts the stored list; CM_IsDone reads the same bit and reports
            // done once it reads as reset.
            UInt32 cmRunAddr = 1000;

            if (this.myPLC.WriteM(cmRunAddr, BIT_STA.SET) == false)
            {
                return false;
            }

            return true;
        }

        public override bool Stop(AxisType type)
        {
            UInt32 stopAddr = 0;
            BIT_STA state = BIT_STA.RESET;

            // A single axis is stopped by resetting its busy bit, the one MotorIsStopped reads,
            // while _ALL sets bit 1001.
            switch (type)
            {
                case AxisType._X:
                    stopAddr = 2;
                    state = BIT_STA.RESET;
                    break;
                case AxisType._Y:
                    stopAddr = 102;
                    state = BIT_STA.RESET;
                    break;
                case AxisType._Z:
                    stopAddr = 202;
                    state = BIT_STA.RESET;
                    break;
                case AxisType._ALL:
                    stopAddr = 1001;
                    state = BIT_STA.SET;
                    break;
                default:
                    break;
            }

            if (this.myPLC.WriteM(stopAddr, state) == false)
            {
                return false;
            }

            return true;
        }

        public override bool CM_IsDone()
        {
            UInt32 cmDoneAddr = 1000;
            BIT_STA state = BIT_STA.RESET;

            // A failed read returns false, the same answer as still running.
            if (this.myPLC.ReadM(cmDoneAddr, ref state) == false)
            {
                return false;
            }
            else if (state == BIT_STA.RESET)
            {
                return true;
            }

            return false;
        }

        public override bool Reset()
        {
            // Sets bit 1002 to start homing and at once zeroes all three kept positions, so moves
            // sent afterwards are measured from 0; ResetIsDone polls the same bit.
            UInt32 resetAddr = 1002;

            if (this.myPLC.WriteM(resetAddr, BIT_STA.SET) == false)
            {
                return false;
            }

            myMotorStaArray[(int)AxisType._X].curPos = 0;
            myMotorStaArray[(int)AxisType._Y].curPos = 0;
            myMotorStaArray[(int)AxisType._Z].curPos = 0;

            return true;
        }

        public override bool Reset(int speed)
        {
            return false;
        }

        /*
            回参完成检测
            return:
                true 回参完成
                false  正在回参
         */
        public override bool ResetIsDone()
        {
            UInt32 doneAddr = 1002;
            BIT_STA state = BIT_STA.RESET;

            // As with CM_IsDone, a failed read returns false, which cannot be told apart from
            // homing still in progress.
            if (this.myPLC.ReadM(doneAddr, ref state) == false)
            {
                return false;
            }
            else if (state == BIT_STA.RESET)
            {
                return true;
            }

            return false;
        }
        public override bool GetCpVal(ref int x, ref int y, ref int z)
        {
            return false;
        }


        public override bool CpModeOn(bool flag)
        {
            return false;
        }

        public override bool SetResetPos(Coord resetPos)
        {
            return false;
        }
    }
}
