// Replacement for the public QR code service (GET /v1/create-qr-code/) that the launcher calls,
// which this machine cannot reach. Listens on 127.0.0.1 at the port given on the command line and
// answers with a PNG QR code of `data`, made by QRCoder, honouring size, ecc, color and bgcolor.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using QRCoder;

namespace QrServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            while (true)
            {
                using var client = listener.AcceptTcpClient();
                using var stream = client.GetStream();
                var reader = new StreamReader(stream);
                var request = reader.ReadLine()?.Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                if (request == null || request.Length < 2)
                {
                    continue;
                }
                var url = new Uri(new Uri("http://127.0.0.1/"), request[1]);
                var query = HttpUtility.ParseQueryString(url.Query);
                var png = Array.Empty<byte>();
                var status = "400 Bad Request";
                if (request[0] == "GET" && url.AbsolutePath.TrimEnd('/') == "/v1/create-qr-code" && !string.IsNullOrEmpty(query["data"]))
                {
                    var code = QRCodeGenerator.GenerateQrCode(query["data"], Enum.Parse<QRCodeGenerator.ECCLevel>(query["ecc"] ?? "L", true));
                    // size is WIDTHxHEIGHT; the code is drawn in whole pixels per module, so it fits in it.
                    var size = int.Parse((query["size"] ?? "200x200").Split('x')[0]);
                    png = new PngByteQRCode(code).GetGraphic(Math.Max(1, size / code.ModuleMatrix.Count), Rgba(query["color"] ?? "0-0-0"), Rgba(query["bgcolor"] ?? "255-255-255"));
                    status = "200 OK";
                }
                stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: image/png\r\nContent-Length: {png.Length}\r\nConnection: close\r\n\r\n"));
                stream.Write(png);
            }
        }

        private static byte[] Rgba(string color) => color.Split('-').Select(byte.Parse).Append((byte)255).ToArray();
    }
}
