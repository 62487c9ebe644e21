/*
 * HsTftpDll: the native TFTP core (RFC 1350 over UDP) that the P/Invoke wrapper HsTftp calls.
 * A server thread answers read and write requests, and every transfer, server or client, runs as a
 * session on a UDP port and thread of its own. Return codes and event numbers are the constants at
 * the top of the demo's Form1.cs.
 */
#include <arpa/inet.h>
#include <fcntl.h>
#include <ifaddrs.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

/* Return codes */
#define HS_TFTP_RC_FAIL 0
#define HS_TFTP_RC_OK 1
#define HS_TFTP_RC_INVALID_PAR 2
#define HS_TFTP_RC_INIT 5
#define HS_TFTP_RC_NO_FREE_CTX 7
#define HS_TFTP_RC_UDP_SOCK_OPEN 8
#define HS_TFTP_RC_FOPEN 10
#define HS_TFTP_RC_SETDIR 11
#define HS_TFTP_RC_EVAL_USE_EXCEEDED 12

/* Events */
#define TFTPDLL_EV_FILE_RX_START 1
#define TFTPDLL_EV_FILE_RX_COMPLETE 2
#define TFTPDLL_EV_FILE_TX_START 3
#define TFTPDLL_EV_FILE_TX_COMPLETE 4
#define TFTPDLL_EV_ERROR 5
#define TFTPDLL_EV_TIMEOUT 6
#define TFTPDLL_EV_FWR_ERROR 7
#define TFTPDLL_NO_EVENTS 8
#define TFTPDLL_EV_WRITEREQ_REJ_EVAL 9
#define TFTPDLL_EV_READREQ_REJ_EVAL 10

/* Session types and directions */
#define TFTPDLL_SESSION_SERVER 1
#define TFTPDLL_SESSION_CLIENT 2
#define TFTPDLL_SESSION_TX 1
#define TFTPDLL_SESSION_RX 2

/* TFTP opcodes (RFC 1350) */
#define OP_RRQ 1
#define OP_WRQ 2
#define OP_DATA 3
#define OP_ACK 4
#define OP_ERROR 5

#define BLOCK_SIZE 512
#define MAX_SESSIONS 100   /* running at once */
#define EVAL_USES 50       /* sessions in one load of the library */
#define SERVER_RETRIES 5
#define MAX_IPS 64
#define MAX_EVENTS 1024

typedef struct session {
    int32_t handle, type, op;
    char filename[256], remote_ip[16];
    int64_t block_nr, bytes_nr;
    int running, sock, fd, retries;
    struct sockaddr_in peer;
    char request[256];  /* client: the file name the server sees */
    pthread_t thread;
    struct session *next;
} session_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static volatile int stopping;
static char ip_list[MAX_IPS][16];
static int ip_count, ip_next, ip_selected = -1;
static char work_dir[4096] = ".";
static int server_sock = -1;
static pthread_t server_thread;
static session_t *sessions;
static int32_t last_handle;
static int uses;
static int32_t events[MAX_EVENTS][2];
static int ev_head, ev_count;

static void push_event(int32_t evt, int32_t arg)
{
    pthread_mutex_lock(&lock);
    if (ev_count < MAX_EVENTS) {
        events[(ev_head + ev_count) % MAX_EVENTS][0] = evt;
        events[(ev_head + ev_count) % MAX_EVENTS][1] = arg;
        ev_count++;
    }
    pthread_mutex_unlock(&lock);
}

/* Takes a backslash as a path separator, so that Windows style paths such as ".\" work. */
static void slashes(char *path)
{
    for (; *path; path++)
        if (*path == '\\')
            *path = '/';
}

/* A path relative to the working directory, unless it is absolute. */
static void local_path(char *out, size_t size, const char *name)
{
    char copy[4096];
    snprintf(copy, sizeof copy, "%s", name);
    slashes(copy);
    pthread_mutex_lock(&lock);
    if (copy[0] == '/')
        snprintf(out, size, "%s", copy);
    else
        snprintf(out, size, "%s/%s", work_dir, copy);
    pthread_mutex_unlock(&lock);
}

static struct sockaddr_in bind_address(uint16_t port)
{
    struct sockaddr_in sa = { .sin_family = AF_INET, .sin_port = htons(port) };
    pthread_mutex_lock(&lock);
    sa.sin_addr.s_addr = ip_selected < 0 ? htonl(INADDR_ANY) : inet_addr(ip_list[ip_selected]);
    pthread_mutex_unlock(&lock);
    return sa;
}

