/*
 * Builds in code what the Unity editor would hold: the prefabs (kept under an inactive root and
 * registered as the PrefabsCache resource) and the "Game" scene. Each object's public fields are
 * filled by name: a "...Prefab" field gets the prefab of that name, any other field the object of
 * that name in its own tree or the scene, or a new child of that name. Every public handler
 * (on...Click, ...Clicked, onTutorialReset) gets a child button of the same name. Art is blank placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	/// <summary>
	/// Static state carries over between calls. The prefabs and prefabRoot are built once and kept.
	/// named is replaced for each scene build and for each prefab's wiring, so name lookups stay
	/// within one tree.
	/// </summary>
	public static class SceneBuilder
	{
		/// <summary>
		/// Keys are the PrefabsCache field names ending in Prefab, while the objects themselves are
		/// named without that suffix.
		/// </summary>
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		/// <summary>
		/// Maps a name to the first node created with it since the map was last replaced. find
		/// falls back to it when the name is not under the root being wired.
		/// </summary>
		static Dictionary<string, GameObject> named;
		/// <summary>
		/// Inactive, so the prefab objects stay out of play. Once it is set, buildGame skips
		/// buildPrefabs on later scene loads.
		/// </summary>
		static GameObject prefabRoot;
		/// <summary>Fields that the code sets while it plays and that start empty.</summary>
		static readonly string[] setInPlay = { "selectedPoco", "validateOfferItem" };

		/// <summary>Builds the "Game" scene, the only scene of the game, and again on every scene load.</summary>
		public static void buildGame()
		{
			Engine.loading = true;
			if (prefabRoot == null) buildPrefabs();
			// A fresh map for each build, so objects from an earlier scene are never found by
			// name.
			named = new Dictionary<string, GameObject>();
			GameObject canvas = node("Canvas", null);
			node("pnBgr", canvas.transform, typeof(Image));
			GameObject board = node("Board", canvas.transform, typeof(Board));
			((RectTransform)board.transform).anchoredPosition = new Vector2(-500, -1100);
			GameObject gameMenu = node("GameMenu", canvas.transform, typeof(GameMenu));
			node("blockRect", gameMenu.transform);
			// Block's rect is set to its own transform before wire runs, and wire leaves fields
			// that are already filled.
			GameObject block = node("Block", canvas.transform, typeof(Block));
			set(block, "rect", block.transform);
			GameObject blockBase = node("blockBase", block.transform, typeof(CircleCollider2D));
			// Tag, layer and collider radius are set by hand because wire fills only public
			// fields.
			blockBase.tag = "blockBase";
			blockBase.layer = LayerMask.NameToLayer("blockLayer");
			blockBase.GetComponent<CircleCollider2D>().radius = 300;
			GameObject nextBlock = node("NextBlock", canvas.transform, typeof(NextBlock));
			set(nextBlock, "rect", nextBlock.transform);
			((RectTransform)nextBlock.transform).anchoredPosition = new Vector2(400, 466);
			nextBlock.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
			// The combo controller starts inactive. Its Animator gets an animEnd message at 1.5
			// seconds.
			node("comboController", canvas.transform, typeof(ComboController), typeof(Animator)).SetActive(false);
			events(named["comboController"], 1.5f, "animEnd");
			GameObject home = node("HomeMenu", canvas.transform, typeof(HomeMenu));
			GameObject leaderboard = node("leaderboardPanel", home.transform);
			node("leaderboardTitle", leaderboard.transform);
			// Named after the HomeMenu handler, so wire attaches that handler to this object
			// inside the panel instead of making a new button under HomeMenu.
			node("onLeaderboardCloseClicked", leaderboard.transform);
			// Made only once and with no parent, so later scene builds keep the existing IAPUtils.
			if (IAPUtils.instance == null) node("IAPUtils", null, typeof(IAPUtils));
			node("Sounds", canvas.transform, typeof(Sounds));
			// Runs after all fixed nodes exist, so fields of those names resolve to them rather
			// than to new duplicates.
			wire(canvas);
			// This object only exists once wire has filled a field of that name, so this line must
			// stay after wire.
			named["infoYetiRect"].SetActive(false);
			Engine.loading = false;
		}

		static void buildPrefabs()
		{
			prefabRoot = new GameObject("Prefabs");
			prefabRoot.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(prefabRoot);
			// The prefabs carry their own tag and layer, so every instantiated cell and bomb has
			// them.
			prefab("cellPrefab", typeof(Image), typeof(CircleCollider2D), typeof(Cell)).tag = "cell";
			prefabs["cellPrefab"].layer = LayerMask.NameToLayer("cellLayer");
			// The two CellVisual layers are named like the fields wire fills on Cell, so its name
			// lookup links them.
			foreach (string visual in new[] { "imageSelected", "imageFull" }) node(visual, prefabs["cellPrefab"].transform, typeof(CellVisual));
			prefab("bombPrefab", typeof(Image), typeof(CircleCollider2D), typeof(Bomb)).tag = "bomb";
			set(prefabs["bombPrefab"], "rect", prefabs["bombPrefab"].transform);
			set(prefabs["bombPrefab"], "cellCollider", prefabs["bombPrefab"].GetComponent<CircleCollider2D>());
			events(prefab("explosionPrefab", typeof(BombExplosion), typeof(Animator)), 0.4f, "onMaximumSpread", 0.8f, "onAnimationFinished");
			events(prefab("cellAppearPrefab", typeof(CellAppear), typeof(Animator)), 0.5f, "onAnimationFinished");
			events(prefab("cellAppear2Prefab", typeof(CellAppear), typeof(Animator)), 0.5f, "onAnimationFinished");
			prefab("fitilPrefab");
			prefab("patlatPrefab");
			prefab("starEffectPrefab");
			prefab("itemTakenPrefab", typeof(ItemTaken));
			prefab("pocoPrefab", typeof(Poco));
			prefab("leaderboardItemPrefab", typeof(LeaderboardItem));
			prefab("offerItemPrefab", typeof(OfferItem));
			// Any PrefabsCache field not built above gets a plain prefab. The field's type is
			// added to it when that type is a Component, so every cache field has an object to
			// point to.
			foreach (FieldInfo field in typeof(PrefabsCache).GetFields().Where(f => f.Name.EndsWith("Prefab")))
				if (!prefabs.ContainsKey(field.Name)) prefab(field.Name, typeof(Component).IsAssignableFrom(field.FieldType) ? new[] { field.FieldType } : new Type[0]);
			set(prefabs["itemTakenPrefab"], "rect", prefabs["itemTakenPrefab"].transform);
			// Builds the offer dialog's scroll, viewport and contentsRoot chain before wiring, so
			// name lookups find these nodes.
			node("contentsRoot", node("viewport", node("scroll", prefabs["offerDialogPrefab"].transform, typeof(ScrollRect)).transform).transform);
			foreach (GameObject p in prefabs.Values.ToList())
			{
				// Reset for each prefab, so a name resolves within that prefab's tree or to a new
				// child there, never to another prefab's object.
				named = new Dictionary<string, GameObject>();
				wire(p);
			}
			// Added after wiring, once selfText has been filled.
			prefabs["comboTextPrefab"].GetComponent<ComboText>().selfText.gameObject.AddComponent<Outline>();
			// Wired last, when every prefab exists, so each Prefab field takes the matching
			// prefab. It is registered as the PrefabsCache resource the game asks for.
			GameObject cache = prefab("PrefabsCache", typeof(PrefabsCache));
			wire(cache);
			Resources.assets["PrefabsCache"] = cache;
		}

		static GameObject prefab(string name, params Type[] types)
		{
			// Every "Prefab" in the name is removed: cellPrefab becomes the object cell, while the
			// dictionary key stays cellPrefab.
			GameObject go = node(name.Replace("Prefab", string.Empty), prefabRoot.transform, types);
			prefabs[name] = go;
			return go;
		}

		static GameObject node(string name, Transform parent, params Type[] types)
		{
			GameObject go = new GameObject(name);
			// A node gets an Image unless one of its listed types is already a Graphic, since
			// Unity allows only one Graphic per GameObject.
			if (!types.Any(t => typeof(Graphic).IsAssignableFrom(t))) go.AddComponent<Image>();
			foreach (Type type in types) go.AddComponent(type);
			// Names starting with bt or containing Button also get a Button.
			if (name.StartsWith("bt") || name.Contains("Button")) go.AddComponent<Button>();
			go.transform.SetParent(parent);
			// The first node of a name wins, and later ones with the same name are not registered.
			if (named != null && !named.ContainsKey(name)) named[name] = go;
			return go;
		}

		/// <summary>
		/// Sets the field on each behaviour of that exact object, inactive ones included but not
		/// those of its children. Behaviours without a field of that name are skipped.
		/// </summary>
		static void set(GameObject go, string field, object value)
		{
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.gameObject == go))
				b.GetType().GetField(field)?.SetValue(b, value);
		}

		/// <summary>
		/// The arguments alternate between time and message. A time must be passed as a float,
		/// because unboxing an int or double with the float cast throws.
		/// </summary>
		static void events(GameObject go, params object[] timesAndMessages)
		{
			for (int i = 0; i < timesAndMessages.Length; i += 2)
				go.GetComponent<Animator>().events.Add(new KeyValuePair<float, string>((float)timesAndMessages[i], (string)timesAndMessages[i + 1]));
		}

		/// <summary>Fills the empty public fields and adds the handler buttons of every behaviour in the tree, new children included.</summary>
		static void wire(GameObject root)
		{
			// The children are queried again on each pass because filling fields and adding
			// buttons creates new objects and components. The loop ends once every behaviour in
			// the tree has been handled exactly once.
			var done = new HashSet<MonoBehaviour>();
			for (MonoBehaviour next; (next = root.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(b => !done.Contains(b))) != null; )
			{
				done.Add(next);
				// Only null fields are filled, so values set earlier with set, and the setInPlay
				// names, stay as they are.
				foreach (FieldInfo field in next.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (field.GetValue(next) == null && !setInPlay.Contains(field.Name)) field.SetValue(next, valueFor(field.Name, field.FieldType, next.gameObject, root));
				// A handler is a public parameterless void method declared on the class itself
				// whose name matches the pattern. For example, onCloseClick and onTutorialReset
				// match, but onCloseClickDone does not.
				foreach (MethodInfo method in next.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (method.GetParameters().Length == 0 && method.ReturnType == typeof(void) && Regex.IsMatch(method.Name, "^on.*(Click(ed)?|Reset)$|Clicked$"))
					{
						// An existing object with the handler's name is reused, so a node built in
						// advance decides where the button sits. Otherwise the button becomes a
						// new child of the behaviour.
						GameObject button = find(method.Name, root) ?? node(method.Name, next.transform);
						(button.GetComponent<Button>() ?? button.AddComponent<Button>()).onClick.AddListener((Action)Delegate.CreateDelegate(typeof(Action), next, method));
					}
			}
		}

		static GameObject find(string name, GameObject root)
		{
			// The root's own tree is searched first, inactive objects included, and after that the
			// objects registered in named.
			return root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).FirstOrDefault(g => g.name == name)
				?? (named.TryGetValue(name, out GameObject go) ? go : null);
		}

		static object valueFor(string name, Type type, GameObject owner, GameObject root)
		{
			// Every string array field gets the same two placeholder entries.
			if (type == typeof(string[])) return new[] { "https://example.com/app1", "https://example.com/app2" };
			if (type.IsArray && type.GetArrayRank() == 1 && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
			{
				// Arrays of Unity objects get 5 elements for sprites and 4 for anything else. Each
				// element is filled under the field name plus its index, so a sprites field gets
				// sprites0 to sprites4.
				Array items = Array.CreateInstance(type.GetElementType(), type.GetElementType() == typeof(Sprite) ? 5 : 4);
				for (int i = 0; i < items.Length; i++) items.SetValue(valueFor(name + i, type.GetElementType(), owner, root), i);
				return items;
			}
			if (type == typeof(Sprite)) return new Sprite { name = name };
			if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(1, 1);
			// Fields of other non-Unity types stay null.
			if (!typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
			// A Prefab-named field takes the prefab only when that key exists. Otherwise the name
			// is looked up and, if it is absent, created as a child of the owner.
			GameObject go = name.EndsWith("Prefab") && prefabs.ContainsKey(name) ? prefabs[name] : find(name, root) ?? node(name, owner.transform);
			if (type == typeof(GameObject)) return go;
			// For a component type, the object's existing component is used, or one is added.
			return go.GetComponent(type) ?? go.AddComponent(type);
		}
	}
}
