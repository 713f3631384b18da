/*
 * Reassembles packets from a TCP byte stream, where each packet is a 4-byte big-endian length
 * followed by a body. AppendData copies incoming bytes into a fixed buffer. ReadData then takes
 * every complete packet from the front, queues each body to the callback through
 * GameInit.AddMessege, and shifts any remainder to offset 0. A length header outside the buffer's
 * range, or a buffer with no free room, discards everything buffered.
 */
using System;
using System.Net;
using SLua;

[CustomLuaClass]
public class RecvBuffer
{
    public const byte PACKAGE_LENGTH = 4; //封包标识（包头大小）

    private int m_uUseSize; //封包缓冲区使用大小
    private int m_uDataSize; //数据长度
    private byte[] m_bData; //封包缓冲区

    private Action<byte[]> onEndPackge;

    public RecvBuffer(int dataSize, Action<byte[]> _onEndPackge)
    {
        m_bData = new byte[dataSize];
        onEndPackge = _onEndPackge;
    }

    public int AppendData(ref byte[] data, int size)
    {
        int packetCount = 0;
        int offset = 0;
        // Input larger than the free space is taken in chunks, with parsing after each chunk, so
        // completed packets free room for the next one.
        while (offset < size)
        {
            int count = Math.Min(size - offset, m_bData.Length - m_uUseSize);
            if (count <= 0)
            {
                GameDebug.LogError("RecvBuffer is full, dropping buffered data");
                Array.Clear(m_bData, 0, m_uUseSize);
                m_uUseSize = 0;
                // continue retries the same offset, now with the whole buffer free.
                continue;
            }
            Array.Copy(data, offset, m_bData, m_uUseSize, count);
            m_uUseSize += count;
            offset += count;
            packetCount += ReadData();
        }
        // Zeroes the caller's array, which Connector reuses as its receive buffer.
        Array.Clear(data, 0, size);

        return packetCount;
    }

    private int ReadData()
    {
        int packetCount = 0; //记录读取了几次数据

        if (m_uUseSize >= PACKAGE_LENGTH)
        {
            ///如果满足包头大小，就读取包头，标记数据长度
            m_uDataSize = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(m_bData, 0));

            // Rejects lengths that could never fit. For example, with a capacity of 100, a header
            // claiming 97 is rejected, because the largest allowed body is 96.
            if (m_uDataSize < 0 || m_uDataSize > m_bData.Length - PACKAGE_LENGTH)
            {
                GameDebug.LogError("Invalid package length:" + m_uDataSize);
                Array.Clear(m_bData, 0, m_uUseSize);
                m_uUseSize = 0;
                m_uDataSize = 0;
                return packetCount;
            }

            // Example: with 10 bytes buffered and a header value of 4, an 8-byte packet is cut out
            // and 2 bytes remain to be shifted to the front.
            if (m_uUseSize >= m_uDataSize + PACKAGE_LENGTH)
            {
                byte[] realData = new byte[m_uDataSize];

                Array.Copy(m_bData, PACKAGE_LENGTH, realData, 0, m_uDataSize);

                ///发送完整包事件
                GameInit.AddMessege(() =>
                    onEndPackge(realData));
                packetCount++;

                int len = PACKAGE_LENGTH + m_uDataSize;

                Array.Clear(m_bData, 0, len);
                m_uUseSize -= len;

                //还有剩余数据时
                if (m_uUseSize > 0)
                {
                    byte[] tempData = new byte[m_uUseSize];
                    Array.Copy(m_bData, len, tempData, 0, m_uUseSize);
                    Array.Clear(m_bData, len, m_uUseSize);
                    tempData.CopyTo(m_bData, 0);
                    // Recursion handles several packets from one read. A partial header or body
                    // stays buffered until the next AppendData.
                    packetCount += ReadData();
                }
            }
        }
        return packetCount;
    }
}
