/*
 * Holds one TCP client connection that sends length-prefixed packets and passes received bytes to
 * a RecvBuffer for reassembly. The constructor starts an asynchronous connect. On success,
 * OnConnect begins a receive loop in which each OnReceive appends the data and queues the next
 * read, so only one read is outstanding at a time. Connect, receive and send outcomes are reported
 * as SocketError codes cast to int, and every report is queued through GameInit.AddMessege rather
 * than invoked directly from the socket callback. Any failure code closes the socket before it is
 * reported.
 */
using System;
using System.Net;
using System.Net.Sockets;
using SLua;
using UnityEngine;

[CustomLuaClass]
public class Connector
{
    private Socket m_kSocket; //客户端套接字

    private const int RECEIVE_BUFFER_SIZE = 65535; //接收数据缓冲区字节数
    private const int SEND_BUFFER_SIZE = 65535; //发送数据缓冲区字节数

    private byte[] m_bReceive; //接收数据缓冲区

    System.Action<int> connectResult;
    System.Action<int> receiveResult;
    System.Action<int> sendResult;

    /// <summary>
    /// Close runs at once on failure, but the callback runs later from the queue. Success arrives
    /// as 0, the value of SocketError.Success.
    /// </summary>
    private void ConnectResult(SocketError result = SocketError.Success)
    {
        if (result != SocketError.Success)
        {
            Close();
        }
        GameInit.AddMessege(() =>
        {
            if (connectResult != null)
            {
                connectResult((int)result);
            }
        }
        );
    }
    private void ReceiveResult(SocketError result = SocketError.Success)
    {
        if (result != SocketError.Success)
        {
            Close();
        }
        GameInit.AddMessege(() =>
        {
            if (receiveResult != null)
            {
                receiveResult((int)result);
            }
        }
        );
    }
    private void SendResult(SocketError result = SocketError.Success)
    {
        if (result != SocketError.Success)
        {
            Close();
        }
        GameInit.AddMessege(() =>
        {
            if (sendResult != null)
            {
                sendResult((int)result);
            }
        }
        );
    }
    /// <summary>
    /// Set by OnConnect and cleared by Close. While it is false, SendData drops packets without any
    /// report.
    /// </summary>
    public bool m_blConnected = false; //网络是否连接

    /// <summary>
    /// Guards StartReceive so a second BeginReceive is not issued while one is pending. OnReceive
    /// clears it before it queues the next read.
    /// </summary>
    bool m_blReceiveFlag = false; //是否执行了接收函数

