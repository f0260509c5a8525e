/*
 * Sits between a client and the server at targetPort, relaying each Modbus TCP request and then
 * exactly one reply. It also keeps the data of every Write Multiple Registers request that starts
 * at address 0, as 32-bit values. Serve does the relaying for each connection while a test reads
 * copies through Writes, and both touch myWrites only under its lock.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using Galrovo.Stubs;

namespace Galrovo.Tests
{
    /// <summary>
    /// Passes Modbus TCP frames unchanged between STEPSDK and the stand-in controller, keeping
    /// the output block of every write, so a test sees each command code that went out.
    /// </summary>
    public class ModbusRecorder : LoopbackServer
    {
        private int myTarget;
        private List<int[]> myWrites = new List<int[]>();

        public ModbusRecorder(int targetPort) : base(0)
        {
            myTarget = targetPort;
        }

        /// <summary>
        /// The output blocks written so far, oldest first.
        /// </summary>
        public List<int[]> Writes
        {
            get
            {
                lock (myWrites)
                {
                    // Returns a copy so a test can enumerate it while Serve keeps adding.
                    return new List<int[]>(myWrites);
                }
            }
        }

        protected override void Serve(NetworkStream from)
        {
            using (TcpClient server = new TcpClient("127.0.0.1", myTarget))
            {
                NetworkStream to = server.GetStream();
                while (true)
                {
                    byte[] request = ReadFrame(from);
                    // Only function code 16 with start address 0 is kept; the data begins at byte
                    // 13, after the 7-byte header, the function code, the address, the register
                    // count and the byte count.
                    if (request[7] == 16 && request[8] == 0 && request[9] == 0)
                    {
                        // Two registers make one value, high register first: a 21-byte frame
                        // carries 8 data bytes, so (21 - 13) / 4 gives 2 values.
                        int[] block = new int[(request.Length - 13) / 4];
                        for (int i = 0; i < block.Length; i++)
                        {
                            int o = 13 + i * 4;
                            block[i] = request[o] << 24 | request[o + 1] << 16 | request[o + 2] << 8 | request[o + 3];
                        }
                        lock (myWrites)
                        {
                            myWrites.Add(block);
                        }
                    }
                    // Reading one reply right after each request relies on the server answering
                    // every request with one frame before the next is sent.
                    to.Write(request);
                    from.Write(ReadFrame(to));
                }
            }
        }

        private static byte[] ReadFrame(NetworkStream stream)
        {
            byte[] head = new byte[7];
            stream.ReadExactly(head, 0, 7);
            // Bytes 4 and 5 hold the count of bytes that follow them, so the frame is 6 plus that
            // count: a count of 6 makes a 12-byte frame. ReadExactly throws when the stream ends,
            // which is the only way out of Serve's loop.
            byte[] frame = new byte[6 + (head[4] << 8 | head[5])];
            head.CopyTo(frame, 0);
            stream.ReadExactly(frame, 7, frame.Length - 7);
            return frame;
        }
    }
}
