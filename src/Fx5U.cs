using System;
using System.Net.Sockets;

namespace Galrovo.Driver
{
    /// <summary>
    /// Mitsubishi FX5U PLC over SLMP (MC protocol), 3E binary frames on TCP. Each call sends one
    /// request and reads its response; not connected, a socket error or an end code other than
    /// 0 gives false.
    /// </summary>
    public class Fx5U
    {
        private const byte DevX = 0x9C;
        private const byte DevY = 0x9D;
        private const byte DevM = 0x90;
        private const byte DevD = 0xA8;
        private const byte DevSD = 0xA9;

        private string myIp;
        private int myPort;
        private TcpClient myClient;
        private NetworkStream myStream;
        private object myLock = new object();

        /// <summary>
        /// Keeps the PLC's address for Enable.
        /// </summary>
        public void Cfg(string ip, int port)
        {
            myIp = ip;
            myPort = port;
        }

        /// <summary>
        /// Opens the TCP connection to the address given to Cfg.
        /// </summary>
        public bool Enable()
        {
            lock (myLock)
            {
                try
                {
                    myClient = new TcpClient();
                    myClient.Connect(myIp, myPort);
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
        public bool IsOnline()
        {
            return myClient != null && myClient.Connected;
        }

        /// <summary>
        /// Reads one M bit.
        /// </summary>
        public bool ReadM(uint addr, ref BIT_STA sta)
        {
            return ReadBit(DevM, addr, ref sta);
        }

        /// <summary>
        /// Writes one M bit.
        /// </summary>
        public bool WriteM(uint addr, BIT_STA sta)
        {
            return WriteBit(DevM, addr, sta);
        }

        /// <summary>
        /// Writes output Y at plain index id.
        /// </summary>
        public bool WriteY(int id, BIT_STA sta)
        {
            return WriteBit(DevY, (uint)id, sta);
        }

        /// <summary>
        /// Reads input X at plain index id; false when it cannot be read.
        /// </summary>
        public void ReadInput(int id, ref bool sta)
        {
            BIT_STA result = BIT_STA.RESET;
            ReadBit(DevX, (uint)id, ref result);
            sta = result == BIT_STA.SET;
        }

        /// <summary>
        /// Reads the dword at D addr (low word first).
        /// </summary>
        public bool ReadDword(uint addr, ref uint val)
        {
            return ReadDword(DevD, addr, ref val);
        }

        /// <summary>
        /// Writes the dword at D addr (low word first).
        /// </summary>
        public bool WriteDword(uint addr, uint val)
        {
            return WriteDwordBuffer(addr, new uint[] { val }, 1);
        }

        /// <summary>
        /// Reads count dwords from D addr into buf.
        /// </summary>
        public bool ReadDwordBuffer(uint addr, ref uint[] buf, int count)
        {
            return ReadDwords(DevD, addr, buf, count);
        }

        /// <summary>
        /// Writes the first count dwords of buf from D addr.
        /// </summary>
        public bool WriteDwordBuffer(uint addr, uint[] buf, int count)
        {
            byte[] data = new byte[count * 4];
            for (int i = 0; i < count; i++)
            {
                BitConverter.GetBytes(buf[i]).CopyTo(data, i * 4);
            }
            byte[] resp = null;
            return Request(0x1401, 0x0000, DevD, addr, count * 2, data, ref resp);
        }

        /// <summary>
        /// Reads the dword at SD addr.
        /// </summary>
        public bool ReadSDword(uint addr, ref uint val)
        {
            return ReadDword(DevSD, addr, ref val);
        }

        private bool ReadBit(byte device, uint addr, ref BIT_STA sta)
        {
            byte[] resp = null;
            if (!Request(0x0401, 0x0001, device, addr, 1, new byte[0], ref resp) || resp.Length < 1)
            {
                return false;
            }
            sta = (resp[0] & 0xF0) != 0 ? BIT_STA.SET : BIT_STA.RESET;
            return true;
        }

        private bool WriteBit(byte device, uint addr, BIT_STA sta)
        {
            byte[] resp = null;
            return Request(0x1401, 0x0001, device, addr, 1, new byte[] { (byte)((int)sta << 4) }, ref resp);
        }

        private bool ReadDword(byte device, uint addr, ref uint val)
        {
            uint[] buf = new uint[1];
            if (!ReadDwords(device, addr, buf, 1))
            {
                return false;
            }
            val = buf[0];
            return true;
        }

        private bool ReadDwords(byte device, uint addr, uint[] buf, int count)
        {
            byte[] resp = null;
            if (!Request(0x0401, 0x0000, device, addr, count * 2, new byte[0], ref resp) || resp.Length < count * 4)
            {
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                buf[i] = BitConverter.ToUInt32(resp, i * 4);
            }
            return true;
        }

        /// <summary>
        /// Sends one 3E request and reads its response; resp gets the data after the end code.
        /// </summary>
        private bool Request(ushort command, ushort subcommand, byte device, uint addr, int points, byte[] data, ref byte[] resp)
        {
            byte[] req = new byte[21 + data.Length];
            req[0] = 0x50;
            req[1] = 0x00;
            req[2] = 0x00;
            req[3] = 0xFF;
            req[4] = 0xFF;
            req[5] = 0x03;
            req[6] = 0x00;
            BitConverter.GetBytes((ushort)(12 + data.Length)).CopyTo(req, 7);
            req[9] = 0x10;
            req[10] = 0x00;
            BitConverter.GetBytes(command).CopyTo(req, 11);
            BitConverter.GetBytes(subcommand).CopyTo(req, 13);
            req[15] = (byte)addr;
            req[16] = (byte)(addr >> 8);
            req[17] = (byte)(addr >> 16);
            req[18] = device;
            BitConverter.GetBytes((ushort)points).CopyTo(req, 19);
            data.CopyTo(req, 21);

            lock (myLock)
            {
                if (!IsOnline())
                {
                    return false;
                }
                try
                {
                    myStream.Write(req, 0, req.Length);
                    byte[] head = new byte[9];
                    myStream.ReadExactly(head, 0, 9);
                    byte[] body = new byte[BitConverter.ToUInt16(head, 7)];
                    myStream.ReadExactly(body, 0, body.Length);
                    if (head[0] != 0xD0 || body.Length < 2 || BitConverter.ToUInt16(body, 0) != 0)
                    {
                        return false;
                    }
                    resp = new byte[body.Length - 2];
                    Array.Copy(body, 2, resp, 0, resp.Length);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
