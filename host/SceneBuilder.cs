using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, the way the Unity player loads it: one GameObject per scene
/// behaviour, serialized fields filled by reflection (the scene's instance for a scene behaviour, a
/// blank placeholder for an engine object), and explicit contents only where the code needs them.
/// Everything is built inactive, then woken in order: singletons, the other behaviours, AppInit last.
/// </summary>
public static class SceneBuilder
{
	private static readonly Assembly GAME = typeof(AppInit).Assembly;

	/// <summary>Behaviours on a popup root besides the one named after the popup (Popup.X → XPopup).</summary>
	private static readonly Dictionary<string, Type[]> POPUP_EXTRAS = new Dictionary<string, Type[]>
	{
		{ "RestoreSuccessful", new[] { typeof(RestorePopup) } },
		{ "MissionRevive", new[] { typeof(RevivePopup) } },
		{ "Revive", new[] { typeof(CountdownTimerController), typeof(RvCountdownMediator) } },
		{ "SkipLevel", new[] { typeof(CountdownTimerController), typeof(SkipLevelCountdownMediator) } },
		{ "Store", new[] { typeof(TimerLockView) } },
		{ "StarterPack", new[] { typeof(StarterPackTimerView) } },
		{ "MissionProgress", new[] { typeof(HarmlessSpreeProgressIndicator), typeof(MissionTimerView) } },
	};

	/// <summary>
	/// Behaviours placed explicitly (prefabs, pages, cells), not as scene objects; nor are the popups
	/// and their helpers (LevelSelectorPopup, which nothing opens, is left out).
	/// </summary>
	private static readonly Type[] PLACED =
	{
		typeof(Collision), typeof(AnimationCompletionNotifier), typeof(ChestOpenNotifier), typeof(Trail),
		typeof(GridLayout), typeof(TutorialController), typeof(TutorialScript), typeof(PagingScroll),
		typeof(PageIndicatorView), typeof(Mission),
	};

	/// <summary>Each skin's unlock rule (SkinUnlockController; Astronaut: MissionProgressPopup), for its locked and unlocked texts.</summary>
	private static readonly Dictionary<Skin, string> SKIN_RULES = new Dictionary<Skin, string>
	{
		{ Skin.Default, "no condition" }, { Skin.Astronaut, "the mission chest" },
		{ Skin.Ninja, "10 levels passed in a day" }, { Skin.BlueNinja, "20 levels passed in a day" }, { Skin.YellowNinja, "35 levels passed in a day" },
		{ Skin.Scream, "25 deaths" }, { Skin.ScreamNinja, "250 deaths" }, { Skin.KingScreamNinja, "2500 deaths" },
		{ Skin.SkeletMan, "5 deaths on one level" }, { Skin.SkeletNinja, "20 deaths on one level" }, { Skin.SkeltKing, "50 deaths on one level" },
		{ Skin.Santa, "1 revive" }, { Skin.Pirate, "3 revives" }, { Skin.Angel, "10 revives" }, { Skin.AngelNinja, "25 revives" }, { Skin.AngelKing, "50 revives" },
		{ Skin.PotusStick, "level 17 reached" }, { Skin.RobinHood, "level 42 reached" }, { Skin.StickyMinaj, "level 69 reached" },
		{ Skin.TurtleNinja, "level 82 reached" }, { Skin.Merlin, "level 100 reached" }, { Skin.Raindeer, "level 130 reached" }, { Skin.Gift, "level 140 reached" },
		{ Skin.Unicorn, "2 days played in a row, or 15 deaths by triangle in a session" }, { Skin.Lucifer, "3 days played in a row" },
		{ Skin.Cowboy, "20 deaths by projectile" }, { Skin.Fashionista, "4 skins played" }, { Skin.FashionNinja, "10 skins played" },
		{ Skin.DizzyDude, "50 rebounds" }, { Skin.Snowman, "20 teleports" }, { Skin.Gingerbread, "50 teleports" },
	};

