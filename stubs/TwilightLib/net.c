/* Plain in-process stand-in for the game server behind TwilightLib's Network* exports.
   Accounts, games, friends, profiles, chat and a bot user are kept in memory in this process;
   nothing leaves the process and no address is contacted. Answers reach the C# as records
   { int32 type; int32 data } through NetworkUpdate. The bot plays its seat with the engine's AI.
   Seed data of the stand-in: the accounts demo@example.com / password "demo" (user "Demo") and
   rival@example.com / password "rival" (user "Rival", a second person to invite and be invited by),
   and the bot user "Bot" (id 1), who cannot log in. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include "twilightlib.h"

uint32_t GetCurrentGameID(void);
BOOL GetIsOnlineGame(void);
void Engine_SetLocalPlayer(int playerID) __attribute__((weak));

#define MAX_USERS 64
#define MAX_GAMES 256
#define MAX_FRIENDS 32
#define MAX_CHAT 1024
#define MAX_EVENTS 256
#define MAX_POSITIONS 512
#define MAX_OPEN_GAMES 20
#define BOT_ID 1
#define BOT_DELAY 120           /* NetworkUpdate polls an open game or quick-match request waits before the bot takes it */
#define START_RATING 1500

/* NetworkEvent.EventType */
enum { EVT_CONNECTED = 1, EVT_LOGIN_FAILED, EVT_CONNECTION_LOST, EVT_AVAILABLE_GAMES_REFRESHED, EVT_JOIN_GAME_REPLY,
       EVT_CREATE_GAME_REPLY, EVT_MATCHMAKING_REPLY, EVT_FRIEND_REQUEST_REPLY, EVT_UPDATED_ONLINE_STATUS,
       EVT_UPDATED_PLAYER_PROFILE, EVT_UPDATED_GAME_LIST, EVT_CHAT_MESSAGE_RECEIVED };
/* reply codes (0 = pending in each) */
enum { JOIN_SUCCESS = 1, JOIN_MISSING, JOIN_FULL, JOIN_DISCONNECTED };
enum { CREATE_SUCCESS = 1, CREATE_FAILED, CREATE_TOO_MANY_OPEN };
enum { FRIEND_ADDED = 1, FRIEND_REMOVED, FRIEND_NOT_FOUND, FRIEND_DUPLICATE, FRIEND_FAILED };
enum { LOGIN_WRONG = 1, LOGIN_EMAIL_IN_USE, LOGIN_NAME_IN_USE, LOGIN_INVALID };
/* ENetworkGameState, ENetworkUserState, PlayerSide (UIP_GameSlot.cs) */
enum { GS_STAGING = 1, GS_PLAYING, GS_COMPLETED };
enum { US_NONE = 0, US_READY, US_INVITED, US_PLAYING, US_FORFEIT, US_FINISHED };
enum { SIDE_UNKNOWN = 0, SIDE_USSR, SIDE_US };
/* GameParameters.chooseSidesMethod as the online screens send it */
enum { NET_CREATOR_USSR = 0, NET_CREATOR_US = 1, NET_RANDOM = 2, NET_BID = 3 };

typedef struct { uint16_t userRating, pad; int32_t completedGames, forfeits, wins_us, losses_us, wins_ussr, losses_ussr; } UserGameTypeStats;
typedef struct { uint32_t userID; char displayName[32]; uint16_t userAvatar0, userAvatar1, userRating, pad; } FriendInfo;
typedef struct { uint32_t userID; char displayName[32]; uint16_t userAvatar0, userAvatar1; int32_t wins_vs, losses_vs, inProgressGames;
                 UserGameTypeStats userGameTypeStats_std, userGameTypeStats_alt; } NetworkPlayerProfileInfo;
typedef struct { int32_t userID, initialRating, updatedRating; } NetworkGameResultPlayerData;
typedef struct { NetworkGameResultPlayerData result_player_data[2]; } NetworkGameResultData;
typedef struct { uint32_t index, userID; char displayName[32], timestamp[32], message[140]; } ChatChannelMessageEntry;
typedef struct { int32_t available, enabled; } NotificationData;
typedef struct { int32_t type, data; } NetworkEvent;

typedef struct
{
    uint32_t id;
    char email[64], password[64], name[32];
    uint16_t avatar[2];
    UserGameTypeStats stats[2];         /* [0] standard, [1] variant */
    uint32_t friends[MAX_FRIENDS];
    int friendCount;
    int notify[4];
    uint32_t newsletterFlags;
    GameParameters playerParams;
} User;

typedef struct
{
    uint32_t id;
    int state;                          /* GS_*, 0 = quick-match request */
    int matchmaking;
    GameParameters params;
    uint32_t startTimer;
    uint32_t player[2];
    int pstate[2], side[2];
    int ratingRange;
    time_t expires;
    int age;
    int roundNumber, currentTurn;
    uint32_t decision;
    int timeLeft[2];
    time_t turnStart;
    void* blob;
    int blobSize;
    uint32_t winner;
    int hasResult;
    NetworkGameResultData result;
} Game;

typedef struct { uint32_t channel; ChatChannelMessageEntry e; } ChatMessage;
typedef struct { uint32_t user, channel, position; } ChatPosition;

static User m_users[MAX_USERS];
static int m_userCount;
static uint32_t m_nextUserID = 1001;
static Game m_games[MAX_GAMES];
static uint32_t m_nextGameID = 5001;
static ChatMessage m_chat[MAX_CHAT];
static int m_chatCount;
static ChatPosition m_positions[MAX_POSITIONS];
static int m_positionCount;
static NetworkEvent m_events[MAX_EVENTS];
static int m_eventCount;

static int m_seeded;
static User* m_local;
static int m_connectPending, m_creating, m_refreshPending;
static char m_loginEmail[64], m_loginPassword[64], m_loginName[32];
static char m_localName[32];
static uint32_t m_monitorGame;
static uint8_t m_deviceId[64];
static int m_deviceIdLen;

static void Copy(char* dst, const char* src, size_t size)
{
    snprintf(dst, size, "%s", src ? src : "");
}

static void Push(int type, int data)
{
    if (m_eventCount < MAX_EVENTS)
    {
        m_events[m_eventCount].type = type;
        m_events[m_eventCount].data = data;
        m_eventCount++;
    }
}

static User* AddUser(const char* email, const char* password, const char* name)
{
    if (m_userCount >= MAX_USERS)
        return NULL;
    User* u = &m_users[m_userCount++];
    memset(u, 0, sizeof(*u));
    u->id = m_nextUserID++;
    Copy(u->email, email, sizeof(u->email));
    Copy(u->password, password, sizeof(u->password));
    Copy(u->name, name, sizeof(u->name));
    u->stats[0].userRating = u->stats[1].userRating = START_RATING;
    return u;
}

