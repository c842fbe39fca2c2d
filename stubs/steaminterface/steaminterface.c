/*
 * Stand-in for the "steaminterface" native plug-in that src/Steam.cs imports.
 *
 * Steam is an outside store and sign-in service. This is NOT the real plug-in and talks to no
 * service: it is a small local library that does the work Steam.cs's declarations ask for, so the
 * game's code can run against it.
 *   - The ownership check stays in force: InitialiseSteam answers false / APP_NOT_SUBSCRIBED.
 *     Only a test's own call to SetSubscribedForTest(1) lets it succeed.
 *   - Stats (int or float), achievements (with progress) and leaderboards are kept by name, in
 *     memory for the life of the process (no persistence, so runs and tests repeat).
 *   - Remote storage is real files in the folder "steam_remote" under the current directory.
 *   - The local player has id LOCAL_PLAYER_ID and the machine's user name ($USER, else "Player").
 *     Other players exist only if their entries were on a board already; none are invented.
 * Every export maps one Steam.cs declaration: C# bool -> int32_t (4-byte BOOL), out -> pointer,
 * StringBuilder + length -> char buffer, enums -> int32_t. On x86-64 Linux cdecl is the default
 * convention, so the imports without CallingConvention=Cdecl match too.
 */
#define _POSIX_C_SOURCE 200809L
#include <dirent.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define EXPORT __attribute__((visibility("default")))

enum { INIT_NONE, INIT_STEAM_NOT_INITIALISED, INIT_APP_NOT_SUBSCRIBED };    /* InitialisitionError */
enum { ORDER_NONE, ORDER_ASCENDING, ORDER_DESCENDING };                     /* LeaderboardOrdering */
enum { TYPE_GLOBAL, TYPE_GLOBAL_AROUND_USER, TYPE_FRIENDS };                /* LeaderboardType */
enum { DISPLAY_NONE, DISPLAY_NUMERICAL, DISPLAY_SECONDS, DISPLAY_MILLISECONDS };
/* LeaderboardStatus() values: state of the entries request on the current (last found) board. */
enum { LB_IDLE = 0, LB_REQUESTING = 1, LB_READY = 2, LB_FAILED = 3 };

#define LOCAL_PLAYER_ID 1ULL
#define MAX_NAME 128          /* stat, achievement, board and file names, NUL included */
#define MAX_STATS 256
#define MAX_ACHIEVEMENTS 256
#define MAX_BOARDS 64
#define MAX_ENTRIES 1024      /* players per board */
#define MAX_DETAILS 64        /* detail ints per entry */
#define MAX_FILES 1024
#define REMOTE_DIR "steam_remote"
#define REMOTE_QUOTA (16 * 1024 * 1024)

enum { STAT_UNSET, STAT_INT, STAT_FLOAT };
typedef struct { char name[MAX_NAME]; int type; int32_t i; float f; } Stat;
typedef struct { char name[MAX_NAME]; int unlocked; uint32_t progress, max_progress; } Achievement;
typedef struct {
	uint64_t player; int32_t score; uint64_t seq;    /* seq: when the score was set; earlier wins ties */
	int32_t n_details; int32_t details[MAX_DETAILS];
	int32_t rank;                                    /* filled in downloaded copies only */
} Entry;
typedef struct { char name[MAX_NAME]; int32_t ordering, display; int32_t n; Entry entries[MAX_ENTRIES]; } Board;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static int g_subscribed, g_initialised;
static int g_stats_requested, g_stats_received;  /* RequestStats -> received after RunCallbacks */
static int g_stats_dirty, g_stats_stored;        /* a change -> stored after RunCallbacks */
static int g_unlock_pending, g_unlock_reported;  /* a new unlock -> reported after RunCallbacks */
static Stat g_stats[MAX_STATS]; static int g_n_stats;
static Achievement g_achs[MAX_ACHIEVEMENTS]; static int g_n_achs;
static Board g_boards[MAX_BOARDS]; static int g_n_boards;
static int g_current = -1;                       /* the board found last */
static int32_t g_lb_status = LB_IDLE, g_req_type, g_req_start, g_req_end;
static Entry g_downloaded[MAX_ENTRIES]; static int32_t g_n_downloaded;
static uint64_t g_seq;
static char g_files[MAX_FILES][MAX_NAME]; static int g_n_files;

