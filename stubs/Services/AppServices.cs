// Stand-in for the app-services class that AuthCheck calls. No build is exempt, and the redeem
// address points at a redeem stand-in on this machine that refuses every code.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class DorviviaAppServices
{
	public static bool IsExempt { get { return false; } }

	/// <summary>The setting REDEEM_URL names the redeem service; without it the local stand-in answers.</summary>
	public static string GetRedeemURL(string appKey, string code)
	{
		string address = Environment.GetEnvironmentVariable("REDEEM_URL");
		if (string.IsNullOrEmpty(address)) address = RedeemStandIn.Address;
		return address + "?app=" + Uri.EscapeDataString(appKey) + "&code=" + Uri.EscapeDataString(code ?? string.Empty);
	}
}

/// <summary>
/// The redeem stand-in: a small HTTP service on the loopback address, on a port the system picks,
/// that answers every request with {"didRedeem":false}.
/// </summary>
public static class RedeemStandIn
{
	static string address;

	public static string Address
	{
		get
		{
			if (address != null) return address;
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			address = "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/redeem";
			Task.Run(() => Serve(listener));
			return address;
		}
	}

	static async Task Serve(TcpListener listener)
	{
		byte[] body = Encoding.UTF8.GetBytes("{\"didRedeem\":false}");
		byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
		while (true)
		{
			using (TcpClient client = await listener.AcceptTcpClientAsync())
			using (NetworkStream stream = client.GetStream())
			{
				byte[] request = new byte[4096];
				await stream.ReadAsync(request, 0, request.Length);
				await stream.WriteAsync(head, 0, head.Length);
				await stream.WriteAsync(body, 0, body.Length);
			}
		}
	}
}
