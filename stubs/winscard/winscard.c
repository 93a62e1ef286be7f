/*
 * Stand-in for the PC/SC smart-card library (WinScard.dll), the OMNIKEY CardMan 5x21-CL
 * contactless reader and a MiFare Classic 1K card, so that securKEY's MiFare class can run
 * under Mono on Linux without hardware.
 *
 * The card is a file named by the environment variable MIFARE_CARD:
 *   - variable unset or file missing: the reader is empty (SCardConnect fails with
 *     SCARD_W_REMOVED_CARD, SCardGetStatusChange reports SCARD_STATE_EMPTY);
 *   - empty file: a blank card (zeroed data blocks, every trailer
 *     FFFFFFFFFFFF FF078069 FFFFFFFFFFFF), created in memory;
 *   - 1024-byte file: the raw card, 64 blocks of 16 bytes.
 * The file is read again on every SCardConnect and every successful block write stores all
 * 1024 bytes back, so whatever one run writes the next run reads.
 *
 * Only the four functions MiFare.cs calls are exported, each with the parameter layout of its
 * C# declaration on 64-bit Mono: IntPtr is pointer-sized, int/uint are 32-bit, strings are
 * char* (UTF-8), ref/out are pointers. Return values are the Windows SCARD_* codes.
 *
 * APDUs understood (PC/SC part 3 storage-card commands, as MiFare.cs builds them):
 *   FF 82 P1 slot 06 key[6]                Load Keys into reader slot 0..31
 *   FF 86 00 00 05 01 00 block 60|61 slot  General Authenticate with key A / key B
 *   FF B0 00 block Le                      Read Binary, Le 00 or 10: 16 bytes + 90 00
 *   FF D6 00 block 10 data[16]             Update Binary
 * Errors answer with a 2-byte status word (63 00 authentication failed, 69 82 not
 * authenticated, 6A 82 no such block, 67 00 wrong length, ...). Access bits are stored but
 * not enforced; block 0 (manufacturer block) is read-only and trailer reads return key A as
 * zeros, as on a real card.
 */

#include <errno.h>
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

/* Windows SCARD return codes (LONG). */
#define SCARD_S_SUCCESS             ((int32_t)0x00000000)
#define SCARD_E_INVALID_HANDLE      ((int32_t)0x80100003)
#define SCARD_E_INVALID_PARAMETER   ((int32_t)0x80100004)
#define SCARD_E_INSUFFICIENT_BUFFER ((int32_t)0x80100008)
#define SCARD_E_UNKNOWN_READER      ((int32_t)0x80100009)
#define SCARD_E_TIMEOUT             ((int32_t)0x8010000A)
#define SCARD_E_PROTO_MISMATCH      ((int32_t)0x8010000F)
#define SCARD_E_INVALID_VALUE       ((int32_t)0x80100011)
#define SCARD_W_UNRESPONSIVE_CARD   ((int32_t)0x80100066)
#define SCARD_W_REMOVED_CARD        ((int32_t)0x80100069)

#define SCARD_SCOPE_SYSTEM      2u
#define SCARD_SHARE_EXCLUSIVE   1u
#define SCARD_SHARE_SHARED      2u
#define SCARD_PROTOCOL_T1       2u

#define SCARD_STATE_IGNORE      0x0001u
#define SCARD_STATE_CHANGED     0x0002u
#define SCARD_STATE_EMPTY       0x0010u
#define SCARD_STATE_PRESENT     0x0020u

#define READER_NAME "OMNIKEY CardMan 5x21-CL 0"

#define BLOCKS      64
#define BLOCK_SIZE  16
#define CARD_SIZE   (BLOCKS * BLOCK_SIZE)
#define KEY_SLOTS   32

/* C# HiDWinscard.SCARD_IO_REQUEST: two ints. */
typedef struct {
    int32_t dwProtocol;
    int32_t cbPciLength;
} stub_io_request;

/* C# HiDWinscard.SCARD_READERSTATE (LayoutKind.Sequential, default pack). Mono on Linux
 * marshals its CharSet.Auto string fields as UTF-8 char*; UTF-16 is accepted too. */