#define LOCK() pthread_mutex_lock(&g_lock)
#define UNLOCK() pthread_mutex_unlock(&g_lock)
static int32_t done(int32_t result) { UNLOCK(); return result; }

static int valid_name(const char *name) { return name && name[0] && strlen(name) < MAX_NAME; }

static void copy_out(char *buffer, int max_length, const char *text) {
	if (!buffer || max_length <= 0) return;
	size_t n = strlen(text);
	if (n > (size_t)max_length - 1) n = (size_t)max_length - 1;
	memcpy(buffer, text, n);
	buffer[n] = '\0';
}

/* ---- session ---- */

/* The only way the ownership check passes; called by tests alone. */
EXPORT void SetSubscribedForTest(int32_t subscribed) { LOCK(); g_subscribed = subscribed != 0; UNLOCK(); }

EXPORT int32_t InitialiseSteam(int32_t appID, int32_t *error) {
	(void)appID;
	LOCK();
	g_initialised = g_subscribed;
	if (error) *error = g_initialised ? INIT_NONE : INIT_APP_NOT_SUBSCRIBED;
	return done(g_initialised);
}

EXPORT void ShutdownSteam(void) {
	LOCK();
	g_initialised = 0;
	g_stats_requested = g_stats_received = 0;
	g_current = -1; g_lb_status = LB_IDLE; g_n_downloaded = 0;
	UNLOCK();
}

static int is_better(const Board *b, int32_t score, int32_t than) {
	return b->ordering == ORDER_ASCENDING ? score < than : score > than;
}

/* Sorts the board's entries as its ordering says (ties: the earlier score first). */
static void sort_board(Board *b) {
	for (int i = 1; i < b->n; i++) {
		Entry e = b->entries[i];
		int j = i - 1;
		while (j >= 0 && (is_better(b, e.score, b->entries[j].score) ||
		                  (e.score == b->entries[j].score && e.seq < b->entries[j].seq))) {
			b->entries[j + 1] = b->entries[j];
			j--;
		}
		b->entries[j + 1] = e;
	}
}

/* Completes a pending entries request: copies the asked-for entries of the current board, ranked. */
static void complete_entries_request(void) {
	Board *b = &g_boards[g_current];
	int first = 0, last = -1, user = -1;
	sort_board(b);
	for (int i = 0; i < b->n; i++) if (b->entries[i].player == LOCAL_PLAYER_ID) user = i;
	if (g_req_type == TYPE_GLOBAL) {                  /* ranks start..end, 1-based */
		first = (g_req_start < 1 ? 1 : g_req_start) - 1;
		last = g_req_end - 1;
	} else if (g_req_type == TYPE_GLOBAL_AROUND_USER) { /* offsets from the user's own rank */
		if (user >= 0) { first = user + g_req_start; last = user + g_req_end; }
		if (first < 0) first = 0;
	} else if (user >= 0) {                            /* friends: just the local player */
		first = last = user;
	}
	if (last > b->n - 1) last = b->n - 1;
	g_n_downloaded = 0;
	for (int i = first; i <= last; i++) {
		g_downloaded[g_n_downloaded] = b->entries[i];
		g_downloaded[g_n_downloaded++].rank = i + 1;
	}
	g_lb_status = LB_READY;
}

/* Delivers what is pending: stats received, changes stored, unlocks reported, entries downloaded. */
EXPORT void RunCallbacks(void) {
	LOCK();
	if (g_stats_requested) { g_stats_requested = 0; g_stats_received = 1; }
	if (g_stats_dirty) { g_stats_dirty = 0; g_stats_stored = 1; }
	if (g_unlock_pending) { g_unlock_pending = 0; g_unlock_reported = 1; }
	if (g_lb_status == LB_REQUESTING) complete_entries_request();
	UNLOCK();
}

EXPORT void GetSteamName(uint64_t steamID, char *name, int32_t maxLength) {
	const char *user = getenv("USER");
	if (!user || !user[0]) user = "Player";
	copy_out(name, maxLength, steamID == LOCAL_PLAYER_ID ? user : "");
}

/* ---- leaderboards ---- */

