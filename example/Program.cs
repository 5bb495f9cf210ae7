// The host: it does Unity's part only. It makes what the scene holds (the main camera and the
// game's start object), runs the player loop for the seconds given, quits (so the game saves)
// and prints the screen as text.
using System;
using System.Globalization;
using System.IO;
using SydaTia.Game;
using UnityEngine;

float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 30;
Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SydaTiaGame");

Host.CreateScene();
Engine.Run(seconds);
Application.Quit();
Console.Write(Engine.Render());

public static class Host
{
	/// <summary>
	/// What the game's scene holds: the main camera and the start object.
	/// </summary>
	public static void CreateScene()
	{
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = 10;
		new GameObject("GameplayMgr").AddComponent<GameplayMgr>();
	}
}
