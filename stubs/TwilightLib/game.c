/* Plain stand-in for the native rules engine TwilightLib: game state, flow, options, AI.
   Not the full rules: real state, every answer computed from the caller's input. */
#include "game.h"
#include <string.h>
#include <stdarg.h>
#include <stdlib.h>

Game g;
static Game s_Snap;
static int s_HasSnap;
static int s_PauseSent;

uint8_t g_Queue[QUEUE_BYTES];
int g_QueueLen, g_QueueCount;
int g_OptDirty, g_NeedLoad, g_LogDirty;
GameOption g_SentOptions[MAX_OPTIONS];
int g_SentCount;
GameOptionsListenerFn g_Listener;
SaveWorldDataFn g_SaveFn;
static void (*s_CommitHook)(void);

/* ---------------------------------------------------------------- helpers */

void Ev(int tag, const void* p, int size)
{
    if (g_QueueLen + 4 + size > QUEUE_BYTES)
        return;
    memcpy(g_Queue + g_QueueLen, &tag, 4);
    memcpy(g_Queue + g_QueueLen + 4, p, size);
    g_QueueLen += 4 + size;
    g_QueueCount++;
}

void Evi(int tag, int n, ...)
{
    int v[16];
    va_list ap;
    va_start(ap, n);
    for (int i = 0; i < n; i++)
        v[i] = va_arg(ap, int);
    va_end(ap);
    Ev(tag, v, n * 4);
}

static void DropCommitEvents(void)
{
    int pos = 0;
    while (pos < g_QueueLen)
    {
        int tag, size;
        memcpy(&tag, g_Queue + pos, 4);
        size = EventSize(tag);
        if (tag == EV_CommitPlayerDecision)
        {
            memmove(g_Queue + pos, g_Queue + pos + 4 + size, g_QueueLen - pos - 4 - size);
            g_QueueLen -= 4 + size;
            g_QueueCount--;
        }
        else
            pos += 4 + size;
    }
}

int EventSize(int tag)
{
    switch (tag)
    {
    case EV_OutputEventPause: return 12;
    case EV_OutputEventAnimationCard: return 24;
    case EV_OutputEventAnimationAddInfluence: case EV_OutputEventAnimationRemoveInfluence:
    case EV_OutputEventAnimationTargetCountry: return 16;
    case EV_OutputEventAnimationVictoryPoints: return 8;
    case EV_EffectRoll: return 20;
    case EV_EndTurn: return 16;
    case EV_ScoringCardPlayed: return 8;
    case EV_TrapRoll: return 24;
    case EV_SpaceRaceRoll: return 16;
    case EV_Realignment: case EV_WarRoll: return 8;
    case EV_CoupRoll: return 12;
    case EV_BiddingResults: return 28;
    case EV_CrisisCardRoll: return 24;
    case EV_SetStatecraftCardRevealed: return 8;
    case EV_CardLocation: case EV_CountryDefinition: case EV_CountryInfluence: return 12;
    case EV_CardInPlayStatus: return 20;
    case EV_ActionRound: return 32;
    case EV_TurnNumber: return 20;
    case EV_DefconLevel: case EV_MilitaryOps: case EV_SpaceRaceTrack: case EV_CardsSpaced: return 8;
    case EV_ChinaCard: return 12;
    case EV_GameOver: return 8;
    case EV_SetHeadlineCardRevealed: return 8;
    case EV_CommitPlayerDecision: return 8;
    case EV_TutorialAISelectedOption: return 8;
    default: return 4;
    }
}

uint32_t Rand(void)
{
    uint32_t x = g.rng ? g.rng : 0x9E3779B9u;
    x ^= x << 13; x ^= x >> 17; x ^= x << 5;
    g.rng = x;
    return x;
}

int D6(void)
{
    if (g.tutorial && g.tutDiePos < g.tutDieN)
        return g.tutDie[g.tutDiePos++];
    return (int)(Rand() % 6) + 1;
}

int SideID(int side) { return g.seat[SeatOf(side)].id; }
int SeatOf(int side) { return g.seat[0].side == side ? 0 : 1; }
int SeatOfID(int id) { return g.seat[0].id == id ? 0 : (g.seat[1].id == id ? 1 : -1); }
int CardOps(int c) { return g_Cards[c].ops; }

void Log(int type, int source, int target, int data)
{
    if (g.logCount >= MAX_LOG)
        return;
    if (g.groupCount == 0 || type == LOG_EndTurn || type == LOG_BeginActionRound)
    {
        if (g.groupCount >= MAX_LOG_GROUPS)
            return;
        g.groupStart[g.groupCount++] = g.logCount;
    }
    GameTurnLogEntry* e = &g.log[g.logCount++];
    e->logType = type; e->source = source; e->target = target; e->data = data;
    g_LogDirty = 1;
}

int Controls(int c, int side)
{
    return g.inf[c][side] > 0 && g.inf[c][side] - g.inf[c][1 - side] >= g_Countries[c].stability;
}

int OnMap(int c)
{
    return c >= 3 && c < NUMCOUNTRIES && (c != 87 || g.params.scenario == SCEN_CCW);
}

static int InRegion(int c, int mask) { return (mask >> g_Countries[c].region) & 1; }

#define WEST_MASK ((1 << REG_WESTERN_EUROPE) | (1 << REG_EUROPE))
#define EAST_MASK ((1 << REG_EASTERN_EUROPE) | (1 << REG_EUROPE))

/* a country an event's placement may still go to */
static int CanEventPlace(int k, int side)
{
    return OnMap(k) && InRegion(k, g.placeMask) && (!g.placeMax || g.placed[k] < g.placeMax) && !(g.placeNoOpp && Controls(k, 1 - side));
}

/* an event places count Influence in the region mask, at most most per country (0: any); 0 when there is no room */
static int StartEventPlace(int side, int c, int count, int mask, int most, int noOpp)
{
    int room = 0;
    g.placeSide = side; g.placeMask = mask; g.placeCard = c; g.placeMax = most; g.placeNoOpp = noOpp;
    memset(g.placed, 0, sizeof(g.placed));
    for (int k = 3; k < NUMCOUNTRIES; k++)
        if (CanEventPlace(k, side))
            room += most ? most : count;
    g.placeLeft = count < room ? count : room;
    if (g.placeLeft <= 0)
        return 0;
    g.ctx = CTX_PLACE;
    g.decider = side;
    return 1;
}

static int AdjacentTo(int c, int other)
{
    for (int i = 0; i < 7; i++)
        if (g_Countries[c].adj[i] == other)
            return 1;
    return 0;
}

static int CanPlace(int c, int side)
{
    if (!OnMap(c))
        return 0;
    if (side == 0 && g.chernobylRegion && ScoreRegionOf(c) == g.chernobylRegion)
        return 0;
    if (g.inf[c][side] > 0 || AdjacentTo(c, side + 1))
        return 1;
    for (int i = 0; i < 7; i++)
    {
        int a = g_Countries[c].adj[i];
        if (a >= 3 && g.inf[a][side] > 0)
            return 1;
    }
    return 0;
}

/* scoring region 1..7 of a country (Asia scoring includes SE Asia) */
int ScoreRegionOf(int c)
{
    switch (g_Countries[c].region)
    {
    case REG_WESTERN_EUROPE: case REG_EUROPE: case REG_EASTERN_EUROPE: return 1;
    case REG_ASIA: return 2;
    case REG_MIDDLE_EAST: return 3;
    case REG_AFRICA: return 4;
    case REG_CENTRAL_AMERICA: return 5;
    case REG_SOUTH_AMERICA: return 6;
    case REG_SOUTHEAST_ASIA: return 7;
    }
    return 0;
}

static int InScoreRegion(int c, int region)
{
    int r = ScoreRegionOf(c);
    return OnMap(c) && (r == region || (region == 2 && r == 7));
}

static int CoupAllowed(int c)
{
    int r = ScoreRegionOf(c);
    if (r == 1) return g.defcon >= 5;
    if (r == 2 || r == 7) return g.defcon >= 4;
    if (r == 3) return g.defcon >= 3;
    return 1;
}

static void SetInf(int c, int ussr, int usa)
{
    g.inf[c][0] = ussr < 0 ? 0 : ussr;
    g.inf[c][1] = usa < 0 ? 0 : usa;
    Evi(EV_CountryInfluence, 3, c, g.inf[c][0], g.inf[c][1]);
}

void AddInf(int c, int side, int n, int sourceCard)
{
    int v[2] = { g.inf[c][0], g.inf[c][1] };
    v[side] += n;
    if (v[side] < 0)
        v[side] = 0;
    if (n > 0)
        Evi(EV_OutputEventAnimationAddInfluence, 4, SideID(side), sourceCard, c, n);
    else if (n < 0)
        Evi(EV_OutputEventAnimationRemoveInfluence, 4, SideID(side), sourceCard, c, -n);
    SetInf(c, v[0], v[1]);
    Log(LOG_InfluenceChange, c, side, (abs(n) & 0x7F) | (n < 0 ? 0x80 : 0) | (g_Countries[c].stability << 8));
}

void SetCardLoc(int c, int loc)
{
    g.loc[c] = (int8_t)loc;
    Evi(EV_CardLocation, 3, CARD_ID_BASE + c, loc, 0);
}

static int LocatorInst(int loc)
{
    if (loc == LOC_USSRHAND || loc == LOC_USSRHEADLINE) return g.seat[SeatOf(0)].inst;
    if (loc == LOC_USHAND || loc == LOC_USAHEADLINE) return g.seat[SeatOf(1)].inst;
    return 0;
}

static int Locator(int loc)
{
    switch (loc)
    {
    case LOC_USSRHAND: case LOC_USHAND: return LOCATOR_HAND;
    case LOC_DISCARDED: return LOCATOR_DISCARD_TRAY;
    case LOC_REMOVED: return LOCATOR_REMOVED_TRAY;
    case LOC_DECK: return LOCATOR_DRAW_PILE;
    case LOC_INPLAY: return LOCATOR_CARDS_IN_PLAY;
    case LOC_USSRHEADLINE: case LOC_USAHEADLINE: return LOCATOR_HEADLINE;
    }
    return LOCATOR_RESOLVING_CARDS;
}