typedef struct {
    const void *RdrName;       /* offset 0 */
    const void *UserData;      /* offset 8 (MiFare passes a string; ignored) */
    uint32_t RdrCurrState;     /* offset 16 */
    uint32_t RdrEventState;    /* offset 20 */
    uint32_t ATRLength;        /* offset 24 */
    uint8_t ATRValue[36];      /* offset 28, size 64 */
} stub_readerstate;

_Static_assert(sizeof(stub_io_request) == 8, "SCARD_IO_REQUEST is two ints");
_Static_assert(offsetof(stub_readerstate, RdrCurrState) == 2 * sizeof(void *), "layout");
_Static_assert(offsetof(stub_readerstate, ATRValue) == 2 * sizeof(void *) + 12, "layout");

/* PC/SC ATR of a MiFare Classic 1K storage card; byte [len-6] is the card name low byte, 01. */
static const uint8_t card_atr[] = {
    0x3B, 0x8F, 0x80, 0x01, 0x80, 0x4F, 0x0C, 0xA0, 0x00, 0x00,
    0x03, 0x06, 0x03, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x6A
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static intptr_t contexts_issued;          /* contexts are CONTEXT_BASE + 1 .. + issued */
static intptr_t cards_issued;             /* card handles are CARD_BASE + 1 .. + issued */
#define CONTEXT_BASE ((intptr_t)0x5C000000)
#define CARD_BASE    ((intptr_t)0x5CA00000)

static uint8_t card[CARD_SIZE];
static char card_path[4096];
static int card_loaded;

static uint8_t key_slot[KEY_SLOTS][6];
static uint8_t key_slot_loaded[KEY_SLOTS];

static int auth_sector = -1;              /* sector authenticated in the current session */

static int valid_context(intptr_t h)
{
    return h > CONTEXT_BASE && h <= CONTEXT_BASE + contexts_issued;
}

static int valid_card(intptr_t h)
{
    return h > CARD_BASE && h <= CARD_BASE + cards_issued;
}

/* The file named by MIFARE_CARD, or NULL when the variable is unset or empty. */
static const char *card_env(void)
{
    const char *p = getenv("MIFARE_CARD");
    return (p && *p) ? p : NULL;
}

static int file_present(const char *path)
{
    struct stat st;
    return path && stat(path, &st) == 0 && S_ISREG(st.st_mode);
}

static void blank_card(uint8_t *mem)
{
    static const uint8_t trailer[BLOCK_SIZE] = {
        0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x07,
        0x80, 0x69, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF
    };
    /* Block 0: made-up UID 5C 4D 1F 01, its BCC, SAK 08, ATQA 04 00. */
    static const uint8_t block0[BLOCK_SIZE] = {
        0x5C, 0x4D, 0x1F, 0x01, 0x5C ^ 0x4D ^ 0x1F ^ 0x01, 0x08, 0x04, 0x00
    };
    memset(mem, 0, CARD_SIZE);
    memcpy(mem, block0, BLOCK_SIZE);
    for (int s = 0; s < BLOCKS / 4; s++)
        memcpy(mem + (4 * s + 3) * BLOCK_SIZE, trailer, BLOCK_SIZE);
}

/* Reads the card file into `card`. Returns an SCARD code. Caller holds the lock. */
static int32_t load_card(void)
{
    const char *path = card_env();
    card_loaded = 0;
    auth_sector = -1;
    if (!file_present(path))
        return SCARD_W_REMOVED_CARD;
    if (strlen(path) >= sizeof card_path)
        return SCARD_W_UNRESPONSIVE_CARD;

    FILE *f = fopen(path, "rb");
    if (!f) {
        fprintf(stderr, "winscard-stub: cannot open MIFARE_CARD %s: %s\n", path, strerror(errno));
        return SCARD_W_UNRESPONSIVE_CARD;
    }
    uint8_t buf[CARD_SIZE + 1];
    size_t n = fread(buf, 1, sizeof buf, f);
    int err = ferror(f);
    fclose(f);
    if (err || (n != 0 && n != CARD_SIZE)) {
        fprintf(stderr, "winscard-stub: MIFARE_CARD %s must be empty or exactly %d bytes (read %zu)\n",
                path, CARD_SIZE, n);
        return SCARD_W_UNRESPONSIVE_CARD;
    }
    if (n == 0)
        blank_card(card);
    else
        memcpy(card, buf, CARD_SIZE);
    strcpy(card_path, path);
    card_loaded = 1;
    return SCARD_S_SUCCESS;
}

/* Stores the whole card in its file. Returns 0 on success. Caller holds the lock. */
static int save_card(void)
{
    FILE *f = fopen(card_path, "r+b");   /* never creates: a removed card stays removed */
    if (!f) {
        fprintf(stderr, "winscard-stub: cannot write MIFARE_CARD %s: %s\n", card_path, strerror(errno));
        return -1;
    }
    int ok = fwrite(card, 1, CARD_SIZE, f) == CARD_SIZE;
    ok = (fclose(f) == 0) && ok;
    if (!ok)
        fprintf(stderr, "winscard-stub: cannot write MIFARE_CARD %s\n", card_path);
    return ok ? 0 : -1;
}

/* Matches the reader name given as UTF-8 char* or as UTF-16 (either marshalling). */
static int reader_name_matches(const void *name)
{
    const unsigned char *b = name;
    if (!b)
        return 0;
    if (b[0] != 0 && b[1] == 0) {
        const uint16_t *w = name;
        size_t i = 0;
        for (; READER_NAME[i]; i++)
            if (w[i] != (unsigned char)READER_NAME[i])
                return 0;
        return w[i] == 0;
    }
    return strcmp((const char *)b, READER_NAME) == 0;
}

/* Builds the response to one APDU in resp (at most 18 bytes); returns its length. */
static int process_apdu(const uint8_t *apdu, int len, uint8_t *resp)
{
#define SW(a, b) (resp[0] = (a), resp[1] = (b), 2)
    if (len < 5)
        return SW(0x67, 0x00);
    if (apdu[0] != 0xFF)
        return SW(0x6E, 0x00);

    uint8_t ins = apdu[1], p1 = apdu[2], p2 = apdu[3], p3 = apdu[4];

    switch (ins) {
    case 0x82: { /* Load Keys */
        if (p1 & 0x80)
            return SW(0x69, 0x83);              /* reader keys not supported */
        if (p1 & 0x40)
            return SW(0x69, 0x86);              /* secured transmission not supported */
        if (p2 >= KEY_SLOTS)
            return SW(0x69, 0x89);              /* key number not valid */
        if (p3 != 6 || len != 11)
            return SW(0x69, 0x8A);              /* key length not correct */
        memcpy(key_slot[p2], apdu + 5, 6);
        key_slot_loaded[p2] = 1;
        return SW(0x90, 0x00);
    }
    case 0x86: { /* General Authenticate */
        if (p1 != 0 || p2 != 0)
            return SW(0x6B, 0x00);
        if (p3 != 5 || len != 10)
            return SW(0x67, 0x00);
        const uint8_t *d = apdu + 5;
        if (d[0] != 0x01)
            return SW(0x6A, 0x80);
        if (d[1] != 0 || d[2] >= BLOCKS)
            return SW(0x6A, 0x82);
        if (d[3] != 0x60 && d[3] != 0x61)
            return SW(0x69, 0x86);              /* key type not known */
        if (d[4] >= KEY_SLOTS)
            return SW(0x69, 0x88);              /* key number not valid */
        int sector = d[2] / 4;
        const uint8_t *trailer = card + (4 * sector + 3) * BLOCK_SIZE;
        const uint8_t *card_key = trailer + (d[3] == 0x60 ? 0 : 10);
        if (!key_slot_loaded[d[4]] || memcmp(key_slot[d[4]], card_key, 6) != 0) {
            auth_sector = -1;                   /* a failed authentication ends the session */
            return SW(0x63, 0x00);
        }
        auth_sector = sector;
        return SW(0x90, 0x00);
    }
    case 0xB0: { /* Read Binary */
        if (len != 5)
            return SW(0x67, 0x00);
        if (p1 != 0 || p2 >= BLOCKS)
            return SW(0x6A, 0x82);
        if (p3 != 0x00 && p3 != BLOCK_SIZE)
            return SW(0x6C, BLOCK_SIZE);
        if (auth_sector != p2 / 4)
            return SW(0x69, 0x82);
        memcpy(resp, card + p2 * BLOCK_SIZE, BLOCK_SIZE);
        if (p2 % 4 == 3)
            memset(resp, 0, 6);                 /* key A is never readable */
        resp[BLOCK_SIZE] = 0x90;
        resp[BLOCK_SIZE + 1] = 0x00;
        return BLOCK_SIZE + 2;
    }
    case 0xD6: { /* Update Binary */
        if (p3 != BLOCK_SIZE || len != 5 + BLOCK_SIZE)
            return SW(0x67, 0x00);
        if (p1 != 0 || p2 >= BLOCKS)
            return SW(0x6A, 0x82);
        if (auth_sector != p2 / 4)
            return SW(0x69, 0x82);
        if (p2 == 0)
            return SW(0x69, 0x86);              /* manufacturer block is read-only */
        uint8_t old[BLOCK_SIZE];
        memcpy(old, card + p2 * BLOCK_SIZE, BLOCK_SIZE);
        memcpy(card + p2 * BLOCK_SIZE, apdu + 5, BLOCK_SIZE);
        if (save_card() != 0) {
            memcpy(card + p2 * BLOCK_SIZE, old, BLOCK_SIZE);
            return SW(0x65, 0x81);              /* memory failure */
        }
        return SW(0x90, 0x00);
    }
    default:
        return SW(0x6D, 0x00);
    }
#undef SW
}

/* [DllImport("WinScard.dll")] int SCardEstablishContext(UInt32 dwScope, IntPtr notUsed1,
 *     IntPtr notUsed2, out IntPtr phContext) */
EXPORT int32_t SCardEstablishContext(uint32_t dwScope, void *notUsed1, void *notUsed2,
                                     intptr_t *phContext)
{
    (void)notUsed1;
    (void)notUsed2;
    if (!phContext)
        return SCARD_E_INVALID_PARAMETER;
    if (dwScope > SCARD_SCOPE_SYSTEM)
        return SCARD_E_INVALID_VALUE;
    pthread_mutex_lock(&lock);
    *phContext = CONTEXT_BASE + ++contexts_issued;
    pthread_mutex_unlock(&lock);
    return SCARD_S_SUCCESS;
}

/* [DllImport("WinScard.dll")] int SCardConnect(IntPtr hContext, String cReaderName,
 *     uint dwShareMode, uint dwPrefProtocol, ref IntPtr hCard, ref IntPtr ActiveProtocol) */
EXPORT int32_t SCardConnect(intptr_t hContext, const char *cReaderName, uint32_t dwShareMode,
                            uint32_t dwPrefProtocol, intptr_t *hCard, intptr_t *ActiveProtocol)
{
    int32_t rc;
    if (!cReaderName || !hCard || !ActiveProtocol)
        return SCARD_E_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    if (!valid_context(hContext))
        rc = SCARD_E_INVALID_HANDLE;
    else if (strcmp(cReaderName, READER_NAME) != 0)
        rc = SCARD_E_UNKNOWN_READER;
    else if (dwShareMode != SCARD_SHARE_SHARED && dwShareMode != SCARD_SHARE_EXCLUSIVE)
        rc = SCARD_E_INVALID_VALUE;
    else if (!(dwPrefProtocol & SCARD_PROTOCOL_T1))
        rc = SCARD_E_PROTO_MISMATCH;
    else if ((rc = load_card()) == SCARD_S_SUCCESS) {
        *hCard = CARD_BASE + ++cards_issued;
        *ActiveProtocol = SCARD_PROTOCOL_T1;
    }
    pthread_mutex_unlock(&lock);
    return rc;
}

/* Fills one reader state; returns 1 if the state differs from what the caller knew. */
static int fill_state(stub_readerstate *rs, int present)
{
    uint32_t now = present ? SCARD_STATE_PRESENT : SCARD_STATE_EMPTY;
    uint32_t known = rs->RdrCurrState & (SCARD_STATE_PRESENT | SCARD_STATE_EMPTY);
    int changed = known != now;            /* SCARD_STATE_UNAWARE (0) always differs */
    rs->RdrEventState = now | (changed ? SCARD_STATE_CHANGED : 0);
    memset(rs->ATRValue, 0, sizeof rs->ATRValue);
    if (present) {
        memcpy(rs->ATRValue, card_atr, sizeof card_atr);
        rs->ATRLength = sizeof card_atr;
    } else {
        rs->ATRLength = 0;
    }
    return changed;
}

/* [DllImport("winscard.dll", CharSet = CharSet.Unicode)] Int32 SCardGetStatusChange(
 *     IntPtr hContext, Int32 value_Timeout, ref SCARD_READERSTATE ReaderState,
 *     UInt32 ReaderCount)
 * ReaderState points at ReaderCount structs. Timeout in ms, -1 (INFINITE) waits forever. */
EXPORT int32_t SCardGetStatusChange(intptr_t hContext, int32_t value_Timeout,
                                    stub_readerstate *ReaderState, uint32_t ReaderCount)
{
    pthread_mutex_lock(&lock);
    int ok = valid_context(hContext);
    pthread_mutex_unlock(&lock);
    if (!ok)
        return SCARD_E_INVALID_HANDLE;
    if (ReaderCount == 0)
        return SCARD_S_SUCCESS;
    if (!ReaderState)
        return SCARD_E_INVALID_PARAMETER;
    for (uint32_t i = 0; i < ReaderCount; i++)
        if (!(ReaderState[i].RdrCurrState & SCARD_STATE_IGNORE) &&
            !reader_name_matches(ReaderState[i].RdrName))
            return SCARD_E_UNKNOWN_READER;

    long waited = 0;
    for (;;) {
        int present = file_present(card_env());
        int changed = 0;
        for (uint32_t i = 0; i < ReaderCount; i++) {
            if (ReaderState[i].RdrCurrState & SCARD_STATE_IGNORE)
                continue;
            changed |= fill_state(&ReaderState[i], present);
        }
        if (changed)
            return SCARD_S_SUCCESS;
        if (value_Timeout != -1 && waited >= value_Timeout)
            return SCARD_E_TIMEOUT;
        struct timespec ts = { 0, 100 * 1000 * 1000 };
        nanosleep(&ts, NULL);
        waited += 100;
    }
}

/* [DllImport("WinScard.dll")] int SCardTransmit(IntPtr hCard,
 *     ref SCARD_IO_REQUEST pioSendRequest, byte[] SendBuff, int SendBuffLen,
 *     ref SCARD_IO_REQUEST pioRecvRequest, byte[] RecvBuff, ref int RecvBuffLen)
 * RecvBuffLen holds the buffer size on entry and the response length (data + SW1 SW2) on
 * return. */
EXPORT int32_t SCardTransmit(intptr_t hCard, const stub_io_request *pioSendRequest,
                             const uint8_t *SendBuff, int32_t SendBuffLen,
                             stub_io_request *pioRecvRequest, uint8_t *RecvBuff,
                             int32_t *RecvBuffLen)
{
    (void)pioRecvRequest;
    if (!pioSendRequest || !SendBuff || !RecvBuff || !RecvBuffLen || SendBuffLen < 4)
        return SCARD_E_INVALID_PARAMETER;
    if ((uint32_t)pioSendRequest->dwProtocol != SCARD_PROTOCOL_T1)
        return SCARD_E_PROTO_MISMATCH;

    int32_t rc = SCARD_S_SUCCESS;
    pthread_mutex_lock(&lock);
    if (!valid_card(hCard)) {
        rc = SCARD_E_INVALID_HANDLE;
    } else if (!card_loaded || !file_present(card_path)) {
        card_loaded = 0;
        auth_sector = -1;
        rc = SCARD_W_REMOVED_CARD;
    } else {
        uint8_t resp[BLOCK_SIZE + 2];
        int n = process_apdu(SendBuff, SendBuffLen, resp);
        if (*RecvBuffLen < n) {
            rc = SCARD_E_INSUFFICIENT_BUFFER;
        } else {
            memcpy(RecvBuff, resp, n);
            *RecvBuffLen = n;
        }
    }
    pthread_mutex_unlock(&lock);
    return rc;
}
