// The start: dotnet run --project start -- LEVEL [--no-ad] [--seed N]
// Plays the Gameplay scene of LEVEL on the engine stand-in. Input lines on stdin are run one by one,
// each followed by a status line; without input lines the level runs until its summary shows.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int level = 0;
		bool adReady = true;
		for (int i = 0; i < args.Length; ++i)
		{
			if (args[i] == "--no-ad") adReady = false;
			else if (args[i] == "--seed") UnityEngine.Random.seed = int.Parse(args[++i]);
			else level = int.Parse(args[i]);
		}
		AppodealAds.Unity.Api.Appodeal.loaded = adReady;
		UnityEngine.Advertisements.Advertisement.ready = adReady;

		var lines = new List<string>();
		if (Console.IsInputRedirected)
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				if (line.Trim() != "") lines.Add(line);
		}

		Host.Setup();
		Host.StartLevel(level);

		if (lines.Count == 0)
		{
			while (Host.menuLine == null && Time.realtimeSinceStartup < 1800)
			{
				Engine.Run(10);
				Console.WriteLine(Host.Status());
				var summary = GameObject.Find("SummaryPanel");
				if (summary != null && summary.GetComponent<SummaryPanel>().GetState() == SummaryPanel.State.Shown) break;
			}
			return 0;
		}

		foreach (var line in lines)
		{
			Console.WriteLine("> " + line);
			try
			{
				Console.WriteLine(Host.Execute(line));
			}
			catch (ArgumentException e)
			{
				Console.WriteLine(e.Message);
			}
			if (Host.menuLine != null) break;
		}
		return 0;
	}
}
