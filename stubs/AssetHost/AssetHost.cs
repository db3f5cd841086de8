// Stands in for the asset host the scene asset bundle manager downloads the room scenes' bundles from
// (https://assets.example/static-misc/vsync/<root>/<version>/windows64/): serves the files under the assets.example
// folder over HTTPS on port 443 with the certificate made for assets.example by .ci/setup (GET and HEAD, with their
// length), and answers a version folder's SceneAssetBundleInfo.json with the entries of its bundle files (the common
// resource "res_" bundle first), each hash, crc and size computed from the file. The bundle files are blank placeholders.
// Every process of this machine may serve at once (the port is shared).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace AssetHost
{
	public static class AssetHost
	{
		private const string CertPath = "/usr/local/share/ca-certificates/assets.example.crt";
		private const string KeyPath = "/etc/ssl/private/assets.example.key";

		public static WebApplication Start(string folder)
		{
			string root = Path.GetFullPath(folder);
			var cert = X509Certificate2.CreateFromPemFile(CertPath, KeyPath);
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			builder.WebHost.UseSockets(o => o.CreateBoundListenSocket = endPoint =>
			{
				var socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				socket.SetRawSocketOption(1, 15, BitConverter.GetBytes(1)); // SOL_SOCKET, SO_REUSEPORT
				socket.Bind(endPoint);
				return socket;
			});
			builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, 443, l => l.UseHttps(cert)));
			var app = builder.Build();
			app.MapGet("/static-misc/vsync/{name}/{version}/windows64/SceneAssetBundleInfo.json", (string name, string version) =>
			{
				string dir = Path.Combine(root, "static-misc", "vsync", name, version, "windows64");
				if (!Directory.Exists(dir))
				{
					return Results.NotFound();
				}
				var items = Directory.GetFiles(dir, "*.scene").OrderBy(f => !Path.GetFileName(f).StartsWith("res_")).ThenBy(f => f, StringComparer.Ordinal).Select(f =>
				{
					byte[] bytes = File.ReadAllBytes(f);
					return new { AssetBundleName = Path.GetFileNameWithoutExtension(f), Hash = Convert.ToHexStringLower(MD5.HashData(bytes)), Crc = Crc32(bytes).ToString(), Size = bytes.Length.ToString() };
				});
				return Results.Text(JsonSerializer.Serialize(new { Items = items }), "application/json");
			});
			app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(root), ServeUnknownFileTypes = true });
			app.Start();
			return app;
		}

		private static uint Crc32(byte[] bytes)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return ~crc;
		}
	}
}
