/*
 * Shared motion-layer definitions: axis and coordinate selections, tool-point kinds, an error
 * record, numbered input channels, axis orientation settings and socket server settings. It holds
 * only data types with no behavior, so other code passes these values around.
 */
using System.Xml.Serialization;
using Galrovo.Platform;

namespace Galrovo.MotionMidware
{
    /// <summary>
    /// Only _X is given a number, so the rest count up from 0, making _ALL 3 and _YX 5.
    /// </summary>
    public enum AxisType
    {
        [EnumDescription("X")]
        _X = 0,

        [EnumDescription("Y")]
        _Y,

        [EnumDescription("Z")]
        _Z,

        [EnumDescription("全部")]
        _ALL,

        [EnumDescription("XY")]
        _XY,

        [EnumDescription("YX")]
        _YX
    };
    public enum CoordType
    {
        MT_X = 0,
        MT_Y,
        MT_Z,
        MT_XY,
        MT_XZ,
        MT_YZ,
        MT_XYZ,
        MT_XYZ_ABS,
    }
    public enum TcpType
    {
        DEFAULT = 0,
        GUN,
        SENSOR,
    }
    #region 设备运行出错枚举
    public enum Errtype
    {
        //=== 通用类 ===//
        ET_NONE, // 没有错误
    }
    #endregion

    #region 设备运行出错结构体
    /// <summary>
    /// Errtype has only ET_NONE, which is 0, so default(EquipErr).type is ET_NONE.
    /// </summary>
    public struct EquipErr
    {
        public Errtype type;
        public string desc;
    }
    #endregion
    /// <summary>
    /// Every member has an explicit number, so declaration order does not set values; the numbers 0
    /// through 15 each appear exactly once.
    /// </summary>
    public enum InputType
    {
        _BTN_START = 10,
        _BTN_STOP = 9,
        _BTN_RESET = 8,
        _BTN_X_FWD = 7,
        _BTN_Y_FWD = 14,
        _BTN_Z_FWD = 12,
        _BTN_Z_REV = 11,
        _BTN_Y_REV = 13,
        _BTN_X_REV = 15,
        _MAN_FIRE = 1,
        X12 = 2,
        X13 = 3,
        _LMT_X_START = 4,
        _LMT_X_END = 5,
        _LMT_Y_START = 6,
        _LMT_Z_START = 0,
    }
    /// <summary>
    /// Values run 0 to 5 in declaration order.
    /// </summary>
    public enum AxisCfgPara
    { 
        X_NORMAL = 0,
        X_REV,
        Y_NORMAL,
        Y_REV,
        XY_NO_SWAP,
        XY_SWAP,
    }
    /// <summary>
    /// socket 服务端配置
    /// </summary>
    public struct SocketCfg
    {
        public string ip; // socket 服务端 ip
        public int port; // socket 服务端端口
    }

}
