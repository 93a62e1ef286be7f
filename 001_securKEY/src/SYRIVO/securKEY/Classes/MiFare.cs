using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NamedPipeWrapper;
namespace SYRIVO.securKEY.Classes
{
    /// <summary>
    /// Talks to a contactless reader through WinSCard. Each card step is Connect, LoadKey,
    /// Authenticate, then ReadBlock or WriteBlock. All of them share the same send and receive
    /// buffers and status fields, so only one operation may run at a time.
    /// </summary>
    public class MiFare
    {
        private class HID
        {
            public const Int32 WM_SYSCOMMAND = 0x0112;
            public const Int32 MF_SEPARATOR = 0x0800;
            public const Int32 MF_BYPOSITION = 0x0400;
            public const Int32 MF_STRING = 0x0;
            public const Int32 _SettingsSysMenuID = 1000;
            public const Int32 _AboutSysMenuID = 1001;

            [DllImport("user32.dll")]
            public static extern IntPtr GetSystemMenu(IntPtr hWnd, Boolean bRevert);

            [DllImport("user32.dll")]
            public static extern Boolean InsertMenu(IntPtr hMenu, Int32 wPosition, Int32 wFlags, Int32 wIDNewItem, String lpNewItem);

            [DllImport("WinScard.dll")]
            public static extern int SCardEstablishContext(UInt32 dwScope, IntPtr notUsed1, IntPtr notUsed2, out IntPtr phContext);

            [DllImport("WinScard.dll")]
            public static extern int SCardReleaseContext(IntPtr phContext);

            [DllImport("WinScard.dll")]
            public static extern int SCardConnect(IntPtr hContext, String cReaderName, uint dwShareMode, uint dwPrefProtocol, ref IntPtr hCard, ref IntPtr ActiveProtocol);

            [DllImport("WinScard.dll")]
            public static extern int SCardDisconnect(
                IntPtr hCard,
                int Disposition);

            [DllImport("WinScard.dll", EntryPoint = "SCardListReadersA", CharSet = CharSet.Ansi)]

            public static extern int SCardListReaders(
                IntPtr hContext,
                Byte[] mszGroups,
                Byte[] mszReaders,
                ref UInt32 pcchReaders
            );

            [DllImport("WinScard.dll")]
            public static extern int SCardState(
                IntPtr hCard,
                ref IntPtr state,
                ref IntPtr protocol,
                ref Byte[] ATR,
                ref Int32 ATRLen
            );

            [DllImport("WinScard.dll")]
            public static extern int SCardTransmit(
                   IntPtr hCard,
                   ref MiFare.HiDWinscard.SCARD_IO_REQUEST pioSendRequest,
                   byte[] SendBuff,
                   int SendBuffLen,
                   ref MiFare.HiDWinscard.SCARD_IO_REQUEST pioRecvRequest,
                   byte[] RecvBuff,
                   ref int RecvBuffLen
               );

            [DllImport("winscard.dll", CharSet = CharSet.Unicode)]
            public static extern Int32 SCardGetStatusChange(IntPtr hContext, Int32 value_Timeout, ref MiFare.HiDWinscard.SCARD_READERSTATE ReaderState, UInt32 ReaderCount);
        }

        private class HiDWinscard
        {
            public const int SCARD_STATE_UNAWARE = 0x00000000;
            public const int SCARD_SHARE_SHARED = 2;
            public const int SCARD_UNPOWER_CARD = 0x00000002;
            public const int SCARD_PROTOCOL_T0 = 0x00000001;
            public const int SCARD_PROTOCOL_T1 = 0x00000002;
            public const int SCARD_PROTOCOL_UNDEFINED = 0x00000000;
            public const int SCARD_SCOPE_SYSTEM = 0x00000002;

            public const int card_Type_Mifare_1K = 1;
            public const int card_Type_Mifare_4K = 2;

