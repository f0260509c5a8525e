using System;
using System.Globalization;
using System.Linq;
using ABB.Robotics.Controllers;
using ABB.Robotics.Controllers.Discovery;
using ABB.Robotics.Controllers.IOSystemDomain;
using ABB.Robotics.Controllers.RapidDomain;

namespace Galrovo.Driver
{
    /// <summary>
    /// ABB robot controller through the ABB PC SDK: RAPID data of one task and module, signals
    /// and the robot's position. Every call that returns bool returns false when not connected
    /// or when the SDK throws.
    /// </summary>
    public class AbbSDK
    {
        private string myIp;
        private string myTask;
        private string myModule;
        private Controller myController;
        private Mastership myMaster;

        /// <summary>
        /// Keeps the controller's address and the task and module that hold the RAPID data.
        /// </summary>
        public void Cfg(string ip, string task, string module)
        {
            myIp = ip;
            myTask = task;
            myModule = module;
        }

        /// <summary>
        /// Finds the controller at the address given to Cfg and logs on.
        /// </summary>
        public bool Enable()
        {
            try
            {
                NetworkScanner.AddRemoteController(myIp);
                NetworkScanner scanner = new NetworkScanner();
                scanner.Scan();
                foreach (ControllerInfo info in scanner.Controllers)
                {
                    if (info.IPAddress.ToString() == myIp)
                    {
                        myController = ControllerFactory.CreateFrom(info);
                        myController.Logon(UserInfo.DefaultUser);
                        return myController.Connected;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the controller is connected.
        /// </summary>
        public bool IsOnline()
        {
            return myController != null && myController.Connected;
        }

        /// <summary>
        /// Takes mastership of RAPID, needed before writing RAPID data.
        /// </summary>
        public bool AuthorityQuery()
        {
            return Try(() => myMaster = Mastership.Request(myController.Rapid));
        }

        /// <summary>
        /// Gives mastership back.
        /// </summary>
        public bool AuthorityRelease()
        {
            return Try(() =>
            {
                myMaster.Release();
                myMaster = null;
            });
        }

        /// <summary>
        /// Reads a num.
        /// </summary>
        public bool GetNum(string name, ref double val)
        {
            double result = 0;
            if (!Try(() => result = double.Parse(Data(name).Value.ToString(), CultureInfo.InvariantCulture)))
            {
                return false;
            }
            val = result;
            return true;
        }

        /// <summary>
        /// Writes a num.
        /// </summary>
        public bool SetNum(string name, double val)
        {
            return Fill(name, val.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes a bool.
        /// </summary>
        public bool SetBool(string name, bool val)
        {
            return Fill(name, val ? "TRUE" : "FALSE");
        }

        /// <summary>
        /// Writes the first count values of buf as a record of nums.
        /// </summary>
        public bool SetNumRecord(string name, int[] buf, int count)
        {
            return Fill(name, RecordText(buf, count));
        }

        /// <summary>
        /// Writes item index of the array: component 0 := nodeType, component recordType := the
        /// record recordName filled from buf. recordName itself is not written.
        /// </summary>
        public bool SetArrayOfEmbeddedRecord(string array, int index, int nodeType, string recordName, int recordType, int[] buf, int count)
        {
            return Try(() =>
            {
                RapidData data = Data(array);
                UserDefined item = (UserDefined)data.ReadItem(index);
                item.Components[0] = new Num(nodeType);
                IRapidData record = Data(recordName).Value;
                record.FillFromString(RecordText(buf, count));
                item.Components[recordType] = record;
                data.WriteItem(item, index);
            });
        }

        /// <summary>
        /// Sets signal "DO" + (id + 1).
        /// </summary>
        public bool WriteDO(int id, BIT_STA sta)
        {
            return Try(() => myController.IOSystem.GetSignal("DO" + (id + 1)).Value = (float)sta);
        }

        /// <summary>
        /// Reads signal "DI" + (id + 1); false when it cannot be read.
        /// </summary>
        public void ReadInput(int id, ref bool sta)
        {
            float value = 0;
            Try(() => value = myController.IOSystem.GetSignal("DI" + (id + 1)).Value);
            sta = value != 0;
        }

        /// <summary>
        /// The robot's position in world coordinates; a zero target when it cannot be read.
        /// </summary>
        public RobTarget GetAbsPos()
        {
            RobTarget pos = new RobTarget();
            Try(() => pos = myController.MotionSystem.ActiveMechanicalUnit.GetPosition(CoordinateSystemType.World));
            return pos;
        }

        private RapidData Data(string name)
        {
            return myController.Rapid.GetRapidData(myTask, myModule, name);
        }

        private bool Fill(string name, string text)
        {
            return Try(() =>
            {
                RapidData data = Data(name);
                IRapidData value = data.Value;
                value.FillFromString(text);
                data.Value = value;
            });
        }

        private static string RecordText(int[] buf, int count)
        {
            return "[" + string.Join(",", buf.Take(count)) + "]";
        }

        /// <summary>
        /// Runs one SDK call; false when not connected or when it throws.
        /// </summary>
        private bool Try(Action call)
        {
            if (!IsOnline())
            {
                return false;
            }
            try
            {
                call();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