/* animate a card from its location (or the resolving area when from < -1) to loc, then record it */
void MoveCard(int c, int loc, int fromResolving, int hint)
{
    int from = g.loc[c];
    Evi(EV_OutputEventAnimationCard, 6, CARD_ID_BASE + c,
        fromResolving ? LOCATOR_RESOLVING_CARDS : Locator(from), fromResolving ? 0 : LocatorInst(from),
        Locator(loc), LocatorInst(loc), hint);
    SetCardLoc(c, loc);
}

static void SetVP(int vp)
{
    Log(LOG_VPTrack, vp, g.vp, 0);
    g.vp = vp;
    Evi(EV_VPTrack, 1, vp);
    if (vp >= 20 || vp <= -20)
        EndGame(vp > 0 ? 1 : 0, WIN_VP);
}

/* VP for side (positive = good for side) */
void GainVP(int side, int n, int sourceCard)
{
    if (n == 0)
        return;
    Evi(EV_OutputEventAnimationVictoryPoints, 2, sourceCard, side == 1 ? n : -n);
    SetVP(g.vp + (side == 1 ? n : -n));
}

void SetDefcon(int d, int causeSide)
{
    if (d > 5) d = 5;
    if (d < 1) d = 1;
    if (d != g.defcon)
        Log(LOG_DefconLevel, d, g.defcon, 0);
    g.defcon = d;
    Evi(EV_DefconLevel, 2, 0, d);
    if (d <= 1 && causeSide >= 0)
        EndGame(1 - causeSide, WIN_DEFCON);
}

void AddMilOps(int side, int n)
{
    g.milops[side] += n;
    if (g.milops[side] > 5)
        g.milops[side] = 5;
    Evi(EV_MilitaryOps, 2, g.milops[0], g.milops[1]);
    Log(LOG_MilitaryOps, side, g.milops[side], 0);
}

void EndGame(int winnerSide, int type)
{
    if (g.over)
        return;
    g.over = 1;
    g.winner = winnerSide >= 0 ? SideID(winnerSide) : 0;
    g.winType = type;
    g.ctx = CTX_NONE;
    g.decider = -1;
}

/* ---------------------------------------------------------------- cards and deck */

static int IsScoring(int c) { return g_Cards[c].type == CT_SCORING; }
static int Starred(int c) { const char* n = g_Cards[c].name; return n[0] && n[strlen(n) - 1] == '*'; }

static int HandLoc(int side) { return side == 0 ? LOC_USSRHAND : LOC_USHAND; }

int HandCount(int side)
{
    int n = 0;
    for (int c = 1; c < NUMCARDS; c++)
        if (g.loc[c] == HandLoc(side) && c != CARD_CHINA)
            n++;
    return n;
}

static void AddEra(int from, int to)
{
    for (int c = from; c <= to; c++)
        if (c != CARD_CHINA && g_Cards[c].type != CT_NONE && g.loc[c] == LOC_NONE)
        {
            g.loc[c] = LOC_DECK;
            g.deck[g.deckCount++] = c;
        }
}

static void AddEraCards(int era)
{
    int opt = g.params.additionalCardFlags & 1;
    if (era == 0) { AddEra(1, 35); if (opt) AddEra(103, 106); }
    if (era == 1) { AddEra(36, 81); if (opt) AddEra(107, 108); }
    if (era == 2) { AddEra(82, 102); if (opt) AddEra(109, 110); }
    /* shuffle the deck (tutorial keeps the order it gave) */
    if (!g.tutorial)
        for (int i = g.deckCount - 1; i > 0; i--)
        {
            int j = (int)(Rand() % (uint32_t)(i + 1)), t = g.deck[i];
            g.deck[i] = g.deck[j];
            g.deck[j] = t;
        }
}

static void Reshuffle(void)
{
    g.deckCount = 0;
    for (int c = 1; c < NUMCARDS; c++)
        if (g.loc[c] == LOC_DISCARDED)
        {
            g.deck[g.deckCount++] = c;
            SetCardLoc(c, LOC_DECK);
        }
    for (int i = g.deckCount - 1; i > 0; i--)
    {
        int j = (int)(Rand() % (uint32_t)(i + 1)), t = g.deck[i];
        g.deck[i] = g.deck[j];
        g.deck[j] = t;
    }
    Evi(EV_Reshuffle, 1, 0);
    Log(LOG_Reshuffle, 0, 0, g.deckCount);
}

static int DrawCard(void)
{
    /* tutorial: the next card of the given draw order if it is still in the deck */
    while (g.tutorial && g.tutDrawPos < g.tutDrawN)
    {
        int c = g.tutDraw[g.tutDrawPos++] - CARD_ID_BASE;
        if (c > 0 && c < NUMCARDS && g.loc[c] == LOC_DECK)
        {
            for (int i = 0; i < g.deckCount; i++)
                if (g.deck[i] == c)
                {
                    memmove(&g.deck[i], &g.deck[i + 1], (g.deckCount - i - 1) * sizeof(int));
                    g.deckCount--;
                    break;
                }
            return c;
        }
    }
    if (g.deckCount == 0)
        Reshuffle();
    if (g.deckCount == 0)
        return 0;
    return g.deck[--g.deckCount];
}

static void Deal(void)
{
    int size = g.turn <= 3 ? 8 : 9;
    for (int round = 0; round < size; round++)
        for (int side = 0; side < 2; side++)
            if (HandCount(side) < size)
            {
                int c = DrawCard();
                if (c)
                    MoveCard(c, HandLoc(side), 0, 0);
            }
}

/* ---------------------------------------------------------------- in play */

static int PutInPlay(int c, int side, int duration, int ability)
{
    if (g.inPlayCount >= MAX_INPLAY)
        return 0;
    InPlay* p = &g.inPlay[g.inPlayCount++];
    p->id = INPLAY_ID_BASE + c;
    p->card = c;
    p->owner = side;
    p->duration = duration;
    p->ability = ability ? ABILITY_ID_BASE + c : 0;
    g.loc[c] = LOC_INPLAY;
    Evi(EV_CardLocation, 3, CARD_ID_BASE + c, LOC_INPLAY, 0);
    Evi(EV_CardInPlayStatus, 5, p->id, CARD_ID_BASE + c, SideID(side), duration, 1);
    Log(LOG_CardInPlayStatus, CARD_ID_BASE + c, SideID(side), 1);
    return p->id;
}

void RemoveInPlay(int c, int toLoc)
{
    for (int i = 0; i < g.inPlayCount; i++)
        if (g.inPlay[i].card == c)
        {
            Evi(EV_CardInPlayStatus, 5, g.inPlay[i].id, CARD_ID_BASE + c, SideID(g.inPlay[i].owner), g.inPlay[i].duration, 0);
            memmove(&g.inPlay[i], &g.inPlay[i + 1], (g.inPlayCount - i - 1) * sizeof(InPlay));
            g.inPlayCount--;
            SetCardLoc(c, toLoc);
            return;
        }
}

int InPlayCard(int c)
{
    for (int i = 0; i < g.inPlayCount; i++)
        if (g.inPlay[i].card == c)
            return 1;
    return 0;
}

/* ---------------------------------------------------------------- scoring */

static const int s_ScoreVP[8][3] = { {0,0,0}, {3,7,20}, {3,7,9}, {3,5,7}, {1,4,6}, {1,3,5}, {2,5,6}, {0,0,0} };

void ScoreState(int region, GameRegionScoreState* s)
{
    int bg[2] = {0, 0}, all[2] = {0, 0}, totalBg = 0;
    memset(s, 0, sizeof(*s));
    s->score_region_index = region;
    for (int c = 3; c < NUMCOUNTRIES; c++)
    {
        if (!InScoreRegion(c, region))
            continue;
        if (g_Countries[c].battleground)
            totalBg++;
        for (int side = 0; side < 2; side++)
        {
            if (!Controls(c, side))
                continue;
            int* cnt; int* list; int max;
            all[side]++;
            if (region == 7)
            {
                s->region_victory_points_ussr += side == 0 ? (c == CTRY_THAILAND ? 2 : 1) : 0;
                s->region_victory_points_usa += side == 1 ? (c == CTRY_THAILAND ? 2 : 1) : 0;
            }
            if (g_Countries[c].battleground)
            {
                bg[side]++;
                cnt = side ? &s->control_battleground_count_usa : &s->control_battleground_count_ussr;
                list = side ? s->control_battleground_list_usa : s->control_battleground_list_ussr;
                max = 8;
            }
            else
            {
                cnt = side ? &s->control_nonbattleground_count_usa : &s->control_nonbattleground_count_ussr;
                list = side ? s->control_nonbattleground_list_usa : s->control_nonbattleground_list_ussr;
                max = 20;
            }
            if (*cnt < max)
                list[(*cnt)++] = c;
            if (AdjacentTo(c, 2 - side))
            {
                cnt = side ? &s->control_adjacent_to_enemy_count_usa : &s->control_adjacent_to_enemy_count_ussr;
                list = side ? s->control_adjacent_to_enemy_list_usa : s->control_adjacent_to_enemy_list_ussr;
                if (*cnt < 8)
                    list[(*cnt)++] = c;
            }
        }
    }
    if (region == 7)
        return;
    for (int side = 0; side < 2; side++)
    {
        int st = 0, o = 1 - side;
        if (all[side] > 0) st = 1;
        if (all[side] > all[o] && bg[side] > bg[o] && bg[side] > 0 && all[side] > bg[side]) st = 2;
        if (all[side] > all[o] && bg[side] == totalBg && totalBg > 0) st = 3;
        int vp = st ? s_ScoreVP[region][st - 1] : 0;
        int extra = bg[side] + (side ? s->control_adjacent_to_enemy_count_usa : s->control_adjacent_to_enemy_count_ussr);
        if (side == 0) { s->player_score_state_ussr = st; s->region_victory_points_ussr = vp + extra; s->player_state_victory_points_ussr = vp; }
        else { s->player_score_state_usa = st; s->region_victory_points_usa = vp + extra; s->player_state_victory_points_usa = vp; }
    }
}

int ScoringCardRegion(int c)
{
    switch (c)
    {
    case 1: return 2;
    case 2: case 139: return 1;
    case 3: return 3;
    case 37: return 5;
    case 38: return 7;
    case 79: return 4;
    case 81: return 6;
    }
    return 0;
}

