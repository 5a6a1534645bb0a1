using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the start's levels on the stand-in, as the program does, and runs the score server stand-in on a free port.
static class Play
{
	static readonly int port = FreePort();
	static Process server;

	[ModuleInitializer]
	internal static void Setup()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => Server(false);
	}

	public static BallInstantiator Begin(int level, bool touch = false)
	{
		Input.mouseHeld = false;
		Input.fingers.Clear();
		Driver.quit = false;
		Game.Begin(touch);
		if (level > 0)
			Driver.Load(level);
		Driver.Frame();
		return GameObject.Find("Ball Instantiator").GetComponent<BallInstantiator>();
	}

	// Runs the commands; returns what they and the game printed.
	public static string Run(params string[] commands)
	{
		var console = Console.Out;
		var printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			foreach (var command in commands)
				printed.Write(Game.Command(command));
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	// Takes a ball out of the game's pool and holds it at (x, y), at screen pixel (400 + 50x, 300 + 50y).
	public static GameObject Ball(BallInstantiator instantiator, string tag, float x, float y)
	{
		var ball = instantiator.ballsPool.Instantiate(instantiator.balls.ballTypes[0]);
		ball.gameObject.tag = tag;
		ball.position = new Vector3(x, y, 0);
		ball.rigidbody.velocity = Vector3.zero;
		return ball.gameObject;
	}

	public static string Text(string name) => GameObject.Find(name).GetComponent<GUIText>().text;

	public static void Server(bool up)
	{
		if (!up)
		{
			server?.Kill();
			server?.WaitForExit();
			server = null;
		}
		if (!up || server != null)
			return;
		server = Process.Start(new ProcessStartInfo("dotnet", $"HighScoreServer.dll --urls http://127.0.0.1:{port} --Logging:LogLevel:Default=Warning") { WorkingDirectory = AppContext.BaseDirectory });
		for (var tries = 0; ; tries++)
			try
			{
				new TcpClient("127.0.0.1", port).Dispose();
				return;
			}
			catch (SocketException) when (tries < 100)
			{
				System.Threading.Thread.Sleep(100);
			}
	}

	static int FreePort()
	{
		var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
