// Stand-in for a Mitsubishi FX5U PLC: an SLMP (3E binary frame) server on loopback over plain
// device memory, for the tests and the example. Of the PLC program it plays only the single-axis
// move; a test that needs more of the PLC writes that memory itself.
using System;
using System.Net.Sockets;

namespace Galrovo.Stubs
{
    /// <summary>
    /// An SLMP server on 127.0.0.1 serving batch reads and writes of X, Y, M, D and SD.
    /// </summary>
    public class Fx5uPlc : LoopbackServer
    {
        /// <summary>
        /// Bit devices M, X and Y.
        /// </summary>
        public bool[] M = new bool[4096];
        public bool[] X = new bool[64];
        public bool[] Y = new bool[64];

        /// <summary>
        /// Word devices D and SD.
        /// </summary>
        public ushort[] D = new ushort[4096];
        public ushort[] SD = new ushort[8192];

        private object myLock = new object();

        /// <summary>
        /// Starts listening on 127.0.0.1:port; port 0 takes a free port.
        /// </summary>
        public Fx5uPlc(int port = 0) : base(port)
        {
        }

        /// <summary>
        /// Answers one request after another.
        /// </summary>
        protected override void Serve(NetworkStream stream)
        {
            while (true)
            {
                byte[] head = new byte[9];
                stream.ReadExactly(head, 0, 9);
                byte[] body = new byte[BitConverter.ToUInt16(head, 7)];
                stream.ReadExactly(body, 0, body.Length);
                byte[] data;
                ushort endCode = Handle(body, out data);
                byte[] resp = new byte[11 + data.Length];
                resp[0] = 0xD0;
                Array.Copy(head, 2, resp, 2, 5);
                BitConverter.GetBytes((ushort)(2 + data.Length)).CopyTo(resp, 7);
                BitConverter.GetBytes(endCode).CopyTo(resp, 9);
                data.CopyTo(resp, 11);
                stream.Write(resp, 0, resp.Length);
            }
        }

        /// <summary>
        /// Serves one request body (from the monitoring timer on); returns the end code.
        /// </summary>
        private ushort Handle(byte[] body, out byte[] data)
        {
            data = new byte[0];
            ushort command = BitConverter.ToUInt16(body, 2);
            ushort subcommand = BitConverter.ToUInt16(body, 4);
            int addr = body[6] | body[7] << 8 | body[8] << 16;
            byte device = body[9];
            int points = BitConverter.ToUInt16(body, 10);
            bool[] bits = device == 0x90 ? M : device == 0x9C ? X : device == 0x9D ? Y : null;
            ushort[] words = device == 0xA8 ? D : device == 0xA9 ? SD : null;

            lock (myLock)
            {
                if (subcommand == 0x0001 && bits != null && addr + points <= bits.Length)
                {
                    if (command == 0x0401)
                    {
                        data = new byte[(points + 1) / 2];
                        for (int i = 0; i < points; i++)
                        {
                            data[i / 2] |= (byte)((bits[addr + i] ? 1 : 0) << (i % 2 == 0 ? 4 : 0));
                        }
                        return 0;
                    }
                    if (command == 0x1401 && body.Length >= 12 + (points + 1) / 2)
                    {
                        for (int i = 0; i < points; i++)
                        {
                            bits[addr + i] = (body[12 + i / 2] >> (i % 2 == 0 ? 4 : 0) & 0x0F) != 0;
                        }
                        if (bits == M)
                        {
                            RunAxes();
                        }
                        return 0;
                    }
                }
                if (subcommand == 0x0000 && words != null && addr + points <= words.Length)
                {
                    if (command == 0x0401)
                    {
                        data = new byte[points * 2];
                        for (int i = 0; i < points; i++)
                        {
                            BitConverter.GetBytes(words[addr + i]).CopyTo(data, i * 2);
                        }
                        return 0;
                    }
                    if (command == 0x1401 && body.Length >= 12 + points * 2)
                    {
                        for (int i = 0; i < points; i++)
                        {
                            words[addr + i] = BitConverter.ToUInt16(body, 12 + i * 2);
                        }
                        return 0;
                    }
                }
            }
            return 0xC059;
        }

        /// <summary>
        /// The single-axis move: a set trigger (M1, M101, M201) adds its distance (D52, D152,
        /// D252) in pulses to the axis's pulse counter (SD5502, SD5542, SD5582) and is cleared.
        /// </summary>
        private void RunAxes()
        {
            for (int axis = 0; axis < 3; axis++)
            {
                if (!M[1 + 100 * axis])
                {
                    continue;
                }
                long pulsesPerTurn = Dword(D, 100 * axis);
                long disPerTurn = Dword(D, 100 * axis + 2);
                int distance = (int)Dword(D, 100 * axis + 52);
                if (disPerTurn != 0)
                {
                    int counter = 5502 + 40 * axis;
                    uint pulses = (uint)(Dword(SD, counter) + distance * pulsesPerTurn / disPerTurn);
                    SD[counter] = (ushort)pulses;
                    SD[counter + 1] = (ushort)(pulses >> 16);
                }
                M[1 + 100 * axis] = false;
            }
        }

        private static uint Dword(ushort[] words, int addr)
        {
            return (uint)(words[addr] | words[addr + 1] << 16);
        }
    }
}
