/*
 * Declares static P/Invoke entry points into the native HsTftpDll.dll, with every string argument
 * marshaled as ANSI. The class holds no state, so callers invoke each native function directly and
 * read its results from the int return value and from ref or StringBuilder arguments.
 */
using System.Text;
using System.Runtime.InteropServices;  //DllImport

namespace HsTftpDllCs
{
    public class HsTftp
    {
        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllServerStart(int tftp_port, string working_dir);

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllClientReceiveFile(string ip_address, int port, string filename, int retries, ref int session_handle);

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllClientSendFile(string ip_address, int port, string filename, int retries, ref int session_handle);

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllDestroy();

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllSetDirectory(string working_dir);

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllReadEvents(ref int evt, ref int arg);

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllGetSessionInfo(int session_handle, ref int type, ref int operation, System.Text.StringBuilder filename, System.Text.StringBuilder remote_ip, ref long block_nr, ref long bytes_nr);

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllGetSessionStats(int session_handle, ref long block_nr, ref long bytes_nr);

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllGetIPAddrFirst(StringBuilder ip_str_buf, ref int num_ip);

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllGetIPAddrNext(StringBuilder ip_str_buf);

        [DllImport("HsTftpDll.dll", CharSet = CharSet.Ansi)]
        public static extern int HsTftpDllSetIpIndex(int index);
    }
}
