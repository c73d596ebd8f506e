// Blank placeholders for the engine assets that the scripts load: the scenes MainScene and GameScene,
// the UI prefabs under Prefabs/UI, the rooms under Prefabs/Rooms and Prefabs/RoomsX, blank audio clips
// and sprites. Each holds only the named children, components and inspector values that the scripts
// look up (and the inspector's button wiring); there is no art, sound or scene file.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the prop and language lists that the builders below share, then registers each scene and
/// prefab as a factory, and builds each one on demand out of named children, components and
/// inspector values.
/// </summary>
public static class Placeholders
{
	/// <summary>
	/// Each id names a 1x1 blank sprite under Sprites/UI and, in PopupHero, one grid entry;
	/// Props.Blood gets a sprite but is left out of that grid.
	/// </summary>
	public static readonly string[] Props = { "Props.Torch", "Props.Key", "Props.Blood", "Props.Life", "Props.Map", "Props.Reel", "Props.DoubleJump", "Props.Teleport", "Props.Crystal" };
	/// <summary>
	/// Each constant becomes the name of one Toggle in PopupLanguage, so this order is the order of
	/// the toggles under its ToggleGroup.
	/// </summary>
	public static readonly string[] Languages =
	{
		YUtil.LANGUAGE_CHINESE, YUtil.LANGUAGE_CHINESE_TRADITIONAL, YUtil.LANGUAGE_ENGLISH, YUtil.LANGUAGE_FRENCH, YUtil.LANGUAGE_GERMAN, YUtil.LANGUAGE_INDONESIAN,
		YUtil.LANGUAGE_ITALIAN, YUtil.LANGUAGE_JAPANESE, YUtil.LANGUAGE_KOREAN, YUtil.LANGUAGE_PORTUGUESE, YUtil.LANGUAGE_RUSSIAN, YUtil.LANGUAGE_SPANISH,
	};

	/// <summary>Registers every scene and asset with the stand-in engine.</summary>
	public static void Register()
	{
		// GetValue needs an instance for any instance field; every public string field of AudioVar
		// is taken as a clip name and gets a blank clip of 44100 samples at 44100 Hz, one channel,
		// so one second long.
		var names = new AudioVar();
		foreach (var f in typeof(AudioVar).GetFields().Where(f => f.FieldType == typeof(string)))
		{
			// The clip name is a local of this iteration, so each factory lambda keeps its own
			// name instead of the loop's last one.
			string clip = (string)f.GetValue(names);
			Host.RegisterAsset("Audio/" + clip, () => AudioClip.Create(clip, 44100, 1, 44100, false));
		}
		foreach (var prop in Props) Host.RegisterAsset("Sprites/UI/" + prop, () => Sprite.Blank(prop, 1, 1));

		// Scenes are registered as builder methods; the driver then opens MainScene by name.
		Host.RegisterScene("MainScene", MainScene);
		Host.RegisterScene("GameScene", GameScene);
		Host.RegisterAsset("Prefabs/UI/start", Start);
		Host.RegisterAsset("Prefabs/UI/PopupPause", PopupPause);
		Host.RegisterAsset("Prefabs/UI/PopupOption", PopupOption);
		// Popups whose scripts only look up buttons are built inline from Popup<T> and their
		// button paths.
		Host.RegisterAsset("Prefabs/UI/PopupCredits", () => Popup<PopupCredits>("closeBtn"));
		Host.RegisterAsset("Prefabs/UI/PopupCreditsAni", PopupCreditsAni);
		Host.RegisterAsset("Prefabs/UI/PopupPicture", PopupPicture);
		Host.RegisterAsset("Prefabs/UI/PopupPictureShare", PopupPictureShare);
		Host.RegisterAsset("Prefabs/UI/PopupHero", PopupHero);
		Host.RegisterAsset("Prefabs/UI/PopupBuyProp", PopupBuyProp);
		Host.RegisterAsset("Prefabs/UI/PopupRelive", PopupRelive);
		// A path with a slash, such as popup/Button_home, first makes a bare popup node through
		// Child and puts the button under it.
		Host.RegisterAsset("Prefabs/UI/PopupGameOver", () => Popup<PopupGameOver>("popup/Button_loadData", "popup/Button_home"));
		Host.RegisterAsset("Prefabs/UI/PopupGetSkill", PopupGetSkill);
		Host.RegisterAsset("Prefabs/UI/PopupLanguage", PopupLanguage);
		// Toast plays state popMsg for 2 seconds, Toast_long plays popMsg_long2 for 0.5 seconds;
		// Message also sets popMsg_long2 to the same length in both.
		Host.RegisterAsset("Prefabs/UI/Toast", () => Message("Toast", "popMsg", 2f));
		Host.RegisterAsset("Prefabs/UI/Toast_long", () => Message("Toast_long", "popMsg_long2", 0.5f));
		Host.RegisterAsset("Prefabs/UI/loading_small", () => { var g = new GameObject("loading_small"); Make<Image>(g.transform, "Image"); return g; });
		Host.RegisterAsset("Prefabs/UI/TipsGetProp", TipsGetProp);

		// Rooms 1 to 5 in a row, the mural room 81 left of room 1, and room 1002, the mirror of room 2.
		Host.RegisterAsset("Prefabs/Rooms/room1", () => Room(1, 0, new[] { 2, 81 }, StartRoom));
		// Room arguments are id, posX, the linked room ids, the filler for its contents and,
		// optionally, its width in screens.
		Host.RegisterAsset("Prefabs/Rooms/room2", () => Room(2, 1, new[] { 1, 3 }, GuideRoom));
		Host.RegisterAsset("Prefabs/Rooms/room3", () => Room(3, 2, new[] { 2, 4 }, ChestRoom));
		Host.RegisterAsset("Prefabs/Rooms/room4", () => Room(4, 3, new[] { 3, 5 }, TrapRoom));
		// Room 5 is two screens wide and links only back to room 4, so its second link stays 0.
		Host.RegisterAsset("Prefabs/Rooms/room5", () => Room(5, 4, new[] { 4 }, DoorRoom, 2));
		// The mural room sits at posX -1, one place before room 1 at 0.
		Host.RegisterAsset("Prefabs/Rooms/room81", () => Room(81, -1, new[] { 1 }, MuralRoom));
		// Room 1002 copies room 2's posX and links but gets no filler, so it holds only the floor
		// and the torch.
		Host.RegisterAsset("Prefabs/RoomsX/room1002", () => Room(1002, 1, new[] { 1, 3 }, null));
	}

