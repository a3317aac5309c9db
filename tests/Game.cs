/*
 * Starts the game for a test as the start program does, on a fresh prefs file and with every
 * static of the game, the engine stand-in and the start back at its first value, as after a new
 * launch of the program. One game-server stand-in serves all tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	public static readonly GameServer server = new GameServer(18089);
	static List<KeyValuePair<FieldInfo, object>> firstValues;

	/// <summary>Launches the program on a new prefs file, or on the given one to play on after a restart.</summary>
	public static void start(string prefs = null, bool network = true, bool tutorialDone = true)
	{
		relaunch();
		PlayerPrefs.file = prefs ?? Path.Combine(Path.GetTempPath(), "poco-test-" + Guid.NewGuid() + ".txt");
		DBManager.siteRoot = server.root;
		if (!network) Application.internetReachability = NetworkReachability.NotReachable;
		if (prefs == null) SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString();
		if (tutorialDone && prefs == null)
		{
			SecuredPlayerPrefs.SetInt("playerPrefsVersion", Common.playerPrefsVersion);
			SecuredPlayerPrefs.SetInt("tutorialSection", -1);
		}
		UnityEngine.Random.InitState(7);
		Program.start();
	}

	/// <summary>Launches on a new prefs file and presses Start.</summary>
	public static void newGame(bool network = true)
	{
		start(null, network);
		pressStart();
	}

	/// <summary>Presses Start on the home menu; the new board's random items and stars are taken off.</summary>
	public static void pressStart()
	{
		Program.click("onStartClicked");
		Program.wait(1);
		foreach (Cell cell in Board.instance.allCells) cell.setItemType(0);
	}

	static void relaunch()
	{
		var fields = new[] { typeof(Board), typeof(GameObject), typeof(Program) }.SelectMany(a => a.Assembly.GetTypes())
			.Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral);
		if (firstValues == null) firstValues = fields.Where(f => !f.IsInitOnly).Select(f => new KeyValuePair<FieldInfo, object>(f, copy(f.GetValue(null)))).ToList();
		foreach (FieldInfo field in fields.Where(f => f.IsInitOnly))
			if (field.GetValue(null) is IEnumerable && field.FieldType.GetMethod("Clear", Type.EmptyTypes) is MethodInfo clear) clear.Invoke(field.GetValue(null), null);
		foreach (var first in firstValues) first.Key.SetValue(null, copy(first.Value));
	}

	static object copy(object value) { return value is Array array ? array.Clone() : value; }

	/// <summary>The board cells of the current block's shape with the first at column c, row r.</summary>
	public static Cell[] shape(int c, int r)
	{
		var cells = new List<Vector2> { new Vector2(c, r) };
		Vector2 p = new Vector2(c + BlockTypes.startPosX, r + BlockTypes.startPosY);
		for (int i = 1; i < BlockTypes.blockMethod.Length; i++) cells.Add(p += BlockTypes.blockMethod[i]);
		return cells.Select(v => Board.instance.allCells[(int)v.x, (int)v.y]).ToArray();
	}

	/// <summary>The cells where the current block fits first, scanning from the bottom left.</summary>
	public static Cell[] fit()
	{
		for (int c = 0; c < 8; c++)
			for (int r = 0; r < 8; r++)
			{
				Cell[] cells;
				try { cells = shape(c, r); }
				catch (IndexOutOfRangeException) { continue; }
				if (cells.All(x => x.getVisual() == CommonCellStateIds.empty) && cells.Distinct().Count() == cells.Length && cells.All(x => x.posX > c || x.posX == c && x.posY >= r))
					return cells;
			}
		throw new InvalidOperationException("the block fits nowhere");
	}

	/// <summary>Draws the cells and lets the lines settle.</summary>
	public static Cell[] draw(Cell[] cells)
	{
		Program.draw(cells);
		Program.wait(2);
		return cells;
	}

	public static void fill(Cell cell) { cell.setVisual(CommonCellStateIds.full, true, false); }

	/// <summary>Sets the Facebook user that the server calls send, without the sign-in.</summary>
	public static void signIn(string fbid, string firstName, string lastName)
	{
		FBUtils.instance.fbid = fbid;
		FBUtils.instance.firstnameFB = firstName;
		FBUtils.instance.lastnameFB = lastName;
	}

	public static bool isOpen(string name) { return GameObject.Find(name) != null; }
}