static void Seed(void)
{
    if (m_seeded)
        return;
    m_seeded = 1;
    User* bot = AddUser("bot@example.com", "", "Bot");     /* empty password: never logs in */
    bot->id = BOT_ID;
    bot->avatar[0] = 3;
    bot->avatar[1] = 4;
    m_nextUserID = 1000;
    User* demo = AddUser("demo@example.com", "demo", "Demo");
    demo->avatar[0] = 1;
    demo->avatar[1] = 2;
    User* rival = AddUser("rival@example.com", "rival", "Rival");
    rival->avatar[0] = 5;
    rival->avatar[1] = 6;
}

static User* UserByID(uint32_t id)
{
    for (int i = 0; i < m_userCount; i++)
        if (m_users[i].id == id)
            return &m_users[i];
    return NULL;
}

static User* UserByEmail(const char* email)
{
    for (int i = 0; i < m_userCount; i++)
        if (email && strcasecmp(m_users[i].email, email) == 0)
            return &m_users[i];
    return NULL;
}

static User* UserByName(const char* name)
{
    for (int i = 0; i < m_userCount; i++)
        if (name && strcasecmp(m_users[i].name, name) == 0)
            return &m_users[i];
    return NULL;
}

static Game* GameByID(uint32_t id)
{
    for (int i = 0; i < MAX_GAMES; i++)
        if (m_games[i].id != 0 && m_games[i].id == id)
            return &m_games[i];
    return NULL;
}

static Game* NewGame(void)
{
    for (int i = 0; i < MAX_GAMES; i++)
    {
        if (m_games[i].id == 0)
        {
            memset(&m_games[i], 0, sizeof(Game));
            m_games[i].id = m_nextGameID++;
            return &m_games[i];
        }
    }
    return NULL;
}

static void FreeGame(Game* g)
{
    free(g->blob);
    memset(g, 0, sizeof(*g));
}

static int Seat(const Game* g, uint32_t user)
{
    if (user == 0)
        return -1;
    return g->player[0] == user ? 0 : (g->player[1] == user ? 1 : -1);
}

static int LocalSeat(const Game* g)
{
    return m_local ? Seat(g, m_local->id) : -1;
}

static int IsVariant(const GameParameters* p)
{
    return p->scenario != SCEN_STANDARD || p->additionalCardFlags != 0;
}

static int OpenGameCount(uint32_t user)
{
    int n = 0;
    for (int i = 0; i < MAX_GAMES; i++)
        if (m_games[i].id != 0 && m_games[i].state != GS_COMPLETED && Seat(&m_games[i], user) >= 0)
            n++;
    return n;
}

static int ValidParams(const GameParameters* p, int size)
{
    return p != NULL && size >= (int)sizeof(GameParameters) && p->scenario >= 0 && p->scenario <= SCEN_TURN_ZERO &&
           p->chooseSidesMethod >= 0 && p->chooseSidesMethod <= NET_BID && p->additionalCardFlags < 16;
}

/* ---- game summaries ---- */

static int TimeLeft(const Game* g, int seat)
{
    int left = g->timeLeft[seat];
    if (g->state == GS_PLAYING && g->decision != 0 && g->decision == g->player[seat])
        left -= (int)(time(NULL) - g->turnStart);
    return left < 0 ? 0 : left;
}

static void Summary(const Game* g, ShortSaveStruct* s)
{
    memset(s, 0, sizeof(*s));
    Copy(s->bellevoHeader, "BELLEVO", sizeof(s->bellevoHeader));
    Copy(s->bellevoFooter, "BELLEVO", sizeof(s->bellevoFooter));
    s->saveFileVersionNumber = 1;
    s->gameID = (int32_t)g->id;
    s->gameState = g->state;
    s->scenario = g->params.scenario;
    s->useOptionalCards = (int32_t)g->params.additionalCardFlags;
    s->chooseSidesMethod = g->params.chooseSidesMethod;
    s->additionalInfluence = g->params.additionalInfluence;
    s->roundNumber = g->roundNumber;
    s->currentTurnPlayerIndex = g->currentTurn;
    s->updateTime = (int32_t)g->startTimer;
    s->worldDataVersion = 1;
    s->savedDataSize = g->blobSize;
    int ready = 0;
    for (int i = 0; i < 2; i++)
    {
        User* u = UserByID(g->player[i]);
        if (g->player[i] != 0 && g->pstate[i] != US_INVITED)
            ready++;
        if (g->state == GS_PLAYING && g->decision != 0 && g->decision == g->player[i])
            s->decisionPlayerFlags |= 1 << i;
        if (u == NULL)
            continue;
        int rating = u->stats[IsVariant(&g->params)].userRating;
        if (i == 0)
        {
            s->player1ID = (int32_t)u->id; s->player1Side = g->side[0]; s->player1State = g->pstate[0];
            s->player1Rating = rating; s->player1Avatar0 = u->avatar[0]; s->player1Avatar1 = u->avatar[1];
            Copy(s->player1Name, u->name, sizeof(s->player1Name));
            s->player1Timer = (uint32_t)TimeLeft(g, 0);
        }
        else
        {
            s->player2ID = (int32_t)u->id; s->player2Side = g->side[1]; s->player2State = g->pstate[1];
            s->player2Rating = rating; s->player2Avatar0 = u->avatar[0]; s->player2Avatar1 = u->avatar[1];
            Copy(s->player2Name, u->name, sizeof(s->player2Name));
            s->player2Timer = (uint32_t)TimeLeft(g, 1);
        }
    }
    s->packedPlayerCount = (2 << 16) | ready;
    if (g->matchmaking)
    {
        long left = (long)(g->expires - time(NULL));
        s->currentTurnPlayerIndex = g->ratingRange;
        s->player1Timer = left > 0 ? (uint32_t)left : 0;
    }
    else if (g->state == GS_STAGING)
    {
        s->player1Timer = (m_local && g->player[0] == m_local->id) || g->player[0] == BOT_ID ? 0 : 1;
    }
}

static int WriteGames(void* p, int maxGames, int (*want)(const Game*))
{
    int n = 0;
    for (int i = 0; i < MAX_GAMES && p != NULL && n < maxGames; i++)
    {
        if (m_games[i].id != 0 && want(&m_games[i]))
            Summary(&m_games[i], (ShortSaveStruct*)p + n++);
    }
    return n;
}

static int WantActive(const Game* g)
{
    return !g->matchmaking && (g->state == GS_STAGING || g->state == GS_PLAYING) && LocalSeat(g) >= 0;
}

static int WantCompleted(const Game* g)
{
    return g->state == GS_COMPLETED && LocalSeat(g) >= 0;
}

static int WantAvailable(const Game* g)
{
    return m_local && !g->matchmaking && g->state == GS_STAGING && g->player[1] == 0 && g->player[0] != m_local->id;
}

