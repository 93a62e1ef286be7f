/// <summary>
/// Dosya holds a file's path, name and open stream; Klasor holds a folder's path and name.
/// </summary>
internal class Dosya
{
    public string path { get; set; }
    public string name { get; set; }
    public System.IO.FileStream fs { get; set; }
}
internal class Klasor
{
    public string path { get; set; }
    public string name { get; set; }

}