static int open_socket(struct sockaddr_in sa)
{
    int sock = socket(AF_INET, SOCK_DGRAM, 0);
    if (sock >= 0 && bind(sock, (struct sockaddr *)&sa, sizeof sa) != 0) {
        close(sock);
        sock = -1;
    }
    return sock;
}

static void send_error(int sock, const struct sockaddr_in *to, int code, const char *msg)
{
    unsigned char pkt[128] = { 0, OP_ERROR, 0, (unsigned char)code };
    size_t len = 4 + snprintf((char *)pkt + 4, sizeof pkt - 4, "%s", msg) + 1;
    sendto(sock, pkt, len, 0, (const struct sockaddr *)to, sizeof *to);
}

/* Waits up to a second for a packet, watching for HsTftpDllDestroy. Returns its length, 0 on a
   timeout, -1 when the library is being stopped. */
static int receive(int sock, unsigned char *buf, size_t size, struct sockaddr_in *from)
{
    struct pollfd p = { .fd = sock, .events = POLLIN };
    socklen_t fl = sizeof *from;
    for (int slice = 0; slice < 10; slice++) {
        if (stopping)
            return -1;
        if (poll(&p, 1, 100) > 0) {
            int n = recvfrom(sock, buf, size, 0, (struct sockaddr *)from, &fl);
            if (n >= 4)
                return n;
        }
    }
    return 0;
}

static void put_header(unsigned char *pkt, int opcode, uint16_t number)
{
    pkt[0] = 0;
    pkt[1] = opcode;
    pkt[2] = number >> 8;
    pkt[3] = number & 0xff;
}

static void count_block(session_t *s, int bytes)
{
    pthread_mutex_lock(&lock);
    s->block_nr++;
    s->bytes_nr += bytes;
    pthread_mutex_unlock(&lock);
}

/* The evaluation version's use count: true once its sessions are used up. */
static int eval_exceeded(void)
{
    int exceeded;
    pthread_mutex_lock(&lock);
    exceeded = uses >= EVAL_USES;
    pthread_mutex_unlock(&lock);
    return exceeded;
}

/* The file a session sends (TX) is read, the one it receives (RX) is written. */
static int open_file(const char *path, int op)
{
    return op == TFTPDLL_SESSION_TX ? open(path, O_RDONLY) : open(path, O_WRONLY | O_CREAT | O_TRUNC, 0644);
}

static int active_sessions(void)
{
    int n = 0;
    for (session_t *s = sessions; s; s = s->next)
        n += s->running;
    return n;
}