int RegionScoringCard(int region)
{
    static const int cards[8] = { 0, 2, 1, 3, 79, 37, 81, 38 };
    return region >= 1 && region <= 7 ? cards[region] : 0;
}

static void ScoreRegion(int region, int sourceCard)
{
    GameRegionScoreState s;
    ScoreState(region, &s);
    int net = s.region_victory_points_usa - s.region_victory_points_ussr;
    if (region == 1 && (s.player_score_state_ussr == 3 || s.player_score_state_usa == 3))
    {
        EndGame(s.player_score_state_usa == 3 ? 1 : 0, WIN_EUROPE);
        return;
    }
    if (net)
        GainVP(net > 0 ? 1 : 0, abs(net), sourceCard);
}

/* ---------------------------------------------------------------- flow */

static void StartAR(void);

static void StartHeadline(void)
{
    g.headline[0] = g.headline[1] = 0;
    g.headlineRevealed = 0;
    g.ar = 0;
    Evi(EV_ActionRound, 8, 0, 0, 0, 1, SideID(0), 0, 0, 0);
    Log(LOG_BeginActionRound, SideID(0), 0, (g.turn << 8));
    Evi(EV_HeadlineAnnounce, 1, 0);
    g.phase = PH_HEADLINE;
    g.ctx = CTX_HEADLINE;
    g.decider = 0;
}

static void BeginTurn(void)
{
    Evi(EV_TurnNumber, 5, 0, g.turn, g.turn <= 3 ? 8 : 9, g.turn <= 3 ? 8 : 9, 0);
    Log(LOG_BeginTurn, 0, 0, g.turn);
    g.arCount[0] = g.arCount[1] = 0;
    g.noradUsed = 0;
    g.chernobylRegion = 0;
    StartHeadline();
}

static int ARsPerTurn(void) { return g.turn <= 3 ? 6 : 7; }

static void FinalScoring(void)
{
    Evi(EV_FinalScoring, 1, 0);
    for (int r = 1; r <= 6 && !g.over; r++)
        ScoreRegion(r, 0);
    if (!g.over && g.chinaSide >= 0)
        GainVP(g.chinaSide, 1, CARD_ID_BASE + CARD_CHINA);
    if (!g.over)
        EndGame(g.vp > 0 ? 1 : (g.vp < 0 ? 0 : -1), WIN_FINAL_SCORING);
}

static void EndTurn(void)
{
    Evi(EV_EndTurn, 4, g.milops[0], g.milops[1], g.defcon, g.space[0] > g.space[1] ? 1 : g.space[1] > g.space[0] ? 2 : 0);
    Log(LOG_EndTurn, 0, 0, g.turn);
    /* military operations penalty */
    for (int side = 0; side < 2 && !g.over; side++)
        if (g.milops[side] < g.defcon)
            GainVP(1 - side, g.defcon - g.milops[side], 0);
    if (g.over)
        return;
    /* cards in play for the turn end */
    for (int i = g.inPlayCount - 1; i >= 0; i--)
        if (g.inPlay[i].duration == 2)
            RemoveInPlay(g.inPlay[i].card, LOC_DISCARDED);
    g.milops[0] = g.milops[1] = 0;
    Evi(EV_MilitaryOps, 2, 0, 0);
    g.spaced[0] = g.spaced[1] = 0;
    Evi(EV_CardsSpaced, 2, 0, 0);
    if (g.chinaSide >= 0 && !g.chinaFaceUp)
    {
        g.chinaFaceUp = 1;
        Evi(EV_ChinaCard, 3, CARD_ID_BASE + CARD_CHINA, g.chinaSide + 1, 1);
    }
    if (g.turn >= 10)
    {
        FinalScoring();
        return;
    }
    g.turn++;
    SetDefcon(g.defcon + 1, -1);
    if (g.turn == 4) AddEraCards(1);
    if (g.turn == 8) AddEraCards(2);
    Deal();
    BeginTurn();
}

static void StartAR(void)
{
    int side = g.phasing;
    Evi(EV_PhasingPlayer, 1, side + 1);
    Evi(EV_ActionRound, 8, 0, g.ar, 0, side + 1, SideID(side), 0, 0, 0);
    Log(LOG_BeginActionRound, SideID(side), 0, (g.turn << 8) | g.ar);
    g.decider = side;
    g.ctx = g.trap[side] ? CTX_TRAP : CTX_CARD;
}

/* after a card (or a setup/bid step) is finished */
void ContinueFlow(void)
{
    if (g.over)
        return;
    switch (g.phase)
    {
    case PH_BID:
        g.phase = PH_SETUP;
        g.setupStep = 0;
        ContinueFlow();
        return;
    case PH_SETUP:
        /* 0: USSR places 6 in Eastern Europe, 1: USA places 7 in Western Europe, 2: bonus influence */
        if (g.setupStep == 0)
        {
            g.placeSide = 0; g.placeLeft = 6; g.placeMask = EAST_MASK;
        }
        else if (g.setupStep == 1)
        {
            g.placeSide = 1; g.placeLeft = 7; g.placeMask = WEST_MASK;
        }
        else if (g.setupStep == 2 && g.bonus != 0)
        {
            g.placeSide = g.bonus > 0 ? 1 : 0;
            g.placeLeft = abs(g.bonus);
            g.placeMask = 0;
        }
        else
        {
            g.phase = PH_TURN;
            if (g.params.scenario == SCEN_TURN_ZERO && !g.turnZeroDone)
                RunTurnZero();
            BeginTurn();
            return;
        }
        g.setupStep++;
        g.placeCard = 0;
        g.placeMax = g.placeNoOpp = 0;
        g.ctx = CTX_PLACE;
        g.decider = g.placeSide;
        return;
    case PH_HEADLINE:
        if (!g.headline[0]) { g.decider = 0; g.ctx = CTX_HEADLINE; return; }
        if (!g.headline[1]) { g.decider = 1; g.ctx = CTX_HEADLINE; return; }
        if (!g.headlineRevealed)
        {
            g.headlineRevealed = 1;
            Evi(EV_SetHeadlineCardRevealed, 2, SideID(0), 1);
            Evi(EV_SetHeadlineCardRevealed, 2, SideID(1), 1);
            Log(LOG_RevealHeadline, SideID(0), CARD_ID_BASE + g.headline[0], 0);
            Log(LOG_RevealHeadline, SideID(1), CARD_ID_BASE + g.headline[1], 0);
            /* higher ops first, USA on a tie */
            g.headlineOrder = CardOps(g.headline[0]) > CardOps(g.headline[1]) ? 0 : 1;
            g.headlineDone = 0;
        }
        if (g.headlineDone < 2)
        {
            int side = g.headlineDone == 0 ? g.headlineOrder : 1 - g.headlineOrder;
            int c = g.headline[side];
            g.headlineDone++;
            g.card = c;
            g.cardSide = side;
            g.cardFrom = side == 0 ? LOC_USSRHEADLINE : LOC_USAHEADLINE;
            MoveCard(c, LOC_NONE, 0, ANIM_ANNOUNCE_PLAY);
            Evi(EV_PushResolveCard, 1, CARD_ID_BASE + c);
            PlayEvent(side, c);
            return;
        }
        g.phase = PH_TURN;
        g.ar = 1;
        g.phasing = 0;
        StartAR();
        return;
    case PH_TURN:
        g.arCount[g.phasing]++;
        if (g.arCount[0] >= ARsPerTurn() && g.arCount[1] >= ARsPerTurn())
        {
            EndTurn();
            return;
        }
        if (g.phasing == 1)
            g.ar++;
        g.phasing = 1 - g.phasing;
        StartAR();
        return;
    }
}

/* the card being resolved is finished: discard / remove it and go on */
void CardDone(void)
{
    int c = g.card;
    if (c && g.oppEvent == 2)
    {
        /* the opponent's event was played first: the card goes back to be played for its ops */
        g.oppEvent = 3;
        g.cardAsEvent = 0;
        Evi(EV_PopResolveCard, 1, CARD_ID_BASE + c);
        MoveCard(c, HandLoc(g.cardSide), 1, 0);
        g.ctx = CTX_CARD;
        g.decider = g.cardSide;
        return;
    }
    if (g.oppEvent == 3)
        g.cardAsEvent = 1;
    g.oppEvent = 0;
    if (c)
    {
        Evi(EV_PopResolveCard, 1, CARD_ID_BASE + c);
        if (c == CARD_CHINA)
        {
            g.chinaSide = 1 - g.cardSide;
            g.chinaFaceUp = 0;
            MoveCard(c, HandLoc(g.chinaSide), 1, 0);
            Evi(EV_ChinaCard, 3, CARD_ID_BASE + c, g.chinaSide + 1, 0);
        }
        else if (g.loc[c] != LOC_INPLAY)
        {
            int to = (g.cardAsEvent && Starred(c)) ? LOC_REMOVED : LOC_DISCARDED;
            MoveCard(c, to, 1, 0);
            Evi(EV_OutputEventPause, 3, 0, 1, to == LOC_REMOVED ? LOCATOR_REMOVED_TRAY : LOCATOR_DISCARD_TRAY);
            s_PauseSent = 1;
            Log(LOG_Discard, SideID(g.cardSide), CARD_ID_BASE + c, 0);
        }
        int t = g.turn <= 10 ? g.turn : 10, s = g.cardSide;
        if (g.playedCount[t][s] < 10)
            g.played[t][s][g.playedCount[t][s]++] = CARD_ID_BASE + c;
        Log(LOG_EndActionRound, SideID(s), CARD_ID_BASE + c, (g.turn << 8) | g.ar);
    }
    g.card = 0;
    g.cardAsEvent = 0;
    g.ctx = CTX_NONE;
    g.decider = -1;
    g.pendingContinue = 1;
}

/* ---------------------------------------------------------------- actions */

