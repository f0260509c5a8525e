/*
 * Drives a robot controller through an AbbSDK object by writing named controller variables. A
 * motion or I/O request packs integer parameters into a buffer, takes write authority, writes a
 * parameter record and then g_move_type, and releases authority. Positions are tracked in a local
 * cache, myCurPos. Moves send distances relative to that cache and update it only after the write
 * succeeds. When combined mode (myCMModeOn) is on, motion calls instead append a node to
 * g_cm_node_buf at index g_cm_node_num and raise the count, and CM_Run later starts the stored
 * sequence. Completion is polled by reading g_move_type until it returns to NONE.
 */
using System.Collections.Generic;
using Galrovo.Driver;

namespace Galrovo.MotionMidware
{
    /// <summary>
    /// Every public method works on the same private fields: the SDK handle, the cached position
    /// and the combined-mode flag. The order of calls therefore changes results. For example,
    /// SetPos before Mov changes the distances Mov sends, and CM_ModeOn(true) changes where every
    /// later motion call writes.
    /// </summary>
    public class AbbRobot : Galrovo.MotionMidware.Base
    {
        /// <summary>
        /// 机械臂的长度/角度单位放大比例值。机械臂位置坐标数据以及一些位置相关的值都除以此值，转换成用户使用的单位，同时，在中间件中使用该值进行机械臂的控制的时候，都乘这个放大比例值。
        /// </summary>
        public const float LenUnitScale = 10.0f;

        #region public function

        /// <summary>
        /// 开启运动控制器
        /// </summary>
        /// <param name="cfg"></param>
        public override void Start(System.Collections.Generic.Dictionary<string, object> cfg)
        {
            // cfg must hold an "ip" entry, because the Dictionary indexer throws
            // KeyNotFoundException when the key is missing. The task and module names are fixed.
            // Configuration is applied before Enable, and the other methods expect Start to have
            // run first.
            myAbbSDK.Cfg(cfg["ip"].ToString(), "T_ROB1", "Module1");
            myAbbSDK.Enable();
        }

        /// <summary>
        /// 输出控制指定idx位置上的标志位
        /// </summary>
        /// <param name="index"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public override bool SetFlages(int index, bool flag)
        {
            // Always returns false: setting a flag by index has no mapping in this class, so
            // callers should read false as not supported.
            return false;
        }

        /// <summary>
        /// 是否在线
        /// </summary>
        /// <returns></returns>
        public override bool IsOnline()
        {
            // Passes the SDK's answer straight through; nothing here refreshes myCurPos when the
            // link comes back.
            return myAbbSDK.IsOnline();
        }

        /// <summary>
        /// 加载运动参数
        /// </summary>
        /// <returns></returns>
        public override bool LoadPara()
        {
            // LoadPara, SetPara and GetPara report success without contacting the controller.
            return true;
        }

        /// <summary>
        /// 设置某组运动参数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public override bool SetPara(int id, Dictionary<string, object> para)
        {
            return true;
        }

        /// <summary>
        /// 获取系统运动参数中某组运动参数的具体详情
        /// </summary>
        /// <param name="id">要获取某组运动参数在系统中的ID编号</param>
        /// <param name="para">通过一个key-value结构的dictionary来返回获取到的参数值，key是参数名称，value是参数值。</param>
        /// <returns></returns>
        public override bool GetPara(int id, ref Dictionary<string, object> para)
        {
            // Nothing assigns para, so the caller gets back exactly the dictionary it passed in.
            return true;
        }

        /// <summary>
        /// 焊接出光控制
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="fireOnTime"></param>
        /// <param name="fireOffTime"></param>
        /// <param name="weldVoltage"></param>
        /// <param name="weldCurrent"></param>
        /// <returns></returns>
        public override bool FireOn(bool flag, int fireOnTime, int fireOffTime, float weldVoltage, float weldCurrent)
        {
            // Only three of the 100 slots are used: 1 or 0 for on or off, then fireOnTime and
            // fireOffTime. bufCount tells the SDK how many values to send.
            int[] buf = new int[100];
            int bufCount = 0;
            double nodeNum = 0;

            // In combined mode the fire command is queued as a node, so it runs in sequence with
            // buffered moves. Outside that mode the output is switched at once.
            if (myCMModeOn)
            {
                //向节点缓存区域添加节点数据
                if (true == flag)
                {
                    buf[bufCount++] = 1;
                }
                else
                {
                    buf[bufCount++] = 0;
                }
                buf[bufCount++] = fireOnTime;
                buf[bufCount++] = fireOffTime;
                // FIRE (5) is both the node's type tag and the selector for the embedded record,
                // g_fire_ctrl_para, that receives buf.
                MoveType moveType = MoveType.FIRE;

                // The node count is read before authority is taken, and its value is the slot this
                // node fills. Example: a count of 2 writes slot 2 and then stores 3. The double is
                // truncated to int for the index.
                if (false == myAbbSDK.GetNum("g_cm_node_num", ref nodeNum))
                {
                    return false;
                }
                // A failed write after authority is taken gives the authority back before returning.
                if (false == myAbbSDK.AuthorityQuery())
                {
                    return false;
                }
                if (false == myAbbSDK.SetArrayOfEmbeddedRecord("g_cm_node_buf", (int)nodeNum, (int)moveType, "g_fire_ctrl_para", (int)moveType, buf, bufCount))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                // The count is raised only after the slot write succeeds, so it never counts a
                // node whose data failed to write.
                if (false == myAbbSDK.SetNum("g_cm_node_num", nodeNum + 1))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                if (false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }

                return true;
            }
            else
            {
                // Convert.ToInt32 maps true to 1 and false to 0 before the cast to BIT_STA. Output
                // index 14 (_FIRE) is the one written.
                myAbbSDK.WriteDO((int)OutputType._FIRE, (BIT_STA)System.Convert.ToInt32(flag));
                return true;
            }
        }

