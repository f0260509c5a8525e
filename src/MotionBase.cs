namespace Galrovo.MotionMidware
{
    /// <summary>
    /// 采用联合体数据类型描述坐标
    /// </summary>
    public struct Coord
    {
        /// <summary>
        /// Identifies the point. AbbRobot never reads or writes it, so a copied position keeps
        /// whatever id the caller set.
        /// </summary>
        public int id;
        /// <summary>
        /// Linear coordinates are integers in 0.1 mm, per LinePara in AbbRobot. For example, 1234
        /// means 123.4 mm.
        /// </summary>
        public int x;
        public int y;
        public int z;
        /// <summary>
        /// Rotations are integers in 0.1 degree. For example, 900 means 90.0 degrees.
        /// </summary>
        public int rx;
        public int ry;
        public int rz;
        /// <summary>
        /// 重载ToString()方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Format is "id:(x,y,z,rx,ry,rz)". For example, id 3 at x 120 and z 50 with zero
            // rotation gives "3:(120,0,50,0,0,0)".
            return id + ":(" + x + "," + y + "," + z + "," + rx + "," + ry + "," + rz + ")";
        }
        /// <summary>
        /// 深层复制：复制一个新的结构量
        /// </summary>
        /// <returns></returns>
        public Coord copy()
        {
            // Every field is a value type, so this field-by-field copy gives the same result as
            // plain struct assignment. It is kept as an explicit deep copy for callers.
            Coord ret;
            ret.id = id;
            ret.x = x;
            ret.y = y;
            ret.z = z;
            ret.rx = rx;
            ret.ry = ry;
            ret.rz = rz;
            return ret;
        }
    }

    /// <summary>
    /// 一套运动控制器的抽象类
    /// </summary>
    public abstract class Base
    {
        /// <summary>
        /// 开启运动控制器
        /// </summary>
        /// <param name="cfg"></param>
        public abstract void Start(System.Collections.Generic.Dictionary<string, object> cfg);

        /// <summary>
        /// 是否在线
        /// </summary>
        /// <returns></returns>
        public abstract bool IsOnline();

        /// <summary>
        /// 加载运动参数
        /// </summary>
        /// <returns></returns>
        public abstract bool LoadPara();

        /// <summary>
        /// 设置某组运动参数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public abstract bool SetPara(int id, System.Collections.Generic.Dictionary<string, object> para);

        /// <summary>
        /// 获取系统运动参数中某组运动参数的具体详情
        /// </summary>
        /// <param name="id">要获取某组运动参数在系统中的ID编号</param>
        /// <param name="para">通过一个key-value结构的dictionary来返回获取到的参数值，key是参数名称，value是参数值。</param>
        /// <returns></returns>
        public abstract bool GetPara(int id, ref System.Collections.Generic.Dictionary<string, object> para);

        /// <summary>
        /// 焊接出光控制
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="fireOnTime"></param>
        /// <param name="fireOffTime"></param>
        /// <param name="weldVoltage"></param>
        /// <param name="weldCurrent"></param>
        /// <returns></returns>
        public abstract bool FireOn(bool flag, int fireOnTime, int fireOffTime, float weldVoltage, float weldCurrent);

        /// <summary>
        /// 焊缝传感器屏蔽使能
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public abstract bool SensorShieldOn(bool flag);

        /// <summary>
        /// 枪头压紧使能
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public abstract bool PressingOn(bool flag);

        /// <summary>
        /// 输出控制指定idx位置上的标志位
        /// </summary>
        /// <param name="index"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public abstract bool SetFlages(int index, bool flag);

        /// <summary>
        /// 工作状态指示灯控制
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public abstract bool WorkingStaOn(bool flag);

        /// <summary>
        /// 获取指定类型的输入传感器的状态值
        /// </summary>
        /// <param name="type">表示输入传感器的类型</param>
        /// <param name="sta">传感器物理状态，滤波之后的状态值</param>
        public abstract void ReadInput(InputType type, ref bool sta);

        /// <summary>
        /// 配置三个轴的方向和位置关系，这些方面主要是跟机械臂的版本与构型相关联的，比如轴的方向，位置关系等等。
        /// </summary>
        /// <param name="x">x轴的方向，正方向还是反方向</param>
        /// <param name="y">Y轴的方向，正方向还是反方向</param>
        /// <param name="xy_swap">x轴和y轴是否相反</param>
        public abstract void AxisCfg(AxisCfgPara x, AxisCfgPara y, AxisCfgPara xy_swap);

        /// <summary>
        /// 设置当前Tcp类型，不同的Tcp类型关联着不同的设备，也就是采用了不同的设备条件下，机械臂的位置坐标会有所变化，所以需要通过设置Tcp类型来及时更新机械臂的位置坐标。
        /// </summary>
        /// <param name="tcpType"></param>
        public abstract void TcpSelect(TcpType tcpType);

        /// <summary>
        /// 设置当前的工具坐标系编号，机械臂的位置坐标会有所变化，所以需要通过设置Wobj类型来及时更新机械臂的位置坐标。
        /// </summary>
        /// <param name="wobjId"></param>
        public abstract void WobjSelect(int wobjId);

        /// <summary>
        /// 机械臂某个轴上的点动运行
        /// </summary>
        /// <param name="type">要运动的轴类型，比如x轴/y轴/z轴等类型</param>
        /// <param name="dis">点动的距离</param>
        /// <param name="speed">点动的速度</param>
        /// <returns></returns>
        public abstract bool Jog(AxisType type, int dis, int speed);

        /// <summary>
        /// Jog运动是否完成
        /// </summary>
        /// <param name="type">要反馈是否完成的轴类型</param>
        /// <returns></returns>
        public abstract bool JogIsDone(AxisType type);

        /// <summary>
        /// 机械臂运行到指定点位
        /// </summary>
        /// <param name="type">机械臂运动的坐标类型</param>
        /// <param name="pos">机械臂运动的位置点坐标(X,Y,Z,RX,RY,RZ)</param>
        /// <param name="speed">运动速度</param>
        /// <returns></returns>
        public abstract bool Mov(CoordType type, Coord pos, int speed);

        /// <summary>
        /// 机械臂进行摆斜线焊缝的运动输出
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="range"></param>
        /// <param name="interval"></param>
        /// <param name="angle"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public abstract bool MovWeave(Coord pos, int range, int interval, int angle, int speed);

        /// <summary>
        /// 机械臂摆弧运动输出
        /// </summary>
        /// <param name="pos">单次摆弧的运动目标坐标</param>
        /// <param name="fwDis">单次摆弧的前端距离</param>
        /// <param name="fwSpeed">单次摆弧前端的运行速度</param>
        /// <param name="bkDis">单次摆弧的后端距离</param>
        /// <param name="bkSpeed">单次摆弧的后端运行速度</param>
        /// <returns></returns>
        public abstract bool MovRec(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed);

        /// <summary>
        /// 机械臂堆焊运动输出
        /// </summary>
        /// <param name="pos">单次堆焊的运动目标坐标</param>
        /// <param name="fwDis">单次堆焊的前端距离</param>
        /// <param name="fwSpeed">单次堆焊前端的运行速度</param>
        /// <param name="bkDis">单次堆焊的后端距离</param>
        /// <param name="bkSpeed">单次堆焊的后端运行速度</param>
        /// <param name="holdTime">单次堆焊的前端/后端焊接中间采用的停留时间</param>
        /// <param name="stopTime">单次堆焊的前后/后端运动结束之后采用的停止时间</param>
        /// <param name="weaveAxis">单次堆焊采用的摆动轴，y轴还是z轴</param>
        /// <param name="weaveRange">单次堆焊的摆动范围</param>
        /// <param name="weaveSpeed">单次堆焊的摆动速度</param>
        /// <param name="fireCtrl">单次堆焊是否采用焊接出光控制</param>
        /// <returns></returns>
        public abstract bool MovStack(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed, int holdTime, int stopTime, int weaveAxis, int weaveRange, int weaveSpeed, int fireCtrl);

        /// <summary>
        /// 单次清枪过程运动输出
        /// </summary>
        /// <param name="tp_x">示教吹丝点坐标x</param>
        /// <param name="tp_y">示教吹丝点坐标y</param>
        /// <param name="tp_z">示教吹丝点坐标z</param>
        /// <param name="clean_x_offset">wofj坐标系下，吹丝点到剪丝点位置x方向偏移量</param>
        /// <param name="clean_y_offset">wofj坐标系下，吹丝点到剪丝点位置y方向偏移量</param>
        /// <param name="clean_down_dis">wofj坐标系下，吹丝点到剪丝点位置z方向下压偏移量</param>
        /// <param name="cut_x_offset">wofj坐标系下，剪丝点到喷雾点位置x方向偏移量</param>
        /// <param name="cut_y_offset">wofj坐标系下，剪丝点到喷雾点位置y方向偏移量</param>
        /// <param name="cut_down_dis">wofj坐标系下，剪丝点到喷雾点位置z方向下压偏移量</param>
        /// <param name="spray_x_offset">wofj坐标系下，喷雾点到示教点位置x方向偏移量</param>
        /// <param name="spray_y_offset">wofj坐标系下，喷雾点到示教点位置y方向偏移量</param>
        /// <param name="spray_down_dis">wofj坐标系下，喷雾点到示教点位置z方向下压偏移量</param>
        /// <param name="clean_mov_speed">机械臂清枪运动的速度</param>
        /// <param name="clean_gun_down_speed">清枪过程枪头下压运动速度：速度为0时表示不作枪头下压运动</param>
        /// <param name="feed_time">等待作送丝动作的时间：单位毫秒</param>
        /// <param name="oil_time">等待作喷油动作的时间：单位毫秒</param>
        /// <param name="clean_time">等待作清枪动作的时间：单位毫秒</param>
        /// <returns></returns>
        public abstract bool Clean(int tp_x, int tp_y, int tp_z, int clean_x_offset, int clean_y_offset, int clean_down_dis, int cut_x_offset, int cut_y_offset, int cut_down_dis, int spray_x_offset, int spray_y_offset, int spray_down_dis, int clean_mov_speed, int clean_gun_down_speed, int feed_time, int oil_time, int clean_time);

        /// <summary>
        /// 六轴运动指令是否运动完成
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public abstract bool MovIsDone(CoordType type);

        /// <summary>
        /// 设置异常恢复复位位置
        /// </summary>
        /// <param name="resetPos"></param>
        /// <returns></returns>
        public abstract bool SetResetPos(Coord resetPos);

        /// <summary>
        /// 机械臂位置复位操作
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public abstract bool SetPos(Coord pos);

        /// <summary>
        /// 获取当前全局绝对位置值，绝对位置值仅供监视使用，不可用于程序操作
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public abstract bool GetAbsPos(ref Coord pos);

        /// <summary>
        /// 获取当前位置值
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public abstract bool GetPos(ref Coord pos);

        /// <summary>
        /// 组合运动准备：设置指令
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pos"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public abstract bool CM_SetPos(int id, Coord pos, int speed);

        /// <summary>
        /// 组合运动准备：设置相对值指令
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public abstract bool CM_SetPosInc(Coord pos, int speed);

        /// <summary>
        /// 组合运动准备：清除所有组合指令
        /// </summary>
        /// <returns></returns>
        public abstract bool CM_Clear();

        /// <summary>
        /// 组合运动准备：获取当前组合指令条数
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public abstract bool CM_GetNum(ref int num);

        /// <summary>
        /// 组合运动准备：设置组合指令条数
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public abstract bool CM_SetNum(int num);

        /// <summary>
        /// 组合运动准备：组合运动模式开启或关闭
        /// </summary>
        /// <param name="flag">true：组合模式开启；false：组合模式关闭</param>
        /// <returns></returns>
        public abstract bool CM_ModeOn(bool flag);

        /// <summary>
        /// 组合运动：进入组合运动
        /// </summary>
        /// <returns></returns>
        public abstract bool CM_Run();

        /// <summary>
        /// 组合运动：查询组合运动是否完成
        /// </summary>
        /// <returns></returns>
        public abstract bool CM_IsDone();

        /// <summary>
        /// 组合运动：组合运动停止
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public abstract bool Stop(AxisType type);

        /// <summary>
        /// 机械臂回复到复位点位置：使用默认的速度
        /// </summary>
        /// <returns></returns>
        public abstract bool Reset();

        /// <summary>
        /// 机械臂回复到复位点位置：使用指定速度
        /// </summary>
        /// <param name="speed">运行速度</param>
        /// <returns></returns>
        public abstract bool Reset(int speed);

        /// <summary>
        /// 机械臂回复到复位点位置：查询机械臂回复到复位游动是否完成
        /// </summary>
        /// <returns></returns>
        public abstract bool ResetIsDone();

        /// <summary>
        /// 获取焊缝跟踪系统的x/y/z偏移值，仅在焊缝跟踪系统工作模式下有效，其反馈值仅用于调试和监视
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public abstract bool GetCpVal(ref int x, ref int y, ref int z);

        /// <summary>
        /// 焊缝跟踪系统工作何不工作使能：设置true后，会响应焊缝跟踪系统的监测到的x/y/z的值
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public abstract bool CpModeOn(bool flag);
    }
}