void DoCoup(int side, int c)
{
    int roll = D6(), opp = 1 - side;
    PlayerCoupCountryState* s = &g.coup;
    memset(s, 0, sizeof(*s));
    g.coupCountry = c;
    s->coup_player_index = SideID(side);
    s->coup_phasing_player = SideID(g.phasing);
    s->coup_source_card_id = CARD_ID_BASE + g.card;
    s->coup_country_stability = g_Countries[c].stability;
    s->coup_country_before_influence_ussr = g.inf[c][0];
    s->coup_country_before_influence_usa = g.inf[c][1];
    s->coup_stability_target = 2 * g_Countries[c].stability;
    s->coup_gain_military_ops = g.ops;
    s->coup_operations_points = g.ops;
    s->coup_die_result = roll;
    s->coup_degrade_defcon = g_Countries[c].battleground;
    s->coup_current_defcon = g.defcon;
    int result = roll + g.ops - 2 * g_Countries[c].stability;
    Evi(EV_CoupRoll, 3, SideID(side), c, roll);
    if (result > 0)
    {
        int rem = result < g.inf[c][opp] ? result : g.inf[c][opp];
        int v[2];
        if (rem > 0)
            Evi(EV_OutputEventAnimationRemoveInfluence, 4, SideID(side), CARD_ID_BASE + g.card, c, rem);
        v[opp] = g.inf[c][opp] - rem;
        v[side] = g.inf[c][side] + (result - rem);
        SetInf(c, v[0], v[1]);
    }
    Log(LOG_CoupResult, SideID(side), c, (roll << 24) | (g.ops << 16) | g_Countries[c].stability);
    AddMilOps(side, g.ops);
    if (g_Countries[c].battleground)
        SetDefcon(g.defcon - 1, side);
}

void DoRealign(int side, int c)
{
    PlayerRealignmentCountryState* s = &g.realign;
    memset(s, 0, sizeof(*s));
    g.realignCountry = c;
    s->realign_player_index = SideID(side);
    s->realign_country_before_influence_ussr = g.inf[c][0];
    s->realign_country_before_influence_usa = g.inf[c][1];
    int mod[2] = {0, 0}, n[2] = {0, 0};
    for (int i = 0; i < 7; i++)
    {
        int a = g_Countries[c].adj[i];
        for (int sd = 0; sd < 2; sd++)
        {
            if (a == sd + 1)
                mod[sd]++;
            else if (a >= 3 && Controls(a, sd))
            {
                mod[sd]++;
                if (n[sd] < 6)
                    (sd ? s->realign_adjacent_control_usa : s->realign_adjacent_control_ussr)[n[sd]++] = a;
            }
        }
    }
    int bonus[2] = { g.inf[c][0] > g.inf[c][1], g.inf[c][1] > g.inf[c][0] };
    int r[2] = { D6(), D6() };
    s->realign_die_result_ussr = r[0]; s->realign_die_result_usa = r[1];
    s->realign_die_roll_adjust_ussr = mod[0]; s->realign_die_roll_adjust_usa = mod[1];
    s->realign_die_roll_bonus_ussr = bonus[0]; s->realign_die_roll_bonus_usa = bonus[1];
    int t[2] = { r[0] + mod[0] + bonus[0], r[1] + mod[1] + bonus[1] };
    int v[2] = { g.inf[c][0], g.inf[c][1] };
    if (t[0] > t[1]) v[1] -= t[0] - t[1];
    if (t[1] > t[0]) v[0] -= t[1] - t[0];
    Evi(EV_Realignment, 2, SideID(side), c);
    for (int sd = 0; sd < 2; sd++)
        if (v[sd] < g.inf[c][sd] && g.inf[c][sd] > 0)
            Evi(EV_OutputEventAnimationRemoveInfluence, 4, SideID(sd), CARD_ID_BASE + g.card, c,
                g.inf[c][sd] - (v[sd] < 0 ? 0 : v[sd]));
    SetInf(c, v[0], v[1]);
    Log(LOG_RealignmentResult, c, SideID(side), (r[0] << 24) | ((t[0] - r[0]) << 16) | (r[1] << 8) | (t[1] - r[1]));
}

void DoWar(int side, int c)
{
    PlayerWarCountryState* s = &g.war;
    int opp = 1 - side;
    memset(s, 0, sizeof(*s));
    s->war_player_index = SideID(side);
    s->war_source_card_id = CARD_ID_BASE + g.card;
    s->war_country_id = c;
    s->war_country_before_influence_ussr = g.inf[c][0];
    s->war_country_before_influence_usa = g.inf[c][1];
    for (int i = 0; i < 7; i++)
    {
        int a = g_Countries[c].adj[i];
        if (a >= 3 && Controls(a, opp))
        {
            s->war_die_adjust_opponent_control--;
            if (s->war_adjacent_control_count < 8)
                s->war_adjacent_control[s->war_adjacent_control_count++] = a;
        }
    }
    s->war_die_result = D6();
    s->war_success_roll_target = 4;
    s->war_military_ops_gain = 2;
    int win = s->war_die_result + s->war_die_adjust_opponent_control >= 4;
    s->war_victory_point_gain = win ? 2 : 0;
    Evi(EV_WarRoll, 2, SideID(side), c);
    if (win)
    {
        int v[2];
        v[side] = g.inf[c][side] + g.inf[c][opp];
        v[opp] = 0;
        SetInf(c, v[0], v[1]);
    }
    s->war_country_after_influence_ussr = g.inf[c][0];
    s->war_country_after_influence_usa = g.inf[c][1];
    Log(LOG_WarResult, SideID(side), c, (s->war_die_result << 16) | (-s->war_die_adjust_opponent_control << 8) |
        (s->war_die_adjust_opponent_control < 0 ? 0x8000 : 0) | s->war_success_roll_target);
    AddMilOps(side, 2);
    if (win)
        GainVP(side, 2, CARD_ID_BASE + g.card);
}

int SpaceNeed(int level) { static const int need[8] = {3, 4, 3, 4, 3, 4, 3, 2}; return level < 8 ? need[level] : 0; }
int SpaceOps(int level) { return level < 4 ? 2 : (level < 7 ? 3 : 4); }

int SpaceVP(int side)
{
    int next = g.space[side] + 1;
    return next == 8 ? 2 : next == 1 ? 2 - (g.space[1 - side] >= 1) : 0;
}

/* the user's decision waits for the commit button */
static void AwaitCommit(void)
{
    g.waitCommit = 1;
    Evi(EV_CommitPlayerDecision, 2, 0, g.over ? g.winner : 0);
}

/* the roll is reported against the level it was made at; its result is applied with the update after the roll */
void DoSpace(int side)
{
    int roll = D6(), ok = roll <= SpaceNeed(g.space[side]);
    g.spaced[side]++;
    Evi(EV_SpaceRaceRoll, 4, SideID(side), CARD_ID_BASE + g.card, roll, 0);
    Log(LOG_SpaceRaceResult, SideID(side), roll, SpaceNeed(g.space[side]));
    Evi(EV_CardsSpaced, 2, g.spaced[0], g.spaced[1]);
    g.pendingSpace = 1 + side + 2 * ok;
    g.spaceWait = 1;
}

static void SpaceResult(void)
{
    int side = (g.pendingSpace - 1) & 1, vp = SpaceVP(side);
    if (g.pendingSpace > 2)
    {
        g.space[side]++;
        Evi(EV_SpaceRaceTrack, 2, g.space[0], g.space[1]);
        Log(LOG_SpaceRaceAdvance, SideID(side), g.space[side], 0);
        if (vp)
            GainVP(side, vp, CARD_ID_BASE + g.card);
    }
    g.pendingSpace = 0;
    /* the user's attempt is committed with its result */
    if (s_HasSnap)
        AwaitCommit();
}

/* ---------------------------------------------------------------- events */

static int WarTargets(int c, int* out)
{
    int n = 0;
    switch (c)
    {
    case 11: out[n++] = CTRY_SOUTHKOREA; break;
    case 13: out[n++] = CTRY_ISRAEL; break;
    case 24: out[n++] = CTRY_INDIA; out[n++] = CTRY_PAKISTAN; break;
    case 102: out[n++] = CTRY_IRAN; out[n++] = CTRY_IRAQ; break;
    case 36:
        for (int k = 3; k < NUMCOUNTRIES; k++)
            if (OnMap(k) && g_Countries[k].stability <= 2 && g.inf[k][1 - g.cardSide] > 0)
                out[n++] = k;
        break;
    }
    return n;
}