	/// <summary>The buttons and toggles that the scene wires to their handlers, by the field that holds them (Type.field → handler).</summary>
	private static readonly Dictionary<string, string> WIRED = new Dictionary<string, string>
	{
		{ "PostGameRunScreen.mStartLevelButton", "OnStartLevelClicked" }, { "PostGameRunScreen.mStatisticsButton", "OnStatisticsButtonClicked" },
		{ "RevivePopup.rvButton", "OnReviveButtonClicked" }, { "RevivePopup.mCloseButton", "OnCloseButtonClicked" },
		{ "StorePopup.mRvButton", "OnRvButtonClicked" }, { "StorePopup.mNoAdsButton", "OnNoAdsClicked" }, { "ButtonPanel.mNoAdsButton", "OnNoAdsButtonClicked" },
		{ "MenuPopup.mSoundToggle", "OnSoundToggle" }, { "MenuPopup.mMusicToggle", "OnMusicToggle" }, { "MenuPopup.mVibrationToggle", "OnVibrationToggle" },
		{ "MenuPopup.mNoAdsButton", "OnNoAdsClicked" }, { "MenuPopup.mRestorePurchasesButton", "OnRestorePurchasesClicked" },
		{ "MenuPopup.mGpgsLoginButton", "OnGpgsLoginButtonClicked" }, { "MenuPopup.mGpgsLogoutButton", "OnGpgsLogoutButtonClicked" },
		{ "MenuPopup.mPrivacySettingsButton", "OnPrivacySettingsButtonClicked" }, { "MenuPopup.mPrivacyPolicyButton", "OnPrivacyPolicyButtonClicked" },
		{ "MenuPopup.mTermsOfUseButton", "OnTermsOfUseButtonClicked" },
		{ "MissionProgressPopup.mRunButton", "OnRunButtonClicked" }, { "MissionProgressPopup.mLaterButton", "OnLaterButtonClicked" },
		{ "MissionProgressPopup.mOpenChestButton", "OnOpenChestButtonClicked" }, { "MissionProgressPopup.mUseSkinButton", "OnUseSkinButtonClicked" },
		{ "MissionProgressPopup.mCloseButton", "OnCloseButtonClicked" }, { "SkinUnlockedPopup.mCloseButton", "OnCloseButtonClicked" },
		{ "StarterPackIndicator.mHolder", "OnClick" }, { "MissionIndicator.mHolder", "OnClick" },
	};

	private static readonly Dictionary<(Component, string), Selectable> smControls = new Dictionary<(Component, string), Selectable>();
	private static readonly Dictionary<Type, Component> smScene = new Dictionary<Type, Component>();
	private static readonly List<GameObject> smRoots = new List<GameObject>();
	private static Transform smWorld;
	private static Transform smWorldView;
	private static RectTransform smMiddleArea;
	private static GameObject smPrefabs;

	/// <summary>The world root: players and obstacles are made under it.</summary>
	public static Transform World { get { return smWorld; } }

	/// <summary>The scene's instance of a behaviour (the first one placed).</summary>
	public static T Get<T>() where T : Component
	{
		Component component;
		return smScene.TryGetValue(typeof(T), out component) ? (T)component : null;
	}

	/// <summary>Every instance of the type in the scene, inactive ones included.</summary>
	public static Component[] FindAll(Type type)
	{
		return smRoots.SelectMany(r => r.GetComponentsInChildren<Component>(true)).Where(type.IsInstanceOfType).ToArray();
	}

	/// <summary>The button or toggle that the scene wired to the component's handler; null when none.</summary>
	public static Selectable Control(Component component, string handler)
	{
		Selectable control;
		return smControls.TryGetValue((component, handler), out control) ? control : null;
	}