	/// <summary>A child at a path under parent (missing steps are made), holding the given components.</summary>
	public static GameObject Child(Transform parent, string path, params Type[] components)
	{
		// Walks the path one name at a time, reusing a child that exists and making one that
		// doesn't; with parent null the first name becomes a new root object.
		Transform t = parent;
		var parts = path.Split('/');
		for (int i = 0; i < parts.Length; i++)
		{
			var next = t?.Find(parts[i]);
			if (next == null)
			{
				// Only the last step gets the requested components; steps made along the way are
				// bare, and a last step that already exists is returned without adding any.
				var g = new GameObject(parts[i], i == parts.Length - 1 ? components : new Type[0]);
				// SetParent with false keeps the new object's local values, so it sits at the
				// parent's origin.
				if (t != null) g.transform.SetParent(t, false);
				next = g.transform;
			}
			t = next;
		}
		return t.gameObject;
	}

	/// <summary>
	/// Adds T to the object at the end of the path and returns that component.
	/// </summary>
	public static T Make<T>(Transform parent, string path) where T : Component => Child(parent, path, typeof(T)).GetComponent<T>();
	/// <summary>
	/// Every button gets an Image as well as a Button, so callers can tint it through
	/// GetComponent&lt;Image&gt;.
	/// </summary>
	static Button Btn(Transform parent, string path) => Child(parent, path, typeof(Image), typeof(Button)).GetComponent<Button>();
	/// <summary>A button with a label, its click wired to the method the inspector names.</summary>
	static Text Labelled(Transform parent, string path, UnityEngine.Events.UnityAction onClick)
	{
		// The click goes straight to the given method, and the label Text under the button is
		// returned so the caller can store it in the script's field.
		var button = Btn(parent, path);
		button.onClick.AddListener(onClick);
		return Make<Text>(button.transform, "Text");
	}

	/// <summary>
	/// Deactivates and returns the object so it can be stored in a field in one step.
	/// </summary>
	static GameObject Off(GameObject g) { g.SetActive(false); return g; }
	/// <summary>
	/// Sets the local position with z = 0 and returns the transform.
	/// </summary>
	static Transform At(GameObject g, float x, float y) { g.transform.localPosition = new Vector3(x, y); return g.transform; }

	/// <summary>
	/// The popup root is named after the script type, for example PopupMap, and each button path is
	/// made with Btn under it.
	/// </summary>
	static GameObject Popup<T>(params string[] buttons) where T : Component
	{
		var g = new GameObject(typeof(T).Name, typeof(T));
		foreach (var b in buttons) Btn(g.transform, b);
		return g;
	}