void PlayEvent(int side, int c)
{
    int targets[NUMCOUNTRIES];
    g.cardAsEvent = 1;
    Log(LOG_BeginCardEvent, SideID(side), CARD_ID_BASE + c, 0);
    if (IsScoring(c))
    {
        Evi(EV_ScoringCardPlayed, 2, CARD_ID_BASE + c, SideID(side));
        ScoreRegion(ScoringCardRegion(c), CARD_ID_BASE + c);
        CardDone();
        return;
    }
    switch (c)
    {
    case 11: case 13: case 24: case 36: case 102:       /* wars */
        if (WarTargets(c, targets) > 0)
        {
            g.ctx = CTX_WAR;
            g.decider = side;
            return;
        }
        break;
    case 20:                                            /* Olympic Games: the opponent decides */
        g.ctx = CTX_YESNO;
        g.decider = 1 - side;
        return;
    case 100:                                           /* Wargames */
        if (g.defcon == 2)
        {
            g.ctx = CTX_YESNO;
            g.decider = side;
            return;
        }
        break;
    case 45:                                            /* Summit: effect roll */
    {
        int r0 = D6(), r1 = D6();
        Evi(EV_EffectRoll, 5, CARD_ID_BASE + c, r0, 0, r1, 0);
        if (r0 != r1)
            GainVP(r0 > r1 ? 0 : 1, 2, CARD_ID_BASE + c);
        break;
    }
    case 46:                                            /* How I Learned...: DEFCON choice */
        g.ctx = CTX_DEFCON;
        g.decider = side;
        return;
    case 23: case 14:                                   /* Marshall Plan / COMECON: 1 Influence each where the opponent has no control */
        if (StartEventPlace(g_Cards[c].faction - 1, c, c == 23 ? 7 : 4, c == 23 ? WEST_MASK : EAST_MASK, 1, 1))
            return;
        break;
    case 8: case 12:                                    /* Fidel / Romanian Abdication: the US is removed, the USSR takes control */
    {
        int k = c == 8 ? CTRY_CUBA : CTRY_ROMANIA;
        AddInf(k, 1, -g.inf[k][1], CARD_ID_BASE + c);
        if (g.inf[k][0] < g_Countries[k].stability)
            AddInf(k, 0, g_Countries[k].stability - g.inf[k][0], CARD_ID_BASE + c);
        break;
    }
    case 25:                                            /* Containment: US cards get 1 more Ops for the turn */
        PutInPlay(c, 1, 2, 0);
        break;
    case 22:                                            /* Independent Reds: the US matches the USSR in one country */
        for (int k = CTRY_CZECHOSLOVAKIA; k <= CTRY_BULGARIA; k++)
            if (g.inf[k][0] > g.inf[k][1])
            {
                g.ctx = CTX_MATCH;
                g.decider = 1;
                return;
            }
        break;
    case 16:                                            /* Warsaw Pact: choose an effect */
        g.ctx = CTX_EFFECT;
        g.decider = side;
        return;
    case 94:                                            /* Chernobyl: choose a region */
        g.ctx = CTX_REGION;
        g.decider = side;
        return;
    case 42: case 44:                                   /* Quagmire / Bear Trap */
        g.trap[1 - side] = c;
        PutInPlay(c, side, 1, 0);
        break;
    case 106:                                           /* NORAD: an ability in play */
        PutInPlay(c, side, 1, 1);
        break;
    case 10:                                            /* Blockade: the US discards */
        g.ctx = CTX_DISCARD;
        g.decider = 1;
        return;
    case 98:                                            /* Aldrich Ames: the US hand is revealed */
    {
        int n = 0;
        for (int k = 1; k < NUMCARDS; k++)
            if (g.loc[k] == LOC_USHAND && k != CARD_CHINA)
            {
                Evi(EV_PushRevealCard, 1, CARD_ID_BASE + k);
                Evi(EV_OutputEventAnimationCard, 6, CARD_ID_BASE + k, LOCATOR_HAND, LocatorInst(LOC_USHAND), LOCATOR_REVEALED_CARD, 0, 0);
                g.revealed[n++] = k;
            }
        g.revealedCount = n;
        g.revealPlayer = SideID(0);
        Evi(EV_SetRevealCardPlayer, 1, SideID(0));
        Log(LOG_RevealCard, SideID(0), CARD_ID_BASE + c, n);
        if (g.seat[SeatOf(0)].type != PT_AI)
        {
            g.revealPause = 1;      /* the pause goes out from Advance, after a commit */
            g.ctx = CTX_NONE;
            g.decider = -1;
            return;
        }
        FinishReveal();
        return;
    }
    default:
        /* plain event: the playing side gets influence equal to the card's ops where it already has some */
        if (g_Cards[c].faction == CF_NEUTRAL || g_Cards[c].faction == side + 1)
        {
            int n = CardOps(c);
            for (int k = 3; k < NUMCOUNTRIES && n > 0; k++)
                if (OnMap(k) && g.inf[k][side] > 0 && !Controls(k, side))
                {
                    AddInf(k, side, 1, CARD_ID_BASE + c);
                    n--;
                }
        }
        break;
    }
    Log(LOG_EndCardEvent, SideID(side), CARD_ID_BASE + c, 0);
    if (!g.over)
        CardDone();
}

void FinishReveal(void)
{
    int best = 0;
    for (int i = 0; i < g.revealedCount; i++)
    {
        Evi(EV_PopRevealCard, 1, CARD_ID_BASE + g.revealed[i]);
        Evi(EV_OutputEventAnimationCard, 6, CARD_ID_BASE + g.revealed[i], LOCATOR_REVEALED_CARD, 0, Locator(g.loc[g.revealed[i]]),
            LocatorInst(g.loc[g.revealed[i]]), 0);
        if (!best || CardOps(g.revealed[i]) > CardOps(best))
            best = g.revealed[i];
    }
    g.revealedCount = 0;
    g.revealPlayer = 0;
    Evi(EV_SetRevealCardPlayer, 1, 0);
    if (best)
        MoveCard(best, LOC_DISCARDED, 0, 0);
    CardDone();
}

void RunTurnZero(void)
{
    CrisisCardResolutionState* s = &g.crisis;
    memset(s, 0, sizeof(*s));
    Evi(EV_TurnZero, 1, 1);
    for (int i = 0; i < 6; i++)
    {
        int c = CARD_CRISIS_FIRST + i, roll = D6(), result = roll >= 4 ? 2 : 1;
        Evi(EV_TurnZeroCrisisCard, 1, CARD_ID_BASE + c);
        Evi(EV_SetStatecraftCardRevealed, 2, SideID(0), 1);
        Evi(EV_SetStatecraftCardRevealed, 2, SideID(1), 1);
        Evi(EV_CrisisCardRoll, 6, i + 1, CARD_ID_BASE + c, roll, 0, 0, result);
        s->resolved_crisis_card_instance_id[i] = CARD_ID_BASE + c;
        s->resolved_crisis_card_result[i] = result;
        s->resolved_crisis_card_count = i + 1;
        s->die_roll = roll;
        s->final_result = result;
        /* the winner of the crisis gets one influence where it already has some */
        for (int k = 3; k < NUMCOUNTRIES; k++)
            if (OnMap(k) && g.inf[k][result - 1] > 0)
            {
                AddInf(k, result - 1, 1, CARD_ID_BASE + c);
                break;
            }
        SetCardLoc(c, LOC_REMOVED);
    }
    Evi(EV_SetStatecraftCardRevealed, 2, SideID(0), 0);
    Evi(EV_SetStatecraftCardRevealed, 2, SideID(1), 0);
    Evi(EV_TurnZero, 1, 0);
    g.turnZeroDone = 1;
}

/* ---------------------------------------------------------------- options */

static int Opt(GameOption* o, int n, int hint, int id, uint32_t data, const char* fmt, ...)
{
    if (n >= MAX_OPTIONS)
        return n;
    va_list ap;
    memset(&o[n], 0, sizeof(GameOption));
    o[n].selectionHint = (uint16_t)hint;
    o[n].selectionID = (uint16_t)id;
    o[n].selectionData = data;
    va_start(ap, fmt);
    vsnprintf(o[n].optionText, sizeof(o[n].optionText), fmt, ap);
    va_end(ap);
    return n + 1;
}

static int CanEvent(int side, int c)
{
    return c != CARD_CHINA && (g_Cards[c].faction == CF_NEUTRAL || g_Cards[c].faction == side + 1);
}