        /// <summary>
        /// 焊缝传感器屏蔽使能
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public override bool SensorShieldOn(bool flag)
        {
            // Writes output index 15 (_SHIELD) directly, whether or not combined mode is on, so
            // this switch is never queued as a node.
            myAbbSDK.WriteDO((int)OutputType._SHIELD, (BIT_STA)System.Convert.ToInt32(flag));
            return true;
        }

        /// <summary>
        /// 枪头压紧使能
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public override bool PressingOn(bool flag)
        {
            // Always returns false: gun pressing has no output mapping in this class.
            return false;
        }

        /// <summary>
        /// 工作状态指示灯控制
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public override bool WorkingStaOn(bool flag)
        {
            // Uses output index 11 (DO12), the status light strip, with the same 1 or 0 conversion
            // as FireOn.
            myAbbSDK.WriteDO((int)OutputType.DO12, (BIT_STA)System.Convert.ToInt32(flag));
            return true;
        }

        /// <summary>
        /// 获取指定类型的输入传感器的状态值
        /// </summary>
        /// <param name="type">表示输入传感器的类型</param>
        /// <param name="sta">传感器物理状态，滤波之后的状态值</param>
        public override void ReadInput(InputType type, ref bool sta)
        {
            // The InputType's numeric value is passed directly as the input index.
            myAbbSDK.ReadInput((int)type, ref sta);
        }

        /// <summary>
        /// 配置三个轴的方向和位置关系，这些方面主要是跟机械臂的版本与构型相关联的，比如轴的方向，位置关系等等。
        /// </summary>
        /// <param name="x">x轴的方向，正方向还是反方向</param>
        /// <param name="y">Y轴的方向，正方向还是反方向</param>
        /// <param name="xy_swap">x轴和y轴是否相反</param>
        public override void AxisCfg(AxisCfgPara x, AxisCfgPara y, AxisCfgPara xy_swap)
        {
            // One authority session covers all three flag writes. Each flag is written true only
            // when its argument equals the matching enum member, and false for any other value.
            // Every call therefore sets all three flags, not just the one that changed.
            myAbbSDK.AuthorityQuery();

            if (AxisCfgPara.X_REV == x)
            {
                myAbbSDK.SetBool("g_x_reverse", true);
            }
            else
            {
                myAbbSDK.SetBool("g_x_reverse", false);
            }

            if (AxisCfgPara.Y_REV == y)
            {
                myAbbSDK.SetBool("g_y_reverse", true);
            }
            else
            {
                myAbbSDK.SetBool("g_y_reverse", false);
            }

            if (AxisCfgPara.XY_SWAP == xy_swap)
            {
                myAbbSDK.SetBool("g_xy_swap", true);
            }
            else
            {
                myAbbSDK.SetBool("g_xy_swap", false);
            }

            myAbbSDK.AuthorityRelease();
        }

        /// <summary>
        /// 设置当前Tcp类型，不同的Tcp类型关联着不同的设备，也就是采用了不同的设备条件下，机械臂的位置坐标会有所变化，所以需要通过设置Tcp类型来及时更新机械臂的位置坐标。
        /// </summary>
        /// <param name="tcpType"></param>
        public override void TcpSelect(TcpType tcpType)
        {
            // The id is written first and the select flag second; WobjSelect uses the same order
            // with g_wobj_id and g_wobj_select. myCurPos is not changed, so the cache keeps
            // coordinates from the previous tool.
            myAbbSDK.AuthorityQuery();
            myAbbSDK.SetNum("g_tcp_id", (int)tcpType);
            myAbbSDK.SetBool("g_tcp_select", true);
            myAbbSDK.AuthorityRelease();
        }

        /// <summary>
        /// 设置当前的工具坐标系编号，机械臂的位置坐标会有所变化，所以需要通过设置Wobj类型来及时更新机械臂的位置坐标。
        /// </summary>
        /// <param name="wobjId"></param>
        public override void WobjSelect(int wobjId)
        {
            myAbbSDK.AuthorityQuery();
            myAbbSDK.SetNum("g_wobj_id", wobjId);
            myAbbSDK.SetBool("g_wobj_select", true);
            myAbbSDK.AuthorityRelease();
        }

        /// <summary>
        /// 机械臂某个轴上的点动运行
        /// </summary>
        /// <param name="type">要运动的轴类型，比如x轴/y轴/z轴等类型</param>
        /// <param name="dis">点动的距离</param>
        /// <param name="speed">点动的速度</param>
        /// <returns></returns>
        public override bool Jog(AxisType type, int dis, int speed)
        {
            // A jog is refused while a previous motion is still running; it is not queued behind
            // it. In combined mode MovIsDone returns true, so this check passes without a
            // controller read.
            LinePara param = new LinePara ();

            if (false == JogIsDone(type))
            {
                return false;
            }

            //设置参数
            param.xDis = 0;
            param.yDis = 0;
            param.zDis = 0;
            // Orientation is copied from the cached pose, so a jog changes one translation axis
            // and keeps the current rotation.
            param.rx = myCurPos.rx;
            param.ry = myCurPos.ry;
            param.rz = myCurPos.rz;
            // Only _X, _Y and _Z are handled. Any other AxisType returns false before anything is
            // sent.
            switch (type)
            {
            case AxisType._X:
                param.xDis = dis;
                break;

            case AxisType._Y:
                param.yDis = dis;
                break;

            case AxisType._Z:
                param.zDis = dis;
                break;

            default:
                return false;
            }
            param.speed = speed;
            // Like Mov, a jog moves myCurPos once the command is accepted, so later relative
            // moves start from where the arm went.
            if (false == MovLine(param))
            {
                return false;
            }
            // Example: myCurPos.x of 1000 with dis 50 on _X becomes 1050. The two distances that
            // were not set stay zero, so adding all three only moves the jogged axis.
            myCurPos.x += param.xDis;
            myCurPos.y += param.yDis;
            myCurPos.z += param.zDis;
            return true;
        }

