/*
 * Starts the game without Unity: builds the scene, runs frames and plays the commands read from
 * standard input, one a line:
 *   click NAME [N]   press the Nth (default first, counting from the newest object on top) active button NAME, named after its handler
 *   draw c,r c,r ... draw through board cells (column, row; 0,0 is bottom left)
 *   drag c,r         drag the current block so that its first cell lands on board cell c,r
 *   key escape       press the back key
 *   wait SECONDS     let the game run
 *   show             print the board, the blocks, the counters, Poco and the open dialogs
 *   quit
 * Options: --siteRoot URL, --server PORT (start the game server stand-in there and use it),
 * --prefs FILE, --fbUser FILE, --network on|off, --seed N.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public static class Program
	{
		const float frameTime = 1f / 30f;

		public static int Main(string[] args)
		{
			var options = new Dictionary<string, string>();
			for (int i = 0; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
			if (options.TryGetValue("server", out string port)) DBManager.siteRoot = new GameServer(int.Parse(port)).root;
			if (options.TryGetValue("siteRoot", out string siteRoot)) DBManager.siteRoot = siteRoot;
			if (options.TryGetValue("prefs", out string prefs)) PlayerPrefs.file = prefs;
			if (options.TryGetValue("fbUser", out string fbUser)) Facebook.Unity.FB.userFile = fbUser;
			if (options.TryGetValue("network", out string network) && network == "off") Application.internetReachability = NetworkReachability.NotReachable;
			if (options.TryGetValue("seed", out string seed)) UnityEngine.Random.InitState(int.Parse(seed));
			start();
			for (string line; !Application.quit && (line = Console.ReadLine()) != null; )
			{
				try { run(line.Trim()); }
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
			return 0;
		}

		/// <summary>Builds the scene and runs the first frames.</summary>
		public static void start()
		{
			Engine.onLoadScene = scene => SceneBuilder.buildGame();
			SceneBuilder.buildGame();
			wait(0.1f);
		}

		public static void wait(float seconds)
		{
			for (float t = 0; t < seconds; t += frameTime) Engine.frame(frameTime);
		}

		public static void run(string line)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			switch (words[0])
			{
				case "click": click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1); break;
				case "draw": draw(words.Skip(1).Select(cell).ToArray()); break;
				case "drag": drag(cell(words[1])); break;
				case "key": Input.pressKey(KeyCode.Escape); wait(frameTime); break;
				case "wait": wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
				case "show": Console.Write(show()); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("unknown command " + words[0]); break;
			}
		}

		static Cell cell(string text)
		{
			string[] parts = text.Split(',');
			return Board.instance.allCells[int.Parse(parts[0]), int.Parse(parts[1])];
		}

		static Vector2 centre(Component c)
		{
			float scale = 1f;
			for (Transform t = c.transform; t != null; t = t.parent) scale *= t.localScale.x;
			return ((RectTransform)c.transform).position + c.GetComponent<CircleCollider2D>().offset * scale;
		}

		static void pointer(Vector2 position, bool held)
		{
			Input.setMouse(position, held);
			wait(frameTime);
		}

		public static void click(string name, int index = 1)
		{
			Button button = Engine.objects.Where(o => o.name == name && o.activeInHierarchy).Reverse().Select(o => o.GetComponent<Button>()).Where(b => b != null).Skip(index - 1).FirstOrDefault();
			if (button == null) Console.WriteLine("no button " + name);
			else if (!button.interactable) Console.WriteLine("button " + name + " is not interactable");
			else button.onClick.Invoke();
			wait(frameTime);
		}

		public static void draw(params Cell[] cells)
		{
			for (int i = 0; i < cells.Length; i++) pointer(centre(cells[i]), true);
			pointer(centre(cells[cells.Length - 1]), false);
		}

		public static void drag(Cell target)
		{
			Transform block = Block.instance.transform;
			pointer(((RectTransform)block).position, true);
			wait(0.4f);
			Cell first = block.GetComponentsInChildren<Cell>().OrderBy(c => c.posX).ThenBy(c => c.posY).First();
			Vector2 offset = centre(first) - ((RectTransform)block).position;
			pointer(centre(target) - offset, true);
			wait(0.2f);
			pointer(centre(target) - offset, false);
		}

		public static string show()
		{
			var text = new System.Text.StringBuilder();
			GameMenu menu = GameMenu.instance;
			text.AppendLine("score " + menu.score + " best " + SecuredPlayerPrefs.GetInt("myScore") + " stars " + menu.owenedStars + " skip " + menu.skipCount + " flip " + menu.flipCount);
			text.AppendLine("board (. empty, o selected, # full; items s skip, f flip, b bomb; * star cell):");
			for (int r = Board.instance.sizeY - 1; r >= 0; r--)
			{
				for (int c = 0; c < Board.instance.sizeX; c++)
				{
					Cell cell = Board.instance.allCells[c, r];
					text.Append(" .o#"[cell.getVisual() + 1]).Append(" sfb"[cell.currentItem]).Append(cell.imageFull.getSpriteNo() == 1 ? '*' : ' ');
				}
				text.AppendLine();
			}
			text.AppendLine("block " + Block.instance.getCurrentBlockId() + " rotation " + BlockTypes.getCurrentRotation() + " next " + NextBlock.instance.currentId);
			if (menu.pocoScore != -1) text.AppendLine("poco " + menu.pocoName + " " + menu.pocoScore);
			string[] dialogs = { "HomeMenu", "PauseMenu", "GameOverDialog", "ReviveDialog", "MessageDialog", "StoreDialog", "OfferDialog", "Tutorial2", "YetiAds", "BombExplosion", "fitil" };
			foreach (GameObject dialog in dialogs.Select(GameObject.Find).Where(d => d != null))
			{
				text.AppendLine("open: " + dialog.name);
				foreach (Text label in dialog.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text))) text.AppendLine("  " + label.name + ": " + label.text);
				text.AppendLine("  buttons: " + string.Join(" ", dialog.GetComponentsInChildren<Button>().Select(b => b.name)));
			}
			return text.ToString();
		}
	}
}