            /// <summary>
            /// Mirrors the native SCARD_IO_REQUEST. Callers set dwProtocol to SCARD_PROTOCOL_T1 and
            /// cbPciLength to 8, the size of these two 4-byte fields.
            /// </summary>
            public struct SCARD_IO_REQUEST
            {
                public int dwProtocol;
                public int cbPciLength;
            }
            /// <summary>
            /// Field order and the 36-byte ATR array must match the native SCARD_READERSTATE for
            /// SCardGetStatusChange to fill it.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            public struct SCARD_READERSTATE
            {
                public string RdrName;
                public string UserData;
                public uint RdrCurrState;
                public uint RdrEventState;
                public uint ATRLength;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36, ArraySubType = UnmanagedType.U1)]
                public byte[] ATRValue;
            }
        }

        private class HexToBytenByteToHex
        {
            private HexToBytenByteToHex()
            {
            }

            public static int GetByteCount(string hexString)
            {
                Int32 numHexChars = 0;
                Char c;
                // remove all none A-F, 0-9, characters
                for (int i = 0; i < hexString.Length; i++)
                {
                    c = hexString[i];
                    if (IsHexDigit(c))
                        numHexChars++;
                }
                // if odd number of characters, discard last character
                if (numHexChars % 2 != 0)
                {
                    numHexChars--;
                }
                return numHexChars / 2; // 2 characters per byte
            }

            /// <summary>
            /// Skips every non-hex character and drops a trailing odd one, counting both in
            /// discarded. Example: "1A-2B3" gives { 0x1A, 0x2B } with discarded = 2.
            /// </summary>
            public static byte[] GetBytes(string hexString, out int discarded)
            {
                discarded = 0;
                string newString = "";
                Char c;
                // remove all none A-F, 0-9, characters
                for (int i = 0; i < hexString.Length; i++)
                {
                    c = hexString[i];
                    if (IsHexDigit(c))
                        newString += c;
                    else
                        discarded++;
                }
                // if odd number of characters, discard last character
                if (newString.Length % 2 != 0)
                {
                    discarded++;
                    newString = newString.Substring(0, newString.Length - 1);
                }

                int byteLength = newString.Length / 2;
                byte[] bytes = new byte[byteLength];
                string hex;
                int j = 0;
                for (int i = 0; i < bytes.Length; i++)
                {
                    hex = new String(new Char[] { newString[j], newString[j + 1] });
                    bytes[i] = HexToByte(hex);
                    j = j + 2;
                }
                return bytes;
            }

            public static string ToString(byte[] bytes)
            {
                string hexString = "";
                for (int i = 0; i < bytes.Length; i++)
                {
                    hexString += bytes[i].ToString("X2");
                }
                return hexString;
            }

            public static bool InHexFormat(string hexString)
            {
                bool hexFormat = true;

                foreach (char digit in hexString)
                {
                    if (!IsHexDigit(digit))
                    {
                        hexFormat = false;
                        break;
                    }
                }
                return hexFormat;
            }

            /// <summary>
            /// Accepts 0-9 and A-F in either case.
            /// </summary>
            public static bool IsHexDigit(Char c)
            {
                Int32 numPos;
                Int32 ANumericValue = Convert.ToInt32('A');
                Int32 _0NumericValue = Convert.ToInt32('0');

                c = Char.ToUpper(c);
                numPos = Convert.ToInt32(c);

                if (numPos >= ANumericValue && numPos < (ANumericValue + 6))
                    return true;

                if (numPos >= _0NumericValue && numPos < (_0NumericValue + 10))
                    return true;

                return false;
            }

            private static byte HexToByte(string hex)
            {
                if (hex.Length > 2 || hex.Length <= 0)
                    throw new ArgumentException("hex must be 1 or 2 characters in length");
                return byte.Parse(hex, System.Globalization.NumberStyles.HexNumber);
            }
        }

        IntPtr hContext = IntPtr.Zero;
        String readerName = "";
        int retval = 0;
        uint dwscope;

        bool IsAuthenticated;
        bool release_flag = false;


        IntPtr hCard = IntPtr.Zero;
        IntPtr protocol = IntPtr.Zero;
        byte[] ATR = new byte[33];

        int card_Type = HiDWinscard.card_Type_Mifare_1K;

        byte[] sendBuffer = new Byte[255];
        int sendbufferlen = 0;
        byte[] receiveBuffer = new Byte[255];
        int receivebufferlen = 0;
        byte[] data = new byte[255];


        byte bcla;	//class
        byte bins;	//instruction
        byte bp1;	//parameter one
        byte bp2;	//parameter two
        byte len;	//expected length of output

        HiDWinscard.SCARD_READERSTATE ReaderState;

        Int32 value_Timeout = 0;
        UInt32 ReaderCount = 0;

        string ReaderList = "";

        object sender1;
        EventArgs e1;

        /// <summary>
        /// Returns a value in [minValue, maxValue), so (2, 15) yields 2 to 14. Equal bounds give a
        /// zero range and a DivideByZeroException.
        /// </summary>
        private static int SecureNext(int minValue, int maxValue)
        {
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                rng.GetBytes(buffer);
                uint range = (uint)(maxValue - minValue);
                return minValue + (int)(BitConverter.ToUInt32(buffer, 0) % range);
            }
        }

        /// <summary>
        /// Puts a card laid out by WriteKeyandGroup0 back to default keys and zeroed data blocks.
        /// The return value only tells whether sector 0 accepted CardKey; later writes are not
        /// checked.
        /// </summary>
        public bool FlushCard()
        {
            bool flush = false;
            string UIDlik = "";

            if (Connect())
            {
                if (LoadKey(global::securKEY.Program.CardKey, "0"))
                {
                    if (Authenticate("3", "0", "A", ""))
                    {
                        UIDlik = ReadBlock("2");
                        flush = true;
                    }
                }
            }

            // The resets in this block run only when sector 0 accepted CardKey.
            if (flush == true)
            {
                string hexsifre = Helper.ConvertStringToHex("abcdabcdabcdabcdabcdabcdabcdabcd", Encoding.Default);

                string[] kar = new string[32];

                int[] index = new int[32];
                Random ranomdizer = new Random();

                for (int i = 0; i < 32; i++)
                {
                    if (i > 0)
                        kar[i] = hexsifre.Substring(i + i, 2);
                    else
                        kar[i] = hexsifre.Substring(0, 2);
                    index[i] = ranomdizer.Next(2, 15);
                }


                string[] grupSonkeyListe = new string[11] { "15", "19", "23", "27", "31", "35", "39", "43", "47", "51", "55" };

                if (Connect())
                {
                    if (LoadKey(global::securKEY.Program.CardKey, "0"))
                    {
                        if (Authenticate("3", "0", "A", ""))
                        {
                            // Trailer 3 goes back to the default key first, so block 2 is then
                            // authenticated with FFFFFFFFFFFF.
                            WriteBlock("3", "FFFFFFFFFFFF" + "FF" + "07" + "80" + "69" + "000000000000");
                        }
                    }

                    if (LoadKey("FFFFFFFFFFFF", "0"))
                    {
                        if (Authenticate("2", "0", "A", ""))
                        {
                            WriteBlock("2", "00000000000000000000000000000000");
                        }
                    }
                }


                // Trailers 3 to 13 are reset before their data blocks, because the zeroing walk
                // below authenticates with the default key.
                int keyy = 3;

                if (Connect())
                {
                    foreach (string x in grupSonkeyListe)
                    {

                        if (LoadKey("666718919942", keyy.ToString()))
                        {
                            if (Authenticate(x, keyy.ToString(), "A", ""))
                            {
                                WriteBlock(x, "FFFFFFFFFFFF" + "FF" + "07" + "80" + "69" + "000000000000");
                            }

                            keyy = keyy + 1;
                        }
                    }
                }

                // Same 32-block walk as WriteKeyandGroup0, zeroing blocks 12 to 53 and skipping
                // trailers; index supplies the 32 iterations.
                int bl = 12;
                int li = 0;
                int key = 3;


                if (Connect())
                {
                    foreach (int c in index)
                    {
                        if (!grupSonkeyListe.ToList().Contains(bl.ToString()))
                        {
                            if (LoadKey("FFFFFFFFFFFF", key.ToString()))
                            {
                                if (Authenticate(bl.ToString(), key.ToString(), "A", ""))
                                {
                                    WriteBlock(bl.ToString(), "00000000000000000000000000000000");
                                }
                            }
                        }
                        else
                        {
                            bl = bl + 1;
                            key = key + 1;
                            if (LoadKey("FFFFFFFFFFFF", key.ToString()))
                            {
                                if (Authenticate(bl.ToString(), key.ToString(), "A", ""))
                                {
                                    WriteBlock(bl.ToString(), "00000000000000000000000000000000");
                                }
                            }
                        }
                        li = li + 1;
                        bl = bl + 1;

                    }
                }

                
                if (Connect())
                {

                    if (LoadKey("666718919942", "14"))
                    {
                        if (Authenticate("59", "14", "A", ""))
                        {
                            WriteBlock("59", "FFFFFFFFFFFF" + "FF" + "07" + "80" + "69" + "000000000000");
                        }
                    }
                }

                if (Connect())
                {
                    if (LoadKey("FFFFFFFFFFFF", "14"))
                    {
                        if (Authenticate("56", "14", "A", ""))
                        {
                            WriteBlock("56", "00000000000000000000000000000000");
                        }
                    }
                }
            }

            // Runs on every call, even when sector 0 rejected CardKey.
            if (Connect())
            {

                if (LoadKey("666718919942", "14"))
                {
                    if (Authenticate("59", "14", "A", ""))
                    {
                        WriteBlock("59", "FFFFFFFFFFFF" + "FF" + "07" + "80" + "69" + "000000000000");
                    }
                }
            }

            if (Connect())
            {
                if (LoadKey("FFFFFFFFFFFF", "14"))
                {
                    if (Authenticate("56", "14", "A", ""))
                    {
                        WriteBlock("56", "00000000000000000000000000000000");
                    }
                }
            }

            return flush;
        }

        /// <summary>
        /// Lays out a blank card. Sector 0 gets CardKey, with returnKey in block 2. Sectors 3 to 13
        /// get returnKey and hide the master key as 32 hex pairs. Sector 14 holds the verification
        /// code. The constant returnKey is returned whether or not any write succeeded.
        /// </summary>
        public string WriteKeyandGroup0(string masterKey, string dogrulamaKodu)
        {

            string uid = "";

            string anakey = "FFFFFFFFFFFF";
            string returnKey = "666718919942";

            if (Connect())
            {
                // Probes sector 0 with the default key and reads block 2 as hex. A failed
                // authentication is mapped to "00000" so the card counts as blank below.
                if (LoadKey("FFFFFFFFFFFF", "0"))
                {
                    if (Authenticate("3", "0", "A", ""))
                    {
                        uid = ReadBlock("2");
                    }
                    else
                    {
                        uid = "00000";
                    }
                }
            }

            // The layout is written only when block 2 starts with five zeros or the default key
            // was rejected. Sector 14 below is written in either case.
            if (uid.Substring(0, 5) == "00000")
            {
                string hexsifre = Helper.ConvertStringToHex(masterKey, Encoding.ASCII);

                string[] kar = new string[32];

                int[] index = new int[32];

                // Pair i sits at offset 2i, so pair 3 is hexsifre.Substring(6, 2). hexsifre needs
                // at least 64 characters, or Substring throws at i = 31.
                for (int i = 0; i < 32; i++)
                {
                    if (i > 0)
                        kar[i] = hexsifre.Substring(i + i, 2);
                    else
                        kar[i] = hexsifre.Substring(0, 2);
                    // Positions run from 2 to 14. The pair therefore never overlaps the first two
                    // characters and always ends by character 15, inside the 32 that get written.
                    index[i] = SecureNext(2, 15);
                }


                // Trailer blocks of sectors 3 to 13, at 4 × sector + 3: 15 for sector 3, 55 for
                // sector 13. Must match the lists in FlushCard and GetKey.
                string[] grupSonkeyListe = new string[11] { "15", "19", "23", "27", "31", "35", "39", "43", "47", "51", "55" };

                if (Connect())
                {
                    if (LoadKey(anakey, "0"))
                    {
                        if (Authenticate("3", "0", "A", ""))
                        {
                            // Sector 0's trailer gets CardKey as key A, access bytes FF 07 80 69
                            // and a zero key B. That is 12 + 8 + 12 = 32 hex characters, one
                            // 16-byte block.
                            WriteBlock("3", global::securKEY.Program.CardKey + "FF" + "0780" + "69" + "000000000000");
                        }
                    }

                    // Block 3 now holds CardKey, so block 2 is authenticated with CardKey rather
                    // than the default key. Swapping these two steps makes the block 2 write fail.
                    if (LoadKey(global::securKEY.Program.CardKey, "0"))
                    {
                        if (Authenticate("2", "0", "A", ""))
                        {
                            // GetKey reads the first 12 hex characters of block 2 back as the key
                            // for sectors 3 to 13.
                            WriteBlock("2", returnKey + "32144983123498486348");
                        }
                    }
                }

                // Key slot numbers follow the sector: slot 3 for block 15 up to slot 13 for block
                // 55. The slot advances only after a successful LoadKey.
                int anakeyBaslat = 3;
                if (Connect())
                {
                    foreach (string sonkey in grupSonkeyListe)
                    {
                        if (LoadKey(anakey, anakeyBaslat.ToString()))
                        {
                            if (Authenticate(sonkey, anakeyBaslat.ToString(), "A", ""))
                            {
                                WriteBlock(sonkey, returnKey + "FF" + "078069" + "000000000000");
                            }
                            anakeyBaslat = anakeyBaslat + 1;
                        }
                    }
                }

                // Walks 32 data blocks starting at block 12. When bl lands on a trailer it steps
                // to the next block and the next key slot. Sectors 3 to 12 give 30 blocks and
                // sector 13 gives blocks 52 and 53. GetKey and FlushCard repeat this walk and must
                // stay in step with it.
                int bl = 12;
                int li = 0;
                int key = 3;
                if (Connect())
                {

                    foreach (int c in index)
                    {
                        // Three 9-digit values and one 5-digit value give 9 + 9 + 9 + 5 = 32
                        // decimal digits of padding. Digits are valid hex, so the padded block
                        // still parses as 16 bytes.
                        int a = SecureNext(100000000, 999999999);
                        int b = SecureNext(100000000, 999999999);
                        int d = SecureNext(100000000, 999999999);
                        int e = SecureNext(10000, 99999);

                        string StringVeri = a.ToString() + b.ToString() + d.ToString() + e.ToString();

                        if (!grupSonkeyListe.ToList().Contains(bl.ToString()))
                        {
                            // GetKey parses the first two characters as the decimal position of
                            // the key pair, so this prefix has to be exactly those two digits.
                            StringVeri = StringVeri.Insert(0, Helper.RakamDuzenle(c.ToString()));
                            // Example with c = 7: the block reads "07", then five padding digits,
                            // then the key pair at characters 7 and 8, then more padding.
                            // Substring(0, 32) below trims whatever the insertions pushed past 32
                            // characters.
                            StringVeri = StringVeri.Insert(c, kar[li]);

                            if (LoadKey(returnKey, key.ToString()))
                            {
                                if (Authenticate(bl.ToString(), key.ToString(), "A", ""))
                                {
                                    WriteBlock(bl.ToString(), StringVeri.Substring(0, 32));
                                }
                            }
                        }
                        else
                        {
                            bl = bl + 1;
                            key = key + 1;
                            StringVeri = StringVeri.Insert(0, Helper.RakamDuzenle(c.ToString()));
                            StringVeri = StringVeri.Insert(c, kar[li]);

                            if (LoadKey(returnKey, key.ToString()))
                            {
                                if (Authenticate(bl.ToString(), key.ToString(), "A", ""))
                                {
                                    WriteBlock(bl.ToString(), StringVeri.Substring(0, 32));
                                }
                            }
                        }
                        li = li + 1;
                        bl = bl + 1;

                    }
                }
            }
            // Runs on every call. Sector 14's trailer gets returnKey while the default key is
            // loaded in slot 14, and only then is block 56 written using returnKey. The order
            // matters for the same reason as in sector 0.
            if (Connect())
            {

                if (LoadKey("FFFFFFFFFFFF", "14"))
                {
                    if (Authenticate("59", "14", "A", ""))
                    {
                        WriteBlock("59", returnKey + "FF" + "078069" + "000000000000");
                    }
                }
            }


            if (Connect())
            {
                if (LoadKey(returnKey, "14"))
                {
                    if (Authenticate("56", "14", "A", ""))
                    {
                        // WriteBlock accepts exactly 32 hex characters, so the verification code
                        // has to hex-encode to 32 characters. Any other length leaves block 56
                        // unwritten, with no message.
                        dogrulamaKodu = Helper.ConvertStringToHex(dogrulamaKodu, Encoding.ASCII);

                        WriteBlock("56", dogrulamaKodu);
                    }
                }
            }


            return returnKey;
        }

        /// <summary>
        /// Reads the master key back by repeating WriteKeyandGroup0's layout: the sector key from
        /// block 2, then one hex pair from each of the 32 data blocks. Returns "" when no pair
        /// could be read.
        /// </summary>
        public string GetKey()
        {

            string[] gruplist = new string[11] { "15", "19", "23", "27", "31", "35", "39", "43", "47", "51", "55" };
            string cardkey = global::securKEY.Program.CardKey;
            string keytxt = "";
            string hextxt = "";

            if (Connect())
            {
                if (LoadKey(cardkey, "0"))
                {
                    if (Authenticate("2", "0", "A", ""))
                    {
                        // ReadBlock returns the hex of the whole 255-byte receive buffer, which is
                        // 510 characters. Only the first 12 characters, the 6-byte key, are kept.
                        keytxt = ReadBlock("2").Substring(0, 12);
                    }
                }
            }

            int bl = 12;
            int li = 0;
            int key = 3;
            if (Connect())
            {
                // Only the length of ind counts here; it drives the 32 iterations.
                int[] ind = new int[32];

                foreach (int c in ind)
                {
                    if (!gruplist.ToList().Contains(bl.ToString()))
                    {
                        if (LoadKey(keytxt, key.ToString()))
                        {
                            if (Authenticate(bl.ToString(), key.ToString(), "A", ""))
                            {
                                string retval = ReadBlock(bl.ToString());
                                // The first two characters are read as the decimal offset of the
                                // hex pair. A block not laid out by WriteKeyandGroup0 either makes
                                // Convert.ToInt32 throw or yields the wrong pair.
                                int id = Convert.ToInt32(retval.Substring(0, 2));

                                hextxt = hextxt + retval.Substring(id, 2);
                            }
                        }
                    }
                    else
                    {
                        bl = bl + 1;
                        key = key + 1;
                        if (LoadKey(keytxt, key.ToString()))
                        {
                            if (Authenticate(bl.ToString(), key.ToString(), "A", ""))
                            {
                                string retval = ReadBlock(bl.ToString());
                                int id = Convert.ToInt32(retval.Substring(0, 2));

                                hextxt = hextxt + retval.Substring(id, 2);
                            }
                        }

                    }
                    li = li + 1;
                    bl = bl + 1;
                }
            }

            string returnString = "";

            if (hextxt != "")
            {

                returnString = Helper.ConvertHexToString(hextxt);
            }
            else
            {
                returnString = "";
            }

            return returnString;
        }

        /// <summary>
        /// Reads the verification code from block 56. The first 32 hex characters are the block's
        /// 16 bytes, decoded as ASCII.
        /// </summary>
        public string GetGrup0()
        {

            string sonuc = "";

            if (Connect())
            {
                if (LoadKey("666718919942", "14"))
                {
                    if (Authenticate("56", "14", "A", ""))
                    {
                        sonuc = ReadBlock("56").Substring(0, 32);
                        sonuc = Helper.ConvertHexToString(sonuc, Encoding.ASCII);
                    }
                }
            }


            string returnString = "";

            if (sonuc != "")
            {

                returnString = Helper.ConvertHexToString(sonuc);
            }
            else
            {
                returnString = "";
            }


            return sonuc;
        }

        /// <summary>
        /// Opens a card handle on the context created by Dinle, so Dinle has to run first; the
        /// timer used on failure is also created there. Every card step calls this again because
        /// LoadKey and Authenticate send on the hCard set here.
        /// </summary>
        public bool Connect()
        {
            bool conn = false;
            // Must match the reader name Windows reports exactly, or SCardConnect fails.
            readerName = "OMNIKEY CardMan 5x21-CL 0";

            retval = HID.SCardConnect(hContext, readerName, HiDWinscard.SCARD_SHARE_SHARED, HiDWinscard.SCARD_PROTOCOL_T1, ref hCard, ref protocol);

            ReaderState.RdrName = readerName;
            ReaderState.RdrCurrState = HiDWinscard.SCARD_STATE_UNAWARE;
            ReaderState.RdrEventState = 0;
            ReaderState.UserData = "Mifare Card";

            value_Timeout = 0;
            ReaderCount = 1;

            if (retval == 0)
            {
                retval = HID.SCardGetStatusChange(hContext, value_Timeout, ref ReaderState, ReaderCount);

                // In the PC/SC ATR for storage cards this byte is the low byte of the card name: 1
                // for a 1K card, 2 for a 4K card. Anything else is stored as 3.
                if (ReaderState.ATRValue[ReaderState.ATRLength - 6] == 1)
                    card_Type = HiDWinscard.card_Type_Mifare_1K;
                else if (ReaderState.ATRValue[ReaderState.ATRLength - 6] == 2)
                    card_Type = HiDWinscard.card_Type_Mifare_4K;
                else
                    card_Type = 3;

                conn = true;
            }
            else if (retval != 0)
            {
                conn = false;
                timer.Enabled = true;
            }

            return conn;
        }

        /// <summary>
        /// Sends the PC/SC Load Keys command FF 82 20 slot 06 followed by the 6 key bytes, storing
        /// the key in reader slot keyNumarasi. Authenticate later refers to the key only by that
        /// slot number.
        /// </summary>
        private bool LoadKey(string key, string keyNumarasi)
        {
            bool loadkey = false;

            HiDWinscard.SCARD_IO_REQUEST pci;
            pci.dwProtocol = HiDWinscard.SCARD_PROTOCOL_T1;
            pci.cbPciLength = 8;

            HiDWinscard.SCARD_IO_REQUEST recvPci;
            recvPci.cbPciLength = 8;
            recvPci.dwProtocol = HiDWinscard.SCARD_PROTOCOL_T1;

            // key must be exactly 12 hex characters, 6 bytes; anything else returns false without
            // touching the reader.
            if (key.Length == 12 && key != "" && keyNumarasi != "")
            {
                int _keyStruct;

                Byte[] key_bytes = HexToBytenByteToHex.GetBytes(key, out discarded);
                _keyStruct = int.Parse(keyNumarasi);

                bcla = 0xFF;
                bins = 0x82;
                bp1 = 0x20;
                bp2 = (byte)_keyStruct;
                len = 0x06;

                sendBuffer[0] = bcla;
                sendBuffer[1] = bins;
                sendBuffer[2] = bp1;
                sendBuffer[3] = bp2;
                sendBuffer[4] = len;

                for (int i = 0; i <= key_bytes.Length - 1; i++)
                    sendBuffer[i + 5] = key_bytes[i];

                // 5 header bytes plus 6 key bytes gives 11.
                sendbufferlen = 11;
                receivebufferlen = 255;

                retval = HID.SCardTransmit(hCard, ref pci, sendBuffer, sendbufferlen, ref recvPci, receiveBuffer, ref receivebufferlen);

                if (retval == 0)
                {
                    // Success is the status word 90 00 in the last two bytes received.
                    if ((receiveBuffer[receivebufferlen - 2] == 0x90) & (receiveBuffer[receivebufferlen - 1] == 0x00))
                    {
                        loadkey = true;
                    }
                }
            }

            return loadkey;
        }

        public delegate void DelegateTimer();
        byte currentBlock = 0;           // current block number

        /// <summary>
        /// Sends General Authenticate FF 86 00 00 05 with data 01 00 block keytype slot. The key
        /// has to be loaded into that slot beforehand.
        /// </summary>
        private bool Authenticate(string block, string keynumber, string keyA, string keyB)
        {
            bool autentificheazaKart = false;
            currentBlock = (byte)int.Parse(block);

            HiDWinscard.SCARD_IO_REQUEST pci;
            pci.dwProtocol = HiDWinscard.SCARD_PROTOCOL_T1;
            pci.cbPciLength = 8;

            HiDWinscard.SCARD_IO_REQUEST recvPci;
            recvPci.cbPciLength = 8;
            recvPci.dwProtocol = HiDWinscard.SCARD_PROTOCOL_T1;

            bcla = 0xFF;
            bins = 0x86;
            bp1 = 0x00;
            bp2 = 0x00;
            len = 0x05;

            sendBuffer[0] = bcla;
            sendBuffer[1] = bins;
            sendBuffer[2] = bp1;
            sendBuffer[3] = bp2;
            sendBuffer[4] = len;
            sendBuffer[5] = 0x01;
            sendBuffer[6] = 0x00;
            sendBuffer[7] = currentBlock;

            // 0x61 selects key B and 0x60 key A; key B wins when both are asked for.
            if (keyB == "B")
                sendBuffer[8] = 0x61;
            else if ("A" == keyA)
                sendBuffer[8] = 0x60;

            sendBuffer[9] = (byte)int.Parse(keynumber);

            sendbufferlen = 10;
            receivebufferlen = 255;

            retval = HID.SCardTransmit(hCard, ref pci, sendBuffer, sendbufferlen, ref recvPci, receiveBuffer, ref receivebufferlen);

            if (retval == 0)
            {
                if ((receiveBuffer[receivebufferlen - 2] == 0x90) & (receiveBuffer[receivebufferlen - 1] == 0x00))
                {
                    IsAuthenticated = true;
                    autentificheazaKart = true;
                }
                else
                {
                    autentificheazaKart = false;
                }
            }

            return autentificheazaKart;
        }

        bool read_pressed = false;
        /// <summary>
        /// Read Binary FF B0 00 block 00 asks for 16 bytes plus the 2 status bytes. The returned
        /// string is the hex of the entire 255-byte receive buffer, so callers take only the first
        /// 32 characters or fewer.
        /// </summary>
        private string ReadBlock(string block)
        {
            string bloklas = "";

            if (IsAuthenticated = (block != ""))
            {
                HiDWinscard.SCARD_IO_REQUEST pci;
                pci.dwProtocol = HiDWinscard.SCARD_PROTOCOL_T1;
                pci.cbPciLength = 8;

                HiDWinscard.SCARD_IO_REQUEST recvPci;
                recvPci.cbPciLength = 8;
                recvPci.dwProtocol = HiDWinscard.SCARD_PROTOCOL_T1;

                bcla = 0xFF;
                bins = 0xB0;
                bp1 = 0x00;
                bp2 = (byte)int.Parse(block);

                sendBuffer[0] = bcla;
                sendBuffer[1] = bins;
                sendBuffer[2] = bp1;
                sendBuffer[3] = bp2;
                sendBuffer[4] = 0x00;

                sendbufferlen = 5;
                receivebufferlen = 16 + 2;

                retval = HID.SCardTransmit(hCard, ref pci, sendBuffer, sendbufferlen, ref recvPci, receiveBuffer, ref receivebufferlen);

                if (retval == 0)
                {
                    if ((receiveBuffer[receivebufferlen - 2] == 0x90) & (receiveBuffer[receivebufferlen - 1] == 0x00))
                    {
                        read_pressed = true;
                        bloklas = HexToBytenByteToHex.ToString(receiveBuffer);
                    }
                }
            }
            return bloklas;
        }

        /// <summary>
        /// Update Binary FF D6 00 block 10 with 16 data bytes, 21 bytes in all. Reader failures are
        /// shown in a message box; a rejected argument just returns false.
        /// </summary>
        private bool WriteBlock(string block, string data)
        {
            bool bloklayaz = false;

            if (IsAuthenticated && block != "" && (data.Length == 32))
            {
                HiDWinscard.SCARD_IO_REQUEST pci;
                pci.dwProtocol = HiDWinscard.SCARD_PROTOCOL_T1;
                pci.cbPciLength = 8;

                HiDWinscard.SCARD_IO_REQUEST recvPci;
                recvPci.cbPciLength = 8;
                recvPci.dwProtocol = HiDWinscard.SCARD_PROTOCOL_T1;

                Byte[] updata_bytes = HexToBytenByteToHex.GetBytes(data, out discarded);

                bcla = 0xFF;
                bins = 0xD6;
                bp1 = 0x00;
                bp2 = (byte)int.Parse(block);
                currentBlock = (byte)int.Parse(block);

                sendBuffer[0] = bcla;
                sendBuffer[1] = bins;
                sendBuffer[2] = bp1;
                sendBuffer[3] = bp2;
                sendBuffer[4] = 0x10;

                for (int i = 0; i <= updata_bytes.Length - 1; i++)
                    sendBuffer[i + 5] = updata_bytes[i];

                sendbufferlen = 21;
                receivebufferlen = 16 + 2;

                retval = HID.SCardTransmit(hCard, ref pci, sendBuffer, sendbufferlen, ref recvPci, receiveBuffer, ref receivebufferlen);

                if (retval == 0)
                {
                    if ((receiveBuffer[receivebufferlen - 2] == 0x90) & (receiveBuffer[receivebufferlen - 1] == 0x00))
                    {
                        bloklayaz = true;
                    }
                    else
                    {
                        MessageBox.Show("> SCardTransmit   Failed(SW1 SW2 =" + BitConverter.ToString(receiveBuffer, receivebufferlen - 2, 1) + " " + BitConverter.ToString(receiveBuffer, receivebufferlen - 1, 1) + ")\n");
                    }
                }
                else
                {
                    MessageBox.Show("> SCardTransmit   Failed...    Error Code: " + String.Format("{0:x}", retval) + "H\n");
                }

            }
            else
                bloklayaz = false;

            return bloklayaz;
        }

        /// <summary>
        /// Establishes the PC/SC context that Connect uses, then starts a one-second timer that
        /// polls the reader state.
        /// </summary>
        public void Dinle(object sender, EventArgs e)
        {
            dwscope = HiDWinscard.SCARD_SCOPE_SYSTEM;
            readerName = "OMNIKEY CardMan 5x21-CL 0";

            if (readerName != "" && readerName != null)
            {
                retval = HID.SCardEstablishContext(dwscope, IntPtr.Zero, IntPtr.Zero, out hContext);

                if (retval == 0)
                {
                    IsAuthenticated = false;
                    release_flag = true;
                }
                else
                {
                    MessageBox.Show(String.Format("{0:x}", retval));
                    timer.Enabled = false;
                }
            }
            else
            {
                MessageBox.Show(String.Format("{0:x}", retval));
                timer.Enabled = false;
            }

            sender1 = sender;
            e1 = e;

            timer = new System.Timers.Timer(1000);
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            timer.Enabled = true;

        }
        int discarded;
        public bool bTxtWrongInputChange = false;
        private System.Timers.Timer timer = new System.Timers.Timer(1000);
        /// <summary>
        /// Runs on a thread-pool thread every second and refreshes ReaderState with a zero timeout.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            ReaderState.RdrName = readerName;
            ReaderState.RdrCurrState = HiDWinscard.SCARD_STATE_UNAWARE;		//void
            ReaderState.RdrEventState = 0;		//void
            ReaderState.UserData = "Mifare Card";

            value_Timeout = 0;
            ReaderCount = 1;
            retval = HID.SCardGetStatusChange(hContext, value_Timeout, ref ReaderState, ReaderCount);
        }
    }
}
