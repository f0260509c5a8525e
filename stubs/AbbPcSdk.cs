// Stand-in for the ABB PC SDK (ABB.Robotics.Controllers), which no package registry serves:
// only the members that AbbSDK calls, over an in-memory controller per address. It runs no
// RAPID program. Reference the real PC SDK in place of this file to drive a real controller.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using ABB.Robotics.Controllers.IOSystemDomain;
using ABB.Robotics.Controllers.MotionDomain;
using ABB.Robotics.Controllers.RapidDomain;

namespace ABB.Robotics.Controllers
{
    /// <summary>
    /// A controller found by a scan.
    /// </summary>
    public class ControllerInfo
    {
        /// <summary>
        /// The controller's address.
        /// </summary>
        public IPAddress IPAddress { get; internal set; }
    }

    /// <summary>
    /// The user that logs on.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// The default user.
        /// </summary>
        public static readonly UserInfo DefaultUser = new UserInfo();
    }

    /// <summary>
    /// Gives the controller at a scanned address; one controller is kept per address.
    /// </summary>
    public static class ControllerFactory
    {
        private static Dictionary<string, Controller> myControllers = new Dictionary<string, Controller>();

        /// <summary>
        /// The controller at info's address.
        /// </summary>
        public static Controller CreateFrom(ControllerInfo info)
        {
            lock (myControllers)
            {
                string key = info.IPAddress.ToString();
                if (!myControllers.ContainsKey(key))
                {
                    myControllers[key] = new Controller();
                }
                return myControllers[key];
            }
        }
    }

    /// <summary>
    /// An in-memory controller: RAPID data, signals and the robot's position.
    /// </summary>
    public class Controller
    {
        internal object myLock = new object();
        internal bool myMasterHeld = false;

        /// <summary>
        /// A controller with no data written.
        /// </summary>
        public Controller()
        {
            Rapid = new Rapid(this);
            IOSystem = new IOSystem(this);
            MotionSystem = new MotionSystem();
        }

        /// <summary>
        /// Whether a user has logged on.
        /// </summary>
        public bool Connected { get; private set; }

        /// <summary>
        /// The RAPID domain.
        /// </summary>
        public Rapid Rapid { get; }

        /// <summary>
        /// The signals.
        /// </summary>
        public IOSystem IOSystem { get; }

        /// <summary>
        /// The mechanical units.
        /// </summary>
        public MotionSystem MotionSystem { get; }

        /// <summary>
        /// Logs the user on.
        /// </summary>
        public void Logon(UserInfo user)
        {
            Connected = true;
        }
    }

    /// <summary>
    /// Write access to a controller's RAPID data; one master at a time.
    /// </summary>
    public class Mastership
    {
        private Controller myController;

        private Mastership(Controller controller)
        {
            myController = controller;
        }

        /// <summary>
        /// Takes mastership; throws while another master holds it.
        /// </summary>
        public static Mastership Request(Rapid rapid)
        {
            lock (rapid.myController.myLock)
            {
                if (rapid.myController.myMasterHeld)
                {
                    throw new InvalidOperationException("mastership is held by another client");
                }
                rapid.myController.myMasterHeld = true;
                return new Mastership(rapid.myController);
            }
        }

        /// <summary>
        /// Gives mastership back.
        /// </summary>
        public void Release()
        {
            lock (myController.myLock)
            {
                myController.myMasterHeld = false;
            }
        }
    }
}

namespace ABB.Robotics.Controllers.Discovery
{
    /// <summary>
    /// Finds controllers; here every address added with AddRemoteController answers.
    /// </summary>
    public class NetworkScanner
    {
        private static List<string> myRemotes = new List<string>();

        /// <summary>
        /// The controllers found by the last Scan.
        /// </summary>
        public List<ControllerInfo> Controllers { get; } = new List<ControllerInfo>();

        /// <summary>
        /// Adds an address for Scan to find.
        /// </summary>
        public static void AddRemoteController(string ip)
        {
            lock (myRemotes)
            {
                if (!myRemotes.Contains(ip))
                {
                    myRemotes.Add(ip);
                }
            }
        }

        /// <summary>
        /// Fills Controllers with every added address.
        /// </summary>
        public void Scan()
        {
            lock (myRemotes)
            {
                Controllers.Clear();
                foreach (string ip in myRemotes)
                {
                    Controllers.Add(new ControllerInfo { IPAddress = IPAddress.Parse(ip) });
                }
            }
        }
    }
}