/* Finds the board by name or creates it (creating needs a real ordering); it becomes current. */
EXPORT int32_t FindOrCreateLeaderboard(const char *name, int32_t ordering, int32_t displayType) {
	LOCK();
	g_current = -1; g_lb_status = LB_IDLE; g_n_downloaded = 0;
	if (!valid_name(name)) return done(0);
	for (int i = 0; i < g_n_boards; i++)
		if (strcmp(g_boards[i].name, name) == 0) { g_current = i; return done(1); }
	if (ordering != ORDER_ASCENDING && ordering != ORDER_DESCENDING) return done(0);
	if (displayType < DISPLAY_NONE || displayType > DISPLAY_MILLISECONDS) return done(0);
	if (g_n_boards == MAX_BOARDS) return done(0);
	Board *b = &g_boards[g_n_boards];
	strcpy(b->name, name);
	b->ordering = ordering; b->display = displayType; b->n = 0;
	g_current = g_n_boards++;
	return done(1);
}

/* Puts the local player's score on the current board: kept only if better, unless forceUpdate. */
EXPORT int32_t UploadLeaderboardScore(int32_t forceUpdate, int32_t score, const int32_t *details, int32_t numberOfDetails) {
	LOCK();
	if (g_current < 0 || numberOfDetails < 0 || numberOfDetails > MAX_DETAILS) return done(0);
	if (numberOfDetails > 0 && !details) return done(0);
	Board *b = &g_boards[g_current];
	Entry *e = NULL;
	for (int i = 0; i < b->n; i++) if (b->entries[i].player == LOCAL_PLAYER_ID) e = &b->entries[i];
	if (!e) {
		if (b->n == MAX_ENTRIES) return done(0);
		e = &b->entries[b->n++];
		e->player = LOCAL_PLAYER_ID;
	} else if (!forceUpdate && !is_better(b, score, e->score)) {
		return done(1);                              /* accepted; the better old score stays */
	}
	e->score = score;
	e->seq = ++g_seq;
	e->n_details = numberOfDetails;
	if (numberOfDetails > 0) memcpy(e->details, details, sizeof(int32_t) * (size_t)numberOfDetails);
	sort_board(b);
	return done(1);
}

/* Asks for entries of the current board; they are readable after the next RunCallbacks. */
EXPORT int32_t RequestEntriesLeaderboard(int32_t boardType, int32_t rangeStart, int32_t rangeEnd) {
	LOCK();
	if (g_current < 0) return done(0);
	g_n_downloaded = 0;
	if (boardType < TYPE_GLOBAL || boardType > TYPE_FRIENDS || rangeEnd < rangeStart) {
		g_lb_status = LB_FAILED;
		return done(0);
	}
	g_req_type = boardType; g_req_start = rangeStart; g_req_end = rangeEnd;
	g_lb_status = LB_REQUESTING;
	return done(1);
}

EXPORT int32_t GetNumberOfLeaderboardEntries(int32_t *numberOfEntries) {
	LOCK();
	if (g_lb_status != LB_READY || !numberOfEntries) return done(0);
	*numberOfEntries = g_n_downloaded;
	return done(1);
}

EXPORT int32_t GetLeaderboardEntry(int32_t entry, uint64_t *steamID, int32_t *globalRank, int32_t *score,
                                   int32_t *numberOfDetails, int32_t *details, int32_t maxNumberOfDetails) {
	LOCK();
	if (g_lb_status != LB_READY || entry < 0 || entry >= g_n_downloaded) return done(0);
	const Entry *e = &g_downloaded[entry];
	if (steamID) *steamID = e->player;
	if (globalRank) *globalRank = e->rank;
	if (score) *score = e->score;
	if (numberOfDetails) *numberOfDetails = e->n_details;
	int n = e->n_details < maxNumberOfDetails ? e->n_details : maxNumberOfDetails;
	if (details && n > 0) memcpy(details, e->details, sizeof(int32_t) * (size_t)n);
	return done(1);
}

/* One of LB_IDLE, LB_REQUESTING, LB_READY (entries readable), LB_FAILED. */
EXPORT int32_t LeaderboardStatus(void) { LOCK(); return done(g_lb_status); }

/* ---- stats and achievements: readable and writable once received (RequestStats, RunCallbacks) ---- */

EXPORT int32_t RequestStats(void) {
	LOCK();
	if (!g_stats_received) g_stats_requested = 1;
	return done(1);
}