static int WantMatchmaking(const Game* g)
{
    return g->matchmaking && m_local && g->player[0] == m_local->id;
}

/* ---- results and ratings ---- */

static void Finish(Game* g, int winnerSeat, int forfeitSeat)
{
    if (g->state != GS_PLAYING)
        return;
    int variant = IsVariant(&g->params);
    User* u[2] = { UserByID(g->player[0]), UserByID(g->player[1]) };
    if (u[0] == NULL || u[1] == NULL)
        return;
    for (int i = 0; i < 2; i++)
    {
        g->timeLeft[i] = TimeLeft(g, i);
        g->result.result_player_data[i].userID = u[i]->id;
        g->result.result_player_data[i].initialRating = (uint32_t)u[i]->stats[variant].userRating;
    }
    if (winnerSeat >= 0)
    {
        /* linear form of the Elo update with K = 32 */
        int loserSeat = 1 - winnerSeat;
        int delta = 16 + (u[loserSeat]->stats[variant].userRating - u[winnerSeat]->stats[variant].userRating) / 25;
        delta = delta < 1 ? 1 : (delta > 31 ? 31 : delta);
        int lost = u[loserSeat]->stats[variant].userRating - delta;
        u[winnerSeat]->stats[variant].userRating = (uint16_t)(u[winnerSeat]->stats[variant].userRating + delta);
        u[loserSeat]->stats[variant].userRating = (uint16_t)(lost < 1 ? 1 : lost);
        UserGameTypeStats* w = &u[winnerSeat]->stats[variant];
        UserGameTypeStats* l = &u[loserSeat]->stats[variant];
        if (g->side[winnerSeat] == SIDE_US)
            w->wins_us++;
        else
            w->wins_ussr++;
        if (g->side[loserSeat] == SIDE_US)
            l->losses_us++;
        else
            l->losses_ussr++;
        g->winner = u[winnerSeat]->id;
    }
    for (int i = 0; i < 2; i++)
    {
        u[i]->stats[variant].completedGames++;
        g->pstate[i] = i == forfeitSeat ? US_FORFEIT : US_FINISHED;
        g->result.result_player_data[i].updatedRating = (uint32_t)u[i]->stats[variant].userRating;
    }
    if (forfeitSeat >= 0)
        u[forfeitSeat]->stats[variant].forfeits++;
    g->state = GS_COMPLETED;
    g->decision = 0;
    g->hasResult = 1;
    Push(EVT_UPDATED_GAME_LIST, (int)g->id);
    Push(EVT_UPDATED_PLAYER_PROFILE, (int)u[0]->id);
    Push(EVT_UPDATED_PLAYER_PROFILE, (int)u[1]->id);
}

/* ---- the engine side of a game ---- */

static int EngineHolds(const Game* g)
{
    return Engine_HasGame() && GetIsOnlineGame() && GetCurrentGameID() == g->id;
}

/* Keep the engine's state of game g (which the engine holds) in the store. */
static void Store(Game* g)
{
    int size = Engine_SaveBlob(NULL, 0);
    void* blob = size > 0 ? malloc((size_t)size) : NULL;
    if (blob != NULL && Engine_SaveBlob(blob, size) == size)
    {
        free(g->blob);
        g->blob = blob;
        g->blobSize = size;
    }
    else
    {
        free(blob);
    }
    ShortSaveStruct s;
    memset(&s, 0, sizeof(s));
    Engine_ShortSave(&s);
    for (int i = 0; i < 2; i++)
    {
        int seat = Seat(g, (uint32_t)(i == 0 ? s.player1ID : s.player2ID));
        int side = i == 0 ? s.player1Side : s.player2Side;
        if (seat >= 0 && side != SIDE_UNKNOWN)
            g->side[seat] = side;
    }
    g->roundNumber = s.roundNumber;      /* online form: (turn << 4) | action round */
    uint32_t decision = (uint32_t)Engine_DecisionPlayer();
    g->currentTurn = Seat(g, decision) >= 0 ? g->side[Seat(g, decision)] : SIDE_UNKNOWN;
    if (decision != g->decision)
    {
        for (int i = 0; i < 2; i++)
            g->timeLeft[i] = TimeLeft(g, i);
        g->decision = decision;
        g->turnStart = time(NULL);
        Push(EVT_UPDATED_GAME_LIST, (int)g->id);
    }
    int winnerID = 0, winType = 0;
    if (Engine_IsGameOver(&winnerID, &winType))
    {
        int winnerSeat = Seat(g, (uint32_t)winnerID);
        Finish(g, winnerSeat, winType == WIN_FORFEIT && winnerSeat >= 0 ? 1 - winnerSeat : -1);
    }
}

static void CommitHook(void)
{
    Game* g = GameByID(GetCurrentGameID());
    if (g != NULL && GetIsOnlineGame() && g->state == GS_PLAYING)
        Store(g);
}

/* Load game g into the engine (start it when it has no state yet). */
static void Load(Game* g)
{
    if (g->blob == NULL || !Engine_LoadBlob(g->blob, g->blobSize, 1, g->id))
    {
        /* The server settles fixed and random sides; the USA player goes first in the engine's list. */
        AppPlayerData players[2];
        GameParameters p = g->params;
        int first = 0;
        memset(players, 0, sizeof(players));
        if (p.chooseSidesMethod != NET_BID)
        {
            first = g->side[0] == SIDE_US ? 0 : 1;
            p.chooseSidesMethod = SIDES_CREATORUS;
        }
        else
        {
            p.chooseSidesMethod = SIDES_BID;
        }
        for (int i = 0; i < 2; i++)
        {
            User* u = UserByID(g->player[(first + i) % 2]);
            Copy(players[i].name, u->name, sizeof(players[i].name));
            players[i].id = (int32_t)u->id;
            players[i].playerType = u->id == BOT_ID ? PT_AI : PT_HUMAN;
            players[i].aiDifficultyLevel = 2;
            players[i].userAvatars[0] = u->avatar[0];
            players[i].userAvatars[1] = u->avatar[1];
            players[i].userRatings[0] = (uint16_t)u->stats[0].userRating;
            players[i].userRatings[1] = (uint16_t)u->stats[1].userRating;
            players[i].networkPlayerState = g->pstate[(first + i) % 2];
            players[i].networkPlayerTimer = (int32_t)g->startTimer;
        }
        Engine_StartGame(&p, players, g->id * 2654435761u, 1, g->id);
        Store(g);
    }
    if (Engine_SetLocalPlayer != NULL && m_local != NULL && LocalSeat(g) >= 0)
        Engine_SetLocalPlayer((int)m_local->id);
}

