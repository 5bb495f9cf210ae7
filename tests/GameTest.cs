using System;
using System.IO;
using System.Text.Json.Nodes;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SydaTia.Tests
{
	/// <summary>
	/// Each test starts from a cleared world and its own save folder; the game starts as the
	/// example starts it, and is driven as a player would.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		private readonly string m_SaveDir = Path.Combine(Path.GetTempPath(), "sydatia-tests", Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Engine.Reset();
			Application.persistentDataPath = m_SaveDir;
		}

		public void Dispose()
		{
			Engine.Reset();
			if (Directory.Exists(m_SaveDir))
			{
				Directory.Delete(m_SaveDir, true);
			}
		}

		protected static GameData Data
		{
			get { return GameData.data; }
		}

		protected void StartGame()
		{
			Host.CreateScene();
			Engine.Step();
		}

		protected void Restart()
		{
			Application.Quit();
			Engine.Reset();
			StartGame();
		}

		/// <summary>
		/// Quits, changes the save as time away would, and starts again.
		/// </summary>
		protected void EditSave(Action<JsonNode> edit)
		{
			Application.Quit();
			Engine.Reset();
			var save = JsonNode.Parse(File.ReadAllText(DataClassHandler<GameData>.dataFilePath));
			edit(save);
			File.WriteAllText(DataClassHandler<GameData>.dataFilePath, save.ToJsonString());
			StartGame();
		}

		protected static string Now(long offset)
		{
			return (long.Parse(GameExtensions.GetTimeStamp()) + offset).ToString();
		}

		/// <summary>
		/// The UI node at a path that starts with a panel's name.
		/// </summary>
		protected static GameObject Node(string path)
		{
			var node = new UINodeFinder(path).FindNode(true);
			Assert.True(node != null, "no UI node " + path);
			return node.gameObject;
		}

		protected static bool IsOpen(string panel)
		{
			return new UINodeFinder(panel).FindNode(false) != null;
		}

		protected static void Click(string path)
		{
			Node(path).GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData());
			Engine.Run(0.5f);
		}

		protected static string Label(string path)
		{
			return Node(path).GetComponent<Text>().text;
		}

		protected static bool Interactable(string path)
		{
			return Node(path).GetComponent<Button>().interactable;
		}

		protected static GridItem Cell(int id)
		{
			return Node(id < Define.GRID_SPAWN ? "GamingPanel/m_TransGridParentSpawn/Spawn" + id : "GamingPanel/m_TransGridParentShoot/Shoot" + (id - Define.GRID_SPAWN)).GetComponent<GridItem>();
		}

		/// <summary>
		/// Drags the plane of one cell and drops it on a target (null: over nothing).
		/// </summary>
		protected static void Drag(GridItem from, GameObject target)
		{
			var eventData = new PointerEventData();
			from.OnBeginDrag(eventData);
			from.OnDrag(eventData);
			eventData.pointerEnter = target;
			from.OnEndDrag(eventData);
			Engine.Run(1);
		}

		protected static GridInfo Plane(int cell)
		{
			return Cell(cell).Info;
		}
	}
}
