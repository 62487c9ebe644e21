/*
 * Exercises the native TFTP library through the HsTftp wrapper, and the demo form through
 * reflection, in a real loopback exchange. Each test creates fresh temporary server and client
 * directories. It starts a server there when it needs one, drives a client send or receive, then
 * polls the library's event queue with Events until the expected number of (event, session) pairs
 * arrive. It then checks the events, the session info or the files on disk. Dispose tears down the
 * library's server state before removing both directories, so the next test can bind the port
 * again.
 */
using HsTftpDllCs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace HsTftpDllCs.Tests
{
    /// <summary>
    /// The native library through HsTftp, called as Form1 calls it, with the library's own client as
    /// its server's peer on 127.0.0.1, and Form1 itself (it needs a display: Xvfb where there is no
    /// screen). The library holds one server per process, so the tests of this one class run one at
    /// a time, and each ends with HsTftpDllDestroy.
    /// </summary>
    public class HsTftpTests : IDisposable
    {
        /// <summary>
        /// Return codes the tests expect from the wrapper; only these four are asserted.
        /// </summary>
        const int HS_TFTP_RC_OK = 1, HS_TFTP_RC_UDP_SOCK_OPEN = 8, HS_TFTP_RC_FOPEN = 10, HS_TFTP_RC_SETDIR = 11;
        const int TFTPDLL_EV_FILE_RX_START = 1, TFTPDLL_EV_FILE_RX_COMPLETE = 2, TFTPDLL_EV_FILE_TX_START = 3,
            TFTPDLL_EV_FILE_TX_COMPLETE = 4, TFTPDLL_EV_ERROR = 5, TFTPDLL_EV_TIMEOUT = 6, TFTPDLL_EV_FWR_ERROR = 7,
            TFTPDLL_NO_EVENTS = 8;
        const int TFTPDLL_SESSION_SERVER = 1, TFTPDLL_SESSION_RX = 2;
        const int Port = 46969;

        /// <summary>
        /// Field initializers run once per test, because xUnit builds a new instance for each test,
        /// so every test gets its own empty pair of directories.
        /// </summary>
        readonly string serverDir = NewDir(), clientDir = NewDir();

        public void Dispose()
        {
            // The library is destroyed before the directories are deleted, so that its server and
            // sessions are released first.
            HsTftp.HsTftpDllDestroy();
            Directory.Delete(serverDir, true);
            Directory.Delete(clientDir, true);
        }

        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static byte[] Bytes(int length)
        {
            var data = new byte[length];
            // Seeding with the length makes the content repeatable: every call with 1300 yields
            // the same bytes.
            new Random(length).NextBytes(data);
            return data;
        }

        void StartServer()
        {
            Assert.Equal(HS_TFTP_RC_OK, HsTftp.HsTftpDllServerStart(Port, serverDir));
        }

        static int Send(string filename, int port = Port, int retries = 5)
        {
            int session = 0;
            Assert.Equal(HS_TFTP_RC_OK, HsTftp.HsTftpDllClientSendFile("127.0.0.1", port, filename, retries, ref session));
            return session;
        }

        static int Receive(string filename)
        {
            int session = 0;
            Assert.Equal(HS_TFTP_RC_OK, HsTftp.HsTftpDllClientReceiveFile("127.0.0.1", Port, filename, 5, ref session));
            return session;
        }

        /// <summary>Reads events as timer1_Tick does until count have come: (event, session handle).</summary>
        static List<(int, int)> Events(int count)
        {
            var events = new List<(int, int)>();
            // The loop stops as soon as count events are collected, leaving any later events
            // queued. After 20 seconds it gives up, and the assert below then fails with the
            // shortfall.
            for (var deadline = DateTime.Now.AddSeconds(20); events.Count < count && DateTime.Now < deadline;)
            {
                int evt = TFTPDLL_NO_EVENTS, arg = 0;
                Assert.Equal(HS_TFTP_RC_OK, HsTftp.HsTftpDllReadEvents(ref evt, ref arg));
                // An empty queue is reported as TFTPDLL_NO_EVENTS with an OK return code, so the
                // loop sleeps 10 ms instead of spinning.
                if (evt == TFTPDLL_NO_EVENTS)
                    Thread.Sleep(10);
                else
                    events.Add((evt, arg));
            }
            Assert.Equal(count, events.Count);
            return events;
        }

        [Fact]
        public void AddressListHoldsLoopbackAndEndsAtItsCount()
        {
            // Capacity 16 fits the longest dotted IPv4 address, 15 characters, plus a terminator.
            var addr = new StringBuilder(16);
            int count = 0;
            Assert.Equal(HS_TFTP_RC_OK, HsTftp.HsTftpDllGetIPAddrFirst(addr, ref count));
            var addresses = new List<string> { addr.ToString() };
            // Enumeration ends at the first non-OK return, and the total must then match the count
            // reported by GetIPAddrFirst.
            while (HsTftp.HsTftpDllGetIPAddrNext(addr) == HS_TFTP_RC_OK)
                addresses.Add(addr.ToString());
            Assert.Equal(count, addresses.Count);
            Assert.Contains("127.0.0.1", addresses);
        }

        [Fact]
        public void UploadIsStoredByTheServer()
        {
            StartServer();
            byte[] data = Bytes(1300);
            File.WriteAllBytes(Path.Combine(clientDir, "up.bin"), data);
            int client = Send(Path.Combine(clientDir, "up.bin"));

            // Three events are expected: the server's RX start and RX complete, and the client's
            // TX complete.
            var events = Events(3);
            // The server's session handle is known only from its RX start event, so it is taken
            // from there to pick out the server's events.
            int server = events.First(e => e.Item1 == TFTPDLL_EV_FILE_RX_START).Item2;
            Assert.Equal(new[] { (TFTPDLL_EV_FILE_RX_START, server), (TFTPDLL_EV_FILE_RX_COMPLETE, server) },
                events.Where(e => e.Item2 == server));
            Assert.Contains((TFTPDLL_EV_FILE_TX_COMPLETE, client), events);

            int type = 0, operation = 0;
            long blocks = 0, bytes = 0;
            StringBuilder filename = new StringBuilder(256), remoteIp = new StringBuilder(16);
            Assert.Equal(HS_TFTP_RC_OK, HsTftp.HsTftpDllGetSessionInfo(server, ref type, ref operation, filename, remoteIp, ref blocks, ref bytes));
            // The server records the bare name "up.bin", not the client's full path, and all 1300
            // bytes, which take three 512-byte blocks with a short last one.
            Assert.Equal((TFTPDLL_SESSION_SERVER, TFTPDLL_SESSION_RX, "up.bin", "127.0.0.1", 1300L),
                (type, operation, filename.ToString(), remoteIp.ToString(), bytes));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(serverDir, "up.bin")));
        }

        [Fact]
        public void DownloadOfWholeBlocksEndsWithAnEmptyBlock()
        {
            StartServer();
            // 1024 bytes is exactly two 512-byte TFTP blocks, so by the protocol the transfer can
            // only end with a third, zero-length block.
            byte[] data = Bytes(1024);
            File.WriteAllBytes(Path.Combine(serverDir, "down.bin"), data);
            // The local path ends in down.bin, and the test expects the server to serve its own
            // down.bin for this request.
            int client = Receive(Path.Combine(clientDir, "down.bin"));

            var events = Events(3);
            int server = events.First(e => e.Item1 == TFTPDLL_EV_FILE_TX_START).Item2;
            Assert.Contains((TFTPDLL_EV_FILE_TX_COMPLETE, server), events);
            Assert.Contains((TFTPDLL_EV_FILE_RX_COMPLETE, client), events);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(clientDir, "down.bin")));
        }

        [Fact]
        public void SetDirectoryMovesWhereUploadsLand()
        {
            StartServer();
            string otherDir = NewDir();
            // A directory that does not exist is rejected with HS_TFTP_RC_SETDIR.
            Assert.Equal(HS_TFTP_RC_SETDIR, HsTftp.HsTftpDllSetDirectory(Path.Combine(otherDir, "missing")));
            // The same directory written with backslashes and a trailing separator must be
            // accepted.
            Assert.Equal(HS_TFTP_RC_OK, HsTftp.HsTftpDllSetDirectory(otherDir.Replace('/', '\\') + "\\"));
            File.WriteAllBytes(Path.Combine(clientDir, "moved.bin"), Bytes(10));
            Send(Path.Combine(clientDir, "moved.bin"));
            // Waiting for the three transfer events ensures the file is complete before its
            // location is checked.
            Events(3);
            Assert.True(File.Exists(Path.Combine(otherDir, "moved.bin")));
            Assert.False(File.Exists(Path.Combine(serverDir, "moved.bin")));
            Directory.Delete(otherDir, true);
        }

        [Fact]
        public void DownloadOfAFileTheServerLacksEndsInError()
        {
            StartServer();
            int client = Receive(Path.Combine(clientDir, "absent.bin"));
            Assert.Equal(new[] { (TFTPDLL_EV_ERROR, client) }, Events(1));
        }

        [Fact]
        public void UploadToAPortNobodyServesTimesOut()
        {
            File.WriteAllBytes(Path.Combine(clientDir, "lost.bin"), Bytes(10));
            // No server is started, and Port + 1 is not served, with a single retry so the timeout
            // arrives well within the 20-second event deadline.
            int client = Send(Path.Combine(clientDir, "lost.bin"), Port + 1, 1);
            Assert.Equal(new[] { (TFTPDLL_EV_TIMEOUT, client) }, Events(1));
        }

        [Fact]
        public void DownloadIntoAFullDiskEndsInWriteError()
        {
            StartServer();
            File.WriteAllBytes(Path.Combine(serverDir, "full"), Bytes(100));
            // The file name of /dev/full is "full", which the server holds. Writing the received
            // data into that device fails, which must raise TFTPDLL_EV_FWR_ERROR among the three
            // events.
            int client = Receive("/dev/full");
            Assert.Contains((TFTPDLL_EV_FWR_ERROR, client), Events(3));
        }

        [Fact]
        public void MissingLocalFileIsRefused()
        {
            int session = 0;
            // No server is running; the missing local file is refused at the call itself with
            // HS_TFTP_RC_FOPEN.
            Assert.Equal(HS_TFTP_RC_FOPEN, HsTftp.HsTftpDllClientSendFile("127.0.0.1", Port, Path.Combine(clientDir, "absent.bin"), 5, ref session));
        }

        [Fact]
        public void ServerStartOnAPortInUseFailsAndDestroyFreesThePort()
        {
            // The UdpClient holds the port only inside the using block, so the next start succeeds
            // once it is disposed.
            using (new UdpClient(Port))
                Assert.Equal(HS_TFTP_RC_UDP_SOCK_OPEN, HsTftp.HsTftpDllServerStart(Port, serverDir));
            StartServer();
            // Restarting after Destroy shows the port was released; Dispose destroys this second
            // server.
            HsTftp.HsTftpDllDestroy();
            StartServer();
        }

        static T Field<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void Call(Form form, string handler)
        {
            // Handlers are called with the form as sender and EventArgs.Empty, as a WinForms event
            // would call them.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        [Fact]
        public void DemoServesAndSendsOnAPortAbove32767()
        {
            using (var form = new HsTftpNET_DemoCS.Form1())
            {
                Call(form, "Form1_Load");
                foreach (ListViewItem row in Field<ListView>(form, "listViewLocIp").Items)
                    row.Selected = row.SubItems[1].Text == "127.0.0.1";
                // 40000 is above 32767, the largest signed 16-bit value, and it is used for both
                // the server port and the send port.
                Field<TextBox>(form, "textBoxServerPort").Text = "40000";
                Field<TextBox>(form, "textBoxDir").Text = serverDir;
                Call(form, "buttonStartServer_Click");
                // A port that does not parse is logged and keeps the running server and starts no transfer.
                Field<TextBox>(form, "textBoxServerPort").Text = "abc";
                Call(form, "buttonStartServer_Click");

                byte[] data = Bytes(700);
                File.WriteAllBytes(Path.Combine(clientDir, "demo.bin"), data);
                Field<TextBox>(form, "textBoxIP").Text = "127.0.0.1";
                // An unparsable client port is tried for both send and receive, and each must log
                // the invalid-port line once, giving the count of 2 asserted below.
                Field<TextBox>(form, "textBoxPort").Text = "abc";
                Field<TextBox>(form, "textBox1").Text = Path.Combine(clientDir, "demo.bin");
                Call(form, "buttonSend_Click");
                Call(form, "buttonRecv_Click");
                Field<TextBox>(form, "textBoxPort").Text = "40000";
                Call(form, "buttonSend_Click");

                var log = Field<ListView>(form, "listViewEv").Items.Cast<ListViewItem>().Select(row => row.Text).ToList();
                // The log lines are matched by their exact text, including their differing
                // capitalization, as the form writes them.
                Assert.Contains("Server started on port 40000: Ok rc (1)", log);
                Assert.Contains("Started client file send: Ok Rc: (1)", log);
                Assert.Contains("Invalid server port, please enter 0 to 65535", log);
                Assert.Equal(2, log.Count(line => line == "Invalid port, please enter 0 to 65535"));
                // Events are drained directly from the library here, and the three transfer events
                // must arrive before the stored file is compared.
                Events(3);
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(serverDir, "demo.bin")));
            }
        }
    }
}