static void Launch(Game* g)
{
    g->state = GS_PLAYING;
    if (g->params.chooseSidesMethod == NET_CREATOR_US || g->params.chooseSidesMethod == NET_CREATOR_USSR)
    {
        g->side[0] = g->params.chooseSidesMethod == NET_CREATOR_US ? SIDE_US : SIDE_USSR;
    }
    else if (g->params.chooseSidesMethod == NET_RANDOM)
    {
        g->side[0] = ((g->id * 2654435761u) >> 16) & 1 ? SIDE_US : SIDE_USSR;
    }
    if (g->side[0] != SIDE_UNKNOWN)
        g->side[1] = g->side[0] == SIDE_US ? SIDE_USSR : SIDE_US;
    for (int i = 0; i < 2; i++)
    {
        g->pstate[i] = US_PLAYING;
        g->timeLeft[i] = (int)g->startTimer;
    }
    g->turnStart = time(NULL);
    Push(EVT_UPDATED_GAME_LIST, (int)g->id);
}

/* While no game is open in the engine, one game per poll (in turn) is set up (first state), moved on
   to the next decision, or played by the bot when it is the bot's turn. */
static void BotPlay(void)
{
    static int next;
    if (Engine_HasGame())
        return;
    for (int k = 0; k < MAX_GAMES; k++)
    {
        Game* g = &m_games[(next + k) % MAX_GAMES];
        if (g->id == 0 || g->state != GS_PLAYING || (g->blob != NULL && g->decision != 0 && g->decision != BOT_ID))
            continue;
        next = (next + k + 1) % MAX_GAMES;
        Load(g);
        Engine_RunAI();
        Store(g);
        Engine_Exit();
        return;
    }
}

/* The bot joins the local user's open games, accepts invitations and takes quick-match requests;
   it keeps one open game of its own for others to join, and launches it once someone has joined. */
static void BotAnswer(void)
{
    User* bot = UserByID(BOT_ID);
    int hosting = 0;
    for (int i = 0; i < MAX_GAMES; i++)
    {
        Game* g = &m_games[i];
        if (g->id == 0)
            continue;
        g->age++;
        if (g->state == GS_STAGING && g->player[0] == BOT_ID)
        {
            if (g->player[1] != 0 && g->pstate[1] == US_READY)
                Launch(g);
            else
                hosting = 1;
            continue;
        }
        if (g->matchmaking)
        {
            if (time(NULL) > g->expires)
            {
                Push(EVT_UPDATED_GAME_LIST, (int)g->id);
                FreeGame(g);
            }
            else if (m_local && g->player[0] == m_local->id && g->age >= BOT_DELAY &&
                     (g->ratingRange == 0 || abs(bot->stats[IsVariant(&g->params)].userRating -
                                                 m_local->stats[IsVariant(&g->params)].userRating) <= g->ratingRange))
            {
                g->matchmaking = 0;
                g->player[1] = BOT_ID;
                Launch(g);
            }
        }
        else if (g->state == GS_STAGING)
        {
            if (g->player[1] == BOT_ID && g->pstate[1] == US_INVITED)
            {
                g->pstate[1] = US_READY;
                Push(EVT_UPDATED_GAME_LIST, (int)g->id);
            }
            else if (g->player[1] == 0 && m_local && g->player[0] == m_local->id && g->age >= BOT_DELAY)
            {
                g->player[1] = BOT_ID;
                g->pstate[1] = US_READY;
                Push(EVT_UPDATED_GAME_LIST, (int)g->id);
            }
        }
    }
    Game* open = hosting ? NULL : NewGame();
    if (open != NULL)
    {
        open->state = GS_STAGING;
        open->params.scenario = SCEN_STANDARD;
        open->params.chooseSidesMethod = NET_RANDOM;
        open->startTimer = 3 * 24 * 60 * 60;
        open->player[0] = BOT_ID;
        open->pstate[0] = US_READY;
    }
}

/* Pair a new quick-match request with a waiting one of another user, if both fit. */
static int Fits(const Game* a, const Game* b)
{
    User* ua = UserByID(a->player[0]);
    User* ub = UserByID(b->player[0]);
    int v = IsVariant(&a->params);
    int diff = ua && ub ? abs(ua->stats[v].userRating - ub->stats[v].userRating) : 100000;
    int sa = a->params.chooseSidesMethod, sb = b->params.chooseSidesMethod;
    return a->params.scenario == b->params.scenario && a->params.additionalCardFlags == b->params.additionalCardFlags &&
           a->params.additionalInfluence == b->params.additionalInfluence && (sa == NET_RANDOM || sb == NET_RANDOM || sa != sb) &&
           (a->ratingRange == 0 || diff <= a->ratingRange) && (b->ratingRange == 0 || diff <= b->ratingRange);
}

/* ---- exports: connection and accounts ---- */

EXPORT void NetworkCreate(void)
{
    Seed();
    Engine_SetCommitHook(CommitHook);
}

EXPORT void NetworkSetLoginPassword(const char* pLoginEmail, const char* pLoginPassword)
{
    Copy(m_loginEmail, pLoginEmail, sizeof(m_loginEmail));
    Copy(m_loginPassword, pLoginPassword, sizeof(m_loginPassword));
    m_loginName[0] = 0;
    m_creating = 0;
}

EXPORT void NetworkSetCreateAccount(const char* pLoginEmail, const char* pLoginPassword, const char* pLoginUsername)
{
    NetworkSetLoginPassword(pLoginEmail, pLoginPassword);
    Copy(m_loginName, pLoginUsername, sizeof(m_loginName));
    m_creating = 1;
}

EXPORT void NetworkConnect(void)
{
    Seed();
    m_connectPending = 1;
}

EXPORT void NetworkLogin(const char* pLoginEmail, const char* pLoginPassword)
{
    NetworkSetLoginPassword(pLoginEmail, pLoginPassword);
    NetworkConnect();
}

EXPORT void NetworkCreateAccount(const char* pLoginEmail, const char* pLoginPassword, const char* pLoginUsername)
{
    NetworkSetCreateAccount(pLoginEmail, pLoginPassword, pLoginUsername);
    NetworkConnect();
}

EXPORT void NetworkSetNewsletter(const char* pNewsletterEmail, uint32_t newsletterFlags)
{
    User* u = UserByEmail(pNewsletterEmail);
    if (u != NULL)
        u->newsletterFlags = newsletterFlags;
}

EXPORT void NetworkConnectNewsletter(const char* pNewsletterEmail, uint32_t newsletterFlags)
{
    NetworkSetNewsletter(pNewsletterEmail, newsletterFlags);
}

