using System;
using System.Net.Sockets;

namespace Galrovo.Driver
{
    /// <summary>
    /// STEP robot controller over Modbus TCP. The library's output block (37 slots) goes to the
    /// holding registers from 0; the controller's input block (10 slots) is read from input
    /// register 0. A slot is 32 bits in two registers, high word first; floats travel as their
    /// IEEE-754 bits. The setters only change the local output block until Write.
    /// </summary>
    public class STEPSDK
    {
        private const int OutSlots = 37;
        private const int InSlots = 10;

        private static STEPSDK mySdk;

        private int[] myOut = new int[OutSlots];
        private TcpClient myClient;
        private NetworkStream myStream;
        private ushort myTransaction = 0;
        private object myLock = new object();

        /// <summary>
        /// The one instance.
        /// </summary>
        public static STEPSDK GetSDK()
        {
            if (mySdk == null)
            {
                mySdk = new STEPSDK();
            }
            return mySdk;
        }

        /// <summary>
        /// Opens TCP to STEP_ROBOT_IP and STEP_ROBOT_PORT (default 502); false when STEP_ROBOT_IP
        /// is not set or the controller cannot be reached.
        /// </summary>
        public bool Connect()
        {
            string ip = Environment.GetEnvironmentVariable("STEP_ROBOT_IP");
            string port = Environment.GetEnvironmentVariable("STEP_ROBOT_PORT");
            if (string.IsNullOrEmpty(ip))
            {
                return false;
            }
            lock (myLock)
            {
                try
                {
                    if (myClient != null)
                    {
                        myClient.Close();
                    }
                    myClient = new TcpClient();
                    myClient.Connect(ip, string.IsNullOrEmpty(port) ? 502 : int.Parse(port));
                    myClient.ReceiveTimeout = 5000;
                    myStream = myClient.GetStream();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Whether the connection is open.
        /// </summary>
        public bool IsConnected()
        {
            return myClient != null && myClient.Connected;
        }

        /// <summary>
        /// Sends the whole output block.
        /// </summary>
        public void Write()
        {
            byte[] pdu = new byte[6 + OutSlots * 4];
            pdu[0] = 16;
            pdu[3] = OutSlots * 2 >> 8;
            pdu[4] = OutSlots * 2;
            pdu[5] = OutSlots * 4;
            lock (myLock)
            {
                for (int i = 0; i < OutSlots; i++)
                {
                    PutSlot(pdu, 6 + i * 4, myOut[i]);
                }
                Request(pdu);
            }
        }

        /// <summary>
        /// Sends the whole output block at once, as Write.
        /// </summary>
        public void qkwrite()
        {
            Write();
        }

        /// <summary>
        /// Zeroes every output slot, then sends the block.
        /// </summary>
        public void Clean()
        {
            lock (myLock)
            {
                Array.Clear(myOut, 0, OutSlots);
            }
            Write();
        }

        /// <summary>
        /// Slot 0: the command code from the library.
        /// </summary>
        public void SetTrigger(int tr)
        {
            myOut[0] = tr;
        }

        /// <summary>
        /// Slot 1: the library's answer to the controller's trigger.
        /// </summary>
        public void SetFeedback(int fb)
        {
            myOut[1] = fb;
        }

        /// <summary>
        /// Slot 2: flag index on or off.
        /// </summary>
        public void SetFlages(int index, bool flag)
        {
            SetBit(2, index, flag);
        }

        /// <summary>
        /// Slot 2: flag index on or off, the same as SetFlages.
        /// </summary>
        public void SetFlages1(int index, bool flag)
        {
            SetBit(2, index, flag);
        }

        /// <summary>
        /// Slot 2: all flags off.
        /// </summary>
        public void ClearFlages()
        {
            myOut[2] = 0;
        }

        /// <summary>
        /// Slot 3: digital output index on or off.
        /// </summary>
        public void SetDO(int index, bool flag)
        {
            SetBit(3, index, flag);
        }

        /// <summary>
        /// Slot 4: move method.
        /// </summary>
        public void SetMoveMethod(int method)
        {
            myOut[4] = method;
        }

        /// <summary>
        /// Slot 5: weld type (0 line, 1 weave, 2 back-and-forth, 3 build-up).
        /// </summary>
        public void SetWeldType(int type)
        {
            myOut[5] = type;
        }

        /// <summary>
        /// Slot 6: move speed.
        /// </summary>
        public void SetMoveSeep(int speed)
        {
            myOut[6] = speed;
        }

        /// <summary>
        /// Slot 7: welding process.
        /// </summary>
        public void SetWeldingProcess(int process)
        {
            myOut[7] = process;
        }

        /// <summary>
        /// Slots 8-13: target x, y, z, rx, ry, rz.
        /// </summary>
        public void SetTargetPos(float[] pos)
        {
            for (int i = 0; i < 6; i++)
            {
                myOut[8 + i] = BitConverter.SingleToInt32Bits(pos[i]);
            }
        }

        /// <summary>
        /// Slots 14-17: weave range, interval, angle, speed.
        /// </summary>
        public void SetSwingWelding(int range, int interval, int angle, int speed)
        {
            SetSlots(14, range, interval, angle, speed);
        }

        /// <summary>
        /// Slots 18-21: back-and-forth fwDis, fwSpeed, bkDis, bkSpeed.
        /// </summary>
        public void SetReciprocatingWelding(int fwDis, int fwSpeed, int bkDis, int bkSpeed)
        {
            SetSlots(18, fwDis, fwSpeed, bkDis, bkSpeed);
        }

        /// <summary>
        /// Slots 22-31: build-up values.
        /// </summary>
        public void SetSurfacing(int fwDis, int fwSpeed, int bkDis, int bkSpeed, int holdTime, int stopTime, int weaveAxis, int weaveRange, int weaveSpeed, int fireCtrl)
        {
            SetSlots(22, fwDis, fwSpeed, bkDis, bkSpeed, holdTime, stopTime, weaveAxis, weaveRange, weaveSpeed, fireCtrl);
        }

        /// <summary>
        /// Slot 32: arc on (1) or off (0), with its values in slots 33-36.
        /// </summary>
        public void FireOn(bool flag, int fireOnTime, int fireOffTime, float weldVoltage, float weldCurrent)
        {
            myOut[32] = flag ? 1 : 0;
            SetFirOnParam(fireOnTime, fireOffTime, weldVoltage, weldCurrent);
        }

        /// <summary>
        /// Slots 33-36: fireOnTime, fireOffTime, weldVoltage, weldCurrent.
        /// </summary>
        public void SetFirOnParam(int fireOnTime, int fireOffTime, float weldVoltage, float weldCurrent)
        {
            SetSlots(33, fireOnTime, fireOffTime, BitConverter.SingleToInt32Bits(weldVoltage), BitConverter.SingleToInt32Bits(weldCurrent));
        }

        /// <summary>
        /// Input slot 0: the controller's answer to the library's trigger.
        /// </summary>
        public int GetFeedback()
        {
            return ReadInputs()[0];
        }

        /// <summary>
        /// Input slot 1: the controller's own signal to the library.
        /// </summary>
        public int GetTrigger()
        {
            return ReadInputs()[1];
        }

        /// <summary>
        /// Input slot 2 as 32 flags.
        /// </summary>
        public bool[] GetFlages()
        {
            return Bits(ReadInputs()[2], 32);
        }

        /// <summary>
        /// Digital input index from input slot 3.
        /// </summary>
        public bool GetDI(int index)
        {
            return GetDIALL()[index];
        }

        /// <summary>
        /// Input slot 3 as 16 digital inputs.
        /// </summary>
        public bool[] GetDIALL()
        {
            return Bits(ReadInputs()[3], 16);
        }

        /// <summary>
        /// Input slots 4-9: base position x, y, z (mm), rx, ry, rz (degrees).
        /// </summary>
        public float[] GetBasePosition()
        {
            int[] inputs = ReadInputs();
            float[] pos = new float[6];
            for (int i = 0; i < 6; i++)
            {
                pos[i] = BitConverter.Int32BitsToSingle(inputs[4 + i]);
            }
            return pos;
        }

        private void SetBit(int slot, int index, bool flag)
        {
            lock (myLock)
            {
                if (flag)
                {
                    myOut[slot] |= 1 << index;
                }
                else
                {
                    myOut[slot] &= ~(1 << index);
                }
            }
        }

        private void SetSlots(int first, params int[] values)
        {
            values.CopyTo(myOut, first);
        }

        private static bool[] Bits(int value, int count)
        {
            bool[] bits = new bool[count];
            for (int i = 0; i < count; i++)
            {
                bits[i] = (value >> i & 1) != 0;
            }
            return bits;
        }

        private static void PutSlot(byte[] buf, int offset, int value)
        {
            buf[offset] = (byte)(value >> 24);
            buf[offset + 1] = (byte)(value >> 16);
            buf[offset + 2] = (byte)(value >> 8);
            buf[offset + 3] = (byte)value;
        }

        /// <summary>
        /// Reads the input block (function 4 from register 0); all zero when it cannot be read.
        /// </summary>
        private int[] ReadInputs()
        {
            int[] inputs = new int[InSlots];
            byte[] resp = Request(new byte[] { 4, 0, 0, 0, InSlots * 2 });
            if (resp != null && resp.Length >= 2 + InSlots * 4)
            {
                for (int i = 0; i < InSlots; i++)
                {
                    int o = 2 + i * 4;
                    inputs[i] = resp[o] << 24 | resp[o + 1] << 16 | resp[o + 2] << 8 | resp[o + 3];
                }
            }
            return inputs;
        }

        /// <summary>
        /// Sends one PDU with unit id 1 and returns the response PDU; null on a socket error or
        /// an exception response.
        /// </summary>
        private byte[] Request(byte[] pdu)
        {
            lock (myLock)
            {
                if (!IsConnected())
                {
                    return null;
                }
                try
                {
                    myTransaction++;
                    byte[] frame = new byte[7 + pdu.Length];
                    frame[0] = (byte)(myTransaction >> 8);
                    frame[1] = (byte)myTransaction;
                    frame[4] = (byte)((pdu.Length + 1) >> 8);
                    frame[5] = (byte)(pdu.Length + 1);
                    frame[6] = 1;
                    pdu.CopyTo(frame, 7);
                    myStream.Write(frame, 0, frame.Length);

                    byte[] head = new byte[7];
                    myStream.ReadExactly(head, 0, 7);
                    byte[] resp = new byte[(head[4] << 8 | head[5]) - 1];
                    myStream.ReadExactly(resp, 0, resp.Length);
                    if ((resp[0] & 0x80) != 0)
                    {
                        return null;
                    }
                    return resp;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