/* Moves one file; ends with the session's single end event. */
static void *run_session(void *arg)
{
    session_t *s = arg;
    unsigned char pkt[4 + BLOCK_SIZE], buf[4 + BLOCK_SIZE + 64];
    struct sockaddr_in from;
    int len, n, tries = 0, send_now = 1, last = 0, ev;
    int known_peer = s->type == TFTPDLL_SESSION_SERVER;
    uint16_t block = 0;  /* TX: the block sent last; RX: the block acknowledged last (it wraps at 65536) */

    if (!known_peer) {  /* client: the request goes to the server's port */
        pkt[0] = 0;
        pkt[1] = s->op == TFTPDLL_SESSION_TX ? OP_WRQ : OP_RRQ;
        len = 2 + sprintf((char *)pkt + 2, "%s", s->request) + 1;
        len += sprintf((char *)pkt + len, "octet") + 1;
    } else if (s->op == TFTPDLL_SESSION_RX) {
        put_header(pkt, OP_ACK, 0);  /* ACK 0 accepts the write request */
        len = 4;
    } else {
        pkt[1] = len = 0;  /* a zero ACK below sends block 1 */
    }

    for (;;) {
        uint16_t opcode, number;
        if (len == 0) {  /* server send: goes on as if ACK 0 had come */
            n = 0;
            opcode = OP_ACK;
            number = block;
        } else {
            if (send_now)
                sendto(s->sock, pkt, len, 0, (struct sockaddr *)&s->peer, sizeof s->peer);
            n = receive(s->sock, buf, sizeof buf, &from);
            if (n < 0) {
                ev = 0;
                break;
            }
            if (n == 0) {
                if (tries++ >= s->retries) {
                    ev = TFTPDLL_EV_TIMEOUT;
                    break;
                }
                send_now = 1;
                continue;
            }
            if (!known_peer && from.sin_addr.s_addr == s->peer.sin_addr.s_addr) {
                s->peer.sin_port = from.sin_port;  /* the server answers from its session port */
                known_peer = 1;
            } else if (from.sin_addr.s_addr != s->peer.sin_addr.s_addr || from.sin_port != s->peer.sin_port) {
                send_error(s->sock, &from, 5, "Unknown transfer ID");
                send_now = 0;
                continue;
            }
            opcode = buf[0] << 8 | buf[1];
            number = buf[2] << 8 | buf[3];
        }
        send_now = 0;
        if (opcode == OP_ERROR) {
            ev = TFTPDLL_EV_ERROR;
            break;
        }
        if (s->op == TFTPDLL_SESSION_TX && opcode == OP_ACK && number == block) {
            if (pkt[1] == OP_DATA)
                count_block(s, len - 4);
            if (last) {
                ev = TFTPDLL_EV_FILE_TX_COMPLETE;
                break;
            }
            n = read(s->fd, pkt + 4, BLOCK_SIZE);
            if (n < 0) {
                send_error(s->sock, &s->peer, 0, "File read error");
                ev = TFTPDLL_EV_ERROR;
                break;
            }
            put_header(pkt, OP_DATA, ++block);
            len = 4 + n;
            last = n < BLOCK_SIZE;
            tries = 0;
            send_now = 1;
        } else if (s->op == TFTPDLL_SESSION_RX && opcode == OP_DATA) {
            if (number == (uint16_t)(block + 1)) {
                if (write(s->fd, buf + 4, n - 4) != n - 4) {
                    send_error(s->sock, &s->peer, 3, "Disk full or allocation exceeded");
                    ev = TFTPDLL_EV_FWR_ERROR;
                    break;
                }
                count_block(s, n - 4);
                put_header(pkt, OP_ACK, ++block);
                len = 4;
                if (n - 4 < BLOCK_SIZE) {
                    sendto(s->sock, pkt, len, 0, (struct sockaddr *)&s->peer, sizeof s->peer);
                    ev = TFTPDLL_EV_FILE_RX_COMPLETE;
                    break;
                }
                tries = 0;
                send_now = 1;
            } else {
                send_now = number == block && s->block_nr > 0;  /* our ACK was lost: send it again */
            }
        }
    }
    close(s->sock);
    close(s->fd);
    pthread_mutex_lock(&lock);
    s->running = 0;
    pthread_mutex_unlock(&lock);
    if (ev)
        push_event(ev, s->handle);
    return NULL;
}

/* Opens a session on a port of its own and starts its thread. Returns its handle, or 0 when no
   more may run. */
static int32_t start_session(int type, int op, const char *filename, int fd, struct sockaddr_in peer,
                             int retries, const char *request)
{
    session_t *s = calloc(1, sizeof *s);
    int start_ev = op == TFTPDLL_SESSION_TX ? TFTPDLL_EV_FILE_TX_START : TFTPDLL_EV_FILE_RX_START;
    s->type = type;
    s->op = op;
    snprintf(s->filename, sizeof s->filename, "%s", filename);
    inet_ntop(AF_INET, &peer.sin_addr, s->remote_ip, sizeof s->remote_ip);
    s->fd = fd;
    s->peer = peer;
    s->retries = retries;
    snprintf(s->request, sizeof s->request, "%s", request);
    s->sock = open_socket(type == TFTPDLL_SESSION_SERVER ? bind_address(0)
                                                          : (struct sockaddr_in){ .sin_family = AF_INET });
    pthread_mutex_lock(&lock);
    if (s->sock < 0 || active_sessions() >= MAX_SESSIONS) {
        pthread_mutex_unlock(&lock);
        if (s->sock >= 0)
            close(s->sock);
        free(s);
        return 0;
    }
    s->handle = ++last_handle;
    s->running = 1;
    s->next = sessions;
    sessions = s;
    uses++;
    pthread_mutex_unlock(&lock);
    if (type == TFTPDLL_SESSION_SERVER)  /* the client's row is added by its caller */
        push_event(start_ev, s->handle);
    pthread_create(&s->thread, NULL, run_session, s);
    return s->handle;
}