static void DoConnect(void)
{
    User* u = NULL;
    int error = 0;
    m_connectPending = 0;
    if (m_loginEmail[0] == 0 || m_loginPassword[0] == 0 || (m_creating && m_loginName[0] == 0))
        error = LOGIN_INVALID;
    else if (m_creating && UserByEmail(m_loginEmail) != NULL)
        error = LOGIN_EMAIL_IN_USE;
    else if (m_creating && UserByName(m_loginName) != NULL)
        error = LOGIN_NAME_IN_USE;
    else if (m_creating && (u = AddUser(m_loginEmail, m_loginPassword, m_loginName)) == NULL)
        error = LOGIN_INVALID;
    else if (!m_creating && ((u = UserByEmail(m_loginEmail)) == NULL || strcmp(u->password, m_loginPassword) != 0))
        error = LOGIN_WRONG;
    m_creating = 0;
    if (error != 0)
    {
        m_local = NULL;
        Push(EVT_LOGIN_FAILED, error);
        return;
    }
    m_local = u;
    Push(EVT_CONNECTED, (int)u->id);
    Push(EVT_UPDATED_PLAYER_PROFILE, (int)u->id);
}

EXPORT int32_t NetworkUpdate(void* pNetworkEvents, int32_t maxEvents)
{
    if (m_connectPending)
        DoConnect();
    if (m_local != NULL)
    {
        if (m_refreshPending)
        {
            m_refreshPending = 0;
            Push(EVT_AVAILABLE_GAMES_REFRESHED, 0);
        }
        BotAnswer();
        BotPlay();
    }
    int n = 0;
    NetworkEvent* out = (NetworkEvent*)pNetworkEvents;
    while (out != NULL && n < maxEvents && n < m_eventCount)
    {
        out[n] = m_events[n];
        n++;
    }
    memmove(m_events, m_events + n, (size_t)(m_eventCount - n) * sizeof(NetworkEvent));
    m_eventCount -= n;
    return n;
}

/* The session ends: what was still queued is dropped and the client hears the connection as lost. */
EXPORT void NetworkDisconnect(void)
{
    int wasConnected = m_local != NULL;
    m_local = NULL;
    m_connectPending = 0;
    m_refreshPending = 0;
    m_eventCount = 0;
    if (wasConnected)
        Push(EVT_CONNECTION_LOST, 0);
}

EXPORT void NetworkDestroy(void)
{
    NetworkDisconnect();
    m_eventCount = 0;
}

EXPORT BOOL NetworkIsConnectedToServer(void)
{
    return m_local != NULL;
}

EXPORT BOOL NetworkIsCreatingAccount(void)
{
    return m_creating;
}

EXPORT BOOL NetworkIsRetreiveAvailableGameList(void)
{
    return m_refreshPending;
}

EXPORT uint32_t NetworkGetLocalID(void)
{
    return m_local ? m_local->id : 0;
}

EXPORT uint32_t NetworkGetLocalAvatar(void)
{
    return m_local ? m_local->avatar[0] : 0;
}

EXPORT uint32_t NetworkGetLocalRating(void)
{
    return m_local ? (uint32_t)m_local->stats[0].userRating : 0;
}

EXPORT const char* NetworkGetLocalName(void)
{
    Copy(m_localName, m_local ? m_local->name : "", sizeof(m_localName));
    return m_localName;
}

EXPORT int32_t NetworkSetNotifyDeviceId(const void* pId, int32_t idLen)
{
    if (m_local == NULL || pId == NULL || idLen <= 0 || idLen > (int32_t)sizeof(m_deviceId))
        return 0;
    memcpy(m_deviceId, pId, (size_t)idLen);
    m_deviceIdLen = idLen;
    return 1;
}

EXPORT int32_t NetworkGetNotificationSetting(void* pData, int32_t index)
{
    if (m_local == NULL || pData == NULL || index < 0 || index >= 4)
        return 0;
    NotificationData* d = (NotificationData*)pData;
    d->available = 1;
    d->enabled = m_local->notify[index];
    return 1;
}

EXPORT BOOL NetworkSetNotificationSetting(int32_t index, BOOL bEnabled)
{
    if (m_local == NULL || index < 0 || index >= 4)
        return 0;
    m_local->notify[index] = bEnabled != 0;
    return 1;
}

EXPORT void NetworkSendLocalAvatarIndex(uint32_t avatarIndex0, uint32_t avatarIndex1)
{
    if (m_local == NULL)
        return;
    m_local->avatar[0] = (uint16_t)avatarIndex0;
    m_local->avatar[1] = (uint16_t)avatarIndex1;
    Push(EVT_UPDATED_PLAYER_PROFILE, (int)m_local->id);
}

EXPORT void NetworkSendPlayerParameters(const void* pGameParameters, uint32_t gameParameterSize)
{
    if (m_local != NULL && pGameParameters != NULL && gameParameterSize >= sizeof(GameParameters))
        memcpy(&m_local->playerParams, pGameParameters, sizeof(GameParameters));
}

/* ---- exports: game lists ---- */

EXPORT int32_t NetworkGetActiveGames(void* pGames, int32_t maxGames)
{
    return WriteGames(pGames, maxGames, WantActive);
}

EXPORT int32_t NetworkGetCompletedGames(void* pGames, int32_t maxGames)
{
    return WriteGames(pGames, maxGames, WantCompleted);
}

EXPORT int32_t NetworkGetAvailableGames(void* pGames, int32_t maxGames)
{
    return WriteGames(pGames, maxGames, WantAvailable);
}

EXPORT int32_t NetworkGetMatchmakingGames(void* pGameBuffer, int32_t maxGames)
{
    return WriteGames(pGameBuffer, maxGames, WantMatchmaking);
}

EXPORT void NetworkRefreshAvailableGames(void)
{
    if (m_local != NULL)
        m_refreshPending = 1;
}

EXPORT int32_t NetworkGetGameStartingTimer(uint32_t gameID)
{
    Game* g = GameByID(gameID);
    return g ? (int32_t)g->startTimer : 0;
}

EXPORT int32_t NetworkGetGamePlayerTimers(uint32_t gameID, void* pTimers)
{
    Game* g = GameByID(gameID);
    if (g == NULL || g->matchmaking || pTimers == NULL)
        return 0;
    GamePlayerTimer* t = (GamePlayerTimer*)pTimers;
    for (int i = 0; i < 2; i++)
    {
        int left = TimeLeft(g, i);
        t[i].userID = (int32_t)g->player[i];
        t[i].timerHours = left / 3600;
        t[i].timerMinutes = left / 60 % 60;
        t[i].timerSeconds = left % 60;
    }
    return 2;
}

/* A player's clock in the online game the engine holds, as the lobby shows it (zero elsewhere) */
EXPORT int32_t GetGamePlayerTimer(int32_t playerID, void* pData, int32_t maxDataSize)
{
    GamePlayerTimer t[2], timer = { playerID, 0, 0, 0 };
    Game* g = GameByID(GetCurrentGameID());
    int seat = g != NULL && EngineHolds(g) ? Seat(g, (uint32_t)playerID) : -1;
    if (seat >= 0 && NetworkGetGamePlayerTimers(g->id, t) == 2)
        timer = t[seat];
    if (pData != NULL && maxDataSize >= (int32_t)sizeof(timer))
        memcpy(pData, &timer, sizeof(timer));
    return (int32_t)sizeof(timer);
}

