using Newtonsoft.Json;
using NamedPipeWrapper;
using SYRIVO.securKEY.Classes;

namespace secControl
{
    /// <summary>
    /// Opens a protected file: hands its path to securKEY over the pipe "securPipe". The
    /// registered command quotes the path; parts of one given unquoted are joined again.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 0)
                return;

            PipeMessage pm = new PipeMessage { Type = "secControl", Data = string.Join(" ", args).Replace(" ", "*****") };
            NamedPipeClient<string> client = new NamedPipeClient<string>("securPipe");
            client.Start();
            client.PushMessage(JsonConvert.SerializeObject(pm));
            // Stop returns once the message is written.
            client.Stop();
        }
    }
}
