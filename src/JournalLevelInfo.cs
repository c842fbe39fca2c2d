/*
 * Shows a level's highscores filtered by scope (local, friends, global) and character (Dan or
 * Ann). The filter choice sits in static fields shared by all pages. A filter button's callback
 * sets one field and calls UpdateFilters, which may start a polling load of an online board,
 * redraws this page at once, then redraws every level info page in turn. UpdateScoreText rebuilds
 * the date, name and points columns, moves a highlight to the last score when its board index is 0
 * to 9, and saves the filters to the profile.
 */
using System.Collections;

using UnityEngine;
using Detail;

public class JournalLevelInfo : JournalContent
{
    public JournalRenderTarget startLevel;
    public JournalRenderTarget highscores;

    public Renderer medal;
    public GameObject medalSparkle;
    public Animation medalCollectEffect;
    public Renderer themeBackground;

    public TextMesh levelName;
    public TextMesh themeName;
    public TextMesh scoreDate;
    public TextMesh scoreName;
    public TextMesh scorePoints;
    public TextMesh loadingText;

    public Transform lastScoreHighlight;

    public JournalDifficultyIndicator difficultyIndicator;

    public LevelInfo info;
    public ScoreBoard localScoresAnn;
    public ScoreBoard localScoresDan;
    public ScoreBoard friendScoresAnn;
    public ScoreBoard friendScoresDan;
    public ScoreBoard globalScoresAnn;
    public ScoreBoard globalScoresDan;

    public JournalHighscoreFilterButton buttonDan;
    public JournalHighscoreFilterButton buttonAnn;
    public JournalHighscoreFilterButton buttonLocal;
    public JournalHighscoreFilterButton buttonFriends;
    public JournalHighscoreFilterButton buttonGlobal;

    /// <summary>
    /// Static, so every level info page shares one filter choice; Start overwrites both from the
    /// profile.
    /// </summary>
    public static Character filterModeCharacter = Character.Dan;
    public static FilterScope filterModeScope;

    public ParticleEmitter sparkleStartLevel;
    public ParticleEmitter sparkleNextPage;
    public ParticleEmitter sparklePrevPage;

    private bool _initialized;
    private bool _hasStatSystem;

    public void Start ()
	{
        // UpdateScoreText calls Start, so setup can run before Unity calls it; the flag makes
        // every later call return at once.
        if (_initialized) return;
        _initialized = true;
        _hasStatSystem = StatsHost.hasStatSystem;

        buttonLocal.clicked = () =>
        {
            filterModeScope = FilterScope.Local;
            UpdateFilters();
        };
        buttonFriends.clicked = () =>
        {
            filterModeScope = FilterScope.Friends;
            UpdateFilters();
        };
	    buttonGlobal.clicked = () =>
	    {
	        filterModeScope = FilterScope.Global;
	        UpdateFilters();
	    };
        buttonDan.clicked = () =>
        {
            filterModeCharacter = Character.Dan;
            UpdateFilters();
        };
        buttonAnn.clicked = () =>
        {
            filterModeCharacter = Character.Ann;
            UpdateFilters();
        };

        // Saved choices are read back from the profile as ints. They are overridden below when
        // online scores or Ann are unavailable.
        filterModeScope = (FilterScope) OptionsManager.GetCurrentProfile().scoreFilterMode;
        filterModeCharacter = (Character) OptionsManager.GetCurrentProfile().scoreFilterChar;

        if (!_hasStatSystem)
        {
	        filterModeScope = FilterScope.Local;
            buttonLocal.gameObject.SetActiveRecursively(false);
            buttonFriends.gameObject.SetActiveRecursively(false);
            buttonGlobal.gameObject.SetActiveRecursively(false);
	    }

	    if (!AnnUnlocker.ReadyForAnn())
	    {
            buttonAnn.gameObject.SetActiveRecursively(false);
            buttonDan.gameObject.SetActiveRecursively(false);
		    filterModeCharacter = Character.Dan;
	    }
    }

    public void UpdateFilters()
    {
        // Online boards are fetched only for Friends or Global scope with a stat system present.
        // The redraw below runs at once with whatever the board holds, and the load sequence
        // redraws again when it finishes.
        if (StatsHost.hasStatSystem && filterModeScope != FilterScope.Local)
        {
            StartCoroutine(LoadOnlineBoardSequence());
        }

        UpdateScoreText();
        StartCoroutine(UpdateFiltersSequence());
    }