EXPORT uint32_t NetworkGetNextActiveGameID(uint32_t allowedScenarioFlags, uint32_t allowedAdditionalCardFlags)
{
    for (int i = 0; i < MAX_GAMES && m_local != NULL; i++)
    {
        Game* g = &m_games[i];
        uint32_t scenario = 1u << g->params.scenario;
        if (g->id != 0 && g->state == GS_PLAYING && g->decision == m_local->id && !EngineHolds(g) &&
            (scenario & allowedScenarioFlags) == scenario &&
            (g->params.additionalCardFlags & allowedAdditionalCardFlags) == g->params.additionalCardFlags)
            return g->id;
    }
    return 0;
}

EXPORT int32_t NetworkGetGameWaitingCount(void)
{
    int n = 0;
    for (int i = 0; i < MAX_GAMES && m_local != NULL; i++)
    {
        Game* g = &m_games[i];
        n += g->id != 0 && g->state == GS_PLAYING && g->decision == m_local->id && !EngineHolds(g);
    }
    return n;
}

/* ---- exports: creating, joining and leaving games ---- */

EXPORT BOOL NetworkCreateGame(uint32_t maxPlayerCount, const uint32_t* invitationIds, uint32_t startPlayerTime, const void* pGameParameters, int32_t paramSize)
{
    const GameParameters* p = (const GameParameters*)pGameParameters;
    uint32_t invite = invitationIds ? invitationIds[0] : 0;
    Game* g = NULL;
    int reply = CREATE_SUCCESS;
    if (m_local == NULL || maxPlayerCount != 2 || !ValidParams(p, paramSize) ||
        (invite != 0 && (invite == m_local->id || UserByID(invite) == NULL)))
        reply = CREATE_FAILED;
    else if (OpenGameCount(m_local->id) >= MAX_OPEN_GAMES)
        reply = CREATE_TOO_MANY_OPEN;
    else if ((g = NewGame()) == NULL)
        reply = CREATE_FAILED;
    if (g != NULL)
    {
        g->state = GS_STAGING;
        g->params = *p;
        g->startTimer = startPlayerTime;
        g->player[0] = m_local->id;
        g->pstate[0] = US_READY;
        g->player[1] = invite;
        g->pstate[1] = invite ? US_INVITED : US_NONE;
        if (p->chooseSidesMethod == NET_CREATOR_US || p->chooseSidesMethod == NET_CREATOR_USSR)
        {
            g->side[0] = p->chooseSidesMethod == NET_CREATOR_US ? SIDE_US : SIDE_USSR;
            g->side[1] = p->chooseSidesMethod == NET_CREATOR_US ? SIDE_USSR : SIDE_US;
        }
        Push(EVT_UPDATED_GAME_LIST, (int)g->id);
    }
    Push(EVT_CREATE_GAME_REPLY, reply);
    return reply == CREATE_SUCCESS;
}

EXPORT void NetworkJoinGame(int32_t gameIndex)
{
    Game* g = GameByID((uint32_t)gameIndex);
    int reply = JOIN_SUCCESS;
    if (m_local == NULL)
        reply = JOIN_DISCONNECTED;
    else if (g == NULL || g->matchmaking || g->state != GS_STAGING)
        reply = JOIN_MISSING;
    else if (g->player[1] != 0 || g->player[0] == m_local->id)
        reply = JOIN_FULL;
    if (reply == JOIN_SUCCESS)
    {
        g->player[1] = m_local->id;
        g->pstate[1] = US_READY;
        Push(EVT_UPDATED_GAME_LIST, (int)g->id);
    }
    Push(EVT_JOIN_GAME_REPLY, reply);
}

EXPORT BOOL NetworkAcceptGameInvite(uint32_t gameID)
{
    Game* g = GameByID(gameID);
    int seat = g ? LocalSeat(g) : -1;
    if (seat < 0 || g->state != GS_STAGING || g->pstate[seat] != US_INVITED)
        return 0;
    g->pstate[seat] = US_READY;
    Push(EVT_UPDATED_GAME_LIST, (int)g->id);
    return 1;
}

EXPORT BOOL NetworkLaunchGame(uint32_t gameID)
{
    Game* g = GameByID(gameID);
    if (g == NULL || g->state != GS_STAGING || LocalSeat(g) != 0 || g->player[1] == 0 || g->pstate[1] != US_READY)
        return 0;
    Launch(g);
    return 1;
}

EXPORT BOOL NetworkDeleteGame(uint32_t gameID)
{
    Game* g = GameByID(gameID);
    if (g == NULL || g->matchmaking || g->state != GS_STAGING || LocalSeat(g) != 0)
        return 0;
    Push(EVT_UPDATED_GAME_LIST, (int)g->id);
    FreeGame(g);
    return 1;
}

EXPORT BOOL NetworkWithdrawFromGame(uint32_t gameID)
{
    Game* g = GameByID(gameID);
    if (g == NULL || g->state != GS_STAGING || LocalSeat(g) != 1)
        return 0;
    g->player[1] = 0;
    g->pstate[1] = US_NONE;
    g->age = 0;
    Push(EVT_UPDATED_GAME_LIST, (int)g->id);
    return 1;
}

EXPORT BOOL NetworkRequestMatchmaking(uint32_t startPlayerTimer, uint32_t maxRatingRange, uint32_t maxWaitTime, const void* pGameParameters, uint32_t gameParameterSize)
{
    const GameParameters* p = (const GameParameters*)pGameParameters;
    Game* g = NULL;
    int reply = CREATE_SUCCESS;
    if (m_local == NULL || !ValidParams(p, (int)gameParameterSize) || p->chooseSidesMethod == NET_BID)
        reply = CREATE_FAILED;
    else if (OpenGameCount(m_local->id) >= MAX_OPEN_GAMES)
        reply = CREATE_TOO_MANY_OPEN;
    else if ((g = NewGame()) == NULL)
        reply = CREATE_FAILED;
    Push(EVT_MATCHMAKING_REPLY, reply);
    if (g == NULL)
        return 0;
    g->matchmaking = 1;
    g->params = *p;
    g->startTimer = startPlayerTimer;
    g->ratingRange = (int)maxRatingRange;
    g->expires = time(NULL) + maxWaitTime;
    g->player[0] = m_local->id;
    g->pstate[0] = US_READY;
    for (int i = 0; i < MAX_GAMES; i++)
    {
        Game* other = &m_games[i];
        if (other->id != 0 && other != g && other->matchmaking && other->player[0] != m_local->id && Fits(g, other))
        {
            /* the waiting request becomes the game, its owner is player 1 */
            other->matchmaking = 0;
            other->player[1] = m_local->id;
            if (other->params.chooseSidesMethod == NET_RANDOM && p->chooseSidesMethod != NET_RANDOM)
                other->params.chooseSidesMethod = p->chooseSidesMethod == NET_CREATOR_US ? NET_CREATOR_USSR : NET_CREATOR_US;
            Launch(other);
            FreeGame(g);
            return 1;
        }
    }
    Push(EVT_UPDATED_GAME_LIST, (int)g->id);
    return 1;
}

