// Stand-in for a STEP robot controller: a Modbus TCP server on loopback holding the library's
// output block and the controller's input block, for the tests and the example. After every
// write it answers the handshakes as the controller does; nothing else happens by itself.
using System;
using System.Net.Sockets;

namespace Galrovo.Stubs
{
    /// <summary>
    /// A Modbus TCP server on 127.0.0.1 serving write multiple registers (16) to the output
    /// block and read input registers (4) from the input block; each slot is two registers,
    /// high word first.
    /// </summary>
    public class StepController : LoopbackServer
    {
        /// <summary>
        /// The output block, written by the library.
        /// </summary>
        public int[] Out = new int[37];

        /// <summary>
        /// The input block, written by the controller; it starts with flag 0 (enabled) set.
        /// </summary>
        public int[] In = new int[10];

        private object myLock = new object();

        /// <summary>
        /// Starts listening on 127.0.0.1:port; port 0 takes a free port.
        /// </summary>
        public StepController(int port = 0) : base(port)
        {
            In[2] = 1;
        }

        /// <summary>
        /// Answers one request after another.
        /// </summary>
        protected override void Serve(NetworkStream stream)
        {
            while (true)
            {
                byte[] head = new byte[7];
                stream.ReadExactly(head, 0, 7);
                byte[] pdu = new byte[(head[4] << 8 | head[5]) - 1];
                stream.ReadExactly(pdu, 0, pdu.Length);
                byte[] answer = Handle(pdu);
                byte[] resp = new byte[7 + answer.Length];
                Array.Copy(head, resp, 4);
                resp[4] = (byte)((answer.Length + 1) >> 8);
                resp[5] = (byte)(answer.Length + 1);
                resp[6] = head[6];
                answer.CopyTo(resp, 7);
                stream.Write(resp, 0, resp.Length);
            }
        }

        /// <summary>
        /// Serves one request PDU and returns the response PDU.
        /// </summary>
        private byte[] Handle(byte[] pdu)
        {
            int function = pdu[0];
            int start = pdu[1] << 8 | pdu[2];
            int count = pdu[3] << 8 | pdu[4];
            lock (myLock)
            {
                if (function == 16 && start + count <= Out.Length * 2 && pdu.Length >= 6 + count * 2)
                {
                    for (int i = 0; i < count; i++)
                    {
                        int reg = start + i;
                        int word = pdu[6 + i * 2] << 8 | pdu[7 + i * 2];
                        int shift = reg % 2 == 0 ? 16 : 0;
                        Out[reg / 2] = (int)((Out[reg / 2] & ~(0xFFFF << shift)) | (word << shift));
                    }
                    React();
                    return new byte[] { 16, pdu[1], pdu[2], pdu[3], pdu[4] };
                }
                if (function == 4 && start + count <= In.Length * 2)
                {
                    byte[] answer = new byte[2 + count * 2];
                    answer[0] = 4;
                    answer[1] = (byte)(count * 2);
                    for (int i = 0; i < count; i++)
                    {
                        int reg = start + i;
                        int word = In[reg / 2] >> (reg % 2 == 0 ? 16 : 0);
                        answer[2 + i * 2] = (byte)(word >> 8);
                        answer[3 + i * 2] = (byte)word;
                    }
                    return answer;
                }
            }
            return new byte[] { (byte)(function | 0x80), 2 };
        }

        /// <summary>
        /// The controller's answer to a write, rule by rule.
        /// </summary>
        private void React()
        {
            int trigger = Out[0];
            if (trigger != 0 && In[0] == 0)
            {
                In[0] = trigger;
                if (trigger == 1 || trigger == 12)
                {
                    Array.Copy(Out, 8, In, 4, 6);
                    SetFlag(19, false);
                }
            }
            else if (trigger == 0 && In[0] != 0)
            {
                int command = In[0];
                In[0] = 0;
                if (command == 1)
                {
                    In[1] = 1;
                }
                else if (command == 20)
                {
                    In[1] = 21;
                }
            }
            if (In[1] != 0 && Out[1] == In[1])
            {
                In[1] = 0;
            }
            if ((Out[2] >> 11 & 1) != 0)
            {
                SetFlag(19, true);
            }
            SetFlag(5, (Out[2] >> 1 & 1) != 0);
        }

        private void SetFlag(int index, bool on)
        {
            In[2] = on ? In[2] | 1 << index : In[2] & ~(1 << index);
        }
    }
}
