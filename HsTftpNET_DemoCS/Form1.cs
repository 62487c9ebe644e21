using HsTftpDllCs;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace HsTftpNET_DemoCS
{
    public partial class Form1 : Form
    {
        // Declare constants from C++ version of the dll
        // Return codes
        const int HS_TFTP_RC_FAIL = 0;
        /// <summary>
        /// Return codes must match what the dll returns; every call here tests only for
        /// HS_TFTP_RC_OK and treats any other value as failure.
        /// </summary>
        const int HS_TFTP_RC_OK = 1;
        const int HS_TFTP_RC_INVALID_PAR = 2;
        const int HS_TFTP_RC_NO_MEM = 3;
        const int HS_TFTP_SOCK_STARTUP_FAIL = 4;
        const int HS_TFTP_RC_INIT = 5;
        const int HS_TFTP_RC_NOT_INIT = 6;
        const int HS_TFTP_RC_NO_FREE_CTX = 7;
        const int HS_TFTP_RC_UDP_SOCK_OPEN = 8;
        const int HS_TFTP_RC_UDP_SOCK_SEND = 9;
        const int HS_TFTP_RC_FOPEN = 10;
        const int HS_TFTP_RC_SETDIR = 11;
        const int HS_TFTP_RC_EVAL_USE_EXCEEDED = 12;

        // Event types for EventRead()
        const int TFTPDLL_EV_RESERVED = 0;
        const int TFTPDLL_EV_FILE_RX_START = 1;
        const int TFTPDLL_EV_FILE_RX_COMPLETE = 2;
        const int TFTPDLL_EV_FILE_TX_START = 3;
        const int TFTPDLL_EV_FILE_TX_COMPLETE = 4;
        const int TFTPDLL_EV_ERROR = 5;
        const int TFTPDLL_EV_TIMEOUT = 6;
        const int TFTPDLL_EV_FWR_ERROR = 7;
        /// <summary>
        /// timer1_Tick presets its event type to this and returns at once when it is read back.
        /// </summary>
        const int TFTPDLL_NO_EVENTS = 8;
        const int TFTPDLL_EV_WRITEREQ_REJ_EVAL = 9;
        const int TFTPDLL_EV_READREQ_REJ_EVAL = 10;

        // Session types - used in listview
        const int TFTPDLL_SESSION_SERVER = 1;
        const int TFTPDLL_SESSION_CLIENT = 2;

        // constants to display transfer direction in sessions list
        const int TFTPDLL_SESSION_TX = 1;	    //Session type tx (server send or client upload)
        const int TFTPDLL_SESSION_RX = 2;	    //Session type rx (server receive or client download)

        /// <summary>
        /// Row index of the next log entry; kept equal to listViewEv.Items.Count so it always
        /// points at the row just added.
        /// </summary>
        private int evt_k = 0;
        /// <summary>
        /// Set only when Form1_Load lists the addresses; while it is 0, FindSelectedIpIndex returns
        /// -1 and RestartServer refuses to start.
        /// </summary>
        private int number_of_local_ip_addresses = 0;

        public Form1()
        {
            InitializeComponent();
        }

        //---------------------
        // Control Handlers
        //---------------------

        // Log a message to the main events log window
        // This window will scroll at 30,000 entries.
        private void write_event(string errorString)
        {

            // The whole log is dropped at 30,000 rows, and the index resets with it so it still
            // matches the row count.
            if (evt_k == 30000) //30K events?
            {
                evt_k = 0;
                listViewEv.Items.Clear();
            }

            // add it to the list box
            listViewEv.Items.Add(errorString);
            // evt_k is incremented only after this, because it is the index of the row just added.
            listViewEv.Items[evt_k].EnsureVisible();

            evt_k++;
        }

        // Add a local IP address for the select IP list
        void AddIpAddressEntry(int index, StringBuilder ipaddrstr)
        {
            string addStr;
            addStr = string.Format("{0}", index);
            listViewLocIp.Items.Add(addStr);
            addStr = string.Format("{0}", ipaddrstr);
            // Callers pass consecutive indices from 0, so Items[index] is the row added above; the
            // address goes in its second column.
            listViewLocIp.Items[index].SubItems.Add(addStr);
        }

        // Get the index for the selected IP address
        int FindSelectedIpIndex(int unused)
        {
            // MultiSelect is off, so the first selected row is the only one; -1 means none is
            // selected.
            for (int i = 0; i < number_of_local_ip_addresses; i++)
            {
                if (listViewLocIp.Items[i].Selected == true)
                    return i;
            }
            return -1;
        }

        // Restart server
        void RestartServer(int unused)
        {
            int rc;
            string msgStr;
            int selected_IP_index;
            ushort serverPort;
            StringBuilder addrStr = new StringBuilder(16);
            int if_count = 0;

            selected_IP_index = FindSelectedIpIndex(0);
            if (selected_IP_index == -1)
            {
                write_event("No local IP is selected, please select one");
                return;
            }

            // Show the user which one is selected
            msgStr = string.Format("Selected local ip index {0}", selected_IP_index);
            write_event(msgStr);

            // The port must parse as a 16-bit unsigned number before the running server is destroyed.
            if (!System.UInt16.TryParse(textBoxServerPort.Text, out serverPort))
            {
                write_event("Invalid server port, please enter 0 to 65535");
                return;
            }

            // Clear session list
            listView1.Items.Clear();

            // Destroy the server.  This will cause anny existing sessions to abort.
            HsTftp.HsTftpDllDestroy();
            write_event("Server stopped");

            // Enumerate local IP addresses as a debugging/diagnostic step
            HsTftp.HsTftpDllGetIPAddrFirst(addrStr, ref if_count);

            // Set local IP address to use
            HsTftp.HsTftpDllSetIpIndex(selected_IP_index);

            rc = HsTftp.HsTftpDllServerStart(serverPort, textBoxDir.Text);
            msgStr = string.Format("Server started on port {0}: {1} rc ({2})", serverPort, (rc == HS_TFTP_RC_OK) ? "Ok" : "Fail", rc);
            write_event(msgStr);
            // Event polling begins only after a successful start; a failed start leaves timer1 as
            // it was.
            if (rc == HS_TFTP_RC_OK)
                timer1.Enabled = true;
}

        // One-time application form setup
        private void Form1_Load(object sender, EventArgs e)
        {
            int rc = HS_TFTP_RC_OK;
            string msgStr;
            StringBuilder addrStr = new StringBuilder(16);
            int if_count = 0;

            // Set up the event log headers
            listViewEv.Columns.Add("Event Log", 275);

            // Set up the local IP address list
            listViewLocIp.Columns.Add("#", 25);
            listViewLocIp.Columns.Add("Select Local IP address to use", 165);

            // Set up the session list
            // Note: keep this in sync with Form1_populate_session()
            listView1.Columns.Add("Handle", 55);
            listView1.Columns.Add("Type", 42);
            listView1.Columns.Add("Operation", 62);
            listView1.Columns.Add("Filename", 140);
            listView1.Columns.Add("Remote IP", 100);
            listView1.Columns.Add("Block #", 100);
            listView1.Columns.Add("Bytes Transferred", 100);


            // Build list of local IP addresses
            int if_index = 0;
            // On failure the list stays empty and number_of_local_ip_addresses stays 0, so every
            // restart reports that no IP is selected.
            rc = HsTftp.HsTftpDllGetIPAddrFirst(addrStr, ref if_count);
            if (rc != HS_TFTP_RC_OK)
            {
                write_event("No Local Ip Addresses Detected");
                return;
            }

            // Set up the list of interfaces
            AddIpAddressEntry(if_index, addrStr);
            // Select this one, since there is only one now..
            listViewLocIp.Items[if_index].Focused = true;
            // Preselecting row 0 lets a restart work without the user clicking an address.
            listViewLocIp.Items[if_index].Selected = true;
 
            // Optionally add the remaining ones
            do
            {
                // addrStr is reused; AddIpAddressEntry copies each address into a new string
                // before the next call overwrites it. The loop stops at the first non-OK code.
                rc = HsTftp.HsTftpDllGetIPAddrNext(addrStr);
                if (rc == HS_TFTP_RC_OK)
                {
                    if_index++;
                    AddIpAddressEntry(if_index, addrStr);
                }
            } while (rc == HS_TFTP_RC_OK);

            // if_index is the last row index, so three addresses give if_index 2 and a count of 3.
            number_of_local_ip_addresses = if_index + 1;

            msgStr = string.Format("Detected: {0} Local IP interfaces", if_count);
            write_event(msgStr);
            write_event("Please select a local IP and click \"ReStart Server\"");
        }

        // Application closing so destroy TFTP dll
        private void Form1_Closing(object sender, FormClosingEventArgs e)
        {
            // Stops the server and aborts open sessions before the process exits.
            HsTftp.HsTftpDllDestroy();
        }

        // Populate session list
        private void Form1_populate_session(int session_handle)
        {
            int rc;
            string listvStr, msgStr, sessionStr;
            int session_type = 0;			// Session type (see TFTPDLL_SESSION_xx) - not displayed
            int session_direction = 0;		// Session direction (see TFTPDLL_SESSION_TX/RX)
            StringBuilder remote_ip = new StringBuilder(16);
            StringBuilder filename = new StringBuilder(256);
            long block_num = 0;				// Current block number
            long bytes_transfered = 0;		// Bytes sent or received
            int item_index = 0;

            // Get info for this session
            rc = HsTftp.HsTftpDllGetSessionInfo(session_handle,
                        ref session_type, ref session_direction, filename, remote_ip,
                        ref block_num, ref bytes_transfered);
            if (rc != HS_TFTP_RC_OK)
            {
                msgStr = string.Format("failed to get session info RC {0}", rc);
                write_event(msgStr);
                return;
            }

            // Add item to list
            listvStr = string.Format("{0}", session_handle);
            // The handle in decimal is both key and text: RemoveByKey in timer1_Tick finds the row
            // by key, and timer2_Tick parses the text back into a handle.
            listView1.Items.Add(listvStr, listvStr, 0);
            // If a row with this key already exists, IndexOfKey returns the earlier one and the
            // subitems below are appended to it.
            item_index = listView1.Items.IndexOfKey(listvStr);

            // Populate corresponding row in view
            // Note: This must stay in sync with the column definitions in Form1_Load()
            sessionStr = string.Format("{0}", session_type == TFTPDLL_SESSION_SERVER ? "Srv" : "Cli");
            // Subitems follow the column order; timer2_Tick overwrites SubItems[5] and [6], the
            // Block # and Bytes Transferred columns.
            listView1.Items[item_index].SubItems.Add(sessionStr);
            sessionStr = string.Format("{0}", session_direction == TFTPDLL_SESSION_TX ? "Send" : "Recv");
            listView1.Items[item_index].SubItems.Add(sessionStr);
            sessionStr = string.Format("{0}", filename);
            listView1.Items[item_index].SubItems.Add(sessionStr);
            sessionStr = string.Format("{0}", remote_ip);
            listView1.Items[item_index].SubItems.Add(sessionStr);
            sessionStr = string.Format("{0}", block_num);
            listView1.Items[item_index].SubItems.Add(sessionStr);
            sessionStr = string.Format("{0}", bytes_transfered);
            listView1.Items[item_index].SubItems.Add(sessionStr);
        }

        // Manage sessions
        private void timer1_Tick(object sender, EventArgs e)
        {
            int rc = HS_TFTP_RC_OK;
            string msgStr;
            int eventType = TFTPDLL_NO_EVENTS;	// One of the predefined types
            int eventSession = 0;			// Session handle for the event

            // Query for any events
            rc = HsTftp.HsTftpDllReadEvents(ref eventType, ref eventSession);
            if (rc != HS_TFTP_RC_OK)
            {
                msgStr = string.Format("ReadEvents failed RC {0})", rc);
                write_event(msgStr);
                return;
            }

            // Handle event cases
            switch (eventType)
            {
                case TFTPDLL_NO_EVENTS:
                    return;

                case TFTPDLL_EV_WRITEREQ_REJ_EVAL:
                    write_event("Incoming Write request rejected");
                    write_event("Evaluation version use count exceeded");
                    write_event("Reload application to reset use count");
                    return;

                case TFTPDLL_EV_READREQ_REJ_EVAL:
                    write_event("Incoming Read request rejected");
                    write_event("Evaluation version use count exceeded");
                    write_event("Reload application to reset use count");
                    return;

                case TFTPDLL_EV_FILE_RX_START:
                    msgStr = string.Format("File reception started (session handle: {0})", eventSession);
                    write_event(msgStr);
                    // Update the session display
                    Form1_populate_session(eventSession);
                    break;

                case TFTPDLL_EV_FILE_RX_COMPLETE:
                    msgStr = string.Format("File reception complete (session handle: {0})", eventSession);
                    write_event(msgStr);
                    msgStr = string.Format("{0}", eventSession);
                    listView1.Items.RemoveByKey(msgStr);
                    break;
  
                case TFTPDLL_EV_FILE_TX_START:
                    msgStr = string.Format("File transmission started (session handle: {0})", eventSession);
                    write_event(msgStr);
                    // Update the session display
                    Form1_populate_session(eventSession);
                    break;

                case TFTPDLL_EV_FILE_TX_COMPLETE:
                    msgStr = string.Format("File transmission complete (session handle: {0})", eventSession);
                    write_event(msgStr);
                    msgStr = string.Format("{0}", eventSession);
                    listView1.Items.RemoveByKey(msgStr);
                    break;
 
                case TFTPDLL_EV_ERROR:
                    msgStr = string.Format("Transfer Failed (error received) (session handle: {0})", eventSession);
                    write_event(msgStr);
                    msgStr = string.Format("{0}", eventSession);
                    listView1.Items.RemoveByKey(msgStr);
                    break;
             
                case TFTPDLL_EV_TIMEOUT:
                    msgStr = string.Format("Transfer Failed - Timeout (session handle: {0})", eventSession);
                    write_event(msgStr);
                    msgStr = string.Format("{0}", eventSession);
                    listView1.Items.RemoveByKey(msgStr);
                    break;

                case TFTPDLL_EV_FWR_ERROR:
                    msgStr = string.Format("Transfer Failed - file write error (session handle: {0})", eventSession);
                    write_event(msgStr);
                    msgStr = string.Format("{0}", eventSession);
                    listView1.Items.RemoveByKey(msgStr);
                    break;

                default:
                    break;
            } // switch

        } // end timer1_Tick

        // manage on-going transfers by displaying progress
        private void timer2_Tick(object sender, EventArgs e)
        {
            int rc;
            long numBlocks = 0;
            long numBytes = 0;
            int i;
            string s;
            int k = 0;
            if (listView1.Items.Count == 0) return;

            for (i = 0; i < listView1.Items.Count; i++)
            {
                s = listView1.Items[i].SubItems[0].Text;
                // SubItems[0] holds the handle text; a handle outside the 16-bit signed range
                // would throw here.
                k = System.Convert.ToInt16(s);
                rc = HsTftp.HsTftpDllGetSessionStats(k, ref numBlocks, ref numBytes);
                // A failed stats query leaves the row's old figures in place.
                if (rc == HS_TFTP_RC_OK)
                {
                    s = string.Format("{0}", numBlocks);
                    listView1.Items[i].SubItems[5].Text = s;
                    s = string.Format("{0}", numBytes);
                    listView1.Items[i].SubItems[6].Text = s;
                }
            }
        }

        // Change working directory
        private void buttonDir_Click(object sender, EventArgs e)
        {
            int rc;
            string msgStr;

            // Changes the directory without restarting; RestartServer passes the same text to
            // ServerStart.
            rc = HsTftp.HsTftpDllSetDirectory(textBoxDir.Text);
            msgStr = string.Format("Working directory changed {0} rc ({1})", (rc == HS_TFTP_RC_OK) ? "Ok" : "Fail", rc);
            write_event(msgStr);
        }

        // Browse for file to upload
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // Cleared first so a cancelled dialog empties textBox1 instead of showing the previous
            // name.
            openFileDialog1.FileName = "";
            openFileDialog1.ShowDialog();
            textBox1.Text = openFileDialog1.FileName;
        }

        // Start a client file send
        private void buttonSend_Click(object sender, EventArgs e)
        {
            int rc;
            ushort port;
            int session = 0;
            string msgStr;

            // Same 16-bit unsigned parse as the server port; invalid text starts no transfer.
            if (!System.UInt16.TryParse(textBoxPort.Text, out port))
            {
                write_event("Invalid port, please enter 0 to 65535");
                return;
            }
            rc = HsTftp.HsTftpDllClientSendFile(textBoxIP.Text,
                                    port,
                                    textBox1.Text,
                                    5,		//retry_value
                                    ref session);
            msgStr = string.Format("Started client file send: {0} Rc: ({1})", (rc == HS_TFTP_RC_OK) ? "Ok" : "Fail", rc);
            write_event(msgStr);

            // Only a started session gets a row, keyed by the handle the call returned.
            if (rc != HS_TFTP_RC_OK) return;

            // Update the session display
            Form1_populate_session(session);
        }

        // Start a client file receive
        private void buttonRecv_Click(object sender, EventArgs e)
        {
            int rc;
            ushort port;
            int session = 0;
            string msgStr;

            if (!System.UInt16.TryParse(textBoxPort.Text, out port))
            {
                write_event("Invalid port, please enter 0 to 65535");
                return;
            }
            rc = HsTftp.HsTftpDllClientReceiveFile(textBoxIP.Text,
                                        port,
                                        textBox1.Text,
                                        5,      // Retry value
                                        ref session);
            msgStr = string.Format("Started client file receive: {0} Rc: ({1})", (rc == HS_TFTP_RC_OK) ? "Ok" : "Fail", rc);
            write_event(msgStr);

            if (rc != HS_TFTP_RC_OK) return;

            // Update the session display
            Form1_populate_session(session);
        }

        // (Re)start the server
        private void buttonServerPort_Click(object sender, EventArgs e)
        {
            // Same restart as the Start Server button, so a new port only takes effect through a
            // full restart that aborts all sessions.
            RestartServer(0);
        }

        // Go to purchase page
        private void buttonOrder_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.tftp-vendor.example/hs_tftp_net_buy.htm");
        }

        // Go to product details page
        private void buttonProdweb_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.tftp-vendor.example/hs_tftpnet_details.htm");
        }

        // Go to manual page
        private void buttonManual_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.tftp-vendor.example/HsTftpNET_manual.pdf");
        }

        // Restart server button
        private void buttonStartServer_Click(object sender, EventArgs e)
        {
            RestartServer(0);
        }
    }
}
