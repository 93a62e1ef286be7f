internal class Dokuman
{
    public string FilePath { get; set; }
    public string FileName { get; set; }

}
internal class Klasor
{
    public string DosyaPath { get; set; }
    public string DosyaName { get; set; }

}