int BuildOptions(GameOption* o, char* prompt, int promptSize)
{
    int n = 0, side = g.decider, c = g.card, targets[NUMCOUNTRIES];
    prompt[0] = 0;
    if (!g.active || g.over || side < 0 || g.waitCommit)
        return 0;
    switch (g.ctx)
    {
    case CTX_BID:
        snprintf(prompt, promptSize, "Bid for your side");
        n = Opt(o, n, H_SELECT_BIDFORSIDES, 0, 0, "Bid");
        break;
    case CTX_PLACE:
        snprintf(prompt, promptSize, "Place %d Influence", g.placeLeft);
        for (int k = 3; k < NUMCOUNTRIES; k++)
            if (OnMap(k) && (g.placeMask ? InRegion(k, g.placeMask) : g.inf[k][side] > 0) && (!g.placeCard || CanEventPlace(k, side)))
                n = Opt(o, n, H_PLACE_INFLUENCE_COUNTRY, k, 0, "Place Influence in %s", g_Countries[k].name);
        break;
    case CTX_MATCH:
        snprintf(prompt, promptSize, "%s: match the USSR Influence", g_Cards[c].name);
        for (int k = CTRY_CZECHOSLOVAKIA; k <= CTRY_BULGARIA; k++)
            if (g.inf[k][0] > g.inf[k][1])
                n = Opt(o, n, H_MATCH_INFLUENCE_COUNTRY, k, 0, "Match Influence in %s", g_Countries[k].name);
        break;
    case CTX_HEADLINE:
        /* one step: the card dropped on the headline banner */
        snprintf(prompt, promptSize, "Select a Headline card");
        for (int k = 1; k < NUMCARDS; k++)
            if (g.loc[k] == HandLoc(side) && k != CARD_CHINA)
                n = Opt(o, n, H_SELECT_HEADLINE_EVENT, CARD_ID_BASE + k, 0, "Headline %s", g_Cards[k].name);
        break;
    case CTX_CARD:
        if (g.oppEvent == 3)
        {
            snprintf(prompt, promptSize, "Play %s for its Operations", g_Cards[c].name);
            n = Opt(o, n, H_PLAY_EVENT_CARD_REVEALED, CARD_ID_BASE + c, 0, "Play %s", g_Cards[c].name);
            break;
        }
        snprintf(prompt, promptSize, "Select a card to play");
        for (int k = 1; k < NUMCARDS; k++)
            if (g.loc[k] == HandLoc(side) && (k != CARD_CHINA || g.chinaFaceUp))
                n = Opt(o, n, IsScoring(k) ? H_PLAY_SCORING_CARD : H_PLAY_EVENT_CARD, CARD_ID_BASE + k, 0, "Play %s", g_Cards[k].name);
        for (int i = 0; i < g.inPlayCount; i++)
            if (g.inPlay[i].ability && g.inPlay[i].owner == side && !g.noradUsed)
                n = Opt(o, n, H_USE_ABILITY, g.inPlay[i].ability, 0, "%s: add 1 Influence", g_Cards[g.inPlay[i].card].name);
        if (n == 0)
            n = Opt(o, n, H_NONE, 0, 0, "Pass");
        break;
    case CTX_CARDACTION:
        snprintf(prompt, promptSize, "Play %s", g_Cards[c].name);
        if (IsScoring(c))
            n = Opt(o, n, H_PLAY_SCORING_CARD, CARD_ID_BASE + c, 0, "Score %s", g_Cards[c].name);
        else
        {
            n = Opt(o, n, H_SELECT_OPERATIONS_INFLUENCE, CARD_ID_BASE + c, 0, "Place Influence");
            n = Opt(o, n, H_SELECT_OPERATIONS_REALIGNMENT, CARD_ID_BASE + c, 0, "Realignment");
            n = Opt(o, n, H_SELECT_OPERATIONS_COUP, CARD_ID_BASE + c, 0, "Coup");
            if (g.space[side] < 8 && g.spaced[side] < 1 && CardOps(c) >= SpaceOps(g.space[side]))
                n = Opt(o, n, H_SELECT_SPACE_RACE, CARD_ID_BASE + c, 0, "Space Race");
            if (CanEvent(side, c))
                n = Opt(o, n, H_SELECT_PLAY_EVENT, CARD_ID_BASE + c, 0, "Play Event");
            else if (g_Cards[c].faction == 2 - side && g.oppEvent != 3)
                n = Opt(o, n, H_SELECT_RESOLVE_OPPONENT_EVENT, CARD_ID_BASE + c, 0, "Opponent's Event first");
        }
        n = Opt(o, n, H_CANCEL, 0, 0, "Cancel");
        break;
    case CTX_INFLUENCE:
        snprintf(prompt, promptSize, "Place Influence (%d Ops left)", g.ops);
        for (int k = 3; k < NUMCOUNTRIES; k++)
            if (CanPlace(k, side) && g.ops >= (Controls(k, 1 - side) ? 2 : 1))
                n = Opt(o, n, H_OPERATIONS_INFLUENCE_COUNTRY, k, 0, "Place Influence in %s", g_Countries[k].name);
        if (!g.opsUsed)
            n = Opt(o, n, H_CANCEL, 0, 0, "Cancel");
        break;
    case CTX_COUP:
        snprintf(prompt, promptSize, "Select a country to Coup");
        for (int k = 3; k < NUMCOUNTRIES; k++)
            if (OnMap(k) && g.inf[k][1 - side] > 0 && CoupAllowed(k))
                n = Opt(o, n, H_SELECT_COUP_COUNTRY, k, 0, "Coup %s", g_Countries[k].name);
        n = Opt(o, n, H_CANCEL, 0, 0, "Cancel");
        break;
    case CTX_REALIGN:
        snprintf(prompt, promptSize, "Select a country to Realign (%d left)", g.ops);
        for (int k = 3; k < NUMCOUNTRIES; k++)
            if (OnMap(k) && g.inf[k][1 - side] > 0 && CoupAllowed(k))
                n = Opt(o, n, H_SELECT_REALIGNMENT_COUNTRY, k, 0, "Realign %s", g_Countries[k].name);
        if (!g.opsUsed)
            n = Opt(o, n, H_CANCEL, 0, 0, "Cancel");
        else
            n = Opt(o, n, H_NONE, 0, 0, "End Realignments");
        break;
    case CTX_WAR:
    {
        int m = WarTargets(c, targets);
        snprintf(prompt, promptSize, "%s: select the country", g_Cards[c].name);
        for (int i = 0; i < m; i++)
            n = Opt(o, n, H_SELECT_WAR_COUNTRY, targets[i], 0, "War in %s", g_Countries[targets[i]].name);
        break;
    }
    case CTX_YESNO:
        snprintf(prompt, promptSize, "%s", g_Cards[c].name);
        n = Opt(o, n, H_SPECIAL_CARD_INTERFACE, CARD_ID_BASE + c, 0, "%s", g_Cards[c].name);
        n = Opt(o, n, H_YES, 0, 0, c == 20 ? "Participate" : "End the Game");
        n = Opt(o, n, H_NO, 0, 0, c == 20 ? "Boycott" : "Keep Playing");
        break;
    case CTX_EFFECT:
        snprintf(prompt, promptSize, "Choose Effect");
        n = Opt(o, n, H_SPECIAL_CARD_INTERFACE, CARD_ID_BASE + c, 0, "%s", g_Cards[c].name);
        n = Opt(o, n, H_CHOOSE_EFFECT, 0, 0, "Remove all US Influence from 4 countries");
        n = Opt(o, n, H_CHOOSE_EFFECT, 0, 1, "Add 5 USSR Influence in Eastern Europe");
        break;
    case CTX_REGION:
        snprintf(prompt, promptSize, "Select a Region");
        n = Opt(o, n, H_SPECIAL_CARD_INTERFACE, CARD_ID_BASE + c, 0, "%s", g_Cards[c].name);
        for (int r = 0; r < 6; r++)
        {
            static const char* names[6] = { "Europe", "Asia", "Middle East", "Africa", "Central America", "South America" };
            n = Opt(o, n, H_SELECT_REGION_EUROPE + r, 0, 0, "%s", names[r]);
        }
        break;
    case CTX_DEFCON:
        snprintf(prompt, promptSize, "Set the DEFCON level");
        for (int d = 1; d <= 5; d++)
            n = Opt(o, n, H_SELECT_DEFCON_1 + d - 1, CARD_ID_BASE + c, 0, "DEFCON %d", d);
        break;
    case CTX_TRAP:
        snprintf(prompt, promptSize, "%s: discard a card to roll", g_Cards[g.trap[side]].name);
        n = Opt(o, n, H_TRAP_INTERFACE, CARD_ID_BASE + g.trap[side], 0, "%s", g_Cards[g.trap[side]].name);
        for (int k = 1; k < NUMCARDS; k++)
            if (g.loc[k] == HandLoc(side) && k != CARD_CHINA)
            {
                if (IsScoring(k))
                    n = Opt(o, n, H_PLAY_SCORING_CARD_FOR_TRAP, CARD_ID_BASE + k, 0, "Play %s", g_Cards[k].name);
                else if (CardOps(k) >= 2)
                    n = Opt(o, n, H_DISCARD_CARD_FOR_TRAP, CARD_ID_BASE + k, 0, "Discard %s", g_Cards[k].name);
            }
        if (n == 1)
            n = Opt(o, n, H_SKIP_ACTION_ROUND_FOR_TRAP, 0, 0, "Skip Action Round");
        break;
    case CTX_DISCARD:
        snprintf(prompt, promptSize, "%s: discard a card with 3 or more Ops", g_Cards[c].name);
        for (int k = 1; k < NUMCARDS; k++)
            if (g.loc[k] == HandLoc(side) && k != CARD_CHINA && CardOps(k) >= 3)
                n = Opt(o, n, H_DISCARD_CARD_FROM_HAND, CARD_ID_BASE + k, 0, "Discard %s", g_Cards[k].name);
        n = Opt(o, n, H_NONE, 0, 0, "Remove all US Influence in West Germany");
        break;
    case CTX_ABILITY:
        snprintf(prompt, promptSize, "Add 1 Influence");
        for (int k = 3; k < NUMCOUNTRIES; k++)
            if (OnMap(k) && g.inf[k][side] > 0)
                n = Opt(o, n, H_PLACE_INFLUENCE_COUNTRY, k, 0, "Place Influence in %s", g_Countries[k].name);
        break;
    }
    return n;
}

/* the card's ops are used: the opponent's event follows when it is due */
static void OpsDone(void)
{
    if (g.oppEvent == 1)
    {
        g.oppEvent = 0;
        PlayEvent(1 - g.cardSide, g.card);
        return;
    }
    CardDone();
}