	/// <summary>
	/// Every scene's UI goes under CanvasNode/UICanvas, which carries the Canvas.
	/// </summary>
	static void Canvas(out Transform ui)
	{
		var node = new GameObject("CanvasNode");
		ui = Child(node.transform, "UICanvas", typeof(Canvas)).transform;
	}

	static void MainScene()
	{
		Canvas(out var ui);
		var start = Btn(ui, "Button_start").transform;
		Make<Text>(start, "Text");
		Make<Text>(start, "text_archive");
		Make<Text>(Btn(ui, "btn_language").transform, "Text");
		Btn(ui, "btn_archive");
		Make<Text>(Btn(ui, "btn_games").transform, "Text");
		// The image is black with alpha 0, so it starts fully transparent.
		Make<Image>(ui, "image").color = new Color(0, 0, 0, 0);

		// QuitGamePage fields are filled in directly; its content starts hidden, and the yes and
		// no clicks go to ClickYesBtn and ClickNoBtn.
		var quit = Make<QuitGamePage>(ui, "QuitGamePage");
		quit._content = Off(Child(quit.transform, "content"));
		quit._descript = Make<Text>(quit._content.transform, "descript");
		quit._yes = Labelled(quit._content.transform, "yes", quit.ClickYesBtn);
		quit._no = Labelled(quit._content.transform, "no", quit.ClickNoBtn);

		// Both permission tips start hidden; next, exit and settings are wired to ClickNext,
		// ClickExit and ClickSettings.
		var perm = Make<PermissionUI>(ui, "PermissionUI");
		perm._tipsOne = Off(Child(perm.transform, "tipsOne"));
		perm._tipsTwo = Off(Child(perm.transform, "tipsTwo"));
		perm._tipsOneDesc = Make<Text>(perm._tipsOne.transform, "desc");
		perm._tipsOnenextBtnLab = Labelled(perm._tipsOne.transform, "nextBtn", perm.ClickNext);
		perm._tipsTwoTitle = Make<Text>(perm._tipsTwo.transform, "title");
		perm._tipsTwoDesc = Make<Text>(perm._tipsTwo.transform, "desc");
		perm._tipsTwoExitLab = Labelled(perm._tipsTwo.transform, "exitBtn", perm.ClickExit);
		perm._tipsTwoSettings = Labelled(perm._tipsTwo.transform, "settingsBtn", perm.ClickSettings);

		var scene = new GameObject("scene");
		Child(scene.transform, "logo_cn");
		Child(scene.transform, "logo_en");
		Child(scene.transform, "logo_cn2");

		// Each manager is a root object carrying only its script.
		new GameObject("MainUI", typeof(MainUI));
		new GameObject("AudioCtrl", typeof(AudioCtrl));
		new GameObject("AudioVar", typeof(AudioVar));
		new GameObject("UmengManager", typeof(UmengManager));
		// JalranoPoint gets the AudioSource on its own object and two clips loaded by the Audio/
		// names that Register enters from AudioVar's fields.
		var point = new GameObject("JalranoPoint", typeof(JalranoPoint), typeof(AudioSource)).GetComponent<JalranoPoint>();
		point._audioSource = point.GetComponent<AudioSource>();
		point._bgm1 = Resources.Load<AudioClip>("Audio/roomBg1");
		point._bgm2 = Resources.Load<AudioClip>("Audio/roomBg2");
	}