namespace ABB.Robotics.Controllers.RapidDomain
{
    /// <summary>
    /// A RAPID value.
    /// </summary>
    public interface IRapidData
    {
        /// <summary>
        /// Sets the value from its RAPID text.
        /// </summary>
        void FillFromString(string value);
    }

    /// <summary>
    /// A RAPID num.
    /// </summary>
    public class Num : IRapidData
    {
        private double myValue;

        /// <summary>
        /// A num of value.
        /// </summary>
        public Num(double value)
        {
            myValue = value;
        }

        /// <summary>
        /// Parses the text as a number.
        /// </summary>
        public void FillFromString(string value)
        {
            myValue = double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The number as RAPID text.
        /// </summary>
        public override string ToString()
        {
            return myValue.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A RAPID record; its components grow as they are set and it prints as [c0,c1,...].
    /// </summary>
    public class UserDefined : IRapidData
    {
        private List<IRapidData> myComponents = new List<IRapidData>();

        /// <summary>
        /// The record's components by index.
        /// </summary>
        public UserDefined Components
        {
            get { return this; }
        }

        /// <summary>
        /// Component index; setting one past the end grows the record with 0s.
        /// </summary>
        public IRapidData this[int index]
        {
            get { return myComponents[index]; }
            set
            {
                while (myComponents.Count <= index)
                {
                    myComponents.Add(new Num(0));
                }
                myComponents[index] = value;
            }
        }

        /// <summary>
        /// Sets the components from "[c0,c1,...]".
        /// </summary>
        public void FillFromString(string value)
        {
            myComponents.Clear();
            string inner = value.Trim().TrimStart('[');
            inner = inner.Substring(0, inner.Length - 1);
            if (inner.Length == 0)
            {
                return;
            }
            int depth = 0, start = 0;
            for (int i = 0; i <= inner.Length; i++)
            {
                if (i == inner.Length || (inner[i] == ',' && depth == 0))
                {
                    myComponents.Add(new RapidText(inner.Substring(start, i - start)));
                    start = i + 1;
                }
                else if (inner[i] == '[')
                {
                    depth++;
                }
                else if (inner[i] == ']')
                {
                    depth--;
                }
            }
        }

        /// <summary>
        /// The record as RAPID text.
        /// </summary>
        public override string ToString()
        {
            return "[" + string.Join(",", myComponents) + "]";
        }
    }

    /// <summary>
    /// A value kept as its RAPID text, as data of no declared type is here.
    /// </summary>
    internal class RapidText : IRapidData
    {
        private string myText;

        internal RapidText(string text)
        {
            myText = text;
        }

        public void FillFromString(string value)
        {
            myText = value;
        }

        public override string ToString()
        {
            return myText;
        }
    }

    /// <summary>
    /// The RAPID data of one controller.
    /// </summary>
    public class Rapid
    {
        internal Controller myController;
        internal Dictionary<string, string> myValues = new Dictionary<string, string>();
        internal Dictionary<string, Dictionary<int, string>> myItems = new Dictionary<string, Dictionary<int, string>>();

        internal Rapid(Controller controller)
        {
            myController = controller;
        }

        /// <summary>
        /// The RAPID data name in module of task.
        /// </summary>
        public RapidData GetRapidData(string task, string module, string name)
        {
            return new RapidData(this, task + "/" + module + "/" + name);
        }
    }

    /// <summary>
    /// One RAPID datum; data never written reads 0.
    /// </summary>
    public class RapidData
    {
        private Rapid myRapid;
        private string myKey;

        internal RapidData(Rapid rapid, string key)
        {
            myRapid = rapid;
            myKey = key;
        }

        /// <summary>
        /// A copy of the value; setting it stores a copy.
        /// </summary>
        public IRapidData Value
        {
            get
            {
                lock (myRapid.myController.myLock)
                {
                    string text;
                    return new RapidText(myRapid.myValues.TryGetValue(myKey, out text) ? text : "0");
                }
            }
            set
            {
                lock (myRapid.myController.myLock)
                {
                    myRapid.myValues[myKey] = value.ToString();
                }
            }
        }

        /// <summary>
        /// A copy of array item index, as a record.
        /// </summary>
        public IRapidData ReadItem(int index)
        {
            UserDefined item = new UserDefined();
            lock (myRapid.myController.myLock)
            {
                Dictionary<int, string> items;
                string text;
                if (myRapid.myItems.TryGetValue(myKey, out items) && items.TryGetValue(index, out text))
                {
                    item.FillFromString(text);
                }
            }
            return item;
        }

        /// <summary>
        /// Stores a copy of value as array item index.
        /// </summary>
        public void WriteItem(IRapidData value, int index)
        {
            lock (myRapid.myController.myLock)
            {
                if (!myRapid.myItems.ContainsKey(myKey))
                {
                    myRapid.myItems[myKey] = new Dictionary<int, string>();
                }
                myRapid.myItems[myKey][index] = value.ToString();
            }
        }
    }

    /// <summary>
    /// Coordinate systems of a position.
    /// </summary>
    public enum CoordinateSystemType
    {
        World,
    }

    /// <summary>
    /// A translation in mm.
    /// </summary>
    public struct Pos
    {
        public float X;
        public float Y;
        public float Z;
    }

    /// <summary>
    /// An orientation as the quaternion Q1 (scalar), Q2, Q3, Q4.
    /// </summary>
    public struct Orient
    {
        public double Q1;
        public double Q2;
        public double Q3;
        public double Q4;

        /// <summary>
        /// The Euler angles in degrees, for the rotation rz about Z, then ry about Y, then rx
        /// about X.
        /// </summary>
        public void ToEulerAngles(out double rx, out double ry, out double rz)
        {
            double sinY = Math.Clamp(2 * (Q1 * Q3 - Q4 * Q2), -1.0, 1.0);
            rx = Math.Atan2(2 * (Q1 * Q2 + Q3 * Q4), 1 - 2 * (Q2 * Q2 + Q3 * Q3)) * 180 / Math.PI;
            ry = Math.Asin(sinY) * 180 / Math.PI;
            rz = Math.Atan2(2 * (Q1 * Q4 + Q2 * Q3), 1 - 2 * (Q3 * Q3 + Q4 * Q4)) * 180 / Math.PI;
        }
    }

    /// <summary>
    /// A robot target: translation and orientation.
    /// </summary>
    public struct RobTarget
    {
        public Pos Trans;
        public Orient Rot;
    }
}

namespace ABB.Robotics.Controllers.IOSystemDomain
{
    /// <summary>
    /// The signals of one controller.
    /// </summary>
    public class IOSystem
    {
        internal Controller myController;
        internal Dictionary<string, float> myValues = new Dictionary<string, float>();

        internal IOSystem(Controller controller)
        {
            myController = controller;
        }

        /// <summary>
        /// The signal name.
        /// </summary>
        public Signal GetSignal(string name)
        {
            return new Signal(this, name);
        }
    }

    /// <summary>
    /// One signal; a signal never set reads 0.
    /// </summary>
    public class Signal
    {
        private IOSystem mySystem;
        private string myName;

        internal Signal(IOSystem system, string name)
        {
            mySystem = system;
            myName = name;
        }

        /// <summary>
        /// The signal's value.
        /// </summary>
        public float Value
        {
            get
            {
                lock (mySystem.myController.myLock)
                {
                    float value;
                    return mySystem.myValues.TryGetValue(myName, out value) ? value : 0;
                }
            }
            set
            {
                lock (mySystem.myController.myLock)
                {
                    mySystem.myValues[myName] = value;
                }
            }
        }
    }
}

namespace ABB.Robotics.Controllers.MotionDomain
{
    /// <summary>
    /// The mechanical units of one controller.
    /// </summary>
    public class MotionSystem
    {
        /// <summary>
        /// The unit in use.
        /// </summary>
        public MechanicalUnit ActiveMechanicalUnit { get; } = new MechanicalUnit();
    }

    /// <summary>
    /// A mechanical unit whose position a test may set.
    /// </summary>
    public class MechanicalUnit
    {
        /// <summary>
        /// The robot's position in world coordinates.
        /// </summary>
        public RobTarget Position { get; set; }

        /// <summary>
        /// The robot's position.
        /// </summary>
        public RobTarget GetPosition(CoordinateSystemType system)
        {
            return Position;
        }
    }
}