EXPORT int32_t StatisticsReceived(void) { LOCK(); return done(g_stats_received); }
EXPORT int32_t StatisticsStored(void) { LOCK(); return done(g_stats_stored); }
EXPORT int32_t AchievementUnlocked(void) { LOCK(); return done(g_unlock_reported); }

static void changed(void) { g_stats_dirty = 1; g_stats_stored = 0; }

/* Finds a stat or achievement by name; creates it if asked and there is room. NULL when neither. */
static Stat *find_stat(const char *name, int create) {
	if (!g_stats_received || !valid_name(name)) return NULL;
	for (int i = 0; i < g_n_stats; i++) if (strcmp(g_stats[i].name, name) == 0) return &g_stats[i];
	if (!create || g_n_stats == MAX_STATS) return NULL;
	Stat *s = &g_stats[g_n_stats++];
	memset(s, 0, sizeof *s);
	strcpy(s->name, name);
	return s;
}

static Achievement *find_achievement(const char *name, int create) {
	if (!g_stats_received || !valid_name(name)) return NULL;
	for (int i = 0; i < g_n_achs; i++) if (strcmp(g_achs[i].name, name) == 0) return &g_achs[i];
	if (!create || g_n_achs == MAX_ACHIEVEMENTS) return NULL;
	Achievement *a = &g_achs[g_n_achs++];
	memset(a, 0, sizeof *a);
	strcpy(a->name, name);
	return a;
}

EXPORT int32_t ClearAchievement(const char *name) {
	LOCK();
	Achievement *a = find_achievement(name, 1);
	if (!a) return done(0);
	a->unlocked = 0; a->progress = 0;
	changed();
	return done(1);
}

EXPORT int32_t UnlockAchievement(const char *name) {
	LOCK();
	Achievement *a = find_achievement(name, 1);
	if (!a) return done(0);
	if (!a->unlocked) { a->unlocked = 1; g_unlock_pending = 1; g_unlock_reported = 0; changed(); }
	return done(1);
}

/* An achievement never touched reads as locked. */
EXPORT int32_t GetAchievementUnlocked(const char *name, int32_t *unlocked) {
	LOCK();
	if (!g_stats_received || !valid_name(name) || !unlocked) return done(0);
	Achievement *a = find_achievement(name, 0);
	*unlocked = a ? a->unlocked : 0;
	return done(1);
}

EXPORT int32_t SetAchievementProgress(const char *name, uint32_t currentProgress, uint32_t maxProgress) {
	LOCK();
	if (maxProgress == 0 || currentProgress > maxProgress) return done(0);
	Achievement *a = find_achievement(name, 1);
	if (!a) return done(0);
	a->progress = currentProgress; a->max_progress = maxProgress;
	changed();
	return done(1);
}

/* Test only, like SetSubscribedForTest: the progress last set (the notification the player saw). */
EXPORT int32_t AchievementProgressForTest(const char *name) {
	LOCK();
	Achievement *a = find_achievement(name, 0);
	return done(a ? (int32_t)a->progress : 0);
}

/* A stat is int or float by its first write; reading it as the other type fails. A stat never
 * written reads as 0 of either type. */
EXPORT int32_t GetStatisticFloat(const char *name, float *value) {
	LOCK();
	if (!g_stats_received || !valid_name(name) || !value) return done(0);
	Stat *s = find_stat(name, 0);
	if (s && s->type == STAT_INT) return done(0);
	*value = s ? s->f : 0.0f;
	return done(1);
}

EXPORT int32_t GetStatisticInt(const char *name, int32_t *value) {
	LOCK();
	if (!g_stats_received || !valid_name(name) || !value) return done(0);
	Stat *s = find_stat(name, 0);
	if (s && s->type == STAT_FLOAT) return done(0);
	*value = s ? s->i : 0;
	return done(1);
}

EXPORT int32_t SetStatisticFloat(const char *name, float value) {
	LOCK();
	Stat *s = find_stat(name, 1);
	if (!s || s->type == STAT_INT) return done(0);
	s->type = STAT_FLOAT; s->f = value;
	changed();
	return done(1);
}

EXPORT int32_t SetStatisticInt(const char *name, int32_t value) {
	LOCK();
	Stat *s = find_stat(name, 1);
	if (!s || s->type == STAT_FLOAT) return done(0);
	s->type = STAT_INT; s->i = value;
	changed();
	return done(1);
}

