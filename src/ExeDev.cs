/*
 * Gives callers one fixed surface over a motion device. Each method other than the constructor
 * passes its arguments straight to the Base object supplied at construction and returns that
 * object's result unchanged. It adds no checks, state or logging of its own, so which hardware
 * moves and what each call does depends wholly on the Base subclass passed in. With SM_3Axis, the
 * calls become reads and writes of PLC bits and registers.
 */
using System.Collections.Generic;

namespace Galrovo.MotionMidware
{
    public class ExeDev
    {
        /// <summary>
        /// The only state, set once by the constructor and used by every method, so a null here
        /// makes each call throw NullReferenceException.
        /// </summary>
        private Base myExeDev;

        public ExeDev(Base exeDev)
        {
            myExeDev = exeDev;
        }

        /// <summary>
        /// Call this first: with SM_3Axis, cfg needs "ip" and "port" entries, and this opens the
        /// PLC link that every later call goes through.
        /// </summary>
        public void Start(Dictionary<string, object> cfg)
        {
            myExeDev.Start(cfg);
        }

        public bool IsOnline()
        {
            return myExeDev.IsOnline();
        }

        /// <summary>
        /// With SM_3Axis this caches each axis's parameters, which its distance sign conversion and
        /// pulse-to-position math read, so call it after Start and before any motion.
        /// </summary>
        public bool LoadPara()
        {
            return myExeDev.LoadPara();
        }

        public bool SetPara(int id, Dictionary<string, object> para)
        {
            return myExeDev.SetPara(id, para);
        }

        public bool GetPara(int id, ref Dictionary<string, object> para)
        {
            // para is filled by the device; SM_3Axis clears it only after a successful read and
            // then adds string values keyed by parameter name.
            return myExeDev.GetPara(id, ref para);
        }

        public bool SetFlages(int index, bool flag)
        {
            return myExeDev.SetFlages(index, flag);
        }

        public bool FireOn(bool flag, int fireOnTime, int fireOffTime, float weldVoltage, float weldCurrent)
        {
            return myExeDev.FireOn(flag, fireOnTime, fireOffTime, weldVoltage, weldCurrent);
        }

        public bool SensorShieldOn(bool flag)
        {
            return myExeDev.SensorShieldOn(flag);
        }

        public bool PressingOn(bool flag)
        {
            return myExeDev.PressingOn(flag);
        }

        public bool WorkingStaOn(bool flag)
        {
            return myExeDev.WorkingStaOn(flag);
        }

        public void ReadInput(InputType type, ref bool sta)
        {
            // The result comes back only through sta; with no return value, a failed read cannot
            // be reported from here.
            myExeDev.ReadInput(type, ref sta);
        }

        //************************************************
        //功能: 坐标系配置
        //输入: 坐标系
        //输出: 无
        //************************************************
        public void AxisCfg(AxisCfgPara x, AxisCfgPara y, AxisCfgPara xy_swap)
        {
            myExeDev.AxisCfg(x, y, xy_swap);
        }

        public void TcpSelect(TcpType tcpType)
        {
            myExeDev.TcpSelect(tcpType);
        }

        public void WobjSelect(int wobjId)
        {
            myExeDev.WobjSelect(wobjId);
        }
        /*
            功能：启动jog运动
            参数： 
            type  运动轴
            dis 运动距离  >0 正向； <0 负向
            speed jog的速度。 单位mm/s
            改变量：
            返回
            true 启动成功
            false 执行错误
         */
        public bool Jog(AxisType type, int dis, int speed)
        {
            return myExeDev.Jog(type, dis, speed);
        }

        /*
            功能：检测机械臂是否运动结束
            参数： type 运动轴
            改变量：
            返回
            true 已结束
            false 未结束
         */
        public bool JogIsDone(AxisType type)
        {
            return myExeDev.JogIsDone(type);
        }

        public bool Mov(CoordType type, Coord pos, int speed)
        {
            // Only starts the move; with SM_3Axis it returns once the commands are written, so
            // poll MovIsDone with a matching type to wait for the end.
            return myExeDev.Mov(type, pos, speed);
        }

        public bool MovWeave(Coord pos, int range, int interval, int angle, int speed)
        {
            return myExeDev.MovWeave(pos, range, interval, angle, speed);
        }

        public bool MovRec(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed)
        {
            return myExeDev.MovRec(pos, fwDis, fwSpeed, bkDis, bkSpeed);
        }