/* apply option o (chosen by the deciding side) */
static void Apply(const GameOption* o, uint32_t data)
{
    int side = g.decider, h = o->selectionHint, id = o->selectionID, c = id - CARD_ID_BASE;
    switch (g.ctx)
    {
    case CTX_BID:
    {
        int d = (int)data, bidSide = d > 0 ? 1 : 0;
        int seat = side;   /* during bidding the decider is a seat index */
        g.bid[seat] = abs(d) - 1;
        g.bidSide[seat] = bidSide;
        g.bidDone[seat] = 1;
        if (!g.bidDone[1 - seat])
        {
            g.decider = 1 - seat;
            return;
        }
        /* higher bid gets its side; equal bids: seat 1 loses the tie, seat 0 gets its choice */
        int win = g.bid[0] >= g.bid[1] ? 0 : 1;
        if (g.bidSide[0] != g.bidSide[1])
            win = -1;
        int s0 = win < 0 ? g.bidSide[0] : (win == 0 ? g.bidSide[0] : 1 - g.bidSide[1]);
        g.seat[0].side = s0;
        g.seat[1].side = 1 - s0;
        int bonus = win < 0 ? 0 : g.bid[win];
        g.bonus += g.seat[win < 0 ? 0 : win].side == 1 ? -bonus : bonus;
        Evi(EV_BiddingResults, 7, g.seat[0].id, g.bid[0], g.bidSide[0] == 0 ? 1 : 2, g.seat[1].id, g.bid[1],
            g.bidSide[1] == 0 ? 1 : 2, win == 1 ? 0 : (g.bid[0] == g.bid[1] ? 0 : 0));
        Evi(EV_AssignSides, 1, SideID(0));
        Log(LOG_BiddingResult, g.bid[SeatOf(0)], g.bid[SeatOf(1)], g.bidSide[SeatOf(0)] | (g.bidSide[SeatOf(1)] << 1));
        Log(LOG_ReportSides, SideID(0), SideID(1), g.bonus);
        g.ctx = CTX_NONE;
        g.decider = -1;
        g.pendingContinue = 1;
        return;
    }
    case CTX_PLACE:
        AddInf(id, side, 1, g.placeCard ? CARD_ID_BASE + g.placeCard : 0);
        g.placed[id]++;
        if (--g.placeLeft <= 0 && g.placeCard)
        {
            g.placeCard = 0;
            break;      /* the event is finished */
        }
        if (g.placeLeft <= 0)
        {
            g.ctx = CTX_NONE;
            g.decider = -1;
            g.pendingContinue = 1;
        }
        return;
    case CTX_HEADLINE:
        g.headline[side] = c;
        MoveCard(c, side == 0 ? LOC_USSRHEADLINE : LOC_USAHEADLINE, 0, side == 0 ? 0 : 0);
        Evi(EV_SetHeadlineCardRevealed, 2, SideID(side), 0);
        g.card = 0;
        g.ctx = CTX_NONE;
        g.decider = -1;
        g.pendingContinue = 1;
        return;
    case CTX_CARD:
        if (h == H_NONE)
        {
            Log(LOG_CancelAction, SideID(side), 0, 0);
            g.card = 0;
            CardDone();
            return;
        }
        if (h == H_USE_ABILITY)
        {
            g.noradUsed = 1;
            g.ctx = CTX_ABILITY;
            return;
        }
        g.card = c;
        g.cardSide = side;
        g.ctx = CTX_CARDACTION;
        if (h != H_PLAY_SCORING_CARD)
            return;
        /* a scoring card is played at once */
        /* fall through */
    case CTX_CARDACTION:
        if (h == H_CANCEL)
        {
            if (g.oppEvent != 3)
                g.card = 0;
            g.ctx = CTX_CARD;
            return;
        }
        g.cardFrom = g.loc[g.card];
        MoveCard(g.card, LOC_NONE, 0, (side != SeatSide(g.localSeat) ? ANIM_OPPONENT_CARD : 0) | ANIM_ANNOUNCE_PLAY);
        Evi(EV_PushResolveCard, 1, CARD_ID_BASE + g.card);
        /* the round's log entry names the card played in it */
        GameTurnLogEntry* round = &g.log[g.groupStart[g.groupCount - 1]];
        if (round->logType == LOG_BeginActionRound && round->target == 0)
            round->target = CARD_ID_BASE + g.card;
        /* the other player sees the card arrive before it is resolved */
        Evi(EV_OutputEventPause, 3, SideID(side), 1, LOCATOR_RESOLVING_CARDS);
        s_PauseSent = 1;
        g.ops = CardOps(g.card) + (side == 1 && InPlayCard(25) && CardOps(g.card) < 4 ? 1 : 0);   /* Containment */
        g.opsUsed = 0;
        if (h == H_PLAY_SCORING_CARD || h == H_SELECT_PLAY_EVENT)
        {
            PlayEvent(side, g.card);
            return;
        }
        if (h == H_SELECT_RESOLVE_OPPONENT_EVENT)
        {
            g.oppEvent = 2;
            PlayEvent(1 - side, g.card);
            return;
        }
        if (g.oppEvent == 0 && h != H_SELECT_SPACE_RACE && g_Cards[g.card].faction == 2 - side)
            g.oppEvent = 1;
        Log(LOG_BeginOps, SideID(side), g.ops, h == H_SELECT_OPERATIONS_INFLUENCE ? 0 : h == H_SELECT_OPERATIONS_COUP ? 1 :
            h == H_SELECT_OPERATIONS_REALIGNMENT ? 2 : 3);
        if (h == H_SELECT_SPACE_RACE)
        {
            DoSpace(side);
            g.ctx = CTX_NONE;
            g.decider = -1;
            g.pendingCardDone = 1;
            return;
        }
        g.ctx = h == H_SELECT_OPERATIONS_INFLUENCE ? CTX_INFLUENCE : h == H_SELECT_OPERATIONS_COUP ? CTX_COUP : CTX_REALIGN;
        return;
    case CTX_INFLUENCE: case CTX_COUP: case CTX_REALIGN:
        if (h == H_CANCEL)
        {
            /* back to the card choice: the card returns to the hand */
            Evi(EV_PopResolveCard, 1, CARD_ID_BASE + g.card);
            MoveCard(g.card, g.cardFrom, 1, 0);
            g.ctx = CTX_CARDACTION;
            return;
        }
        if (h == H_NONE)
        {
            Log(LOG_EndOps, SideID(side), 0, 0);
            OpsDone();
            return;
        }
        if (g.ctx == CTX_INFLUENCE)
        {
            g.ops -= Controls(id, 1 - side) ? 2 : 1;
            AddInf(id, side, 1, CARD_ID_BASE + g.card);
        }
        else if (g.ctx == CTX_COUP)
        {
            Evi(EV_OutputEventAnimationTargetCountry, 4, SideID(side), CARD_ID_BASE + g.card, id, 1);
            DoCoup(side, id);
            g.ops = 0;
        }
        else
        {
            Evi(EV_OutputEventAnimationTargetCountry, 4, SideID(side), CARD_ID_BASE + g.card, id, 2);
            DoRealign(side, id);
            g.ops--;
        }
        g.opsUsed = 1;
        if (g.ops <= 0 || g.over)
        {
            Log(LOG_EndOps, SideID(side), 0, 0);
            if (!g.over)
                OpsDone();
        }
        return;
    case CTX_WAR:
        Evi(EV_OutputEventAnimationTargetCountry, 4, SideID(side), CARD_ID_BASE + g.card, id, 3);
        DoWar(g.cardSide, id);
        break;
    case CTX_YESNO:
        if (h == H_SPECIAL_CARD_INTERFACE)
            return;
        if (g.card == 20)
        {
            Log(LOG_Olympics, SideID(g.cardSide), h == H_YES, 0);
            if (h == H_YES)
            {
                int r[2], m[2] = {0, 0};
                m[g.cardSide] = 2;
                do { r[0] = D6(); r[1] = D6(); } while (r[0] + m[0] == r[1] + m[1]);
                Evi(EV_EffectRoll, 5, CARD_ID_BASE + 20, r[0], m[0], r[1], m[1]);
                GainVP(r[0] + m[0] > r[1] + m[1] ? 0 : 1, 2, CARD_ID_BASE + 20);
            }
            else
            {
                SetDefcon(g.defcon - 1, side);
            }
        }
        else if (h == H_YES)
        {
            GainVP(1 - side, 6, CARD_ID_BASE + g.card);
            if (!g.over)
                EndGame(g.vp > 0 ? 1 : (g.vp < 0 ? 0 : -1), WIN_WARGAMES);
        }
        break;
    case CTX_EFFECT:
        if (h != H_CHOOSE_EFFECT)
            return;
        if (o->selectionData == 1 && StartEventPlace(side, g.card, 5, EAST_MASK, 2, 0))
            return;
        for (int k = 3, n = 4; k < NUMCOUNTRIES && n > 0 && o->selectionData == 0; k++)
        {
            if (!OnMap(k) || g_Countries[k].region != REG_EASTERN_EUROPE)
                continue;
            if (g.inf[k][1] > 0) { AddInf(k, 1, -g.inf[k][1], CARD_ID_BASE + g.card); n--; }
        }
        break;
    case CTX_MATCH:
        AddInf(id, 1, g.inf[id][0] - g.inf[id][1], CARD_ID_BASE + g.card);
        break;
    case CTX_REGION:
        if (h == H_SPECIAL_CARD_INTERFACE)
            return;
        g.chernobylRegion = (h - H_SELECT_REGION_EUROPE) + 1;
        Log(LOG_Chernobyl, SideID(side), (int[]){ 3, 12, 16, 32, 64, 128 }[h - H_SELECT_REGION_EUROPE], 0);
        break;
    case CTX_DEFCON:
        SetDefcon(h - H_SELECT_DEFCON_1 + 1, side);
        if (!g.over)
        {
            g.milops[side] = 4;
            AddMilOps(side, 1);
        }
        break;
    case CTX_TRAP:
        if (h == H_TRAP_INTERFACE)
            return;
        {
            int roll = h == H_DISCARD_CARD_FOR_TRAP ? D6() : 0, escape = roll >= 1 && roll <= 4;
            int tc = g.trap[side];
            if (h == H_DISCARD_CARD_FOR_TRAP)
            {
                MoveCard(c, LOC_DISCARDED, 0, 0);
                Evi(EV_TrapRoll, 6, SideID(side), roll, CARD_ID_BASE + tc, 2, 4, CARD_ID_BASE + c);
                g.trapRoll = roll;
                g.trapDiscard = CARD_ID_BASE + c;
                Log(LOG_TrapResult, SideID(side), CARD_ID_BASE + tc, roll);
                if (escape)
                {
                    g.trap[side] = 0;
                    RemoveInPlay(tc, LOC_DISCARDED);
                }
            }
            else if (h == H_PLAY_SCORING_CARD_FOR_TRAP)
            {
                MoveCard(c, LOC_NONE, 0, ANIM_ANNOUNCE_PLAY);
                Evi(EV_PushResolveCard, 1, id);
                g.card = c;
                g.cardSide = side;
                PlayEvent(side, c);
                return;
            }
            g.card = 0;
            CardDone();
        }
        return;
    case CTX_DISCARD:
        if (h == H_DISCARD_CARD_FROM_HAND)
            MoveCard(c, LOC_DISCARDED, 0, 0);
        else
            AddInf(CTRY_WESTGERMANY, 1, -g.inf[CTRY_WESTGERMANY][1], CARD_ID_BASE + g.card);
        break;
    case CTX_ABILITY:
        AddInf(id, side, 1, 0);
        g.ctx = CTX_CARD;
        return;
    default:
        return;
    }
    /* an event decision is finished; the card is put away with the next update (after a commit) */
    Log(LOG_EndCardEvent, SideID(g.cardSide), CARD_ID_BASE + g.card, 0);
    if (!g.over)
    {
        g.ctx = CTX_NONE;
        g.decider = -1;
        g.pendingCardDone = 1;
    }
}

int SeatSide(int seat) { return seat >= 0 ? g.seat[seat].side : -1; }

/* the seat that must decide now (-1 none) */
int DeciderSeat(void)
{
    if (g.decider < 0 || !g.active || g.over)
        return -1;
    return g.phase == PH_BID ? g.decider : SeatOf(g.decider);
}

/* ---------------------------------------------------------------- AI and the main step */

static int AIPick(GameOption* o, int n, uint32_t* data)
{
    *data = 0;
    if (g.tutorial && g.tutAIPos < g.tutAIN)
    {
        TutorialAIStep* st = &g.tutAI[g.tutAIPos];
        for (int i = 0; i < n; i++)
            if (o[i].selectionHint == st->selectionHint && o[i].selectionID == st->selectionID && o[i].selectionData == st->data)
            {
                g.tutAIPos++;
                *data = st->data;
                Evi(EV_TutorialAISelectedOption, 2, st->selectionHint, st->selectionID);
                return i;
            }
    }
    int first = -1;
    for (int i = 0; i < n; i++)
    {
        int h = o[i].selectionHint, id = o[i].selectionID;
        if (h == H_CANCEL || h == H_SPECIAL_CARD_INTERFACE || h == H_TRAP_INTERFACE)
            continue;
        if (first < 0)
            first = i;
        if (g.ctx == CTX_BID)
        {
            *data = 1;   /* bid 0 for the USA */
            return i;
        }
        if (g.ctx == CTX_CARD && h == H_PLAY_EVENT_CARD && CardOps(id - CARD_ID_BASE) > 0)
            return i;
        if (g.ctx == CTX_CARDACTION && h == H_SELECT_OPERATIONS_INFLUENCE)
            return i;
        if ((g.ctx == CTX_INFLUENCE || g.ctx == CTX_PLACE) && !Controls(id, g.decider) && g.inf[id][g.decider] > 0)
            return i;
    }
    if (g.ctx == CTX_CARDACTION)
        for (int i = 0; i < n; i++)
            if (o[i].selectionHint == H_PLAY_SCORING_CARD)
                return i;
    return first < 0 ? 0 : first;
}

