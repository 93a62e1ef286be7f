// Stand-in for the driver of the USB crypto device (the "OKEY" dongle). No such device exists
// here, so this managed class takes the place of the native driver for its callers.
//
// How it works:
// - The device is a plain text file whose path is in the environment variable OKEY_DEVICE.
//   If the variable is unset or empty, or the file does not exist, no device is plugged in and
//   every call answers "OD_ERROR 0002 : Device Not Found". OD_StrToHex and OD_HexToStr are
//   pure conversions and work without a device.
// - The file is read again on every call, so it may be changed, swapped or removed between
//   calls. It holds one "name=value" line per entry:
//       serial=<16 uppercase hex characters>
//       key=<32 uppercase hex characters: the internal AES-128 memory key>
//       slot.<slot>=<uppercase hex of the UTF-8 bytes of the value written to that slot>
//   An empty file is a fresh device: a missing serial or key is made at random and saved.
//   Lines it does not understand are ignored (and dropped when the file is written again).
// - A slot holds up to 16 characters. A slot never written, or deleted, reads as 16 spaces.
// - OD_EncWithKey/OD_DecWithKey and OD_EncWithMemoryKey/OD_DecWithMemoryKey run AES-128 (ECB,
//   no padding) on one block given as exactly 32 hex characters. The key is given as hex; the
//   callers sometimes pass more than 32 hex characters, so the first 32 are used.
// - Session, pin, key and mode arguments are accepted and ignored; any session works.
// - Every method returns a pointer to an ANSI C string made by Marshal.StringToHGlobalAnsi.
//   The last 256 strings are kept and older ones are freed, so callers must read the string
//   straight away (they all do, with Marshal.PtrToStringAnsi).
// - Error codes other than 0002 are this stand-in's own.

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public static class Oky
{
    private const string Ok = "OD_OK";
    private const string ErrNoDevice = "OD_ERROR 0002 : Device Not Found";
    private const string ErrDevice = "OD_ERROR 0003 : Device Error";
    private const string ErrSlot = "OD_ERROR 0004 : Invalid Memory Address";
    private const string ErrTooLong = "OD_ERROR 0005 : Data Too Long";
    private const string ErrHex = "OD_ERROR 0006 : Invalid Hex Data";
    private const string ErrKey = "OD_ERROR 0007 : Invalid Key";
    private const string BlankSlot = "                ";
    private const int SlotSize = 16;
    private const int KeptStrings = 256;

    private static readonly object sync = new object();
    private static readonly Queue<IntPtr> answers = new Queue<IntPtr>();

    private class Device
    {
        public string Path;
        public string Serial;
        public byte[] Key;
        public SortedDictionary<string, string> Slots = new SortedDictionary<string, string>(StringComparer.Ordinal);
        public bool Changed;
    }

    public static IntPtr OD_ReadSerial()
    {
        return WithDevice(d => d.Serial);
    }

    public static IntPtr OD_Login(string pin, string device)
    {
        return WithDevice(d => "SES" + d.Serial);
    }

    public static IntPtr OD_ReadProtectedMemory(string session, string slot, string pin, string key)
    {
        return WithDevice(d =>
        {
            string name = SlotName(slot);
            if (name == null)
            {
                return ErrSlot;
            }
            string hex;
            if (!d.Slots.TryGetValue(name, out hex))
            {
                return BlankSlot;
            }
            return Encoding.UTF8.GetString(FromHex(hex));
        });
    }

    public static IntPtr OD_WriteProtectedMemory(string session, string slot, string data, string pin, string key, string mode)
    {
        return WithDevice(d =>
        {
            string name = SlotName(slot);
            if (name == null)
            {
                return ErrSlot;
            }
            string value = data ?? "";
            if (value.Length > SlotSize)
            {
                return ErrTooLong;
            }
            d.Slots[name] = ToHex(Encoding.UTF8.GetBytes(value));
            d.Changed = true;
            return Ok;
        });
    }

    public static IntPtr OD_DeleteProtectedMemory(string session, string slot, string pin)
    {
        return WithDevice(d =>
        {
            string name = SlotName(slot);
            if (name == null)
            {
                return ErrSlot;
            }
            d.Slots.Remove(name);
            d.Changed = true;
            return Ok;
        });
    }

    public static IntPtr OD_StrToHex(string s)
    {
        return Answer(ToHex(Encoding.Default.GetBytes(s ?? "")));
    }

    public static IntPtr OD_HexToStr(string hex)
    {
        byte[] bytes = FromHex(hex ?? "");
        return Answer(bytes == null ? ErrHex : Encoding.Default.GetString(bytes));
    }

    public static IntPtr OD_EncWithKey(string session, string keyHex, string dataHex)
    {
        return WithDevice(d => Crypt(KeyFromHex(keyHex), dataHex, true));
    }

    public static IntPtr OD_DecWithKey(string session, string keyHex, string dataHex)
    {
        return WithDevice(d => Crypt(KeyFromHex(keyHex), dataHex, false));
    }

    public static IntPtr OD_EncWithMemoryKey(string session, string dataHex)
    {
        return WithDevice(d => Crypt(d.Key, dataHex, true));
    }

    public static IntPtr OD_DecWithMemoryKey(string session, string dataHex)
    {
        return WithDevice(d => Crypt(d.Key, dataHex, false));
    }

    // Loads the device file, runs the action on it, saves the file when something changed and
    // answers the action's text. A file busy in another process is tried again a few times.
    private static IntPtr WithDevice(Func<Device, string> action)
    {
        lock (sync)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    Device d = Load();
                    if (d == null)
                    {
                        return Answer(ErrNoDevice);
                    }
                    string result = action(d);
                    if (d.Changed)
                    {
                        Save(d);
                    }
                    return Answer(result);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    if (attempt >= 3)
                    {
                        return Answer(ErrDevice);
                    }
                    Thread.Sleep(50);
                }
            }
        }
    }

    private static Device Load()
    {
        string path = Environment.GetEnvironmentVariable("OKEY_DEVICE");
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return null;
        }
        Device d = new Device();
        d.Path = path;
        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
        {
            int eq = line.IndexOf('=');
            if (eq <= 0)
            {
                continue;
            }
            string name = line.Substring(0, eq).Trim();
            string value = line.Substring(eq + 1).Trim();
            if (name == "serial" && value.Length > 0)
            {
                d.Serial = value;
            }
            else if (name == "key")
            {
                d.Key = FromHex(value);
            }
            else if (name.StartsWith("slot.") && SlotName(name.Substring(5)) != null && FromHex(value) != null)
            {
                d.Slots[SlotName(name.Substring(5))] = value.ToUpperInvariant();
            }
        }
        if (d.Serial == null)
        {
            d.Serial = ToHex(RandomBytes(8));
            d.Changed = true;
        }
        if (d.Key == null || d.Key.Length != 16)
        {
            d.Key = RandomBytes(16);
            d.Changed = true;
        }
        return d;
    }

    // Writes a temporary file next to the device file and puts it in place in one step, so
    // that another process never reads a half written device.
    private static void Save(Device d)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("serial=").Append(d.Serial).Append('\n');
        sb.Append("key=").Append(ToHex(d.Key)).Append('\n');
        foreach (KeyValuePair<string, string> slot in d.Slots)
        {
            sb.Append("slot.").Append(slot.Key).Append('=').Append(slot.Value).Append('\n');
        }
        string text = sb.ToString();
        Encoding utf8 = new UTF8Encoding(false);
        string temp = d.Path + "." + System.Diagnostics.Process.GetCurrentProcess().Id + ".tmp";
        try
        {
            File.WriteAllText(temp, text, utf8);
            File.Replace(temp, d.Path, null);
        }
        catch (Exception)
        {
            try
            {
                File.Delete(temp);
            }
            catch (Exception)
            {
            }
            File.WriteAllText(d.Path, text, utf8);
        }
    }

    private static string SlotName(string slot)
    {
        string name = (slot ?? "").Trim();
        if (name.Length == 0 || name.IndexOf('=') >= 0)
        {
            return null;
        }
        foreach (char c in name)
        {
            if (char.IsControl(c))
            {
                return null;
            }
        }
        return name;
    }

    // The key must be hex and at least 32 characters long; only the first 32 are used.
    private static byte[] KeyFromHex(string hex)
    {
        if (hex == null || hex.Length < 32)
        {
            return null;
        }
        foreach (char c in hex)
        {
            if (!Uri.IsHexDigit(c))
            {
                return null;
            }
        }
        return FromHex(hex.Substring(0, 32));
    }

    private static string Crypt(byte[] key, string dataHex, bool encrypt)
    {
        if (key == null)
        {
            return ErrKey;
        }
        byte[] data = dataHex != null && dataHex.Length == 32 ? FromHex(dataHex) : null;
        if (data == null)
        {
            return ErrHex;
        }
        using (Aes aes = Aes.Create())
        {
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.None;
            aes.Key = key;
            using (ICryptoTransform t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
            {
                return ToHex(t.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }

    private static IntPtr Answer(string text)
    {
        lock (sync)
        {
            IntPtr p = Marshal.StringToHGlobalAnsi(text);
            answers.Enqueue(p);
            while (answers.Count > KeptStrings)
            {
                Marshal.FreeHGlobal(answers.Dequeue());
            }
            return p;
        }
    }

    private static byte[] RandomBytes(int count)
    {
        byte[] bytes = new byte[count];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(bytes);
        }
        return bytes;
    }

    private static string ToHex(byte[] bytes)
    {
        StringBuilder sb = new StringBuilder(bytes.Length * 2);
        foreach (byte b in bytes)
        {
            sb.Append(b.ToString("X2"));
        }
        return sb.ToString();
    }

    // Returns null when the text is not an even number of hex digits.
    private static byte[] FromHex(string hex)
    {
        if (hex.Length % 2 != 0)
        {
            return null;
        }
        byte[] bytes = new byte[hex.Length / 2];
        for (int i = 0; i < bytes.Length; i++)
        {
            char hi = hex[2 * i];
            char lo = hex[2 * i + 1];
            if (!Uri.IsHexDigit(hi) || !Uri.IsHexDigit(lo))
            {
                return null;
            }
            bytes[i] = (byte)(Uri.FromHex(hi) * 16 + Uri.FromHex(lo));
        }
        return bytes;
    }
}