        public bool MovStack(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed, int holdTime,
            int stopTime, int weaveAxis, int weaveRange, int weaveSpeed, int fireCtrl)
        {
            return myExeDev.MovStack(pos, fwDis, fwSpeed, bkDis, bkSpeed,
                holdTime, stopTime, weaveAxis, weaveRange, weaveSpeed, fireCtrl);
        }

        public bool MovIsDone(CoordType type)
        {
            return myExeDev.MovIsDone(type);
        }

        public bool Clean(int tp_x, int tp_y, int tp_z, int clean_x_offset,
            int clean_y_offset, int clean_down_dis,
            int cut_x_offset, int cut_y_offset, int cut_down_dis,
            int spray_x_offset, int spray_y_offset, int spray_down_dis,
            int clean_mov_speed, int clean_gun_down_speed,
            int feed_time, int oil_time, int clean_time)
        {
            return myExeDev.Clean(tp_x, tp_y, tp_z, clean_x_offset,
            clean_y_offset, clean_down_dis,
            cut_x_offset, cut_y_offset, cut_down_dis,
            spray_x_offset, spray_y_offset, spray_down_dis,
            clean_mov_speed, clean_gun_down_speed,
            feed_time, oil_time, clean_time);
        }

        public bool SetPos(Coord pos)
        {
            return myExeDev.SetPos(pos);
        }

        public bool SetResetPos(Coord resetPos)
        {
            return myExeDev.SetResetPos(resetPos);
        }

        /*
            获取绝对坐标
         */
        public bool GetAbsPos(ref Coord pos)
        {
            return myExeDev.GetAbsPos(ref pos);
        }
        /*
             获取当前坐标位置
             改变量：当前坐标位置
             返回  
             true  成功获取位置
             false 获取失败
         */
        public bool GetPos(ref Coord pos)
        {
            return myExeDev.GetPos(ref pos);
        }

        /*
            功能：连续运动
            参数：
            id  运动位置id
            pos 运动位置
            speed 到达时的速度
            改变量：
            返回
            true 执行成功  false 执行失败
         */
        public bool CM_SetPos(int id, Coord pos, int speed)
        {
            // With SM_3Axis the list is built in order: id 0 sets the starting point, then ids 1,
            // 2 and so on follow with no gaps up to 100, then CM_SetNum gives the count, CM_Run
            // starts it and CM_IsDone is polled.
            return myExeDev.CM_SetPos(id, pos, speed);
        }

        public bool CM_SetPosInc(Coord pos, int speed)
        {
            return myExeDev.CM_SetPosInc(pos, speed);
        }

        public bool CM_Clear()
        {
            // With SM_3Axis this makes the next expected id 1 but keeps the last stored point, so
            // unless id 0 is set again the next offset is measured from that point.
            return myExeDev.CM_Clear();
        }

        public bool CM_GetNum(ref int num)
        {
            return myExeDev.CM_GetNum(ref num);
        }

        public bool CM_SetNum(int num)
        {
            return myExeDev.CM_SetNum(num);
        }

        public bool CM_ModeOn(bool flag)
        {
            return myExeDev.CM_ModeOn(flag);
        }

        public bool CM_Run()
        {
            return myExeDev.CM_Run();
        }

        public bool CM_IsDone()
        {
            return myExeDev.CM_IsDone();
        }

        /*
           功能：停止运动
           参数： type 运动轴
           改变量：
           true 停止成功
           false 失败
        */
        public bool Stop(AxisType type)
        {
            return myExeDev.Stop(type);
        }
        /*
            功能：回参
            改变量：
            返回
            true 回参成功
            false 回参失败
         */
        public bool Reset()
        {
            // Starts homing and returns at once; poll ResetIsDone for the end. SM_3Axis zeroes its
            // kept positions as soon as the command is written.
            return myExeDev.Reset();
        }

        public bool Reset(int speed)
        {
            return myExeDev.Reset(speed);
        }

        public bool ResetIsDone()
        {
            return myExeDev.ResetIsDone();
        }

        public bool GetCpVal(ref int x, ref int y, ref int z)
        {
            return myExeDev.GetCpVal(ref x, ref y, ref z);
        }

        public bool CpModeOn(bool flag)
        {
            return myExeDev.CpModeOn(flag);
        }
    }
}