static int SeatIsAI(int seat) { return g.seat[seat].type == PT_AI; }

/* tutorial setup steps are taken for whoever decides */
static int TutorialSetupPick(GameOption* o, int n)
{
    if (!g.tutorial || g.tutSetupPos >= g.tutSetupN)
        return -1;
    TutorialAIStep* st = &g.tutSetup[g.tutSetupPos];
    for (int i = 0; i < n; i++)
        if (o[i].selectionHint == st->selectionHint && o[i].selectionID == st->selectionID)
        {
            g.tutSetupPos++;
            return i;
        }
    return -1;
}

/* hotseat: the last commit's save, written once the next player decides (or the game is over) */
static void SaveIfDue(void)
{
    if (g.saveAtDecision)
    {
        g.saveAtDecision = 0;
        SaveAfterCommit();
    }
}

void Advance(void)
{
    GameOption o[MAX_OPTIONS];
    char prompt[128];
    s_PauseSent = 0;
    for (int guard = 0; guard < 2000 && g.active; guard++)
    {
        /* a pause was sent: the game goes on with the next update, once the board waited */
        if (s_PauseSent)
            return;
        if (g.spaceWait)
        {
            g.spaceWait = 0;
            return;
        }
        if (g.pendingSpace)
        {
            SpaceResult();
            continue;
        }
        if (g.over)
        {
            SaveIfDue();
            if (!g.overSent)
            {
                g.overSent = 1;
                Evi(EV_GameOver, 2, g.winner, g.winType);
                if (s_CommitHook && g.online)
                    s_CommitHook();
            }
            return;
        }
        if (g.waitCommit)
            return;
        if (g.revealPause == 1)
        {
            Evi(EV_PauseForRevealedCards, 1, g.revealPlayer);
            g.revealPause = 2;      /* wait for the next update (after Continue) */
            return;
        }
        if (g.revealPause == 2)
        {
            g.revealPause = 0;
            FinishReveal();
            continue;
        }
        if (g.pendingCardDone)
        {
            g.pendingCardDone = 0;
            CardDone();
            continue;
        }
        if (g.pendingContinue)
        {
            g.pendingContinue = 0;
            ContinueFlow();
            continue;
        }
        int seat = DeciderSeat();
        if (seat < 0)
            return;
        int n = BuildOptions(o, prompt, sizeof(prompt));
        int pick = TutorialSetupPick(o, n);
        uint32_t data = 0;
        if (pick < 0 && SeatIsAI(seat))
            pick = AIPick(o, n, &data);
        if (pick < 0)
        {
            /* a human decides: the hotseat view follows the decider */
            if (g.localSeat != seat && g.hotseat)
                g.localSeat = seat;
            SaveIfDue();
            /* a decision's options are sent once, and again when they change */
            if (seat == g.localSeat && (n != g_SentCount || memcmp(o, g_SentOptions, n * sizeof(GameOption))))
                g_OptDirty = 1;
            return;
        }
        if (n == 0)
            return;
        if (g.ctx == CTX_BID && !SeatIsAI(seat) && !data)
            data = 1;
        Apply(&o[pick], data);
    }
}

/* a human selection from the list last sent */
void HumanSelect(int index, uint32_t data)
{
    GameOption o[MAX_OPTIONS];
    char prompt[128];
    int seat = DeciderSeat();
    g_SentCount = 0;    /* the caller drops the list it was sent */
    if (seat < 0 || seat != g.localSeat || g.waitCommit)
        return;
    int n = BuildOptions(o, prompt, sizeof(prompt));
    if (index < 0 || index >= n)
        return;
    if (!s_HasSnap)
    {
        s_Snap = g;
        s_HasSnap = 1;
    }
    /* cancelling back to the card choice is no move at all: the card returns to where it was */
    if (o[index].selectionHint == H_CANCEL && (g.ctx == CTX_CARDACTION || (g.ctx == CTX_HEADLINE && g.card) ||
        ((g.ctx == CTX_INFLUENCE || g.ctx == CTX_COUP || g.ctx == CTX_REALIGN) && !g.opsUsed)))
    {
        int pushed = g.ctx == CTX_CARDACTION || g.ctx == CTX_HEADLINE ? 0 : g.card, from = g.cardFrom;
        g = s_Snap;
        s_HasSnap = 0;
        if (pushed)
        {
            Evi(EV_PopResolveCard, 1, CARD_ID_BASE + pushed);
            MoveCard(pushed, from, 1, 0);
        }
        g_OptDirty = 1;
        return;
    }
    Apply(&o[index], data);
    g_OptDirty = 1;
    if (!g.pendingSpace && (g.pendingContinue || g.over || g.revealPause || DeciderSeat() != seat))
        AwaitCommit();
}

int HasSnapshot(void) { return s_HasSnap; }

void Commit(void)
{
    if (!g.waitCommit && !s_HasSnap)
        return;
    DropCommitEvents();
    s_HasSnap = 0;
    g.waitCommit = 0;
    g_OptDirty = 1;
    if (g.hotseat)
        g.saveAtDecision = 1;
    else
        SaveAfterCommit();
    if (s_CommitHook && g.online)
        s_CommitHook();
}

void Revert(void)
{
    if (!s_HasSnap)
        return;
    g = s_Snap;
    s_HasSnap = 0;
    g_QueueLen = g_QueueCount = 0;
    g_OptDirty = 1;
}

void ClearSnapshot(void) { s_HasSnap = 0; }

void Engine_SetCommitHook(void (*fn)(void)) { s_CommitHook = fn; }

/* ---------------------------------------------------------------- start */

static const struct { int c, ussr, usa; } s_StartInf[] = {
    { CTRY_SYRIA, 1, 0 }, { CTRY_IRAQ, 1, 0 }, { CTRY_NORTHKOREA, 3, 0 }, { CTRY_EASTGERMANY, 3, 0 }, { CTRY_FINLAND, 1, 0 },
    { CTRY_CANADA, 0, 2 }, { CTRY_IRAN, 0, 1 }, { CTRY_ISRAEL, 0, 1 }, { CTRY_JAPAN, 0, 1 }, { CTRY_AUSTRALIA, 0, 4 },
    { CTRY_PHILIPPINES, 0, 1 }, { CTRY_SOUTHKOREA, 0, 1 }, { CTRY_PANAMA, 0, 1 }, { CTRY_SOUTHAFRICA, 0, 1 }, { CTRY_UK, 0, 5 },
};

void NewGame(const GameParameters* params, const AppPlayerData* players, uint32_t seed, int online, uint32_t gameID)
{
    memset(&g, 0, sizeof(g));
    s_HasSnap = 0;
    g_QueueLen = g_QueueCount = 0;
    g_SentCount = 0;
    g.active = 1;
    g.online = online;
    g.gameID = gameID;
    if (params)
        g.params = *params;
    /* TWILIGHTLIB_SEED (test runs) replaces the seed the caller drew, so a run can pick its deal */
    g.rng = getenv("TWILIGHTLIB_SEED") ? (uint32_t)strtoul(getenv("TWILIGHTLIB_SEED"), NULL, 10) : (seed ? seed : 12345u);
    for (int i = 0; i < 2; i++)
    {
        Seat* s = &g.seat[i];
        if (players)
        {
            memcpy(s->name, players[i].name, sizeof(s->name) - 1);
            s->id = players[i].id;
            s->type = players[i].playerType;
            s->av[0] = players[i].userAvatars[0]; s->av[1] = players[i].userAvatars[1];
            s->rating[0] = players[i].userRatings[0]; s->rating[1] = players[i].userRatings[1];
        }
        if (!s->id)
            s->id = i ? 456 : 123;
        s->inst = i + 1;
    }
    g.hotseat = !online && g.seat[0].type != PT_AI && g.seat[1].type != PT_AI;
    g.localSeat = g.seat[0].type != PT_AI ? 0 : 1;
    /* sides */
    switch (g.params.chooseSidesMethod)
    {
    case SIDES_CREATORUS: g.seat[0].side = 1; break;
    case SIDES_RANDOM: g.seat[0].side = (int)(Rand() & 1); break;
    case SIDES_BID: g.seat[0].side = -1; break;
    default: g.seat[0].side = 0; break;
    }
    g.seat[1].side = g.seat[0].side < 0 ? -1 : 1 - g.seat[0].side;
    /* hotseat: the device starts with the USSR, who places first */
    if (g.hotseat && g.seat[0].side >= 0)
        g.localSeat = SeatOf(0);
    /* board */
    g.turn = 1;
    g.ar = -1;
    g.defcon = 5;
    g.chinaSide = 0;
    g.chinaFaceUp = 1;
    for (int c = 0; c < NUMCARDS; c++)
        g.loc[c] = LOC_NONE;
    g.loc[CARD_CHINA] = LOC_USSRHAND;
    for (unsigned i = 0; i < sizeof(s_StartInf) / sizeof(s_StartInf[0]); i++)
    {
        g.inf[s_StartInf[i].c][0] = s_StartInf[i].ussr;
        g.inf[s_StartInf[i].c][1] = s_StartInf[i].usa;
    }
    if (g.params.scenario == SCEN_CCW)
        g.inf[87][0] = 0;
    g_NeedLoad = 1;
}

/* deal and enter the first decision (called by the first UpdateGame after the load) */
void BeginGame(void)
{
    if (g.begun)
        return;
    g.begun = 1;
    AddEraCards(0);
    if (g.params.scenario == SCEN_LATE_WAR)
    {
        AddEraCards(1);
        AddEraCards(2);
        g.turn = 8;
    }
    for (int c = 3; c < NUMCOUNTRIES; c++)
        if (OnMap(c))
            Evi(EV_CountryDefinition, 3, c, g_Countries[c].stability, g_Countries[c].battleground);
    Deal();
    g.bonus = g.params.additionalInfluence;
    Log(LOG_ReportSides, SideID(0), SideID(1), g.bonus);
    if (g.params.chooseSidesMethod == SIDES_BID)
    {
        g.phase = PH_BID;
        g.ctx = CTX_BID;
        g.decider = 0;
        return;
    }
    g.phase = PH_SETUP;
    g.pendingContinue = 1;
}
