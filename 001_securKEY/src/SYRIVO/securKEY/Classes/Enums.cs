/*
 * Status, operation and output-location values that Worker switches on, plus an empty BurnData
 * class.
 */
namespace SYRIVO.securKEY.Classes
{
    public enum FileStatus { isNull, isEncrypted, isDecrypted, isOccupied, isWebbed, isbyMailed }

    public enum IslemTipi { Encrypt, Decrypt, ByMail }

    public enum DestLocation { toNearby, toTemp }
}

namespace securKEY.Clouds
{
    class BurnData { }
}