    IEnumerator LoadOnlineBoardSequence()
    {
        ScoreBoard board = null;

        // Only Friends or Global scope with Dan or Ann picks a board; any other pair leaves board
        // null and throws.
        if (filterModeCharacter == Character.Ann)
        {
            if (filterModeScope == FilterScope.Friends)
            {
                board = friendScoresAnn;
            }
            else if (filterModeScope == FilterScope.Global)
            {
                board = globalScoresAnn;
            }
        }
        else if (filterModeCharacter == Character.Dan)
        {
            if (filterModeScope == FilterScope.Friends)
            {
                board = friendScoresDan;
            }
            else if (filterModeScope == FilterScope.Global)
            {
                board = globalScoresDan;
            }
        }

        if (board == null) throw new System.Exception();

        // Waits grow by 1.5 each try: 0.075, 0.1125 and so on. Giving up after passing 2.5 s means
        // ten requests.
        var timeout = 0.05f;

        // The loading text appears only if the board was not loaded before. Loaded is then
        // cleared, so the loop waits for a fresh load to set it again.
        if (!board.loaded)
            loadingText.renderer.enabled = true;

        board.loaded = false;

        while (!board.loaded)
        {
            StatsHost.getStatSystem.LoadScoreboard(board);

            timeout *= 1.5f;

            // Each wait finishes before the give-up check, so the tenth wait of about 2.88 s still
            // runs. A failed load therefore waits about 8.5 s in all and leaves the earlier text
            // unchanged.
            var next = Time.time + timeout;
            while (Time.time < next) yield return null; //yield until next timeout

            if (timeout > 2.5f)
            {
                Debug.Log("Board " + board.name + " timed out.");
                loadingText.renderer.enabled = false;
                yield break;
            }
        }

        loadingText.renderer.enabled = false;
        UpdateScoreText();
    }

    public override void OnLoad()
    {
        base.OnLoad();
        UpdateFilters();
    }

    /// <summary>
    /// Redraws every page in the level info manager, this one included, waiting three frames after
    /// each, so n pages take about 3n frames.
    /// </summary>
    static IEnumerator UpdateFiltersSequence()
    {
        foreach (var info in Manager.levelInfoManager.contents.Values)
        {
            info.UpdateScoreText();
            yield return null;
            yield return null;
            yield return null;
        }
    }

    public void UpdateScoreText()
    {
        Start();

        scoreDate.text = "";
        scoreName.text = "";
        scorePoints.text = "";

	    buttonLocal.SetSelected(filterModeScope == FilterScope.Local);
	    buttonFriends.SetSelected(filterModeScope == FilterScope.Friends);
	    buttonGlobal.SetSelected(filterModeScope == FilterScope.Global);
        
	    buttonDan.SetSelected(filterModeCharacter == Character.Dan);
	    buttonAnn.SetSelected(filterModeCharacter == Character.Ann);

        // Every redraw writes the current filters back into the profile.
        OptionsManager.GetCurrentProfile().scoreFilterMode = (int) filterModeScope;
	    OptionsManager.GetCurrentProfile().scoreFilterChar = (int) filterModeCharacter;

        ScoreBoard scores = null;

        // scores stays null for an unlisted scope or an unassigned board, which hides the
        // highlight and leaves the columns blank.
        switch (filterModeScope)
        {
            case FilterScope.Local:
                scores = filterModeCharacter == Character.Dan ? localScoresDan : localScoresAnn;
                break;
            case FilterScope.Friends:
                scores = filterModeCharacter == Character.Dan ? friendScoresDan : friendScoresAnn;
                break;
            case FilterScope.Global:
                scores = filterModeCharacter == Character.Dan ? globalScoresDan : globalScoresAnn;
                break;
        }

        if (scores == null)
        {
            lastScoreHighlight.renderer.enabled = false;
            return;
        }
        
        // 10 means no highlight; only an index from 0 to 9 shows it.
        var scoreIndex = 10;

        if (GameData.highscore != null)
        {
            scoreIndex = scores.GetScoreIndex(GameData.highscore);
        }

        var highlightVisible = scoreIndex < 10 && scoreIndex >= 0;

        lastScoreHighlight.renderer.enabled = highlightVisible;

        if (highlightVisible)
        {
            var pos = lastScoreHighlight.position;
            // Rows are 0.425 units apart, so index 2 puts the highlight at the name text's y minus
            // 1.08.
            pos.y = scoreName.transform.position.y - 0.23f - 0.425f * scoreIndex;
            lastScoreHighlight.position = pos;
        }

        foreach (var highscore in scores.scores)
        {
            // Rows are listed in board order up to the first entry with an empty name.
            if (string.IsNullOrEmpty(highscore.name)) break;

            var date = System.DateTime.FromBinary(highscore.date).ToShortDateString();
            scoreDate.text += date + "\n";
            scoreName.text += highscore.name + "\n";
            // The "#,#" format turns zero into an empty string, so zero is written as "0"
            // directly; 12345 shows as 12,345 under a comma-grouping culture.
            scorePoints.text += highscore.points != 0 ? highscore.points.ToString("#,#") + "\n" : "0\n";
        }
    }
}