static void *run_server(void *arg)
{
    unsigned char buf[4 + BLOCK_SIZE + 64];
    struct sockaddr_in from;
    char path[8192];
    int n;
    (void)arg;
    while ((n = receive(server_sock, buf, sizeof buf - 1, &from)) >= 0) {
        int opcode = buf[0] << 8 | buf[1], fd;
        int op = opcode == OP_RRQ ? TFTPDLL_SESSION_TX : TFTPDLL_SESSION_RX;
        char *name = (char *)buf + 2;
        if (n == 0 || (opcode != OP_RRQ && opcode != OP_WRQ))
            continue;
        buf[n] = 0;  /* the mode and any options (RFC 2347) after the name are ignored */
        if (eval_exceeded()) {
            send_error(server_sock, &from, 0, "Evaluation version use count exceeded");
            push_event(opcode == OP_RRQ ? TFTPDLL_EV_READREQ_REJ_EVAL : TFTPDLL_EV_WRITEREQ_REJ_EVAL, 0);
            continue;
        }
        local_path(path, sizeof path, name);
        fd = open_file(path, op);
        if (fd < 0) {
            send_error(server_sock, &from, opcode == OP_RRQ ? 1 : 2,
                       opcode == OP_RRQ ? "File not found" : "Access violation");
            continue;
        }
        if (!start_session(TFTPDLL_SESSION_SERVER, op, name, fd, from, SERVER_RETRIES, "")) {
            send_error(server_sock, &from, 0, "No free session");
            close(fd);
        }
    }
    return NULL;
}

static int client_transfer(const char *ip_address, int32_t port, const char *filename, int32_t retries,
                           int32_t *session_handle, int op)
{
    struct sockaddr_in peer = { .sin_family = AF_INET, .sin_port = htons((uint16_t)port) };
    char path[8192];
    const char *remote;
    int fd;
    if (eval_exceeded())
        return HS_TFTP_RC_EVAL_USE_EXCEEDED;
    if (inet_pton(AF_INET, ip_address, &peer.sin_addr) != 1)
        return HS_TFTP_RC_INVALID_PAR;
    local_path(path, sizeof path, filename);
    fd = open_file(path, op);
    if (fd < 0)
        return HS_TFTP_RC_FOPEN;
    remote = strrchr(path, '/') + 1;
    *session_handle = start_session(TFTPDLL_SESSION_CLIENT, op, filename, fd, peer, retries, remote);
    if (*session_handle == 0) {
        close(fd);
        return HS_TFTP_RC_NO_FREE_CTX;
    }
    return HS_TFTP_RC_OK;
}

int HsTftpDllSetDirectory(const char *working_dir)
{
    char dir[sizeof work_dir];
    struct stat st;
    snprintf(dir, sizeof dir, "%s", working_dir);
    slashes(dir);
    if (stat(dir, &st) != 0 || !S_ISDIR(st.st_mode))
        return HS_TFTP_RC_SETDIR;
    pthread_mutex_lock(&lock);
    strcpy(work_dir, dir);
    pthread_mutex_unlock(&lock);
    return HS_TFTP_RC_OK;
}

int HsTftpDllServerStart(int32_t tftp_port, const char *working_dir)
{
    int rc;
    if (server_sock >= 0)
        return HS_TFTP_RC_INIT;
    if ((rc = HsTftpDllSetDirectory(working_dir)) != HS_TFTP_RC_OK)
        return rc;
    server_sock = open_socket(bind_address((uint16_t)tftp_port));
    if (server_sock < 0)
        return HS_TFTP_RC_UDP_SOCK_OPEN;
    pthread_create(&server_thread, NULL, run_server, NULL);
    return HS_TFTP_RC_OK;
}

int HsTftpDllClientReceiveFile(const char *ip_address, int32_t port, const char *filename, int32_t retries,
                               int32_t *session_handle)
{
    return client_transfer(ip_address, port, filename, retries, session_handle, TFTPDLL_SESSION_RX);
}

int HsTftpDllClientSendFile(const char *ip_address, int32_t port, const char *filename, int32_t retries,
                            int32_t *session_handle)
{
    return client_transfer(ip_address, port, filename, retries, session_handle, TFTPDLL_SESSION_TX);
}