	public static void Build()
	{
		smScene.Clear();
		smControls.Clear();
		smRoots.Clear();
		smAssets.Clear();

		// Camera.main is the first camera, so the main camera is made first.
		GameObject camera = Root("Main Camera", false, true);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Root("EventSystem", false, true).AddComponent<EventSystem>();
		smWorld = Root("World", false, true).transform;
		// The views' mWorld (shifted on the title, hidden after a run) is kept apart from the entities'
		// parent: a level built from the post-game screen must find its animators, colliders and sprites.
		smWorldView = Root("WorldView", false, true).transform;
		smMiddleArea = (RectTransform)Root("MiddleArea", true, true).transform;
		smMiddleArea.anchorMin = new Vector2(0, 0.2f);
		smMiddleArea.anchorMax = new Vector2(1, 0.8f);
		smPrefabs = Root("Prefabs", false, false);

		List<Type> sceneTypes = GAME.GetTypes()
			.Where(t => IsGameType(t) && t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && !t.Name.EndsWith("Popup")
				&& !PLACED.Concat(POPUP_EXTRAS.Values.SelectMany(v => v)).Any(p => p.IsAssignableFrom(t)))
			.OrderBy(t => t == typeof(AppInit) ? 2 : IsSingleton(t) ? 0 : 1).ThenBy(t => t.Name).ToList();
		foreach (Type type in sceneTypes)
		{
			Add(Root(type.Name, true, false), type);
		}
		BuildPopups();
		BuildAssets();
		BuildContents();

		foreach (GameObject root in smRoots.ToArray())
		{
			foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (IsGameType(behaviour.GetType()))
				{
					Fill(behaviour, behaviour);
				}
			}
		}
		Wire();

