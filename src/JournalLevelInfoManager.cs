/*
 * Builds one journal page per level and registers it under two page numbers: 2n for the scores
 * section and 2n+1 for the start-level section. CreatePage fills each page with the level's name,
 * theme text and background, difficulty, the profile's stored medal, and local and optional online
 * scoreboards. SubmitHighscore and GrantMedal later fetch the page from contents by key 2n, so
 * CreatePage must have run for that level first.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class JournalLevelInfoManager : JournalContentManager<JournalLevelInfo, LevelInfo>
{
	public JournalLevelInfo levelInfoPrefab;

	public Texture2D backgroundAztec;
	public Texture2D backgroundGothic;
	public Texture2D backgroundPersian;
	public Texture2D backgroundAtlantis;

	public Texture2D medalEmpty;
	public Texture2D medalLevel1;
	public Texture2D medalLevel2;
	public Texture2D medalLevel3;
	public Texture2D medalLevel4;

	public override int defaultPage
	{
		get { return 2; }
	}

	public override void CreatePage(LevelInfo info)
	{
		Vector3 position = transform.position;
		int levelNumber = info.levelNumber;
		// Pages are stacked vertically by level, so level 3 sits at y 36 relative to the manager's
		// own position.
		position.y = 12 * levelNumber;
		JournalLevelInfo page = (JournalLevelInfo) Instantiate(levelInfoPrefab, position, transform.rotation);
		page.transform.parent = transform;
		page.info = info;
		page.levelName.text = !string.IsNullOrEmpty(info.name) ? info.name : "<NAME MISSING>";
		page.themeName.text = GetLocationText(info.theme);
		switch (info.theme)
		{
			case Theme.Aztec:
				page.themeBackground.material.mainTexture = backgroundAztec;
				break;
			case Theme.Gothic:
				page.themeBackground.material.mainTexture = backgroundGothic;
				break;
			case Theme.Persian:
				page.themeBackground.material.mainTexture = backgroundPersian;
				break;
			case Theme.Atlantis:
				page.themeBackground.material.mainTexture = backgroundAtlantis;
				break;
			default:
				// An unknown theme throws here, so the page is never added to contents.
				throw new ArgumentOutOfRangeException();
		}

		// The two sections use the same keys added to contents below, so level 3 maps to pages 6
		// and 7.
		page.highscores.Initialize(levelNumber*2);
		page.startLevel.Initialize(levelNumber*2 + 1);

		// difficulty visisual thingie
		int difficultyIndicator = info.difficulty == 0 ? Mathf.RoundToInt((info.depth*.032f) + 1) : info.difficulty;
		// When the level's difficulty is 0, it comes from depth instead, so depth 50 gives 50 *
		// 0.032 + 1 = 2.6, which rounds to 3.
		page.difficultyIndicator.SetDifficulty(difficultyIndicator);

		// medals
		Profile profile = OptionsManager.GetCurrentProfile();
		// The stored medal value is cast to MedalLevel; the sparkle only shows for medals above
		// Wood.
		MedalLevel currentMedaltype = (MedalLevel) profile.GetLevel(levelNumber).medalLevel;
		page.medal.material.mainTexture = GetMedalTexture(currentMedaltype);
		page.medalSparkle.SetActiveRecursively(currentMedaltype > MedalLevel.Wood);

		// set up local scoreboards
		page.localScoresAnn = new LocalScoreBoard(levelNumber, Character.Ann);
		page.localScoresAnn.Load();
		page.localScoresDan = new LocalScoreBoard(levelNumber, Character.Dan);
		page.localScoresDan.Load();

		// set up online scoreboards
		if (StatsHost.hasStatSystem)
		{
			// Online boards are keyed by level name rather than number, and they stay unset
			// without a stat system, so SubmitHighscore checks the same flag before using them.
			page.friendScoresAnn = new OnlineScoreBoard(info.name, Character.Ann, ScoreBoard.Type.Friends);
			page.friendScoresDan = new OnlineScoreBoard(info.name, Character.Dan, ScoreBoard.Type.Friends);
			page.globalScoresAnn = new OnlineScoreBoard(info.name, Character.Ann, ScoreBoard.Type.Global);
			page.globalScoresDan = new OnlineScoreBoard(info.name, Character.Dan, ScoreBoard.Type.Global);
		}

		// page section jumps
		contents.Add(levelNumber*2 + 0, page);
		// Both keys point at the same page, so a jump to either section lands here.
		contents.Add(levelNumber*2 + 1, page);
		page.UpdateScoreText();
		LocalizePage(page.transform);
	}

	private static string GetLocationText(Theme theme)
	{
		switch (theme)
		{
			case Theme.Aztec:
				return L.Get("South America", "menu new - JournalStartLevel: TextTheme");
			case Theme.Gothic:
				return L.Get("Europe", "menu new - JournalStartLevel: TextTheme");
			case Theme.Persian:
				return L.Get("Western Asia", "menu new - JournalStartLevel: TextTheme");
			case Theme.Atlantis:
				return L.Get("Atlantis", "menu new - JournalStartLevel: TextTheme");
			default:
				throw new ArgumentOutOfRangeException("theme");
		}
	}

	protected override void CreateEmptyPage(int pageNumber)
	{
		throw new NotSupportedException();
	}

	public int SubmitHighscore(Highscore score)
	{
		// The level comes from the game currently being played, and the journal is asked to open
		// that level's scores section.
		int levelNumber = GameData.info.levelNumber;
		JournalLevelInfo journalPage = contents[levelNumber*2];
		JournalPageManager.main.RequestSection(JournalSection.LevelInfo, levelNumber * 2);

		// Stays 10 if the character is neither Ann nor Dan; otherwise it becomes the score's index
		// on the local board.
		int position = 10;
		if (GameData.character == Character.Ann)
		{
			// local
			journalPage.localScoresAnn.SubmitScore(score);
			journalPage.localScoresAnn.Save();
			position = journalPage.localScoresAnn.GetScoreIndex(score);

			// online
			if (StatsHost.hasStatSystem)
			{
				journalPage.globalScoresAnn.SubmitScore(score);
				journalPage.globalScoresAnn.Save();
			}
		}
		else if (GameData.character == Character.Dan)
		{
			// local
			journalPage.localScoresDan.SubmitScore(score);
			journalPage.localScoresDan.Save();
			position = journalPage.localScoresDan.GetScoreIndex(score);

			// online
			if (StatsHost.hasStatSystem)
			{
				journalPage.globalScoresDan.SubmitScore(score);
				journalPage.globalScoresDan.Save();
			}
		}

		// Sets the shared filter to the submitting character before the score text is redrawn.
		JournalLevelInfo.filterModeCharacter = GameData.character;
		journalPage.UpdateScoreText();
		StartCoroutine(DelayedUpdate(journalPage));
		return position;
	}

	private static IEnumerator DelayedUpdate(JournalLevelInfo levelInfo)
	{
		// Waits 2.5 seconds of game time before refreshing the filters; the coroutine runs on this
		// manager through StartCoroutine.
		float endTime = Time.time + 2.5f;
		while (Time.time < endTime)
			yield return null;
		levelInfo.UpdateFilters();
	}

	public void GrantMedal(int levelNumber, MedalLevel medalLevel)
	{
		JournalLevelInfo page = contents[levelNumber*2];
		page.medal.material.mainTexture = GetMedalTexture(medalLevel);
		page.medalSparkle.SetActiveRecursively(medalLevel > MedalLevel.Wood);
		page.medalCollectEffect.Play();
		// Wood medals play a separate sound from higher medals.
		if (medalLevel > MedalLevel.Wood)
			AudioSource.PlayClipAtPoint(SoundManagerOptions.main.GetSound("grantMedal"), Camera.main.transform.position);
		else
			AudioSource.PlayClipAtPoint(SoundManagerOptions.main.GetSound("grantMedalWood"), Camera.main.transform.position);
		// The profile's medal counters are refreshed after the page shows the new medal.
		OptionsManager.GetCurrentProfile().UpdateMedalCounters();

		AchievementHelper.GotMedal(medalLevel);
	}

	private Texture2D GetMedalTexture(MedalLevel medalLevel)
	{
		// Wood through Gold map to textures 1 to 4, and any other value shows the empty medal.
		switch (medalLevel)
		{
			case MedalLevel.Wood:
				return medalLevel1;
			case MedalLevel.Bronze:
				return medalLevel2;
			case MedalLevel.Silver:
				return medalLevel3;
			case MedalLevel.Gold:
				return medalLevel4;
			default:
				return medalEmpty;
		}
	}
}