int HsTftpDllDestroy(void)
{
    session_t *s;
    stopping = 1;
    if (server_sock >= 0) {
        pthread_join(server_thread, NULL);
        close(server_sock);
        server_sock = -1;
    }
    pthread_mutex_lock(&lock);
    s = sessions;
    sessions = NULL;
    pthread_mutex_unlock(&lock);
    while (s) {
        session_t *next = s->next;
        pthread_join(s->thread, NULL);
        free(s);
        s = next;
    }
    pthread_mutex_lock(&lock);
    ev_count = 0;
    pthread_mutex_unlock(&lock);
    stopping = 0;
    return HS_TFTP_RC_OK;
}

int HsTftpDllReadEvents(int32_t *evt, int32_t *arg)
{
    pthread_mutex_lock(&lock);
    if (ev_count == 0) {
        *evt = TFTPDLL_NO_EVENTS;
    } else {
        *evt = events[ev_head][0];
        *arg = events[ev_head][1];
        ev_head = (ev_head + 1) % MAX_EVENTS;
        ev_count--;
    }
    pthread_mutex_unlock(&lock);
    return HS_TFTP_RC_OK;
}

static session_t *find_session(int32_t handle)
{
    session_t *s = sessions;
    while (s && s->handle != handle)
        s = s->next;
    return s;
}

int HsTftpDllGetSessionInfo(int32_t session_handle, int32_t *type, int32_t *operation, char *filename,
                            char *remote_ip, int64_t *block_nr, int64_t *bytes_nr)
{
    session_t *s;
    pthread_mutex_lock(&lock);
    if ((s = find_session(session_handle)) != NULL) {
        *type = s->type;
        *operation = s->op;
        strcpy(filename, s->filename);
        strcpy(remote_ip, s->remote_ip);
        *block_nr = s->block_nr;
        *bytes_nr = s->bytes_nr;
    }
    pthread_mutex_unlock(&lock);
    return s ? HS_TFTP_RC_OK : HS_TFTP_RC_INVALID_PAR;
}

int HsTftpDllGetSessionStats(int32_t session_handle, int64_t *block_nr, int64_t *bytes_nr)
{
    session_t *s;
    pthread_mutex_lock(&lock);
    if ((s = find_session(session_handle)) != NULL) {
        *block_nr = s->block_nr;
        *bytes_nr = s->bytes_nr;
    }
    pthread_mutex_unlock(&lock);
    return s ? HS_TFTP_RC_OK : HS_TFTP_RC_INVALID_PAR;
}

int HsTftpDllGetIPAddrFirst(char *ip_str_buf, int32_t *num_ip)
{
    struct ifaddrs *list, *ifa;
    if (getifaddrs(&list) != 0)
        return HS_TFTP_RC_FAIL;
    pthread_mutex_lock(&lock);
    ip_count = 0;
    for (ifa = list; ifa && ip_count < MAX_IPS; ifa = ifa->ifa_next)
        if (ifa->ifa_addr && ifa->ifa_addr->sa_family == AF_INET)
            inet_ntop(AF_INET, &((struct sockaddr_in *)ifa->ifa_addr)->sin_addr, ip_list[ip_count++], 16);
    ip_next = 1;
    *num_ip = ip_count;
    if (ip_count > 0)
        strcpy(ip_str_buf, ip_list[0]);
    pthread_mutex_unlock(&lock);
    freeifaddrs(list);
    return ip_count > 0 ? HS_TFTP_RC_OK : HS_TFTP_RC_FAIL;
}

int HsTftpDllGetIPAddrNext(char *ip_str_buf)
{
    int rc = HS_TFTP_RC_FAIL;
    pthread_mutex_lock(&lock);
    if (ip_next < ip_count) {
        strcpy(ip_str_buf, ip_list[ip_next++]);
        rc = HS_TFTP_RC_OK;
    }
    pthread_mutex_unlock(&lock);
    return rc;
}

int HsTftpDllSetIpIndex(int32_t index)
{
    int rc = HS_TFTP_RC_INVALID_PAR;
    pthread_mutex_lock(&lock);
    if (index >= 0 && index < ip_count) {
        ip_selected = index;
        rc = HS_TFTP_RC_OK;
    }
    pthread_mutex_unlock(&lock);
    return rc;
}