/* ---- remote storage: plain files in REMOTE_DIR; names are single path parts ---- */

static int valid_file_name(const char *name) {
	return valid_name(name) && name[0] != '.' && !strchr(name, '/');
}

static void file_path(char *path, const char *name) { snprintf(path, 2 * MAX_NAME, "%s/%s", REMOTE_DIR, name); }

static long file_size(const char *name) {
	char path[2 * MAX_NAME];
	struct stat st;
	if (!valid_file_name(name)) return -1;
	file_path(path, name);
	return stat(path, &st) == 0 && S_ISREG(st.st_mode) ? (long)st.st_size : -1;
}

static int compare_names(const void *a, const void *b) { return strcmp((const char *)a, (const char *)b); }

/* Fills g_files with the folder's files, sorted by name, so indexes are stable between calls. */
static int list_files(void) {
	DIR *dir = opendir(REMOTE_DIR);
	struct dirent *d;
	g_n_files = 0;
	if (!dir) return 0;
	while ((d = readdir(dir)) && g_n_files < MAX_FILES)
		if (valid_file_name(d->d_name) && file_size(d->d_name) >= 0) strcpy(g_files[g_n_files++], d->d_name);
	closedir(dir);
	qsort(g_files, (size_t)g_n_files, MAX_NAME, compare_names);
	return g_n_files;
}

static long used_bytes(void) {
	long used = 0;
	for (int i = list_files() - 1; i >= 0; i--) used += file_size(g_files[i]);
	return used;
}

EXPORT void InitialiseRemoteStorage(void) { LOCK(); mkdir(REMOTE_DIR, 0755); UNLOCK(); }

/* 0 for a file that does not exist. */
EXPORT int32_t GetFileSize(const char *name) { LOCK(); long n = file_size(name); return done(n < 0 ? 0 : (int32_t)n); }
EXPORT int32_t FileExists(const char *name) { LOCK(); return done(file_size(name) >= 0); }
EXPORT int32_t GetFileCount(void) { LOCK(); return done(list_files()); }

/* Out of range: empty name, size 0. */
EXPORT void GetFileNameAndSize(int32_t index, char *name, int32_t maxNameLength, int32_t *size) {
	LOCK();
	int ok = index >= 0 && index < list_files();
	copy_out(name, maxNameLength, ok ? g_files[index] : "");
	if (size) *size = ok ? (int32_t)file_size(g_files[index]) : 0;
	UNLOCK();
}

EXPORT void GetQuota(int32_t *totalBytes, int32_t *availableBytes) {
	LOCK();
	if (totalBytes) *totalBytes = REMOTE_QUOTA;
	if (availableBytes) *availableBytes = (int32_t)(REMOTE_QUOTA - used_bytes());
	UNLOCK();
}

/* Replaces the whole file (written aside, then renamed into place); fails past the quota. */
EXPORT int32_t FileWrite(const char *name, const uint8_t *data, int32_t size) {
	char path[2 * MAX_NAME], temp[2 * MAX_NAME + 8];
	LOCK();
	if (!valid_file_name(name) || size < 0 || (size > 0 && !data)) return done(0);
	long old = file_size(name);
	if (used_bytes() - (old < 0 ? 0 : old) + size > REMOTE_QUOTA) return done(0);
	if (mkdir(REMOTE_DIR, 0755) != 0 && errno != EEXIST) return done(0);
	file_path(path, name);
	snprintf(temp, sizeof temp, "%s/.%s.tmp", REMOTE_DIR, name);
	FILE *f = fopen(temp, "wb");
	if (!f) return done(0);
	int ok = fwrite(data, 1, (size_t)size, f) == (size_t)size;
	ok = (fclose(f) == 0) && ok;
	if (!ok || rename(temp, path) != 0) { remove(temp); return done(0); }
	return done(1);
}

/* Reads up to maxSize bytes into data; returns how many were read (0 when the file is missing). */
EXPORT int32_t FileRead(const char *name, uint8_t *data, int32_t maxSize) {
	char path[2 * MAX_NAME];
	LOCK();
	if (!valid_file_name(name) || !data || maxSize <= 0) return done(0);
	file_path(path, name);
	FILE *f = fopen(path, "rb");
	if (!f) return done(0);
	size_t n = fread(data, 1, (size_t)maxSize, f);
	fclose(f);
	return done((int32_t)n);
}
