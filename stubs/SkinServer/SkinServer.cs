// Stand-in for the skin server that the game's search asks for a player's skin: a small HTTP
// server on 127.0.0.1 that answers a GET of a path ending in NAME.png (the path the search builds)
// with NAME.png from a folder, and 404 for a name it doesn't hold. The game reaches it through
// http_proxy, so it also takes the absolute URLs that a proxy is sent. Usage: SkinServer FOLDER [PORT]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class SkinServer
{
    public static void Main(string[] args)
    {
        var listener = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 8085);
        listener.Start();
        Console.WriteLine($"skin server on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}, skins from {args[0]}");
        Serve(listener, args[0]);
    }

    public static void Serve(TcpListener listener, string folder)
    {
        while (true)
        {
            using var client = listener.AcceptTcpClient();
            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var path = new Uri(new Uri("http://localhost/"), reader.ReadLine().Split(' ')[1]).AbsolutePath;
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                var file = Path.Combine(folder, Path.GetFileName(Uri.UnescapeDataString(path)));
                bool found = file.EndsWith(".png") && File.Exists(file);
                var body = found ? File.ReadAllBytes(file) : Array.Empty<byte>();
                var status = found ? "200 OK\r\nContent-Type: image/png" : "404 Not Found";
                stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
                stream.Write(body);
                Console.WriteLine($"GET {path}: {(found ? "200" : "404")}");
            }
            catch (Exception e) when (e is IOException or NullReferenceException or IndexOutOfRangeException or UriFormatException)
            {
                Console.WriteLine("bad request: " + e.Message);
            }
        }
    }
}