EXPORT BOOL NetworkDeleteMatchmakingGame(uint32_t requestID)
{
    Game* g = GameByID(requestID);
    if (g == NULL || !g->matchmaking || LocalSeat(g) != 0)
        return 0;
    Push(EVT_UPDATED_GAME_LIST, (int)g->id);
    FreeGame(g);
    return 1;
}

/* ---- exports: playing ---- */

EXPORT void NetworkResumeGame(int32_t gameIndex)
{
    Game* g = GameByID((uint32_t)gameIndex);
    if (g == NULL || LocalSeat(g) < 0 || (g->state != GS_PLAYING && g->state != GS_COMPLETED))
        return;
    Load(g);
}

/* The engine's game is over: settle the result in the store. */
static void SettleCurrent(Game* g)
{
    int winnerID = 0, winType = 0;
    if (g != NULL && g->state == GS_PLAYING && EngineHolds(g) && Engine_IsGameOver(&winnerID, &winType))
        Store(g);
}

EXPORT void NetworkGameFinished(void)
{
    Game* g = GameByID(GetCurrentGameID());
    SettleCurrent(g);
    if (g != NULL && g->state == GS_COMPLETED && LocalSeat(g) >= 0 && g->pstate[LocalSeat(g)] != US_FORFEIT)
        g->pstate[LocalSeat(g)] = US_FINISHED;
}

EXPORT BOOL NetworkGetGameResultData(uint32_t gameID, void* pData, int32_t maxDataSize)
{
    Game* g = GameByID(gameID);
    SettleCurrent(g);
    if (g == NULL || !g->hasResult || pData == NULL || maxDataSize < (int32_t)sizeof(NetworkGameResultData))
        return 0;
    memcpy(pData, &g->result, sizeof(NetworkGameResultData));
    return 1;
}

EXPORT BOOL NetworkForfeitGame(uint32_t gameID, BOOL bLastPlayer)
{
    Game* g = GameByID(gameID);
    int seat = g ? LocalSeat(g) : -1;
    if (seat < 0 || (Engine_HasGame() && !GetIsOnlineGame() && GetCurrentGameID() == gameID))
        return 0;
    if (g->state == GS_COMPLETED)
        return 1;
    if (g->state != GS_PLAYING)
        return 0;
    (void)bLastPlayer;
    if (EngineHolds(g))
    {
        Engine_Forfeit((int)m_local->id);
        Store(g);
    }
    else if (!Engine_HasGame())
    {
        /* forfeited from the lobby: the game's own state ends too, so it opens as over */
        Load(g);
        Engine_Forfeit((int)m_local->id);
        Store(g);
        Engine_Exit();
    }
    Finish(g, 1 - seat, seat);
    return 1;
}

EXPORT void NetworkRematchGame(uint32_t gameID)
{
    Game* old = GameByID(gameID);
    SettleCurrent(old);
    int seat = old ? LocalSeat(old) : -1;
    if (seat < 0 || old->state != GS_COMPLETED)
        return;
    GameParameters p = old->params;
    if (p.chooseSidesMethod == NET_CREATOR_US || p.chooseSidesMethod == NET_CREATOR_USSR)
        p.chooseSidesMethod = old->side[seat] == SIDE_US ? NET_CREATOR_US : NET_CREATOR_USSR;
    uint32_t invites[2] = { old->player[1 - seat], 0 };
    NetworkCreateGame(2, invites, old->startTimer, &p, (int32_t)sizeof(p));
}

EXPORT void NetworkSetMonitorGame(uint32_t gameID)
{
    m_monitorGame = gameID;
}

EXPORT void NetworkClearMonitorGame(void)
{
    m_monitorGame = 0;
}

EXPORT void NetworkRequestGameMonitor(uint32_t gameID)
{
    if (m_local != NULL && GameByID(gameID) != NULL)
        Push(EVT_UPDATED_GAME_LIST, (int)gameID);
}

/* ---- exports: friends, profiles, online status ---- */

static int FriendIndex(const User* u, uint32_t id)
{
    for (int i = 0; i < u->friendCount; i++)
        if (u->friends[i] == id)
            return i;
    return -1;
}

static int AddFriend(User* f)
{
    int reply = FRIEND_ADDED;
    if (m_local == NULL)
        reply = FRIEND_FAILED;
    else if (f == NULL)
        reply = FRIEND_NOT_FOUND;
    else if (FriendIndex(m_local, f->id) >= 0)
        reply = FRIEND_DUPLICATE;
    else if (f->id == m_local->id || m_local->friendCount >= MAX_FRIENDS)
        reply = FRIEND_FAILED;
    if (reply == FRIEND_ADDED)
    {
        m_local->friends[m_local->friendCount++] = f->id;
    }
    Push(EVT_FRIEND_REQUEST_REPLY, reply);
    return reply == FRIEND_ADDED;
}

EXPORT int32_t NetworkAddFriendFromUsername(const char* userName)
{
    AddFriend(UserByName(userName));
    return 0;
}

EXPORT BOOL NetworkAddFriendFromUserId(uint32_t friendID)
{
    return AddFriend(UserByID(friendID));
}

EXPORT void NetworkAddFriendFromEmail(const char* pEmail)
{
    AddFriend(UserByEmail(pEmail));
}

EXPORT BOOL NetworkRemoveFriendWithUserId(uint32_t exFriendID)
{
    int i = m_local ? FriendIndex(m_local, exFriendID) : -1;
    if (i < 0)
    {
        Push(EVT_FRIEND_REQUEST_REPLY, FRIEND_FAILED);
        return 0;
    }
    m_local->friends[i] = m_local->friends[--m_local->friendCount];
    Push(EVT_FRIEND_REQUEST_REPLY, FRIEND_REMOVED);
    return 1;
}

static int WriteFriends(void* p, int maxFriends)
{
    int n = 0;
    for (int i = 0; m_local != NULL && i < m_local->friendCount && n < maxFriends; i++)
    {
        User* u = UserByID(m_local->friends[i]);
        if (u == NULL)
            continue;
        if (p != NULL)
        {
            FriendInfo* f = (FriendInfo*)p + n;
            memset(f, 0, sizeof(*f));
            f->userID = u->id;
            Copy(f->displayName, u->name, sizeof(f->displayName));
            f->userAvatar0 = u->avatar[0];
            f->userAvatar1 = u->avatar[1];
            f->userRating = u->stats[0].userRating;
        }
        n++;
    }
    return n;
}

