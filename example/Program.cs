using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game: registers the scenes, loads the menu, and runs frames in real time while it
/// reads typed commands. PlayerPrefs are kept in the file that EXAMPLE_PREFS names
/// (playerprefs.txt by default).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		PlayerPrefs.path = Environment.GetEnvironmentVariable("EXAMPLE_PREFS") ?? "playerprefs.txt";
		Scenes.Register();
		SceneManager.LoadScene(Scenes.Menu);

		Stopwatch clock = Stopwatch.StartNew();
		double nextFrame = 0;
		Host.afterFrame = () =>
		{
			nextFrame += Host.FrameTime * 1000;
			int ahead = (int)(nextFrame - clock.Elapsed.TotalMilliseconds);
			if (ahead > 0)
				Thread.Sleep(ahead);
		};

		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Host.Wait(0.1f);
		while (true)
		{
			string line;
			if (lines.TryTake(out line))
			{
				Console.WriteLine("> " + line);
				if (!Host.Execute(line, Console.Out))
					break;
				// Input reaches the game between frames, so each command is followed by one.
				Host.Frame();
			}
			else if (lines.IsCompleted)
			{
				break;
			}
			else
			{
				Host.Frame();
			}
		}
		Engine.Quit();
	}
}