        /// <summary>
        /// Jog运动是否完成
        /// </summary>
        /// <param name="type">要反馈是否完成的轴类型</param>
        /// <returns></returns>
        public override bool JogIsDone(AxisType type)
        {
            // The axis argument is ignored. Completion is the single controller-wide g_move_type
            // state, so a jog counts as done only when every motion is done.
            return MovIsDone(CoordType.MT_XYZ);
        }

        /// <summary>
        /// 机械臂运行到指定点位
        /// </summary>
        /// <param name="type">机械臂运动的坐标类型</param>
        /// <param name="pos">机械臂运动的位置点坐标(X,Y,Z,RX,RY,RZ)</param>
        /// <param name="speed">运动速度</param>
        /// <returns></returns>
        public override bool Mov(CoordType type, Coord pos, int speed)
        {
            LinePara param = new LinePara ();
            Coord dest;
            dest = new Coord ();

            // Distances are differences from the cached position, not from a live reading.
            // Example: myCurPos.x 2000 and pos.x 2500 give xDis 500, which is 50 mm in the 0.1 mm
            // units of LinePara.
            int xDis = pos.x - myCurPos.x;
            int yDis = pos.y - myCurPos.y;
            int zDis = pos.z - myCurPos.z;

            // A request for exactly the cached pose returns true without any controller write or
            // done check, even while a move is running.
            if (xDis == 0 && yDis == 0 && zDis == 0 && pos.rx == myCurPos.rx && pos.ry == myCurPos.ry && pos.rz == myCurPos.rz)
            {
                //运动方式相同，且没有位移
                return true;
            }

            // This check comes after the no-move shortcut, so a busy controller blocks only
            // requests that would actually move.
            if (false == MovIsDone(CoordType.MT_XYZ))
            {
                return false;
            }
            param.xDis = 0;
            param.yDis = 0;
            param.zDis = 0;
            // Rotations are sent as absolute values from pos in every case. Translations start at
            // zero and are filled in only for the axes that type names.
            param.rx = pos.rx;
            param.ry = pos.ry;
            param.rz = pos.rz;

            // dest starts as the cached translation with the new rotation, and each case copies
            // only the moved axes. An axis left out of type keeps its cached value. Example: MT_X
            // with cache (0,0,0) and pos (10,20,30) sends xDis 10 and caches (10,0,0).
            dest.x = myCurPos.x;
            dest.y = myCurPos.y;
            dest.z = myCurPos.z;
            dest.rx = pos.rx;
            dest.ry = pos.ry;
            dest.rz = pos.rz;
            switch (type)
            {
            case CoordType.MT_X:
                param.xDis = xDis;
                dest.x = pos.x;
                break;
            case CoordType.MT_Y:
                param.yDis = yDis;
                dest.y = pos.y;
                break;
            case CoordType.MT_Z:
                param.zDis = zDis;
                dest.z = pos.z;
                break;
            case CoordType.MT_XY:
                param.xDis = xDis;
                param.yDis = yDis;
                dest.x = pos.x;
                dest.y = pos.y;
                break;
            case CoordType.MT_XZ:
                param.xDis = xDis;
                param.zDis = zDis;
                dest.x = pos.x;
                dest.z = pos.z;
                break;
            case CoordType.MT_YZ:
                param.yDis = yDis;
                param.zDis = zDis;
                dest.y = pos.y;
                dest.z = pos.z;
                break;
            case CoordType.MT_XYZ:
            // MT_XYZ_ABS shares the MT_XYZ branch; only the abs flag set below tells the two
            // apart.
            case CoordType.MT_XYZ_ABS:
                param.xDis = xDis;
                param.yDis = yDis;
                param.zDis = zDis;
                dest.x = pos.x;
                dest.y = pos.y;
                dest.z = pos.z;
                break;
            // Any other CoordType sends zero distances, so only the new rotation goes out, and
            // dest keeps the cached x, y and z.
            default:
                break;
            }
            param.speed = speed;

            // abs is 1 only for MT_XYZ_ABS; the distances packed with it are still differences
            // from the cache.
            if (CoordType.MT_XYZ_ABS == type)
            {
                param.abs = 1;
            }
            else
            {
                param.abs = 0;
            }

            //执行命令
            if (true == MovLine(param))
            {
                // The cache is replaced only when MovLine succeeds; on failure myCurPos keeps the
                // old pose. dest.id was never set, so after a successful Mov the cached id is 0.
                myCurPos = dest;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 六轴运动指令是否运动完成
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override bool MovIsDone(CoordType type)
        {
            // g_move_type arrives as a double. A failed read returns false, so it is reported as
            // busy rather than idle.
            double curType = (int)MoveType.NONE;

            // In combined mode this returns true without reading the controller, so Mov, Jog and
            // Reset can pass their done checks back to back. Use CM_IsDone to check a running
            // sequence.
            if (myCMModeOn)
            {
                return true;
            }

            //获取当前状态
            if (false == myAbbSDK.GetNum("g_move_type", ref curType))
            {
                return false;
            }
            // Any value other than 0, including CM_RUN (20), counts as busy.
            if ((int)MoveType.NONE == curType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override bool SetPos(Coord pos)
        {
            // Only the cache changes and no command is sent. Later relative distances in Mov, Jog,
            // MovWeave, MovRec and MovStack are measured from this value.
            myCurPos = pos;
            return true;
        }

        /// <summary>
        /// 获取当前绝对位置
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override bool GetAbsPos(ref Coord pos)
        {
            // This reads the real robot pose, unlike GetPos, which returns the cache. Translation
            // is in mm times LenUnitScale; for example, 123.45 mm becomes 1234. Euler angles are
            // multiplied by LenUnitScale too, so 90.0 becomes 900.
            ABB.Robotics.Controllers.RapidDomain.RobTarget absPos = myAbbSDK.GetAbsPos();
            double rz, ry, rx;

            absPos.Rot.ToEulerAngles(out rx, out ry, out rz);
            // The casts truncate toward zero. For example, 123.456 mm scales to 1234.56 and stores
            // 1234, and -0.05 mm scales to -0.5 and stores 0.
            pos.x = (int)(absPos.Trans.X * LenUnitScale);
            pos.y = (int)(absPos.Trans.Y * LenUnitScale);
            pos.z = (int)(absPos.Trans.Z * LenUnitScale);
            pos.rx = (int)(rx * LenUnitScale);
            pos.ry = (int)(ry * LenUnitScale);
            pos.rz = (int)(rz * LenUnitScale);
            return true;
        }

        /// <summary>
        /// 获取当前位置值
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override bool GetPos(ref Coord pos)
        {
            // Returns the cached pose kept by SetPos and the motion methods; it is not read from
            // the robot, unlike GetAbsPos.
            pos = myCurPos;
            return true;
        }

        /// <summary>
        /// 组合运动准备：设置指令
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pos"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public override bool CM_SetPos(int id, Coord pos, int speed)
        {
            /*Not work on Abb.*/
            return false;
        }

        /// <summary>
        /// 组合运动准备：设置相对值指令
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public override bool CM_SetPosInc(Coord pos, int speed)
        {
            /*Not work on Abb.*/
            return false;
        }

        /// <summary>
        /// 组合运动准备：清除所有组合指令
        /// </summary>
        /// <returns></returns>
        public override bool CM_Clear()
        {
            /*Not work on Abb.*/
            return false;
        }

        /// <summary>
        /// 组合运动准备：获取当前组合指令条数
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public override bool CM_GetNum(ref int num)
        {
            /*Not work on Abb.*/
            return false;
        }

        /// <summary>
        /// 组合运动准备：设置组合指令条数
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public override bool CM_SetNum(int num)
        {
            /*Not work on Abb.*/
            return false;
        }

        /// <summary>
        /// 组合运动准备：组合运动模式开启或关闭
        /// </summary>
        /// <param name="flag">true：组合模式开启；false：组合模式关闭</param>
        /// <returns></returns>
        public override bool CM_ModeOn(bool flag)
        {
            // The local flag is set first, whatever the controller writes below return, and it
            // decides how every later motion call is routed.
            myCMModeOn = flag;
            if (true == myCMModeOn)
            {
                // Turning the mode on clears g_cm_data_done and resets the node count to 0, so new
                // nodes overwrite slots from slot 0 onward. Turning it off only sets
                // g_cm_data_done true and leaves the count alone.
                if (false == myAbbSDK.AuthorityQuery()
                 || false == myAbbSDK.SetBool("g_cm_data_done", false)
                 || false == myAbbSDK.SetNum("g_cm_node_num", 0)
                 || false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            else
            {
                //不允许数据缓存
                if (false == myAbbSDK.AuthorityQuery()
                 || false == myAbbSDK.SetBool("g_cm_data_done", true)
                 || false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 组合运动：进入组合运动
        /// </summary>
        /// <returns></returns>
        public override bool CM_Run()
        {
            // CM_RUN (20) is written to g_move_type with no parameter record of its own. The nodes
            // already stored in g_cm_node_buf are the only data for it.
            if (false == myAbbSDK.AuthorityQuery()
             || false == myAbbSDK.SetNum("g_move_type", (int)MoveType.CM_RUN)
             || false == myAbbSDK.AuthorityRelease())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 组合运动：查询组合运动是否完成
        /// </summary>
        /// <returns></returns>
        public override bool CM_IsDone()
        {
            // Unlike MovIsDone, this ignores myCMModeOn and always reads the controller, so it
            // works as the completion check after CM_Run.
            double curType = (int)MoveType.NONE;
            //获取当前状态
            if (false == myAbbSDK.GetNum("g_move_type", ref curType))
            {
                return false;
            }
            if ((int)MoveType.NONE == curType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 组合运动：组合运动停止
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override bool Stop(AxisType type)
        {
            // g_stop is pulsed: set true and then false within one authority session, so it is
            // left false for the next motion. The axis argument is not used, and myCurPos is not
            // adjusted to where the arm halted.
            if (false == myAbbSDK.AuthorityQuery()
             || false == myAbbSDK.SetBool("g_stop", true)
             || false == myAbbSDK.SetBool("g_stop", false)
             || false == myAbbSDK.AuthorityRelease())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 机械臂回复到复位点位置：使用默认的速度
        /// </summary>
        /// <returns></returns>
        public override bool Reset()
        {
            // The default reset speed is 400, passed unchanged into g_reset_para.
            return Reset(400);
        }

        /// <summary>
        /// 机械臂回复到复位点位置：使用指定速度
        /// </summary>
        /// <param name="speed">运行速度</param>
        /// <returns></returns>
        public override bool Reset(int speed)
        {
            int[] buf = new int[100];
            int bufCount = 0;

            // As with Jog, a reset is refused while another motion runs. In combined mode the
            // check passes, but the reset below is still written directly and not queued as a
            // node.
            if (false == ResetIsDone())
            {
                return false;
            }

            // The reset record holds a single value, the speed. myCurPos is not updated, so
            // relative moves after a reset measure from the old cache until SetPos is called.
            buf[bufCount++] = speed;
            if (false == myAbbSDK.AuthorityQuery()
             || false == myAbbSDK.SetNumRecord("g_reset_para", buf, bufCount)
             || false == myAbbSDK.SetNum("g_move_type", (int)MoveType.RESET)
             || false == myAbbSDK.AuthorityRelease())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 机械臂回复到复位点位置：查询机械臂回复到复位游动是否完成
        /// </summary>
        /// <returns></returns>
        public override bool ResetIsDone()
        {
            return MovIsDone(CoordType.MT_XYZ);
        }

        /// <summary>
        /// 机械臂进行摆斜线焊缝的运动输出
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="range"></param>
        /// <param name="interval"></param>
        /// <param name="angle"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public override bool MovWeave(Coord pos, int range, int interval, int angle, int speed)
        {
            WeavePara param = new WeavePara ();

            // Unlike Mov and Jog, there is no done check here, so the weave request is written
            // even while another motion is running. Distances come from the cache and rotations
            // from pos.
            param.xDis = pos.x - myCurPos.x;
            param.yDis = pos.y - myCurPos.y;
            param.zDis = pos.z - myCurPos.z;
            param.rx = pos.rx;
            param.ry = pos.ry;
            param.rz = pos.rz;
            param.range = range;
            param.interval = interval;
            param.angle = angle;
            param.speed = speed;
            if (true == MovWeave_Inside(param))
            {
                // Unlike Mov, the whole pos, id included, becomes the cache, because all three
                // translation axes always move.
                myCurPos = pos;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 机械臂摆弧运动输出
        /// </summary>
        /// <param name="pos">单次摆弧的运动目标坐标</param>
        /// <param name="fwDis">单次摆弧的前端距离</param>
        /// <param name="fwSpeed">单次摆弧前端的运行速度</param>
        /// <param name="bkDis">单次摆弧的后端距离</param>
        /// <param name="bkSpeed">单次摆弧的后端运行速度</param>
        /// <returns></returns>
        public override bool MovRec(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed)
        {
            RecPara param = new RecPara ();

            // Distances are relative to the cache, as in MovWeave. For example, cache z 500 and
            // pos.z 300 give zDis -200.
            param.xDis = pos.x - myCurPos.x;
            param.yDis = pos.y - myCurPos.y;
            param.zDis = pos.z - myCurPos.z;
            param.rx = pos.rx;
            param.ry = pos.ry;
            param.rz = pos.rz;
            param.fwDis = fwDis;
            param.fwSpeed = fwSpeed;
            param.revDis = bkDis;
            param.revSpeed = bkSpeed;
            // The starting rotation is sent next to the target rotation. It must be read here,
            // before a successful call overwrites myCurPos with pos.
            param.curRx = myCurPos.rx;
            param.curRy = myCurPos.ry;
            param.curRz = myCurPos.rz;
            if (true == MovRec_Inside(param))
            {
                myCurPos = pos;
                return true;
            }
            return false;
        }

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
        public override bool MovStack(Coord pos, int fwDis, int fwSpeed, int bkDis, int bkSpeed, int holdTime, int stopTime, int weaveAxis, int weaveRange, int weaveSpeed, int fireCtrl)
        {
            StackPara param = new StackPara ();

            // Follows the MovRec pattern with weave, hold and fire values added. weaveAxis 0
            // selects Y and 1 selects Z per StackPara, and fireCtrl 1 means fire.
            param.xDis = pos.x - myCurPos.x;
            param.yDis = pos.y - myCurPos.y;
            param.zDis = pos.z - myCurPos.z;
            param.rx = pos.rx;
            param.ry = pos.ry;
            param.rz = pos.rz;
            param.fwDis = fwDis;
            param.fwSpeed = fwSpeed;
            param.revDis = bkDis;
            param.revSpeed = bkSpeed;
            param.holdTime = holdTime;
            param.stopTime = stopTime;
            param.weaveAxis = weaveAxis;
            param.weaveRange = weaveRange;
            param.weaveSpeed = weaveSpeed;
            param.curRx = myCurPos.rx;
            param.curRy = myCurPos.ry;
            param.curRz = myCurPos.rz;
            param.fireCtrl = fireCtrl;
            if (true == MovStack_Inside(param))
            {
                myCurPos = pos;
                return true;
            }
            return false;
        }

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
        public override bool Clean(int tp_x, int tp_y, int tp_z, int clean_x_offset, int clean_y_offset, int clean_down_dis, int cut_x_offset, int cut_y_offset, int cut_down_dis, int spray_x_offset, int spray_y_offset, int spray_down_dis, int clean_mov_speed, int clean_gun_down_speed, int feed_time, int oil_time, int clean_time)
        {
            // The 17 arguments are packed in parameter order. The record receives them in this
            // sequence, so reordering these lines changes which field each value lands in.
            int[] buf = new int[100];
            int bufCount = 0;

            buf[bufCount++] = tp_x;
            buf[bufCount++] = tp_y;
            buf[bufCount++] = tp_z;
            buf[bufCount++] = clean_x_offset;
            buf[bufCount++] = clean_y_offset;
            buf[bufCount++] = clean_down_dis;
            buf[bufCount++] = cut_x_offset;
            buf[bufCount++] = cut_y_offset;
            buf[bufCount++] = cut_down_dis;
            buf[bufCount++] = spray_x_offset;
            buf[bufCount++] = spray_y_offset;
            buf[bufCount++] = spray_down_dis;
            buf[bufCount++] = clean_mov_speed;
            buf[bufCount++] = clean_gun_down_speed;
            buf[bufCount++] = feed_time;
            buf[bufCount++] = oil_time;
            buf[bufCount++] = clean_time;
            // Clean is written directly, with no done check and no combined-mode queueing, and it
            // leaves myCurPos untouched.
            if (false == myAbbSDK.AuthorityQuery()
             || false == myAbbSDK.SetNumRecord("g_clean_trm", buf, bufCount)
             || false == myAbbSDK.SetNum("g_move_type", (int)MoveType.CLEAN)
             || false == myAbbSDK.AuthorityRelease())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取焊缝跟踪系统的x/y/z偏移值，仅在焊缝跟踪系统工作模式下有效，其反馈值仅用于调试和监视
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public override bool GetCpVal(ref int x, ref int y, ref int z)
        {
            // The three reads run in sequence outside any authority session. The refs are assigned
            // only after all three succeed, so a failure leaves x, y and z as the caller passed
            // them.
            double tmpX = 0;
            double tmpY = 0;
            double tmpZ = 0;

            if (false == myAbbSDK.GetNum("g_cp_x", ref tmpX)
             || false == myAbbSDK.GetNum("g_cp_y", ref tmpY)
             || false == myAbbSDK.GetNum("g_cp_z", ref tmpZ))
            {
                return false;
            }

            // The casts truncate, so 12.9 becomes 12 and -12.9 becomes -12.
            x = (int)tmpX;
            y = (int)tmpY;
            z = (int)tmpZ;

            return true;
        }

        /// <summary>
        /// 焊缝跟踪系统工作何不工作使能：设置true后，会响应焊缝跟踪系统的监测到的x/y/z的值
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public override bool CpModeOn(bool flag)
        {
            /*Nothing to do on ABB.*/
            return true;
        }

        /// <summary>
        /// 设置异常恢复复位位置
        /// </summary>
        /// <param name="resetPos"></param>
        /// <returns></returns>
        public override bool SetResetPos(Coord resetPos)
        {
            /*Nothing to do on ABB.*/
            return true;
        }

        #endregion public function

        #region private function

        /// <summary>
        /// 机械臂直线运动/PTP运动输出
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        private bool MovLine(LinePara para)
        {
            // Packs eight values in LinePara order: three distances, three rotations, speed and
            // abs. The same buffer feeds both paths: a node in g_cm_node_buf in combined mode, or
            // the g_line_para record followed by g_move_type LINE (1) otherwise.
            int[] buf = new int[100];
            int bufCount = 0;
            MoveType moveType;
            double nodeNum = 0;

            buf[bufCount++] = para.xDis;
            buf[bufCount++] = para.yDis;
            buf[bufCount++] = para.zDis;
            buf[bufCount++] = para.rx;
            buf[bufCount++] = para.ry;
            buf[bufCount++] = para.rz;
            buf[bufCount++] = para.speed;
            buf[bufCount++] = para.abs;
            moveType = MoveType.LINE;

            // In combined mode, the node is tagged LINE (1), and the same value picks the
            // g_line_para record inside the node. The count is read, the slot written, and the
            // count raised, in the same order as in FireOn.
            if (myCMModeOn)
            {
                //向节点缓存区域添加节点数据
                if (false == myAbbSDK.GetNum("g_cm_node_num", ref nodeNum))
                {
                    return false;
                }
                if (false == myAbbSDK.AuthorityQuery())
                {
                    return false;
                }
                if (false == myAbbSDK.SetArrayOfEmbeddedRecord("g_cm_node_buf", (int)nodeNum, (int)moveType, "g_line_para", (int)moveType, buf, bufCount))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                if (false == myAbbSDK.SetNum("g_cm_node_num", nodeNum + 1))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                if (false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            else
            {
                // The record is written before g_move_type, so the new parameters are already
                // stored when the move type changes from NONE. The || chain stops at the first
                // step that fails.
                if (false == myAbbSDK.AuthorityQuery()
                 || false == myAbbSDK.SetNumRecord("g_line_para", buf, bufCount)
                 || false == myAbbSDK.SetNum("g_move_type", (int)moveType)
                 || false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 机械臂摆斜线焊缝运动输出
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        private bool MovWeave_Inside(WeavePara para)
        {
            // Ten values: distances, rotations, range, interval, angle and speed; unlike LinePara
            // there is no abs flag. Tagged WEAVE (2), record g_weave_para, with the same combined
            // and direct paths as MovLine.
            int[] buf = new int[100];
            int bufCount = 0;
            MoveType moveType;
            double nodeNum = 0;

            buf[bufCount++] = para.xDis;
            buf[bufCount++] = para.yDis;
            buf[bufCount++] = para.zDis;
            buf[bufCount++] = para.rx;
            buf[bufCount++] = para.ry;
            buf[bufCount++] = para.rz;
            buf[bufCount++] = para.range;
            buf[bufCount++] = para.interval;
            buf[bufCount++] = para.angle;
            buf[bufCount++] = para.speed;
            moveType = MoveType.WEAVE;

            if (myCMModeOn)
            {
                //向节点缓存区域添加节点数据
                if (false == myAbbSDK.GetNum("g_cm_node_num", ref nodeNum))
                {
                    return false;
                }
                if (false == myAbbSDK.AuthorityQuery())
                {
                    return false;
                }
                if (false == myAbbSDK.SetArrayOfEmbeddedRecord("g_cm_node_buf", (int)nodeNum, (int)moveType, "g_weave_para", (int)moveType, buf, bufCount))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                if (false == myAbbSDK.SetNum("g_cm_node_num", nodeNum + 1))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                if (false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            else
            {
                if (false == myAbbSDK.AuthorityQuery()
                 || false == myAbbSDK.SetNumRecord("g_weave_para", buf, bufCount)
                 || false == myAbbSDK.SetNum("g_move_type", (int)moveType)
                 || false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 机械臂摆弧运动输出
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        private bool MovRec_Inside(RecPara para)
        {
            // Thirteen values; the last three are the starting rotation that MovRec copied from
            // the cache. Tagged REC (3), record g_rec_para, with the same two paths as MovLine.
            int[] buf = new int[100];
            int bufCount = 0;
            MoveType moveType;
            double nodeNum = 0;

            buf[bufCount++] = para.xDis;
            buf[bufCount++] = para.yDis;
            buf[bufCount++] = para.zDis;
            buf[bufCount++] = para.rx;
            buf[bufCount++] = para.ry;
            buf[bufCount++] = para.rz;
            buf[bufCount++] = para.fwDis;
            buf[bufCount++] = para.fwSpeed;
            buf[bufCount++] = para.revDis;
            buf[bufCount++] = para.revSpeed;
            buf[bufCount++] = para.curRx;
            buf[bufCount++] = para.curRy;
            buf[bufCount++] = para.curRz;
            moveType = MoveType.REC;

            if (myCMModeOn)
            {
                //向节点缓存区域添加节点数据
                if (false == myAbbSDK.GetNum("g_cm_node_num", ref nodeNum))
                {
                    return false;
                }
                if (false == myAbbSDK.AuthorityQuery())
                {
                    return false;
                }
                if (false == myAbbSDK.SetArrayOfEmbeddedRecord("g_cm_node_buf", (int)nodeNum, (int)moveType, "g_rec_para", (int)moveType, buf, bufCount))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                if (false == myAbbSDK.SetNum("g_cm_node_num", nodeNum + 1))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                if (false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            else
            {
                if (false == myAbbSDK.AuthorityQuery()
                 || false == myAbbSDK.SetNumRecord("g_rec_para", buf, bufCount)
                 || false == myAbbSDK.SetNum("g_move_type", (int)moveType)
                 || false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 机械臂堆焊运动输出
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        private bool MovStack_Inside(StackPara para)
        {
            // Nineteen values ending with fireCtrl, with curRx to curRz again carrying the
            // starting rotation. Tagged STACK (4), record g_stack_para.
            int[] buf = new int[100];
            int bufCount = 0;
            MoveType moveType;
            double nodeNum = 0;

            buf[bufCount++] = para.xDis;
            buf[bufCount++] = para.yDis;
            buf[bufCount++] = para.zDis;
            buf[bufCount++] = para.rx;
            buf[bufCount++] = para.ry;
            buf[bufCount++] = para.rz;
            buf[bufCount++] = para.fwDis;
            buf[bufCount++] = para.fwSpeed;
            buf[bufCount++] = para.revDis;
            buf[bufCount++] = para.revSpeed;
            buf[bufCount++] = para.holdTime;
            buf[bufCount++] = para.stopTime;
            buf[bufCount++] = para.weaveAxis;
            buf[bufCount++] = para.weaveRange;
            buf[bufCount++] = para.weaveSpeed;
            buf[bufCount++] = para.curRx;
            buf[bufCount++] = para.curRy;
            buf[bufCount++] = para.curRz;
            buf[bufCount++] = para.fireCtrl;
            moveType = MoveType.STACK;

            if (myCMModeOn)
            {
                //向节点缓存区域添加节点数据
                if (false == myAbbSDK.GetNum("g_cm_node_num", ref nodeNum))
                {
                    return false;
                }
                if (false == myAbbSDK.AuthorityQuery())
                {
                    return false;
                }
                if (false == myAbbSDK.SetArrayOfEmbeddedRecord("g_cm_node_buf", (int)nodeNum, (int)moveType, "g_stack_para", (int)moveType, buf, bufCount))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                if (false == myAbbSDK.SetNum("g_cm_node_num", nodeNum + 1))
                {
                    myAbbSDK.AuthorityRelease();
                    return false;
                }
                if (false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            else
            {
                if (false == myAbbSDK.AuthorityQuery()
                 || false == myAbbSDK.SetNumRecord("g_stack_para", buf, bufCount)
                 || false == myAbbSDK.SetNum("g_move_type", (int)moveType)
                 || false == myAbbSDK.AuthorityRelease())
                {
                    return false;
                }
            }
            return true;
        }

        #endregion private function

        #region private member

        /// <summary>
        /// AbbSDK对象
        /// </summary>
        private AbbSDK myAbbSDK = new AbbSDK ();

        /// <summary>
        /// 当前设置的xyz三轴的坐标系
        /// </summary>
        private Coord myCurPos = new Coord ();

        /// <summary>
        /// 组合运动模式是否开启
        /// </summary>
        private bool myCMModeOn = false;

        #endregion private member

        #region private type

        /// <summary>
        /// 机械臂直线运动/PTP运动的相关参数
        /// </summary>
        private class LinePara
        {
            /// <summary>
            /// Each field is sent as one int. The 0.1 mm and 0.1 degree units match LenUnitScale of
            /// 10, so 12.5 mm is 125 and 45.0 degrees is 450.
            /// </summary>
            public int xDis = 0;    //单位0.1mm（x轴移动距离）
            public int yDis = 0;    //单位0.1mm（y轴移动距离）
            public int zDis = 0;    //单位0.1mm（z轴移动距离）
            public int rx = 0;      //单位0.1度（x轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int ry = 0;      //单位0.1度（y轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int rz = 0;      //单位0.1度（z轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int speed = 0;   //机械臂运动的速度
            public int abs = 0;     //坐标是否是绝对值
        }

        /// <summary>
        /// 机械臂摆斜线焊缝的相关参数
        /// </summary>
        private class WeavePara
        {
            public int xDis = 0;        //单位0.1mm（x轴移动距离）
            public int yDis = 0;        //单位0.1mm（y轴移动距离）
            public int zDis = 0;        //单位0.1mm（z轴移动距离）
            public int rx = 0;          //单位0.1度（x轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int ry = 0;          //单位0.1度（y轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int rz = 0;          //单位0.1度（z轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int range = 0;       //单位0.1mm（摆宽）
            public int interval = 0;    //单位0.1mm（摆动周期）
            public int angle = 0;       //单位0.1度（摆丝偏转角度）
            public int speed = 0;       //机械臂运动的速度
        }

        /// <summary>
        /// 机械臂摆弧运动的相关参数
        /// </summary>
        private class RecPara
        {
            public int xDis = 0;         //单位0.1mm（x轴移动距离）
            public int yDis = 0;         //单位0.1mm（y轴移动距离）
            public int zDis = 0;         //单位0.1mm（z轴移动距离）
            public int rx = 0;           //单位0.1度（x轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int ry = 0;           //单位0.1度（y轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int rz = 0;           //单位0.1度（z轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int fwDis = 0;        //单位0.1mm（前进距离）
            public int fwSpeed = 0;      //单位0.1mm/s（前进速度）
            public int revDis = 0;       //单位0.1mm（后退距离）
            public int revSpeed = 0;     //单位0.1mm/s（后退速度）
            public int curRx = 0;        //单位0.1度（转台当前的角度）
            public int curRy = 0;        //单位0.1度（转台当前的角度）
            public int curRz = 0;        //单位0.1度（转台当前的角度）
        }

        /// <summary>
        /// 机械臂堆焊运动的相关参数
        /// </summary>
        private class StackPara
        {
            public int xDis = 0;         //单位0.1mm（x轴移动距离）
            public int yDis = 0;         //单位0.1mm（y轴移动距离）
            public int zDis = 0;         //单位0.1mm（z轴移动距离）
            public int rx = 0;           //单位0.1度（x轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int ry = 0;           //单位0.1度（y轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int rz = 0;           //单位0.1度（z轴电机终点处轴向量和世界全局坐标系下矢量的夹角）
            public int fwDis = 0;        //单位0.1mm（前进距离）
            public int fwSpeed = 0;      //单位0.1mm/s（前进速度）
            public int revDis = 0;       //单位0.1mm（后退距离）
            public int revSpeed = 0;     //单位0.1mm/s（后退速度）
            public int holdTime = 0;     //单位ms（停留时间）
            public int stopTime = 0;     //单位ms（停止时间）
            /// <summary>
            /// weaveAxis is passed through as given; values other than 0 and 1 are not rejected
            /// before sending.
            /// </summary>
            public int weaveAxis = 0;    //摆动轴 0：Y轴  1：Z轴
            public int weaveRange = 0;   //单位0.1mm（摆动幅度）
            public int weaveSpeed = 0;   //单位0.1mm/s（摆动速度）
            public int curRx = 0;        //单位0.1度（转台当前的角度）
            public int curRy = 0;        //单位0.1度（转台当前的角度）
            public int curRz = 0;        //单位0.1度（转台当前的角度）
            public int fireCtrl = 0;     //0: 没有点火  1：点火
        }

        /// <summary>
        /// 机械臂的运动类型值
        /// </summary>
        private enum MoveType
        {
            /// <summary>
            /// These numbers are what the controller sees in g_move_type and in node tags. NONE (0)
            /// is the idle value that MovIsDone and CM_IsDone compare against, so renumbering
            /// affects both the commands and the done checks.
            /// </summary>
            NONE = 0,        //无运动
            LINE = 1,        //直线运动/PTP运动
            WEAVE = 2,       //摆斜线焊缝
            REC = 3,         //摆弧
            STACK = 4,       //堆焊
            FIRE = 5,        //焊接出光控制
            RESET = 6,       //机械臂回复到复位点
            CLEAN = 7,       //机械臂清枪运动
            END = 19,        //读取运动结束标志位
            CM_RUN = 20,     //进行组合运动
        }

        /// <summary>
        /// 输出类型
        /// </summary>
        private enum OutputType
        {
            /// <summary>
            /// The values are output indices passed to WriteDO. FireOn uses 14 (_FIRE),
            /// SensorShieldOn uses 15 (_SHIELD), and WorkingStaOn uses 11 (DO12).
            /// </summary>
            DO1 = 0,    //送丝
            DO2 = 1,    //退丝
            DO3 = 2,    //气阀
            DO4 = 3,    //喷油按钮
            DO5 = 4,    //机械臂停止
            DO6 = 5,    //复位
            DO7 = 6,    //停止
            DO8 = 7,    //启动
            DO9 = 8,    //OUT1
            DO10 = 9,   //OUT2
            DO11 = 10,  //OUT3
            DO12 = 11,  //灯带工作状态 control
            DO13 = 12,   //报警灯
            DO14 = 13,   //气涨阀的使能
            _FIRE = 14,   //出光
            _SHIELD = 15,  //传感器屏蔽
        }

        #endregion private type
    }
}