		foreach (Type type in sceneTypes)
		{
			smScene[type].gameObject.SetActive(true);
		}
	}

	/// <summary>Popup roots in Popup order, each with its popup behaviour and helpers.</summary>
	private static void BuildPopups()
	{
		var popups = new GameObject[Enum.GetValues(typeof(Popup)).Cast<int>().Max() + 1];
		foreach (string name in Enum.GetNames(typeof(Popup)))
		{
			int index = (int)Enum.Parse(typeof(Popup), name);
			GameObject root = popups[index] ?? (popups[index] = Root("Popup." + name, true, false));
			Type own = GAME.GetType(name + "Popup");
			Type[] extras;
			foreach (Type type in (own != null ? new[] { own } : new Type[0]).Concat(POPUP_EXTRAS.TryGetValue(name, out extras) ? extras : new Type[0]))
			{
				Add(root, type);
			}
		}
		Set(Get<PopupManager>(), "mPopups", popups);
		// The mask behind the popups, enabled while one is open, takes the touches meant for the game.
		EventSystem.current.coveringGraphics = new Graphic[] { Set(Get<PopupManager>(), "mMask", Child(Get<PopupManager>().gameObject, "mMask").AddComponent<Image>()) };

		// The tutorial: paging scroll of one page per tutorial script, each with its own Factory and
		// LevelView, and a page indicator with one dot per page. The scroll view fills the screen; it and
		// its content have their pivots on the left edge, where the paging position counts from.
		GameObject tutorial = popups[(int)Popup.Tutorial];
		GameObject scroll = Child(tutorial, "Scroll");
		Add(scroll, typeof(PagingScroll));
		var view = (RectTransform)scroll.transform;
		view.sizeDelta = new Vector2(Screen.width, Screen.height);
		view.pivot = new Vector2(0, 0.5f);
		RectTransform content = (RectTransform)Child(scroll, "Content").transform;
		content.anchorMin = content.anchorMax = content.pivot = new Vector2(0, 0.5f);
		content.anchoredPosition = Vector2.zero;
		scroll.GetComponent<ScrollRect>().content = content;
		GameObject indicator = Child(tutorial, "PageIndicator");
		foreach (Type script in GAME.GetTypes().Where(t => t.IsSubclassOf(typeof(TutorialScript)) && !t.IsAbstract).OrderBy(t => t.Name))
		{
			GameObject page = Child(content.gameObject, script.Name);
			foreach (Type type in new[] { typeof(Factory), typeof(LevelView), script, typeof(TutorialController) })
			{
				Add(page, type);
			}
			Child(indicator, "Dot").AddComponent<Image>();
		}
		Add(indicator, typeof(PageIndicatorView));

		// The chest of the mission popup: its Open clip ends with the chest-opened event.
		GameObject chest = Child(popups[(int)Popup.MissionProgress], "Chest");
		Set(Get<MissionProgressPopup>(), "mChestAnimator", chest.AddComponent<Animator>()).AddEvent("Open", 1f, "OnChestOpened");
		chest.AddComponent<ChestOpenNotifier>();
	}

	/// <summary>Joins each button and toggle of WIRED to its handler, as the scene's persistent listeners do (a button on a plain object is added).</summary>
	private static void Wire()
	{
		foreach (KeyValuePair<string, string> pair in WIRED)
		{
			string[] names = pair.Key.Split('.');
			Type type = GAME.GetType(names[0]);
			MethodInfo handler = type.GetMethod(pair.Value);
			foreach (Component owner in FindAll(type))
			{
				object held = type.GetField(names[1], BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
				if (held is Toggle toggle)
				{
					toggle.onValueChanged.AddListener((UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityAction<bool>), owner, handler));
					smControls[(owner, pair.Value)] = toggle;
					continue;
				}
				GameObject gameObject = held as GameObject ?? ((Component)held).gameObject;
				Button button = gameObject.GetComponent<Button>() ?? gameObject.AddComponent<Button>();
				button.onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), owner, handler));
				smControls[(owner, pair.Value)] = button;
			}
		}
	}

	/// <summary>The scriptable objects: skins and clips by their enums, and the prefabs the factory instantiates.</summary>
	private static void BuildAssets()
	{
		string[] skins = Enum.GetNames(typeof(Skin));
		var skinsHolder = Asset<SkinsHolder>();
		skinsHolder.Skins = skins.Select(s => Child(smPrefabs, "Skin." + s)).ToArray();
		skinsHolder.UnlockedThumbnails = skins.Select(s => new Sprite { name = s }).ToArray();
		skinsHolder.SkinNames = skins;
		string[] rules = skins.Select(s => SKIN_RULES[SkinUtils.SkinFromSkinName(s)]).ToArray();
		skinsHolder.AchievementDescriptions = rules.Select(r => "Unlocked with " + r).ToArray();
		skinsHolder.RequiredActions = rules.Select(r => "Unlock it with " + r).ToArray();

		var prefabs = Asset<Prefabs>();
		GameObject player = Child(smPrefabs, "Player", false);
		Shape(player, false, 0.4f);
		GameObject body = Child(player, "Body", false);
		body.AddComponent<SpriteRenderer>();
		body.AddComponent<Animator>().AddEvent("Death", 1f, "OnAnimationComplete");
		body.AddComponent<AnimationCompletionNotifier>();
		Child(player, "DirtTrail", false).AddComponent<ParticleSystem>();
		Add(Child(player, "Trail", false), typeof(Trail));
		prefabs.Player = player;

		// Shapes stand on their pivot and extend one unit up (entities are scaled by the level data).
		int entityTypes = Enum.GetValues(typeof(EntityType)).Cast<int>().Max() + 1;
		GameObject[] entities = new GameObject[entityTypes], signs = new GameObject[entityTypes];
		for (int i = 0; i < entityTypes; i++)
		{
			string kind = Enum.GetName(typeof(EntityType), i);
			bool round = kind.Contains("Circle") || kind.Contains("Cannon") || kind.Contains("Projectile");
			foreach (GameObject[] prefabArray in new[] { entities, signs })
			{
				GameObject prefab = prefabArray[i] = Child(smPrefabs, (prefabArray == signs ? "WarningSign." : "Entity.") + kind, false);
				prefab.AddComponent<SpriteRenderer>();
				if (kind != "TeleportExit")
				{
					Shape(prefab, !round, 0.5f);
				}
				if (kind == "Teleport")
				{
					GameObject portal = Child(prefab, "Portal", false);
					portal.AddComponent<Animator>().AddEvent("Open", 0.5f, "OnObstacleAnimationComplete");
					portal.AddComponent<AnimationCompletionNotifier>();
				}
			}
		}
		prefabs.Entities = entities;
		prefabs.WarningSigns = signs;

		foreach (Type type in GAME.GetTypes().Where(t => IsGameType(t) && t.IsSubclassOf(typeof(ScriptableObject))))
		{
			Fill(Asset(type), null);
		}
	}

	/// <summary>Contents of scene objects that the generic filling cannot guess.</summary>
	private static void BuildContents()
	{
		var postGameRunScreen = Get<PostGameRunScreen>();
		Set(postGameRunScreen, "mPostGameRunObject", postGameRunScreen.gameObject);
		Set(Get<Factory>(), "mParentNode", smWorld);
		Set(Get<AppInit>(), "mTapAnimation", Child(Get<AppInit>().gameObject, "TapAnimation")).AddComponent<Animator>();

		GameObject holder = Get<MissionHolder>().gameObject;
		Set(Get<MissionHolder>(), "mMissions", Enum.GetNames(typeof(MissionId))
			.Select(id => (Mission)Add(Child(holder, id), GAME.GetType(id + "Mission"))).ToArray());

		// Level and skin selectors: the grid the cells go under is also the grid their layout positions.
		foreach (Component selector in new Component[] { Get<LevelSelector>(), Get<SkinSelector>() })
		{
			var grid = Child(selector.gameObject, "Grid").AddComponent<GridLayoutGroup>();
			Set(selector, "mGrid", grid);
			Set(Add(Child(selector.gameObject, "GridLayout"), typeof(GridLayout)), "mGrid", grid);
		}

		GameObject levelCell = Child(smPrefabs, "LevelCell");
		GameObject levelHolder = Child(levelCell, "Holder");
		GameObject levelButton = Child(levelHolder, "LevelButton");
		levelButton.AddComponent<Image>();
		levelButton.AddComponent<Button>();
		Child(levelHolder, "Label").AddComponent<Text>();
		Set(Get<LevelSelector>(), "mButtonCellPrefab", levelCell);

		GameObject skinCell = Child(smPrefabs, "SkinCell");
		GameObject skinButton = Child(Child(skinCell, "Holder"), "Button");
		skinButton.AddComponent<Button>();
		Child(skinButton, "Thumbnail").AddComponent<Image>();
		Child(skinCell, "Label").AddComponent<Text>();
		Set(Get<SkinSelector>(), "mButtonCellPrefab", skinCell);

		GameObject creditEntry = Child(smPrefabs, "CreditEntry");
		Child(creditEntry, "LeftText").AddComponent<Text>();
		Child(creditEntry, "RightText").AddComponent<Text>();
		Set(Get<CreditsPopup>(), "mCreditEntryPrefab", creditEntry);
	}

	/// <summary>
	/// Fills the serialized fields left empty: a game behaviour is looked up in the owner's tree, then
	/// in its parents' trees, then the scene's instance; an engine object is a blank one (components on
	/// a new child of the owner, a label under the object of the field with the same stem, as
	/// mBestLevelText under mBestLevelPanel); arrays of engine objects get placeholders.
	/// </summary>
	private static void Fill(object target, Component owner)
	{
		var holders = new Dictionary<string, GameObject>();
		for (Type type = target.GetType(); type != null && IsGameType(type); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(target) == null)
				{
					string stem = Regex.Replace(field.Name, "[A-Z][a-z0-9]*$", "");
					GameObject holder;
					object value = Make(field.FieldType, field.Name, owner,
						field.FieldType == typeof(Text) && holders.TryGetValue(stem, out holder) ? holder : owner == null ? null : owner.gameObject);
					field.SetValue(target, value);
					GameObject made = value as GameObject ?? (value is Component c && !IsGameType(c.GetType()) ? c.gameObject : null);
					if (made != null && stem.Length > 1 && !holders.ContainsKey(stem))
					{
						holders[stem] = made;
					}
				}
			}
		}
	}

	private static object Make(Type type, string name, Component owner, GameObject parent)
	{
		if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
		{
			Array array = Array.CreateInstance(type.GetElementType(), 8);
			for (int i = 0; i < array.Length; i++)
			{
				array.SetValue(Make(type.GetElementType(), name + i, owner, parent), i);
			}
			return array;
		}
		if (name == "mWorld")
		{
			return smWorldView;
		}
		if (name == "mMiddleArea")
		{
			return smMiddleArea;
		}
		if (typeof(ScriptableObject).IsAssignableFrom(type))
		{
			return Asset(type);
		}
		if (IsGameType(type))
		{
			for (Transform t = owner.transform; t != null; t = t.parent)
			{
				Component found = t.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType);
				if (found != null)
				{
					return found;
				}
			}
			Component component;
			return smScene.TryGetValue(type, out component) ? component : null;
		}
		if (type == typeof(GameObject))
		{
			return Child(parent, name);
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			GameObject child = Child(parent, name);
			return typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type);
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			var blank = (UnityEngine.Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}
		return null;
	}

	private static GameObject Root(string name, bool ui, bool active)
	{
		GameObject root = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		root.SetActive(active);
		smRoots.Add(root);
		return root;
	}

	private static GameObject Child(GameObject parent, string name, bool ui = true)
	{
		GameObject child = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	/// <summary>Adds a behaviour with the components it requires; the first one placed is the scene's.</summary>
	private static Component Add(GameObject gameObject, Type type)
	{
		foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
		{
			if (gameObject.GetComponent(required.m_Type0) == null)
			{
				gameObject.AddComponent(required.m_Type0);
			}
		}
		Component component = gameObject.AddComponent(type);
		if (!smScene.ContainsKey(type))
		{
			smScene[type] = component;
		}
		return component;
	}

	/// <summary>A "Collision" child with a trigger collider: a box of side 1 or a circle, standing on the pivot.</summary>
	private static void Shape(GameObject prefab, bool box, float radius)
	{
		GameObject collision = Child(prefab, "Collision", false);
		Collider2D collider;
		if (box)
		{
			collider = collision.AddComponent<BoxCollider2D>();
			((BoxCollider2D)collider).size = Vector2.one;
		}
		else
		{
			collider = collision.AddComponent<CircleCollider2D>();
			((CircleCollider2D)collider).radius = radius;
		}
		collider.isTrigger = true;
		collider.offset = new Vector2(0, 0.5f);
		collision.AddComponent<Collision>();
	}

	private static readonly Dictionary<Type, ScriptableObject> smAssets = new Dictionary<Type, ScriptableObject>();

	private static T Asset<T>() where T : ScriptableObject { return (T)Asset(typeof(T)); }

	private static ScriptableObject Asset(Type type)
	{
		ScriptableObject asset;
		if (!smAssets.TryGetValue(type, out asset) || !asset)
		{
			asset = smAssets[type] = (ScriptableObject)Activator.CreateInstance(type, true);
			asset.name = type.Name;
		}
		return asset;
	}

	private static T Set<T>(object target, string field, T value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		return value;
	}

	/// <summary>The game's own types (the engine and SDK stand-ins share the assembly).</summary>
	public static bool IsGameType(Type type)
	{
		return type.Assembly == GAME && (type.Namespace == null || !(type.Namespace.StartsWith("UnityEngine") || type.Namespace.StartsWith("TabTale")));
	}

	private static bool IsSingleton(Type type)
	{
		return type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Any(f => f.FieldType == type);
	}
}