EXPORT int32_t NetworkGetFriendsList(void* pFriendsBuffer, int32_t maxFriends)
{
    return pFriendsBuffer ? WriteFriends(pFriendsBuffer, maxFriends) : 0;
}

EXPORT int32_t NetworkGetGameFriends(void* pFriendsBuffer, int32_t maxFriends)
{
    return pFriendsBuffer ? WriteFriends(pFriendsBuffer, maxFriends) : 0;
}

EXPORT int32_t NetworkGetNumGameFriends(void)
{
    return WriteFriends(NULL, MAX_FRIENDS);
}

EXPORT int32_t NetworkGetUserOnlineStatus(uint32_t userId)
{
    if (UserByID(userId) == NULL)
        return 0;
    return userId == BOT_ID || (m_local && userId == m_local->id) ? 3 : 1;
}

EXPORT void NetworkRequestUsersOnlineStatus(const uint32_t* pUsers, int32_t numUsers)
{
    for (int i = 0; m_local != NULL && pUsers != NULL && i < numUsers; i++)
        if (UserByID(pUsers[i]) != NULL)
            Push(EVT_UPDATED_ONLINE_STATUS, (int)pUsers[i]);
}

static void Profile(const User* u, NetworkPlayerProfileInfo* info)
{
    memset(info, 0, sizeof(*info));
    if (u == NULL)
        return;
    info->userID = u->id;
    Copy(info->displayName, u->name, sizeof(info->displayName));
    info->userAvatar0 = u->avatar[0];
    info->userAvatar1 = u->avatar[1];
    info->userGameTypeStats_std = u->stats[0];
    info->userGameTypeStats_alt = u->stats[1];
    for (int i = 0; i < MAX_GAMES; i++)
    {
        Game* g = &m_games[i];
        if (g->id == 0 || g->matchmaking || Seat(g, u->id) < 0)
            continue;
        info->inProgressGames += g->state == GS_PLAYING;
        if (g->state == GS_COMPLETED && m_local && u != m_local && LocalSeat(g) >= 0 && g->winner != 0)
        {
            info->wins_vs += g->winner == u->id;
            info->losses_vs += g->winner == m_local->id;
        }
    }
}

EXPORT void NetworkRequestPlayerProfile(uint32_t userID)
{
    if (m_local != NULL && UserByID(userID) != NULL)
        Push(EVT_UPDATED_PLAYER_PROFILE, (int)userID);
}

EXPORT void NetworkRemotePlayerProfile(int32_t userID, void* c)
{
    if (c != NULL)
        Profile(m_local ? UserByID((uint32_t)userID) : NULL, (NetworkPlayerProfileInfo*)c);
}

EXPORT void NetworkLocalPlayerProfile(void* c)
{
    if (c != NULL)
        Profile(m_local, (NetworkPlayerProfileInfo*)c);
}

/* ---- exports: chat (channel = game id, 0 = the lobby channel; message indices count from 1, so the
   message at list position k has index k + 1) ---- */

static int MayChat(uint32_t channel)
{
    Game* g = GameByID(channel);
    return m_local != NULL && (channel == 0 || (g != NULL && !g->matchmaking && LocalSeat(g) >= 0));
}

EXPORT uint32_t NetworkGetLastChatMessageIndex(uint32_t channelID)
{
    for (int i = m_chatCount - 1; i >= 0; i--)
        if (m_chat[i].channel == channelID)
            return m_chat[i].e.index;
    return 0;
}

EXPORT uint32_t NetworkGetChatChannelMessageCount(uint32_t channelID)
{
    return MayChat(channelID) ? NetworkGetLastChatMessageIndex(channelID) : 0;
}

EXPORT uint32_t NetworkGetChatChannelMessageList(uint32_t channelID, uint32_t firstMessageIndex, uint32_t maxMessageCount, void* pData, int32_t maxDataSize)
{
    uint32_t n = 0;
    int room = pData && maxDataSize > 0 ? maxDataSize / (int32_t)sizeof(ChatChannelMessageEntry) : 0;
    for (int i = 0; MayChat(channelID) && i < m_chatCount && n < maxMessageCount && (int)n < room; i++)
        if (m_chat[i].channel == channelID && m_chat[i].e.index > firstMessageIndex)
            ((ChatChannelMessageEntry*)pData)[n++] = m_chat[i].e;
    return n;
}

static ChatPosition* Position(uint32_t channel, int create)
{
    for (int i = 0; m_local != NULL && i < m_positionCount; i++)
        if (m_positions[i].user == m_local->id && m_positions[i].channel == channel)
            return &m_positions[i];
    if (!create || m_local == NULL || m_positionCount >= MAX_POSITIONS)
        return NULL;
    ChatPosition* p = &m_positions[m_positionCount++];
    p->user = m_local->id;
    p->channel = channel;
    p->position = 0;
    return p;
}

EXPORT void NetworkSubmitChatMessage(uint32_t channelID, uint32_t chatLength, const char* chatMessage)
{
    if (!MayChat(channelID) || chatMessage == NULL || chatLength == 0 || m_chatCount >= MAX_CHAT)
        return;
    ChatMessage* m = &m_chat[m_chatCount++];
    memset(m, 0, sizeof(*m));
    m->channel = channelID;
    m->e.index = NetworkGetLastChatMessageIndex(channelID) + 1;
    m->e.userID = m_local->id;
    Copy(m->e.displayName, m_local->name, sizeof(m->e.displayName));
    time_t now = time(NULL);
    strftime(m->e.timestamp, sizeof(m->e.timestamp), "%Y-%m-%d %H:%M", localtime(&now));
    size_t len = chatLength < sizeof(m->e.message) - 1 ? chatLength : sizeof(m->e.message) - 1;
    len = strnlen(chatMessage, len);
    memcpy(m->e.message, chatMessage, len);
    ChatPosition* p = Position(channelID, 1);
    if (p != NULL)
        p->position = m->e.index;
    Push(EVT_CHAT_MESSAGE_RECEIVED, (int)channelID);
}

EXPORT void NetworkSubmitChatPosition(uint32_t channelID, uint32_t chatPositionIndex)
{
    ChatPosition* p = MayChat(channelID) ? Position(channelID, 1) : NULL;
    if (p != NULL)
        p->position = chatPositionIndex;
}

EXPORT uint32_t NetworkGetChatPosition(uint32_t channelID)
{
    ChatPosition* p = Position(channelID, 0);
    return p ? p->position : 0;
}