	static void GameScene()
	{
		Canvas(out var ui);
		var game = Child(ui, "game").transform;
		Btn(game, "Button_stop");
		Make<Image>(Btn(game, "Button_map").transform, "Image");
		Make<Text>(game, "fire/Text");
		// The HP display holds one item of 40 by 40 with an Image.
		var hp = Child(game, "hp", typeof(ShowHPItem)).transform;
		var item = Child(hp, "item", typeof(RectTransform), typeof(Image));
		((RectTransform)item.transform).rect = new Rect(0, 0, 40, 40);
		Make<Image>(ui, "image");

		// Left and right buttons are white at alpha 0.5 with their own highlighted and pressed
		// sprites.
		var control = Child(ui, "controlBtnPanel", typeof(HeroControl));
		var left = Btn(control.transform, "LeftBtn");
		left.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
		left.spriteState = new SpriteState { highlightedSprite = Sprite.Blank("btn_left", 1, 1), pressedSprite = Sprite.Blank("btn_left_pressed", 1, 1) };
		var right = Btn(control.transform, "RightBtn");
		right.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
		right.spriteState = new SpriteState { highlightedSprite = Sprite.Blank("btn_right", 1, 1), pressedSprite = Sprite.Blank("btn_right_pressed", 1, 1) };
		var jump = Btn(control.transform, "JumpBtn");
		jump.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
		// Jump uses an EventTrigger instead of onClick so HeroControl gets a separate call on
		// press and on release.
		var jumpTrigger = jump.gameObject.AddComponent<EventTrigger>();
		var heroControl = control.GetComponent<HeroControl>();
		Entry(jumpTrigger, EventTriggerType.PointerDown, heroControl.JumpBtnDown);
		Entry(jumpTrigger, EventTriggerType.PointerUp, heroControl.JumpBtnUp);

		// The debug panel has hideOtherBtn plus nine labelled buttons under otherBtnPanel, and the
		// log and fps texts each carry their Text and display script.
		ui.gameObject.AddComponent<DebugBtn>();
		var debug = Child(ui, "debug").transform;
		Btn(debug, "debugBtnPanel/hideOtherBtn");
		foreach (var b in new[] { "showLogBtn", "showControlBtn", "scaleDecreaselBtn", "scaleIncreaselBtn", "scaleTo1", "invincibleBtn", "jumpNoLimit", "moveBtn", "deleteRoomInfoBtn" })
		{
			Make<Text>(Btn(debug, "debugBtnPanel/otherBtnPanel/" + b).transform, "Text");
		}
		Child(debug, "logText", typeof(Text), typeof(ShowLog_OnText));
		Child(debug, "fpsText", typeof(Text), typeof(ShowFPS_OnText));

		// The map popup is built hidden, put under the canvas with its local values kept, and its
		// PopupMap script is handed to JalranoPopupMap.
		var map = Off(PopupMap());
		map.transform.SetParent(ui, false);
		new GameObject("JalranoMapPoint", typeof(JalranoPopupMap)).GetComponent<JalranoPopupMap>()._popupMap = map.GetComponent<PopupMap>();
		ui.gameObject.AddComponent<GameUI>();

		// The camera sits at z = -10, in front of the scene at z = 0.
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraFollow), typeof(CameraAdapt));
		camera.transform.position = new Vector3(0, 0, -10);
		Child(camera.transform, "red_corner_top");
		Child(camera.transform, "start_logo/particle_logo");
		// Both logo animators get a 3-second logo state; the loop below then starts logo on every
		// Animator under the camera, inactive ones included.
		Child(camera.transform, "start_logo/logo_cn", typeof(Animator)).GetComponent<Animator>().lengths["logo"] = 3;
		Child(camera.transform, "start_logo/logo_en", typeof(Animator)).GetComponent<Animator>().lengths["logo"] = 3;
		foreach (var a in camera.GetComponentsInChildren<Animator>(true)) a.state = "logo";
		Child(camera.transform, "transfer");

		new GameObject("Game", typeof(Game));

		// The hero is tagged Player and has a 0.5 by 1 capsule centred on it.
		var hero = new GameObject("Hero", typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody2D), typeof(CapsuleCollider2D), typeof(Hero));
		hero.tag = "Player";
		hero.GetComponent<CapsuleCollider2D>().size = new Vector2(0.5f, 1f);
		// At y = -0.5 the ground check sits on the bottom edge of that capsule, half of its height
		// of 1 below the centre.
		At(Child(hero.transform, "groundCheck"), 0, -0.5f);
		// The black overlay is alpha 0.85, so it lets a little of the scene through.
		Make<SpriteRenderer>(hero.transform, "room_black/black").color = new Color(0, 0, 0, 0.85f);
		Child(hero.transform, "hero_blood");
		Child(hero.transform, "hero_fire");
		Child(hero.transform, "hero_light");
		Make<SpriteRenderer>(hero.transform, "js_huoba");
	}

	/// <summary>
	/// Wraps a parameterless action as a trigger entry for one event type; the event data is
	/// ignored.
	/// </summary>
	static void Entry(EventTrigger trigger, EventTriggerType type, Action action)
	{
		var entry = new EventTrigger.Entry { eventID = type };
		entry.callback.AddListener(data => action());
		trigger.triggers.Add(entry);
	}

	/// <summary>
	/// Map rooms 1 to mapCount are placed 10 apart along x (room 3 at x = 30), each with three
	/// images; rooms whose number is in pictureRoomId also get a Destination and a mural icon.
	/// </summary>
	static GameObject PopupMap()
	{
		var g = Popup<PopupMap>("closeBtn", "bbsBtn");
		Child(g.transform, "teleport_obj/adjust/bg", typeof(Animator));
		Make<Image>(g.transform, "teleport_obj/adjust/bg/btn_teleport");
		for (int i = 1; i <= global::PopupMap.mapCount; i++)
		{
			var room = Child(g.transform, "map/room" + i).transform;
			At(room.gameObject, 10 * i, 0);
			foreach (var image in new[] { "image", "image (1)", "image (2)" }) Make<Image>(room, image);
			if (Array.IndexOf(global::PopupMap.pictureRoomId, i) != -1)
			{
				Child(room, "Destination");
				Make<Image>(room, "icon_bihua/Image");
			}
		}
		Make<Text>(g.transform, "textProgress");
		// Each counter, such as torch_num, gets a Text child for its count.
		foreach (var n in new[] { "teleport_num", "torch_num", "key_num", "crystal_num" }) Make<Text>(g.transform, n + "/Text");
		return g;
	}

	static GameObject Start()
	{
		var g = new GameObject("start", typeof(StartUI));
		Make<Text>(g.transform, "Text");
		Make<Image>(g.transform, "Image");
		Btn(g.transform, "Button_map");
		Make<Animator>(g.transform, "control1");
		Make<Animator>(g.transform, "control2");
		return g;
	}

	static GameObject PopupPause() =>
		Popup<PopupPause>("Button_home", "Button_resume", "Button_hero", "Button_pictures", "Button_option", "Button_delete");

	/// <summary>
	/// Sound and music each get a Toggle plus a Text label on the same node, found again through
	/// the path just made; the other seven options are plain images.
	/// </summary>
	static GameObject PopupOption()
	{
		var g = Popup<PopupOption>("closeBtn");
		foreach (var b in new[] { "left/btn_sfx", "left/btn_music" })
		{
			Make<Toggle>(Child(g.transform, b).transform, "Toggle");
			Make<Text>(g.transform.Find(b), "Text");
		}
		foreach (var b in new[] { "left/btn_ctrl", "left/btn_gc", "right/btn_share", "right/btn_rate", "right/btn_credits", "right/btn_weibo", "right/btn_fb" }) Make<Image>(g.transform, b);
		return g;
	}

	/// <summary>
	/// The credits animation stays in state credits for 20 seconds.
	/// </summary>
	static GameObject PopupCreditsAni()
	{
		var g = new GameObject("PopupCreditsAni", typeof(PopupEndNames), typeof(Animator));
		var anim = g.GetComponent<Animator>();
		anim.state = "credits";
		anim.lengths["credits"] = 20;
		return g;
	}

	/// <summary>
	/// One bihua entry per picture room, numbered from 1, each with a Btn image under it.
	/// </summary>
	static GameObject PopupPicture()
	{
		var g = Popup<PopupPicture>("closeBtn");
		for (int i = 1; i <= global::PopupMap.pictureRoomId.Length; i++)
		{
			var item = Child(g.transform, "Scroll View/Viewport/Content/bihua" + i, typeof(Image)).transform;
			Make<Image>(item, "Btn");
		}
		Make<Text>(g.transform, "textProgress");
		return g;
	}

	/// <summary>
	/// Everything but the root sits under image, which carries the Animator.
	/// </summary>
	static GameObject PopupPictureShare()
	{
		var g = new GameObject("PopupPictureShare", typeof(PopupPictureShare));
		var image = Child(g.transform, "image", typeof(Animator)).transform;
		Btn(image, "closeBtn");
		for (int i = 1; i <= global::PopupMap.pictureRoomId.Length; i++) Make<Image>(image, "bihua" + i);
		Make<Text>(image, "Text_info");
		Make<Image>(image, "Button_share");
		Make<Image>(image, "Button_rate");
		return g;
	}

	/// <summary>
	/// The three buyable props each get a priced buy button and a _Video button; the left grid gets
	/// one ShowPropItem for every prop except Props.Blood, eight in all.
	/// </summary>
	static GameObject PopupHero()
	{
		var g = Popup<PopupHero>("closeBtn");
		foreach (var b in new[] { "Props.Torch", "Props.Life", "Props.Reel" })
		{
			var buy = Btn(g.transform, "right/" + b).transform;
			Make<Text>(buy, "price");
			Make<Text>(buy, "num");
			Make<Text>(Btn(g.transform, "right/" + b + "_Video").transform, "num");
		}
		foreach (var prop in Props.Where(p => p != "Props.Blood")) PropItem(Child(g.transform, "left/Grid/" + prop, typeof(ShowPropItem)).transform);
		return g;
	}

	/// <summary>
	/// Fills one grid entry: its pop texts, count text and icon.
	/// </summary>
	static void PropItem(Transform item)
	{
		Make<Text>(item, "pop/Text_get");
		Make<Text>(item, "pop/Text_info");
		Make<Text>(item, "text");
		Make<Image>(item, "icon");
	}

	static GameObject PopupBuyProp()
	{
		var g = Popup<PopupBuyProp>("popup/Button_cancel", "popup/Button_video");
		Make<Image>(g.transform, "popup/image");
		var buy = Btn(g.transform, "popup/Button_Buy").transform;
		Make<Image>(buy, "icon");
		Make<Text>(buy, "price");
		Make<Text>(buy, "num");
		Make<Text>(g.transform, "popup/Text_info");
		return g;
	}

	static GameObject PopupRelive()
	{
		var g = Popup<PopupRelive>("popup/Button_cancel", "popup/Button_blood", "popup/Button_video");
		var buy = Btn(g.transform, "popup/Button_blood_buy").transform;
		Make<Text>(buy, "price");
		Make<Text>(buy, "num");
		Make<Text>(g.transform, "popup/icon_blood/Text");
		return g;
	}

	/// <summary>
	/// Both skill nodes are present, so the popup can show either one.
	/// </summary>
	static GameObject PopupGetSkill()
	{
		var g = Popup<PopupGetSkill>("popup/Button_cancel");
		Make<Image>(g.transform, "popup/image");
		Make<Text>(g.transform, "popup/Text_get");
		Make<Text>(g.transform, "popup/Text_info");
		Child(g.transform, "popup/Props.DoubleJump");
		Child(g.transform, "popup/Props.Teleport");
		return g;
	}

	/// <summary>
	/// Each language toggle joins the same ToggleGroup.
	/// </summary>
	static GameObject PopupLanguage()
	{
		var g = Popup<PopupLanguage>("closeBtn", "btn_ok");
		var group = Make<ToggleGroup>(g.transform, "ToggleGroup");
		foreach (var language in Languages) Make<Toggle>(group.transform, language).group = group;
		return g;
	}

	/// <summary>
	/// Sets both the given state's length and popMsg_long2's; for Toast that gives popMsg = 2 and
	/// popMsg_long2 = 2, for Toast_long only popMsg_long2 = 0.5.
	/// </summary>
	static GameObject Message(string name, string state, float length)
	{
		var g = new GameObject(name, typeof(Animator));
		var anim = g.GetComponent<Animator>();
		anim.state = state;
		anim.lengths[state] = length;
		anim.lengths["popMsg_long2"] = length;
		Make<Text>(g.transform, "text");
		return g;
	}

	static GameObject TipsGetProp()
	{
		var g = new GameObject("TipsGetProp");
		Make<Image>(g.transform, "popup/image");
		Make<Text>(g.transform, "popup/Text_get");
		Make<Text>(g.transform, "popup/Text_info");
		return g;
	}

	// ---- rooms: one screen (11.36 x 6.4) each, a floor on the Ground layer, a torch, and what each room holds ----

	static GameObject Room(int id, int posX, int[] links, Action<Transform> fill, int cells = 1)
	{
		// A missing link becomes 0 through ElementAtOrDefault, as in room 5 with links {4}.
		var g = new GameObject("room" + id, typeof(Room));
		var room = g.GetComponent<Room>();
		room.posX = posX;
		room.linkRoom1 = links.ElementAtOrDefault(0);
		room.linkRoom2 = links.ElementAtOrDefault(1);
		// For cells = 2 the background and floor are two screens wide and shifted right by half a
		// screen, so they cover the first screen and the one after it.
		float width = global::Room.SCENE_WIDTH * cells;
		At(Make<SpriteRenderer>(g.transform, "bg_img").gameObject, (cells - 1) * global::Room.SCENE_WIDTH / 2, 0);
		// The background sprite is sized width by SCENE_HEIGHT.
		g.transform.Find("bg_img").GetComponent<SpriteRenderer>().sprite = Sprite.Blank("bg", width, global::Room.SCENE_HEIGHT);
		// The floor is 0.4 thick at y = -3, so its top is at -2.8, where the traps and chests
		// stand.
		Solid(g.transform, "ground", (cells - 1) * global::Room.SCENE_WIDTH / 2, -3f, width, 0.4f);
		// The torch stands at x = 4.2 in room 1 and at 2.5 in every other room.
		Torch(g.transform, id == 1 ? 4.2f : 2.5f);
		fill?.Invoke(g.transform);
		return g;
	}

	/// <summary>
	/// The layer is looked up by name and defaults to Ground; doors pass Default and the moving
	/// platform PlatformMove.
	/// </summary>
	static GameObject Solid(Transform room, string name, float x, float y, float w, float h, string layer = "Ground")
	{
		var g = Child(room, name, typeof(BoxCollider2D));
		g.layer = LayerMask.NameToLayer(layer);
		g.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
		At(g, x, y);
		return g;
	}

	/// <summary>
	/// The BoxCollider2D is added after the given components and made a trigger.
	/// </summary>
	static GameObject Trigger(Transform room, string name, float x, float y, float w, float h, params Type[] components)
	{
		var g = Child(room, name, components.Append(typeof(BoxCollider2D)).ToArray());
		var box = g.GetComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(w, h);
		At(g, x, y);
		return g;
	}

	/// <summary>
	/// Each progress bar is a ProgressBar node with a progress child.
	/// </summary>
	static void Bar(Transform owner) => Child(Child(owner, "progressBar", typeof(ProgressBar)).transform, "progress");

	static void Torch(Transform room, float x)
	{
		// The 0.6 by 2 torch trigger at y = -1.6 spans -2.6 to -0.6, standing on the floor.
		var torch = Trigger(room, "torch", x, -1.6f, 0.6f, 2f, typeof(Torch)).transform;
		Bar(torch);
		Child(torch, "torch_fire");
		Child(torch, "torch_light");
	}

	/// <summary>
	/// The start point is at x = -4 and the end point half a unit further left, both at y = -2.2.
	/// </summary>
	static void StartRoom(Transform room)
	{
		room.gameObject.AddComponent<StartRoom>();
		At(Child(room, "startPoint"), -4, -2.2f);
		At(Child(room, "endPoint"), -4.5f, -2.2f);
		Child(room, "black", typeof(Animator));
	}

	static void GuideRoom(Transform room)
	{
		room.gameObject.AddComponent<StartGuide>();
		float[] xs = { -4, -2.5f, -1.5f, -0.5f, 0.5f, 1.5f };
		string[] points = { "point0", "point1", "point1_1", "point2", "point2_1", "point3" };
		// Names and x values are paired by index, so both arrays must keep six entries.
		for (int i = 0; i < points.Length; i++) At(Child(room, points[i]), xs[i], -2.2f);
	}

	static void ChestRoom(Transform room)
	{
		Chest(room, "chest_key", -3, "Props.Key");
		// The map chest lists rooms 9 and 10 in mapRooms.
		Chest(room, "chest_map", -1, "Props.Map").mapRooms.AddRange(new[] { 9, 10 });
		Chest(room, "chest_skill", 1, "Props.DoubleJump");
		// The door is solid on the Default layer and animated by its own Animator and Door.
		var door = Solid(room, "door", 4.5f, -1.3f, 0.5f, 3f, "Default");
		door.AddComponent<Animator>();
		door.AddComponent<Door>();
	}

	public static Chest Chest(Transform room, string name, float x, string prop)
	{
		// A 1 by 1 trigger at y = -2.3 has its bottom at -2.8, on the floor's top.
		var chest = Trigger(room, name, x, -2.3f, 1f, 1f, typeof(Chest)).GetComponent<Chest>();
		chest.PropId = prop;
		Bar(chest.transform);
		Make<Animator>(chest.transform, "chest_body");
		return chest;
	}

	static void TrapRoom(Transform room)
	{
		var arrows = Child(room, "arrows", typeof(ArrowMange)).GetComponent<ArrowMange>();
		At(arrows.gameObject, 5, -2);
		// The single arrow is a thin trigger on the Hurt layer at the arrows' origin.
		Trigger(arrows.transform, "arrow", 0, 0, 0.6f, 0.1f, typeof(Animator), typeof(Arrow)).layer = LayerMask.NameToLayer("Hurt");
		arrows.delayTime = 1;

		var saw = Trigger(room, "saw", 0, 1.5f, 0.8f, 0.8f, typeof(Saw)).GetComponent<Saw>();
		saw.gameObject.layer = LayerMask.NameToLayer("Hurt");
		// The saw moves between x = -1 and 1 at speed 2.
		saw.minX = -1; saw.maxX = 1; saw.speed = 2;

		var fire = Child(room, "fire", typeof(Fire)).transform;
		Make<ParticleSystem>(fire, "fire_particle");
		At(fire.gameObject, -4, -2.8f);

		var thorn = Child(room, "flexThorn", typeof(FlexThorn)).transform;
		At(thorn.gameObject, -2, -2.8f);
		Child(thorn, "base");
		Make<SpriteRenderer>(thorn, "thorn").sprite = Sprite.Blank("thorn", 0.2f, 0.2f);

		var group = Child(room, "flexGroup", typeof(FlexGroup)).transform;
		// Platform i sits at x = i - 1.5: -0.5 and 0.5, each 1 wide, so they meet at the group's
		// centre, with indexes 1 and 2.
		for (int i = 1; i <= 2; i++) Solid(group, "platform" + i, i - 1.5f, 0, 1, 0.2f).AddComponent<FlexPlatform>().index = i;
		At(group.gameObject, 2, 0);

		var pillar = Child(room, "pillar", typeof(Pillar)).transform;
		At(pillar.gameObject, -3, -2.8f);
		foreach (var part in new[] { "top", "body", "bottom" }) Make<SpriteRenderer>(pillar, part).sprite = Sprite.Blank(part, 0.5f, 0.2f);

		Solid(room, "rotatePlatform", 3, 0.5f, 1.5f, 0.2f).AddComponent<RotatePlatform>();
		var oneSide = Solid(room, "oneSidePlatform", -1, 0.5f, 1.5f, 0.2f);
		oneSide.AddComponent<RotateOneSidePlatform>();
		Child(oneSide.transform, "img");

		// The moving platform has layer and tag PlatformMove and a kinematic body, and moves
		// between -2 and 2 at speed 1.
		var mover = Solid(room, "movePlatform", 0, -1, 1.5f, 0.2f, "PlatformMove");
		mover.tag = "PlatformMove";
		mover.AddComponent<Rigidbody2D>().isKinematic = true;
		var move = mover.AddComponent<MoveObject>();
		move.min = -2; move.max = 2; move.speed = 1;

		var stones = Child(room, "stones", typeof(StoneMange)).transform;
		At(stones.gameObject, 4.5f, 2.5f);
		// The stone is a 0.5 by 0.5 body on the Hurt layer, starting under the stones node at
		// (4.5, 2.5).
		var stone = Child(stones, "stone", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Stone));
		stone.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		stone.layer = LayerMask.NameToLayer("Hurt");
		Child(stone.transform, "stone_img", typeof(Animator));

		Child(room, "shakeRock", typeof(Shake));
	}

	static void DoorRoom(Transform room)
	{
		var sw = Child(room, "switchDoor").transform;
		// The switch and the door body both sit under switchDoor; the door is solid on the Default
		// layer.
		Trigger(sw, "switch", -3, -2.3f, 0.6f, 1f, typeof(Animator), typeof(ControlDoorSwitch));
		Solid(sw, "door/body", 0, -1.3f, 0.5f, 3f, "Default").AddComponent<Animator>();

		Chest(room, "chest_teleport", -1, "Props.Teleport");
		var door = Child(room, "stoneDoor", typeof(Animator), typeof(StoneDoor)).transform;
		At(door.gameObject, 4, -1.3f);
		At(Child(door, "ctrlPoint"), 0, 0);
		// One fire and one crystal slot per crystal; i = 0 gives hero_fire and Props.Crystal, i =
		// 2 gives hero_fire (2) and Props.Crystal (2).
		for (int i = 0; i < StoneDoor.Total_Crystal_Num; i++)
		{
			Child(door, i == 0 ? "hero_fire" : "hero_fire (" + i + ")");
			Make<SpriteRenderer>(door, i == 0 ? "Props.Crystal" : "Props.Crystal (" + i + ")");
		}
	}

	static void MuralRoom(Transform room)
	{
		// One piece sprite and one lizi node per picture room, then the piece animation and the
		// control and move points at y = -2.2.
		var end = Child(room, "endPictures", typeof(EndPicturesCtrl)).transform;
		for (int i = 1; i <= global::PopupMap.pictureRoomId.Length; i++)
		{
			Make<SpriteRenderer>(end, "end_pieces/pieces/pieces" + i);
			Child(end, "end_pieces/lizi_" + i);
		}
		Child(end, "end_pieces_ani");
		At(Child(end, "ctrlPoint"), 0, -2.2f);
		At(Child(end, "movePoint"), 7.5f, -2.2f);
	}
}