    RecvBuffer m_objRecvBuffer;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="ip">IP地址</param>
    /// <param name="port">端口号</param>
    /// <param name="_onReceiveFun">数据接收回调方法</param>
    public Connector(string ip, int port, Action<byte[]> _onReceiveFun, Action<int> _connectResult = null, Action<int> _receiveResult = null, Action<int> _sendResult = null, int receiveBufferSize = RECEIVE_BUFFER_SIZE, int sendBufferSize = SEND_BUFFER_SIZE)
    {
        // m_bReceive is the scratch buffer for one read. RecvBuffer copies out of it and zeroes
        // it, so the same array serves every read.
        m_bReceive = new byte[receiveBufferSize];
        // The reassembly buffer has its own fixed capacity, separate from receiveBufferSize. A
        // single packet body must fit in that capacity minus the 4-byte header.
        m_objRecvBuffer = new RecvBuffer(327675, _onReceiveFun);
        // ip must already be an address literal, because IPAddress.Parse throws otherwise. Its
        // address family decides whether the socket is IPv4 or IPv6.
        IPAddress address = IPAddress.Parse(ip);
        connectResult = _connectResult;
        receiveResult = _receiveResult;
        sendResult = _sendResult;
        //实例化Socket
        m_kSocket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp); //可靠的数据传输
        m_kSocket.ReceiveBufferSize = receiveBufferSize;
        m_kSocket.SendBufferSize = sendBufferSize;
        //将IP地址保存
        ip = Dns.GetHostAddresses(ip)[0].ToString();
        GameDebug.Log("start connect " + "IP:" + ip + " Port:" + port);
        //创建IP终结点
        IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(ip), port);

        try
        {
            // The socket itself is passed as state, so the callbacks end the operation on the same
            // socket even after Close has set m_kSocket to null.
            m_kSocket.BeginConnect(endPoint, new AsyncCallback(OnConnect), m_kSocket);
        }
        catch (SocketException e)
        {
            // Only a synchronous SocketException lands here. Asynchronous failures are reported
            // from OnConnect.
            ConnectResult(e.SocketErrorCode);
        }
    }

    public void AnalyzeProtocol(string type, object data = null)
    {
        GameDebug.Log("type:" + type + " data:" + data);
    }
    #region 连接

    private void OnConnect(IAsyncResult result)
    {
        try
        {
            ((Socket)result.AsyncState).EndConnect(result);
            // The receive guard is reset before StartReceive so that the first read is issued;
            // success is reported afterwards.
            m_blConnected = true;
            m_blReceiveFlag = false;
            StartReceive();
            ConnectResult();
        }
        catch (SocketException ex)
        {
            ConnectResult(ex.SocketErrorCode);
        }
        catch (ObjectDisposedException)
        {
            // Close was called while the connect was pending.
            ConnectResult(SocketError.OperationAborted);
        }
    }
    #endregion

    #region 关闭


    public void Close()
    {
        // Both flags are cleared first, so later sends are dropped and StartReceive stops. A
        // second call finds m_kSocket null and does nothing more.
        m_blConnected = false;
        m_blReceiveFlag = false;
        if (m_kSocket != null)
        {
            try
            {
                m_kSocket.Close();
                // m_kSocket is set to null only when Close returned without throwing.
                m_kSocket = null;
            }
            catch (Exception ex)
            {
                GameDebug.Log(ex.ToString());
            }
        }
    }
    #endregion



    #region 发送

    /// <summary>
    /// The string is encoded as UTF-8 before framing, so the length header counts bytes, not
    /// characters.
    /// </summary>
    public void SendData(string str)
    {
        var data = System.Text.UTF8Encoding.UTF8.GetBytes(str);
        SendData(data);
    }

    public void SendData(byte[] bytes)
    {
        if (!m_blConnected) return;

        // Framing is a 4-byte big-endian length followed by the body. For example, a 3-byte
        // payload becomes 7 bytes that begin 00 00 00 03.
        byte[] allBytes = new byte[bytes.Length + RecvBuffer.PACKAGE_LENGTH];
        BitConverter.GetBytes(IPAddress.HostToNetworkOrder(bytes.Length)).CopyTo(allBytes, 0); //添加包头长度

        bytes.CopyTo(allBytes, RecvBuffer.PACKAGE_LENGTH);
        try
        {
            // m_kSocket can be null after Close; in that case the packet is dropped with no
            // report.
            if (m_kSocket != null)
                m_kSocket.BeginSend(allBytes, 0, allBytes.Length, SocketFlags.None, new AsyncCallback(OnSend), m_kSocket);

        }
        catch (SocketException ex)
        {
            SendResult(ex.SocketErrorCode);
        }
    }

    /// <summary>
    /// Each completed BeginSend produces exactly one sendResult report, carrying either success or
    /// the error code.
    /// </summary>
    private void OnSend(IAsyncResult result)
    {
        try
        {
            ((Socket)result.AsyncState).EndSend(result);
        }
        catch (SocketException ex)
        {
            SendResult(ex.SocketErrorCode);
            return;
        }
        catch (ObjectDisposedException)
        {
            // Close was called while the send was pending.
            SendResult(SocketError.OperationAborted);
            return;
        }
        SendResult();
    }
    #endregion

    #region 接收



    private void StartReceive()
    {
        // Called from OnConnect and, through the message queue, after each OnReceive. It returns
        // without reading once Close has cleared m_blConnected.
        if (!m_blConnected) return;

        if (!m_blReceiveFlag)
        {
            m_blReceiveFlag = true;
            Receive();
        }
    }

    private void Receive()
    {
        try
        {
            // Reads at most m_bReceive.Length bytes into the start of the scratch buffer. Packet
            // boundaries are recovered later by RecvBuffer.
            m_kSocket.BeginReceive(m_bReceive, 0, m_bReceive.Length, SocketFlags.None, new AsyncCallback(OnReceive), m_kSocket);
        }
        catch (SocketException ex)
        {
            ReceiveResult(ex.SocketErrorCode);
        }
    }

    private void OnReceive(IAsyncResult result)
    {
        // The guard is cleared first so that the queued StartReceive can issue the next read.
        m_blReceiveFlag = false;
        int length = 0;
        try
        {
            length = ((Socket)result.AsyncState).EndReceive(result);
        }
        catch (SocketException ex)
        {
            ReceiveResult(ex.SocketErrorCode);
            return;
        }
        catch (ObjectDisposedException)
        {
            // Close was called while the read was pending.
            ReceiveResult(SocketError.OperationAborted);
            return;
        }
        // A length of 0 means the peer closed: it is reported as a closed connection and no read follows.
        if (length == 0)
        {
            ReceiveResult(SocketError.Disconnecting);
            return;
        }
        // Success is reported once for each nonempty read, not once per packet. The packets
        // themselves reach _onReceiveFun through RecvBuffer.
        ReceiveResult();
        if (length > 0)
        {
            lock (m_objRecvBuffer)
            {
                // AppendData copies the bytes out and zeroes m_bReceive before the next read
                // reuses it.
                m_objRecvBuffer.AppendData(ref m_bReceive, length);
            }
        }
        // The next read is queued rather than started here, so reading resumes only when the queue
        // runs StartReceive.
        GameInit.AddMessege(() =>
        {
            StartReceive();
        });
    }
    #endregion
}
