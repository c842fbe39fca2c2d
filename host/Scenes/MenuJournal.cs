// The start's set-up of the menu's map (one location per level file, the traveller, the region maps and
// the atlantis key), the journal (its sections' pages and the page turning) and the character choice.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The levels that have a level info file, in the order that they unlock.</summary>
	static readonly int[] MapLevels = { 1, 10, 12, 13, 15, 29, 32, 33, 34, 35, 52, 53, 54, 70 };

	/// <summary>
	/// Builds the map under one root at (1, 0.8, 1), then the journal, then the two characters; the
	/// locations, traveller, region maps and atlantis key are all children of that root.
	/// </summary>
	static void MenuJournal()
	{
		var map = Obj("Map locations", null, new Vector3(1, 0.8f, 1));
		Add<LocationManager>(map, m => {
			m.aztecPrefab = Miniature("Aztec temple", Theme.Aztec);
			m.gothicPrefab = Miniature("Gothic temple", Theme.Gothic);
			m.persianPrefab = Miniature("Persian temple", Theme.Persian);
			m.atlantisPrefab = Miniature("Atlantis temple", Theme.Atlantis);
		});
		// Locations are spaced 1.5 apart along x in MapLevels order, so the 14 entries run from x
		// 0 (level 1) to x 19.5 (level 70) in the root's space.
		for (int i = 0; i < MapLevels.Length; i++) {
			// Copying the level into a local gives each lambda this iteration's value rather than
			// the loop variable i, which all iterations share.
			int level = MapLevels[i];
			Add<MenuMapLocation>(Button("Location " + level, map.transform, new Vector3(1.5f * i, 0, 0)), l => {
				// For level 29 the paths are Levels/Level29, Diary/Level29 and
				// Diary/Level29Completed; Resources.Load gives null when no asset is at the path
				// and the cast keeps that null, so a missing file leaves its field null.
				l.levelInfoFile = (TextAsset)Resources.Load("Levels/Level" + level, typeof(TextAsset));
				l.diaryEntryFile = (TextAsset)Resources.Load("Diary/Level" + level, typeof(TextAsset));
				l.completionDiaryEntryFile = (TextAsset)Resources.Load("Diary/Level" + level + "Completed", typeof(TextAsset));
			});
		}
		Add<MenuMapTraveler>(Obj("Traveler", map.transform), t => t.flyHeight = 0.3f);

		var maps = Obj("Maps", map.transform);
		Add<MapManager>(maps, m => {
			// Four region maps, each with a rendered map and an outline object; each one's
			// Animation gets its own region clip plus the shared drop clip.
			m.maps = new Animation[4];
			for (int i = 0; i < 4; i++) {
				var region = Obj("Region map " + (i + 1), maps.transform);
				Add<MeshRenderer>(Obj("map", region.transform));
				Obj("outline", region.transform);
				m.maps[i] = Anim(region, false, Clip("region map " + (i + 1), 1), Clip("menu_map_drop", 1));
			}
		});

		var key = Obj("Atlantis key", map.transform);
		Add<AtlantisKeyManager>(key);
		// Five key pieces go with the five clips atlantis_key_1 to atlantis_key_5, plus one clip
		// for removing the key.
		for (int i = 0; i < 5; i++) Add<MeshRenderer>(Obj("Key piece " + (i + 1), key.transform));
		Anim(key, false, Clip("atlantis_key_1", 1), Clip("atlantis_key_2", 1), Clip("atlantis_key_3", 1), Clip("atlantis_key_4", 1), Clip("atlantis_key_5", 1), Clip("atlantis_key_remove", 1));

		// The journal has its own root, so building it here only affects the order in which
		// objects are made.
		Journal();

		// Dan and Ann are clickable buttons half a unit apart on x; only Ann gets an AnnUnlocker.
		var dan = Button("Dan", null, new Vector3(2, 1, 2));
		Add<CharacterSelectionScript>(dan, c => CharacterChoice(c, Character.Dan, dan));
		var ann = Button("Ann", null, new Vector3(2.5f, 1, 2));
		Add<CharacterSelectionScript>(ann, c => CharacterChoice(c, Character.Ann, ann));
		Add<AnnUnlocker>(ann);
	}

	/// <summary>
	/// Names come from the enum value's name, so Character.Dan gives the clips "Dan idle", "Dan
	/// mouse over" and "Dan selected", the sound "Dan selected" and the hint "Click to play the
	/// level with Dan.".
	/// </summary>
	static void CharacterChoice(CharacterSelectionScript c, Character character, GameObject go)
	{
		c.character = character;
		c.idle = Clip(character + " idle", 2);
		c.mouseOver = Clip(character + " mouse over", 1);
		c.selected = Clip(character + " selected", 1);
		// The object's Animation is made with only the idle clip; the mouse-over and selected
		// clips stay on the script.
		c.objectToAnimate = Anim(go, true, c.idle);
		c.selectedSound = Sound(character + " selected");
		c.hintTitle = character.ToString();
		c.hintText = "Click to play the level with " + character + ".";
	}

	/// <summary>A map marker of a theme (a prefab): its model, flag and sparkle.</summary>
	static MenuMapMiniature Miniature(string name, Theme theme)
	{
		// The miniature is built as an ordinary object with model, flag, sparkle and appear and
		// disappear clips, then passed to Engine.Asset and returned as the LocationManager's
		// prefab for its theme.
		var go = Obj(name);
		var model = Obj("model", go.transform);
		Add<MeshRenderer>(model);
		var flag = Obj("flag", go.transform);
		Add<MeshRenderer>(flag);
		Anim(go, false, Clip("menu_location_appear", 1), Clip("menu_location_disappear", 1));
		var miniature = Add<MenuMapMiniature>(go, m => {
			m.theme = theme;
			m.model = model.renderer;
			m.flag = flag;
			m.sparkle = Sparkle("sparkle", go);
			// The four materials carry only their names; nothing else is set on them here.
			m.wood = new Material { name = "wood" };
			m.bronze = new Material { name = "bronze" };
			m.silver = new Material { name = "silver" };
			m.gold = new Material { name = "gold" };
		});
		Engine.Asset(go);
		return miniature;
	}

	/// <summary>The journal: level pages, diary, instructions and credits, and the page turning.</summary>
	static void Journal()
	{
		// The journal root sits at z 10; its four section managers are collected at the end by
		// JournalPageManager.
		var journal = Obj("Journal pages", null, new Vector3(0, 0, 10));
		var levels = Add<JournalLevelInfoManager>(Obj("Level pages", journal.transform), m => {
			m.levelInfoPrefab = LevelPage();
			m.backgroundAztec = Texture("aztec");
			m.backgroundGothic = Texture("gothic");
			m.backgroundPersian = Texture("persian");
			m.backgroundAtlantis = Texture("atlantis");
			m.medalEmpty = Texture("no medal");
			m.medalLevel1 = Texture("wood medal");
			m.medalLevel2 = Texture("bronze medal");
			m.medalLevel3 = Texture("silver medal");
			m.medalLevel4 = Texture("gold medal");
		});
		var diary = Add<JournalDiaryManager>(Obj("Diary pages", journal.transform), m => {
			m.diaryEntryPrefabLeft = DiaryPage("Diary page left");
			m.diaryEntryPrefabRight = DiaryPage("Diary page right");
			// Only one picture is given to the diary.
			m.pictures = new[] { Texture("picture 1") };
			m.empty = Texture("empty");
			// The five disc entries load from Diary/Disc1 to Diary/Disc5, and any missing one
			// stays null.
			m.discEntryFiles = new TextAsset[5];
			for (int i = 0; i < 5; i++) m.discEntryFiles[i] = (TextAsset)Resources.Load("Diary/Disc" + (i + 1), typeof(TextAsset));
		});

		var instructions = Obj("Instruction pages", journal.transform);
		// The five gem items are made only on the page with index 3 ("Gems") and handed to the
		// instructions manager after the loop.
		var gems = new JournalInstructionsItem[5];
		string[] titles = { "Controls", "Treasure", "The goal", "Gems" };
		for (int page = 0; page < titles.Length; page++) {
			var content = Obj("Instructions " + page, instructions.transform);
			// Each page gets a content script with its page number, 0 to 3, and a render target on
			// the same object.
			Add<JournalInstructionsContent>(content, c => { c.pageNumber = page; c.target = Add<JournalRenderTarget>(content); });
			Text("Instructions title " + page, content.transform, titles[page]);
			// Pages 0 to 2 get only their title text.
			if (page != 3) continue;
			for (int i = 0; i < gems.Length; i++) {
				var gem = Obj("Gem level " + (i + 1), content.transform);
				// The gem texts are the names of LootType values 1 to 5; for a value that has no
				// name, C#'s ToString gives the number instead.
				Text("Gem " + (i + 1), gem.transform, ((LootType)(i + 1)).ToString());
				gems[i] = Add<JournalInstructionsItem>(gem, g => g.page = 3);
			}
		}
		// The manager is added after the loop, so the gems array it gets already holds all five
		// items.
		var instructionsManager = Add<JournalInstructionsManager>(instructions, m => { m.empty = Texture("empty"); m.gemLevels = gems; });

		var credits = Obj("Credits", journal.transform);
		var creditsManager = Add<JournalCreditsManager>(credits, m => {
			var left = Obj("Credits left", credits.transform);
			var right = Obj("Credits right", credits.transform);
			Text("Credits title", left.transform, "Credits");
			// The credits content script sits on the credits root, with the left and right halves
			// as its two render targets.
			m.content = Add<JournalCreditsContent>(credits, c => { c.left = Add<JournalRenderTarget>(left); c.right = Add<JournalRenderTarget>(right); });
			var info = Obj("Credits info", right.transform);
			// The info renderer starts turned off.
			m.info = Add<MeshRenderer>(info, r => r.enabled = false);
		});

		// The sections go in as levels, diary, instructions, credits, the order in which the
		// journal's hint text names them.
		Add<JournalPageManager>(journal, p => p.sectionManagers = new JournalContentManagerBase[] { levels, diary, instructionsManager, creditsManager });
		// The next and previous buttons sit 0.3 either side of the centre on x and differ only in
		// nextPage.
		Add<JournalFlipPageButton>(Button("Next page", null, new Vector3(0.3f, 1, 0.5f)), b => b.nextPage = true);
		Add<JournalFlipPageButton>(Button("Previous page", null, new Vector3(-0.3f, 1, 0.5f)), b => b.nextPage = false);
	}

	/// <summary>A level's two pages (a prefab): the highscores on the left, the level and its start on the right.</summary>
	static JournalLevelInfo LevelPage()
	{
		var page = Obj("Level page");
		var left = Obj("Highscores half", page.transform);
		var right = Obj("Start level half", page.transform);
		var indicator = Obj("Difficulty", right.transform);
		var slots = new Renderer[5];
		// Five difficulty slot renderers are made in order and assigned to slot1 through slot5
		// below in that same order.
		for (int i = 0; i < 5; i++) slots[i] = Add<MeshRenderer>(Obj("Difficulty slot " + (i + 1), indicator.transform));
		var highlight = Obj("Last score", left.transform);
		Add<MeshRenderer>(highlight);
		var medalSparkle = Obj("Medal sparkle", right.transform);
		Add<ParticleEmitter>(medalSparkle);
		var enterTemple = Button("Enter temple", right.transform, Vector3.zero);
		// The Enter temple button is a SubMenu of the same type as the characters sub-menu, with
		// its own hint.
		Add<SubMenu>(enterTemple, s => { s.menuType = SubMenuType.Characters; s.hintTitle = "Enter temple"; s.hintText = "Choose a character."; });
		var info = Add<JournalLevelInfo>(page, p => {
			p.highscores = Add<JournalRenderTarget>(left);
			p.startLevel = Add<JournalRenderTarget>(right);
			p.levelName = Text("Level name", right.transform);
			p.themeName = Text("Region", right.transform);
			p.medal = Add<MeshRenderer>(Obj("Medal", right.transform));
			p.medalSparkle = medalSparkle;
			p.medalCollectEffect = Anim(Obj("Medal effect", right.transform), false, Clip("medal collect", 1));
			p.themeBackground = Add<MeshRenderer>(Obj("Background", right.transform));
			p.scoreDate = Text("Score dates", left.transform);
			p.scoreName = Text("Score names", left.transform);
			p.scorePoints = Text("Score points", left.transform);
			// The loading text sits on the left half and starts hidden.
			p.loadingText = Text("Loading", left.transform, "Loading...");
			p.loadingText.renderer.enabled = false;
			p.lastScoreHighlight = highlight.transform;
			p.difficultyIndicator = Add<JournalDifficultyIndicator>(indicator, d => {
				d.slot1 = slots[0]; d.slot2 = slots[1]; d.slot3 = slots[2]; d.slot4 = slots[3]; d.slot5 = slots[4];
				d.empty = Texture("empty slot"); d.easy = Texture("easy"); d.medium = Texture("medium"); d.hard = Texture("hard"); d.extreme = Texture("extreme");
			});
			// The five score filter buttons all sit at the left half's origin.
			p.buttonDan = FilterButton("Dan scores", left);
			p.buttonAnn = FilterButton("Ann scores", left);
			p.buttonLocal = FilterButton("Local scores", left);
			p.buttonFriends = FilterButton("Friends' scores", left);
			p.buttonGlobal = FilterButton("Global scores", left);
			// The start and next page sparkles hang under the right half, and the previous page
			// sparkle under the left.
			p.sparkleStartLevel = Sparkle("Sparkle start level", right);
			p.sparkleNextPage = Sparkle("Sparkle next page", right);
			p.sparklePrevPage = Sparkle("Sparkle previous page", left);
		});
		// Like the miniatures, the page goes to Engine.Asset, and its JournalLevelInfo becomes the
		// level pages manager's levelInfoPrefab.
		Engine.Asset(page);
		return info;
	}

	static JournalHighscoreFilterButton FilterButton(string name, GameObject parent)
	{
		return Add<JournalHighscoreFilterButton>(Button(name, parent.transform, Vector3.zero));
	}

	/// <summary>A diary page (a prefab): three texts and three pictures.</summary>
	static JournalDiaryEntry DiaryPage(string name)
	{
		var page = Obj(name);
		var entry = Add<JournalDiaryEntry>(page, e => {
			e.renderTarget = Add<JournalRenderTarget>(page);
			// The Page holds three texts and three pictures, all children of the page, which has a
			// single render target.
			e.page = new JournalDiaryEntry.Page {
				text1 = Text("Diary text 1", page.transform), text2 = Text("Diary text 2", page.transform), text3 = Text("Diary text 3", page.transform),
				picture1 = Add<MeshRenderer>(Obj("Picture 1", page.transform)), picture2 = Add<MeshRenderer>(Obj("Picture 2", page.transform)), picture3 = Add<MeshRenderer>(Obj("Picture 3", page.transform)),
			};
		});
		// Each diary page goes to Engine.Asset; the left and right prefabs are two separate builds
		// that differ only in name.
		Engine.Asset(page);
		return entry;
	}
}
