/* Plain stand-in for the native rules engine TwilightLib: the exported functions the C# calls
   (lifecycle, main loop, options, getters, save). The Network* exports live in net.c. */
#include "game.h"
#include <string.h>
#include <stdlib.h>
#include <time.h>

static char s_DataPath[512];
static DebugFn s_DebugFn;
static GameParameters s_Params;

#define FILL(p, max, T, v) do { if ((p) && (max) > 0) { memset((p), 0, (max)); memcpy((p), &(v), sizeof(T) < (size_t)(max) ? sizeof(T) : (size_t)(max)); } } while (0)

/* ---------------------------------------------------------------- lifecycle */

EXPORT void Initialize(const char* data_path, int32_t processorCount)
{
    (void)processorCount;
    if (data_path)
        snprintf(s_DataPath, sizeof(s_DataPath), "%s", data_path);
}

EXPORT void Shutdown(void)
{
    Engine_Exit();
}

EXPORT void SetDebugFunction(DebugFn f) { s_DebugFn = f; }
EXPORT void SetSaveDataFunc(SaveWorldDataFn f) { g_SaveFn = f; }
EXPORT void SetGameOptionsListener(GameOptionsListenerFn f) { g_Listener = f; }

void Engine_StartGame(const GameParameters* params, const AppPlayerData* players, uint32_t seed, int online, uint32_t gameID)
{
    NewGame(params, players, seed, online, gameID);
}

EXPORT void StartGame(const GameParameters* pGameParameters, int32_t numPlayers, const AppPlayerData* pAppPlayerData, uint32_t randomSeed)
{
    (void)numPlayers;
    NewGame(pGameParameters, pAppPlayerData, randomSeed, 0, 0);
}

EXPORT void StartTutorial(const GameParameters* pGameParameters, int32_t numPlayers, const AppPlayerData* pAppPlayerData, uint32_t randomSeed,
                          int32_t tutorialSetupStepCount, const TutorialAIStep* tutorialSetupSteps,
                          int32_t tutorialAIStepCount, const TutorialAIStep* tutorialAISteps,
                          int32_t drawDeckOrderCount, const uint16_t* drawDeckOrder,
                          int32_t randomDieResultCount, const uint8_t* randomDieResults)
{
    (void)numPlayers;
    NewGame(pGameParameters, pAppPlayerData, randomSeed, 0, 0);
    g.tutorial = 1;
    g.hotseat = 0;
#define COPYN(dst, n, src, cnt) do { g.n = (cnt) < 0 ? 0 : ((cnt) > (int)(sizeof(g.dst) / sizeof(g.dst[0])) ? (int)(sizeof(g.dst) / sizeof(g.dst[0])) : (cnt)); \
        if (src) memcpy(g.dst, (src), g.n * sizeof(g.dst[0])); else g.n = 0; } while (0)
    COPYN(tutSetup, tutSetupN, tutorialSetupSteps, tutorialSetupStepCount);
    COPYN(tutAI, tutAIN, tutorialAISteps, tutorialAIStepCount);
    COPYN(tutDraw, tutDrawN, drawDeckOrder, drawDeckOrderCount);
    COPYN(tutDie, tutDieN, randomDieResults, randomDieResultCount);
}

void Engine_Exit(void)
{
    g.active = 0;
    g_QueueLen = g_QueueCount = 0;
    g_OptDirty = 0;
    g_SentCount = 0;
    g_NeedLoad = 0;
    ClearSnapshot();
}

EXPORT void ExitCurrentGame(void) { Engine_Exit(); }

int Engine_HasGame(void) { return g.active; }

int Engine_IsGameOver(int* winnerID, int* winType)
{
    if (winnerID) *winnerID = g.winner;
    if (winType) *winType = g.winType;
    return g.active && g.over;
}

int Engine_DecisionPlayer(void)
{
    int seat = DeciderSeat();
    return seat < 0 ? 0 : g.seat[seat].id;
}

void Engine_Forfeit(int playerID)
{
    int seat = SeatOfID(playerID);
    if (!g.active || seat < 0)
        return;
    g.seat[seat].forfeit = 1;
    g.over = 1;
    g.winner = g.seat[1 - seat].id;
    g.winType = WIN_FORFEIT;
    g.ctx = CTX_NONE;
    g.decider = -1;
}

void Engine_SetLocalPlayer(int playerID)
{
    int seat = SeatOfID(playerID);
    if (g.active && seat >= 0)
    {
        g.localSeat = seat;
        g_OptDirty = 1;
    }
}

void Engine_RunAI(void)
{
    if (!g.active)
        return;
    if (!g.begun)
        BeginGame();
    Advance();
}

/* ---------------------------------------------------------------- main loop */

/* the options of the local human's decision, once the events before them are out (at once when forced) */
static void SendOptions(int force)
{
    char prompt[128];
    int seat = DeciderSeat();
    if (!g_OptDirty || !g_Listener || (g_QueueLen > 0 && !force))
        return;
    g_OptDirty = 0;
    if (seat < 0 || seat != g.localSeat || g.waitCommit || g.seat[seat].type == PT_AI)
        return;
    g_SentCount = BuildOptions(g_SentOptions, prompt, sizeof(prompt));
    if (g_SentCount > 0)
        g_Listener(g.seat[seat].id, prompt, g_SentCount, g_SentOptions);
}

EXPORT int32_t UpdateGame(void* pGameEvents, int32_t maxEvents)
{
    int written = 0, count = 0;
    if (!g.active || !pGameEvents)
        return 0;
    if (g_NeedLoad)
    {
        g_NeedLoad = 0;
        for (int i = 1; i <= TOTAL_CHECKS; i++)
        {
            float f = (float)i;
            Ev(EV_LoadProgress, &f, 4);
        }
    }
    else
    {
        if (!g.begun)
            BeginGame();
        Advance();
    }
    if (g_LogDirty)
    {
        g_LogDirty = 0;
        Evi(EV_LogUpdated, 1, 0);
    }
    /* whole events only; the rest stays queued */
    while (written < g_QueueLen)
    {
        int tag, size;
        memcpy(&tag, g_Queue + written, 4);
        size = EventSize(tag);
        if (written + 4 + size > maxEvents)
            break;
        written += 4 + size;
        count++;
    }
    memcpy(pGameEvents, g_Queue, written);
    memmove(g_Queue, g_Queue + written, g_QueueLen - written);
    g_QueueLen -= written;
    g_QueueCount -= count;
    SendOptions(0);
    return count;
}

EXPORT int32_t ForceUpdateStateMachineInput(void* pGameEvents, int32_t maxEvents)
{
    (void)pGameEvents;
    (void)maxEvents;
    if (g.active)
        SendOptions(1);
    return 0;
}

EXPORT void SelectGameOption(int32_t optionIndex) { if (g.active) HumanSelect(optionIndex, 0); }
EXPORT void SelectGameOptionWithData(int32_t optionIndex, uint32_t selectionData) { if (g.active) HumanSelect(optionIndex, selectionData); }
EXPORT void ResendGameOptionsList(void) { g_OptDirty = 1; }
EXPORT BOOL HasTemporaryMoveBuffer(void) { return g.active && HasSnapshot(); }
EXPORT void CommitTemporaryMoveBuffer(void) { if (g.active) Commit(); }
EXPORT void RevertTemporaryMoveBuffer(void) { if (g.active) Revert(); }

/* ---------------------------------------------------------------- identity */

EXPORT uint32_t GetCurrentGameID(void) { return g.active ? g.gameID : 0; }
EXPORT int32_t GetLocalPlayerIndex(void) { return g.active ? g.seat[g.localSeat].id : 0; }
EXPORT int32_t GetLocalPlayerInstanceID(void) { return g.active ? g.seat[g.localSeat].inst : 0; }
EXPORT int32_t GetLocalOpponentPlayerIndex(int32_t opponent_index) { (void)opponent_index; return g.active ? g.seat[1 - g.localSeat].id : 0; }
EXPORT int32_t GetLocalOpponentInstanceID(int32_t opponent_index) { (void)opponent_index; return g.active ? g.seat[1 - g.localSeat].inst : 0; }
EXPORT BOOL GetIsOnlineGame(void) { return g.active && g.online; }
EXPORT BOOL GetIsTutorialGame(void) { return g.active && g.tutorial; }
EXPORT BOOL GetIsHotseatGame(void) { return g.active && g.hotseat; }
EXPORT int32_t GetNewLocalPlayerID(void) { return GetLocalPlayerIndex(); }
EXPORT int32_t GetIsVariantGame(uint32_t scenario, uint32_t additionalCards) { return scenario != 0 || additionalCards != 0; }

/* ---------------------------------------------------------------- getters */

EXPORT const GameParameters* GetGameParameters(void)
{
    if (g.active)
        s_Params = g.params;
    else
        memset(&s_Params, 0, sizeof(s_Params));
    return &s_Params;
}

static int SideOfID(int playerID)
{
    int seat = g.active ? SeatOfID(playerID) : -1;
    return seat < 0 ? -2 : g.seat[seat].side;
}

EXPORT int32_t GetGamePlayerInfo(int32_t playerID, void* pData, int32_t maxDataSize)
{
    GamePlayerInfo info;
    int seat = g.active ? SeatOfID(playerID) : -1;
    memset(&info, 0, sizeof(info));
    if (seat >= 0)
    {
        Seat* s = &g.seat[seat];
        info.playerID = s->id;
        info.superpower = s->side;
        info.playerType = s->type;
        info.forfeit = s->forfeit;
        info.avatarIndex0 = s->av[0];
        info.avatarIndex1 = s->av[1];
        info.rating0 = s->rating[0];
        info.rating1 = s->rating[1];
        memcpy(info.displayName, s->name, sizeof(info.displayName) - 1);
    }
    FILL(pData, maxDataSize, GamePlayerInfo, info);
    return seat >= 0 ? (int)sizeof(info) : 0;
}

EXPORT int32_t GetGamePlayerHandState(int32_t playerID, void* pData, int32_t maxDataSize)
{
    GamePlayerHandState h;
    int side = SideOfID(playerID);
    memset(&h, 0, sizeof(h));
    if (side >= 0)
    {
        h.handCardCount = HandCount(side);
        h.chinaCardFaceUp = g.chinaSide == side && g.chinaFaceUp;
        h.chinaCardFaceDown = g.chinaSide == side && !g.chinaFaceUp;
    }
    FILL(pData, maxDataSize, GamePlayerHandState, h);
    return sizeof(h);
}

EXPORT int32_t GetGamePlayerSpaceRaceState(int32_t playerID, void* pData, int32_t maxDataSize)
{
    GamePlayerSpaceRaceState s;
    int side = SideOfID(playerID);
    memset(&s, 0, sizeof(s));
    if (side >= 0)
    {
        s.space_race_player_index = playerID;
        s.space_race_current_level = g.space[side];
        s.space_race_next_level = g.space[side] < 8 ? g.space[side] + 1 : 8;
        s.space_race_opponent_level = g.space[1 - side];
        s.space_race_required_roll = SpaceNeed(g.space[side]);
        s.space_race_advance_victory_points = SpaceVP(side);
        s.space_race_remaining_attempts = g.spaced[side] < 1 ? 1 - g.spaced[side] : 0;
    }
    FILL(pData, maxDataSize, GamePlayerSpaceRaceState, s);
    return sizeof(s);
}

EXPORT int32_t GetGamePlayerAIState(int32_t playerID, void* pData, int32_t maxDataSize)
{
    GamePlayerAIState s;
    (void)playerID;
    memset(&s, 0, sizeof(s));
    FILL(pData, maxDataSize, GamePlayerAIState, s);
    return sizeof(s);
}

EXPORT int32_t GetGamePlayerCoupCountryState(int32_t playerID, int32_t countryID, void* pData, int32_t maxDataSize)
{
    PlayerCoupCountryState s;
    int side = SideOfID(playerID);
    if (g.active && countryID == g.coupCountry && g.coup.coup_die_result)
        s = g.coup;
    else
    {
        memset(&s, 0, sizeof(s));
        if (side >= 0 && countryID > 0 && countryID < NUMCOUNTRIES)
        {
            s.coup_player_index = playerID;
            s.coup_phasing_player = SideID(g.phasing);
            s.coup_source_card_id = g.card ? CARD_ID_BASE + g.card : 0;
            s.coup_country_stability = g_Countries[countryID].stability;
            s.coup_country_before_influence_ussr = g.inf[countryID][0];
            s.coup_country_before_influence_usa = g.inf[countryID][1];
            s.coup_stability_target = 2 * g_Countries[countryID].stability;
            s.coup_gain_military_ops = g.ops;
            s.coup_operations_points = g.ops;
            s.coup_degrade_defcon = g_Countries[countryID].battleground;
            s.coup_current_defcon = g.defcon;
        }
    }
    FILL(pData, maxDataSize, PlayerCoupCountryState, s);
    return sizeof(s);
}

EXPORT int32_t GetGamePlayerRealignmentCountryState(int32_t playerID, int32_t countryID, void* pData, int32_t maxDataSize)
{
    PlayerRealignmentCountryState s;
    if (g.active && countryID == g.realignCountry && g.realign.realign_die_result_ussr)
        s = g.realign;
    else
    {
        memset(&s, 0, sizeof(s));
        if (g.active && countryID > 0 && countryID < NUMCOUNTRIES)
        {
            s.realign_player_index = playerID;
            s.realign_country_before_influence_ussr = g.inf[countryID][0];
            s.realign_country_before_influence_usa = g.inf[countryID][1];
            s.realign_die_roll_bonus_ussr = g.inf[countryID][0] > g.inf[countryID][1];
            s.realign_die_roll_bonus_usa = g.inf[countryID][1] > g.inf[countryID][0];
        }
    }
    FILL(pData, maxDataSize, PlayerRealignmentCountryState, s);
    return sizeof(s);
}

EXPORT int32_t GetGamePlayerWarCountryState(int32_t playerID, int32_t countryID, void* pData, int32_t maxDataSize)
{
    PlayerWarCountryState s;
    if (g.active && countryID == g.war.war_country_id && g.war.war_die_result)
        s = g.war;
    else
    {
        memset(&s, 0, sizeof(s));
        if (g.active && countryID > 0 && countryID < NUMCOUNTRIES)
        {
            s.war_player_index = playerID;
            s.war_source_card_id = g.card ? CARD_ID_BASE + g.card : 0;
            s.war_country_id = countryID;
            s.war_country_before_influence_ussr = g.inf[countryID][0];
            s.war_country_before_influence_usa = g.inf[countryID][1];
            s.war_success_roll_target = 4;
            s.war_military_ops_gain = 2;
            s.war_victory_point_gain = 2;
        }
    }
    FILL(pData, maxDataSize, PlayerWarCountryState, s);
    return sizeof(s);
}

EXPORT int32_t GetGamePlayerTrapState(int32_t playerID, void* pData, int32_t maxDataSize)
{
    PlayerTrapState s;
    int side = SideOfID(playerID);
    memset(&s, 0, sizeof(s));
    if (side >= 0 && g.trap[side])
    {
        s.trap_player_index = playerID;
        s.trap_source_id = CARD_ID_BASE + g.trap[side];
        s.trap_required_operations_points = 2;
        s.trap_escape_roll_target = 4;
        s.trap_discard_card_id = g.trapDiscard;
    }
    FILL(pData, maxDataSize, PlayerTrapState, s);
    return sizeof(s);
}

EXPORT int32_t GetGameCurrentScore(void) { return g.active ? g.vp : 0; }

EXPORT int32_t GetGameRegionScoreState(int32_t regionIndex, int32_t scoreCardNumber, void* pData, int32_t maxDataSize)
{
    GameRegionScoreState s;
    int def = scoreCardNumber >= CARD_ID_BASE ? scoreCardNumber - CARD_ID_BASE : scoreCardNumber;
    int region = (def > 0 && def < NUMCARDS && ScoringCardRegion(def)) ? ScoringCardRegion(def) : regionIndex;
    memset(&s, 0, sizeof(s));
    if (g.active && region >= 1 && region <= 7)
    {
        ScoreState(region, &s);
        s.score_card_number = (def > 0 && def < NUMCARDS && ScoringCardRegion(def)) ? def : RegionScoringCard(region);
    }
    FILL(pData, maxDataSize, GameRegionScoreState, s);
    return sizeof(s);
}

EXPORT int32_t GetGameFinalScoreState(BOOL bFinalScoring, void* pData, int32_t maxDataSize)
{
    GameFinalScoreState f;
    (void)bFinalScoring;
    memset(&f, 0, sizeof(f));
    if (!g.active)
    {
        FILL(pData, maxDataSize, GameFinalScoreState, f);
        return 0;
    }
    for (int r = 1; r <= 7; r++)
    {
        GameRegionScoreState s;
        ScoreState(r, &s);
        f.region[r - 1].score_state_ussr = (uint16_t)s.player_score_state_ussr;
        f.region[r - 1].vp_ussr = (uint16_t)s.region_victory_points_ussr;
        f.region[r - 1].score_state_usa = (uint16_t)s.player_score_state_usa;
        f.region[r - 1].vp_usa = (uint16_t)s.region_victory_points_usa;
        f.region[r - 1].scoring_card_discarded = g.loc[RegionScoringCard(r)] == LOC_DISCARDED;
        f.region[r - 1].scoring_card_removed = g.loc[RegionScoringCard(r)] == LOC_REMOVED;
        f.region[r - 1].chernobyl = g.chernobylRegion == r;
    }
    f.china_card = 2 * g.chinaSide - 1;
    FILL(pData, maxDataSize, GameFinalScoreState, f);
    return 1;
}

EXPORT int32_t GetCrisisCardResolutionState(void* pData, int32_t maxDataSize)
{
    CrisisCardResolutionState s;
    int on = g.active && g.params.scenario == SCEN_TURN_ZERO && g.turnZeroDone;
    if (on)
        s = g.crisis;
    else
        memset(&s, 0, sizeof(s));
    s.crisis_card_instance_id = 0;
    FILL(pData, maxDataSize, CrisisCardResolutionState, s);
    return on ? (int)sizeof(s) : 0;
}

EXPORT int32_t GetGameTurnLogCount(void) { return g.active ? g.groupCount : 0; }

EXPORT int32_t GetGameTurnLogBuffer(int32_t logIndex, void* pData, int32_t maxDataSize)
{
    GameTurnLogEntry e[40];
    int n = 0;
    memset(e, 0, sizeof(e));
    if (g.active && logIndex >= 0 && logIndex < g.groupCount)
    {
        int start = g.groupStart[logIndex];
        int end = logIndex + 1 < g.groupCount ? g.groupStart[logIndex + 1] : g.logCount;
        for (int i = start; i < end && n < 40; i++)
            e[n++] = g.log[i];
    }
    if (pData && maxDataSize > 0)
    {
        memset(pData, 0, maxDataSize);
        memcpy(pData, e, sizeof(e) < (size_t)maxDataSize ? sizeof(e) : (size_t)maxDataSize);
    }
    return n;
}

EXPORT int32_t GetGameTurnPlayedCards(int32_t turnNumber, void* pData, int32_t maxDataSize)
{
    GameTurnPlayedCards p;
    memset(&p, 0, sizeof(p));
    if (g.active && turnNumber >= 0 && turnNumber <= 10)
    {
        p.count_ussr = g.playedCount[turnNumber][0];
        p.count_usa = g.playedCount[turnNumber][1];
        memcpy(p.cards_ussr, g.played[turnNumber][0], sizeof(p.cards_ussr));
        memcpy(p.cards_usa, g.played[turnNumber][1], sizeof(p.cards_usa));
    }
    FILL(pData, maxDataSize, GameTurnPlayedCards, p);
    return p.count_ussr + p.count_usa;
}

EXPORT int32_t GetGameDeckCounts(void* pData, int32_t maxDataSize)
{
    GameDeckCounts d;
    memset(&d, 0, sizeof(d));
    if (g.active)
        for (int c = 1; c < NUMCARDS; c++)
        {
            d.draw += g.loc[c] == LOC_DECK;
            d.discard += g.loc[c] == LOC_DISCARDED;
            d.removed += g.loc[c] == LOC_REMOVED;
        }
    FILL(pData, maxDataSize, GameDeckCounts, d);
    return sizeof(d);
}

EXPORT int32_t GetPendingDefconLevel(int32_t playerID) { (void)playerID; return g.active ? g.defcon : 5; }

EXPORT int32_t GetCardsInPlay(void* pData, int32_t maxDataSize)
{
    int n = 0;
    if (!g.active || !pData)
        return 0;
    for (int i = 0; i < g.inPlayCount && (n + 1) * (int)sizeof(CardInPlayStatus) <= maxDataSize; i++, n++)
    {
        CardInPlayStatus s = { g.inPlay[i].id, CARD_ID_BASE + g.inPlay[i].card, SideID(g.inPlay[i].owner), g.inPlay[i].duration, 1 };
        memcpy((char*)pData + n * sizeof(s), &s, sizeof(s));
    }
    return n;
}

EXPORT BOOL GetHeadlineInstance(int32_t instanceType, int32_t* pInstanceID)
{
    int side = instanceType == INST_HEADLINE_USA ? 1 : 0, c = 0;
    if (g.active && (instanceType == INST_HEADLINE_USSR || instanceType == INST_HEADLINE_USA))
        c = g.headline[side] && g.loc[g.headline[side]] == (side ? LOC_USAHEADLINE : LOC_USSRHEADLINE) ? g.headline[side] : 0;
    if (pInstanceID)
        *pInstanceID = c ? CARD_ID_BASE + c : 0;
    return c && g.headlineRevealed;
}

EXPORT BOOL GetCardEventResolveState(int32_t cardCount, CardEventResolveState* pCardData)
{
    GameOption o[MAX_OPTIONS];
    char prompt[128];
    int n = g.active ? BuildOptions(o, prompt, sizeof(prompt)) : 0;
    for (int i = 0; pCardData && i < cardCount; i++)
    {
        int found = 0;
        for (int k = 0; k < n; k++)
            found |= o[k].selectionID == pCardData[i].card_instance_id;
        pCardData[i].resolve_state = (n > 0 && g.ctx == CTX_CARD && !found) ? 1 : 0;
    }
    return 1;
}

EXPORT int32_t GetInstanceList(int32_t playerID, int32_t instanceType, int32_t* pInstanceIDs, int32_t maxEvents)
{
    int n = 0;
    (void)playerID;
    if (!g.active || !pInstanceIDs)
        return 0;
    if (instanceType == INST_PLAYERVIEW)
    {
        for (int i = 0; i < 2 && n < maxEvents; i++)
            pInstanceIDs[n++] = g.seat[i].inst;
    }
    else if (instanceType >= INST_CARDLIST_BASE && instanceType < INST_CARDLIST_BASE + 5)
    {
        for (int c = 1; c < NUMCARDS && n < maxEvents; c++)
            if (g.loc[c] == instanceType - INST_CARDLIST_BASE)
                pInstanceIDs[n++] = CARD_ID_BASE + c;
    }
    else if (instanceType == INST_RESOLVING_CARD_LIST)
    {
        if (g.card && g.loc[g.card] == LOC_NONE && n < maxEvents)
            pInstanceIDs[n++] = CARD_ID_BASE + g.card;
    }
    else if (instanceType == INST_REVEALED_CARD_LIST)
    {
        for (int i = 0; i < g.revealedCount && n < maxEvents; i++)
            pInstanceIDs[n++] = CARD_ID_BASE + g.revealed[i];
    }
    return n;
}

EXPORT int32_t GetInstanceData(int32_t instanceType, int32_t instanceID, void* pData, int32_t maxDataSize)
{
    if (instanceType == INST_GAMEWORLD)
    {
        WorldData w;
        memset(&w, 0, sizeof(w));
        if (g.active)
        {
            w.turnNumber = g.phase > PH_SETUP ? g.turn : 0; w.actionRound = g.ar; w.phasingPlayer = g.phasing + 1; w.endOfTurn = 0;
            w.VPTrack = g.vp; w.defconLevel = g.defcon; w.ussr_milops = g.milops[0]; w.us_milops = g.milops[1];
            w.ussr_space = g.space[0]; w.us_space = g.space[1]; w.ussr_cardsspaced = g.spaced[0]; w.us_cardsspaced = g.spaced[1];
            w.chinacard_ID = CARD_ID_BASE + CARD_CHINA; w.chinacard_player = g.chinaSide + 1; w.chinacard_faceup = g.chinaFaceUp;
            w.reveal_card_list_player = g.revealPlayer;
        }
        FILL(pData, maxDataSize, WorldData, w);
        return sizeof(w);
    }
    if (instanceType == INST_PLAYERVIEW)
    {
        PlayerData p = { -1, 0 };
        if (g.active && (instanceID == 1 || instanceID == 2))
        {
            p.superpower = g.seat[instanceID - 1].side;
            p.playerID = g.seat[instanceID - 1].id;
        }
        FILL(pData, maxDataSize, PlayerData, p);
        return sizeof(p);
    }
    if (instanceType == INST_ENTITY)
    {
        CountryData d;
        memset(&d, 0, sizeof(d));
        if (g.active && instanceID > 0 && instanceID < NUMCOUNTRIES)
        {
            d.index = instanceID;
            d.is_battleground = g_Countries[instanceID].battleground;
            d.stability_value = g_Countries[instanceID].stability;
            d.ussr_influence = g.inf[instanceID][0];
            d.us_influence = g.inf[instanceID][1];
        }
        FILL(pData, maxDataSize, CountryData, d);
        return sizeof(d);
    }
    if (instanceType == INST_CARDINPLAY)
    {
        CardInPlayData d;
        memset(&d, 0, sizeof(d));
        for (int i = 0; g.active && i < g.inPlayCount; i++)
            if (g.inPlay[i].id == instanceID && g.inPlay[i].ability)
            {
                d.ability_count = 1;
                d.ability_instance_id_list[0] = g.inPlay[i].ability;
            }
        FILL(pData, maxDataSize, CardInPlayData, d);
        return sizeof(d);
    }
    if (pData && maxDataSize > 0)
        memset(pData, 0, maxDataSize);
    return 0;
}

/* ---------------------------------------------------------------- save / resume */

#define BLOB_MAGIC 0x42535754u   /* "TWSB" */
#define BLOB_VERSION 1u

int Engine_SaveBlob(void* buf, int maxSize)
{
    uint32_t head[3] = { BLOB_MAGIC, BLOB_VERSION, (uint32_t)sizeof(Game) };
    int size = (int)(sizeof(head) + sizeof(Game));
    if (buf && maxSize >= size)
    {
        memcpy(buf, head, sizeof(head));
        memcpy((char*)buf + sizeof(head), &g, sizeof(Game));
    }
    return size;
}

int Engine_LoadBlob(const void* blob, int size, int online, uint32_t gameID)
{
    uint32_t head[3];
    if (!blob || size != (int)(sizeof(head) + sizeof(Game)))
        return 0;
    memcpy(head, blob, sizeof(head));
    if (head[0] != BLOB_MAGIC || head[1] != BLOB_VERSION || head[2] != sizeof(Game))
        return 0;
    Engine_Exit();
    memcpy(&g, (const char*)blob + sizeof(head), sizeof(Game));
    g.online = online;
    g.gameID = gameID;
    g.active = 1;
    g.waitCommit = 0;
    g_NeedLoad = 1;
    g_OptDirty = 1;
    g_LogDirty = 0;
    return 1;
}

void Engine_ShortSave(ShortSaveStruct* s)
{
    memset(s, 0, sizeof(*s));
    memcpy(s->bellevoHeader, "BELLEVO", 7);
    memcpy(s->bellevoFooter, "BELLEVO", 7);
    s->saveFileVersionNumber = 1;
    s->gameID = (int32_t)g.gameID;
    s->gameState = g.online ? (g.over ? 3 : 2) : 0;
    s->scenario = g.params.scenario;
    s->useOptionalCards = (int32_t)g.params.additionalCardFlags;
    s->chooseSidesMethod = g.params.chooseSidesMethod;
    s->additionalInfluence = g.params.additionalInfluence;
    s->roundNumber = g.online ? ((g.turn & 0xF) << 4) | (g.ar & 0xF) : g.turn;
    int seat = DeciderSeat();
    s->decisionPlayerFlags = seat < 0 ? 0 : (1 << seat);
    s->currentTurnPlayerIndex = seat < 0 ? 0 : g.seat[seat].id;
    s->packedPlayerCount = (2 << 16) | 2;
    s->updateTime = (int32_t)time(NULL);
    s->worldDataVersion = (int32_t)BLOB_VERSION;
    s->savedDataSize = Engine_SaveBlob(NULL, 0);
    s->player1ID = g.seat[0].id;
    s->player2ID = g.seat[1].id;
    s->player1Side = g.seat[0].side + 1;
    s->player2Side = g.seat[1].side + 1;
    s->player1State = g.online ? 3 : (g.seat[0].type == PT_AI ? 2 : 1);
    s->player2State = g.online ? 3 : (g.seat[1].type == PT_AI ? 2 : 1);
    s->player1Rating = g.seat[0].rating[0];
    s->player2Rating = g.seat[1].rating[0];
    s->player1Avatar0 = g.seat[0].av[0]; s->player1Avatar1 = g.seat[0].av[1];
    s->player2Avatar0 = g.seat[1].av[0]; s->player2Avatar1 = g.seat[1].av[1];
    memcpy(s->player1Name, g.seat[0].name, sizeof(s->player1Name) - 1);
    memcpy(s->player2Name, g.seat[1].name, sizeof(s->player2Name) - 1);
}

void SaveAfterCommit(void)
{
    static char blob[sizeof(Game) + 16];
    ShortSaveStruct ss;
    if (!g_SaveFn || g.online || g.tutorial)
        return;
    int size = Engine_SaveBlob(blob, sizeof(blob));
    Engine_ShortSave(&ss);
    g_SaveFn(blob, size, &ss);
}

EXPORT void ResumeGame(const void* pGameWorldData, int32_t size, int32_t WorldDataVersion)
{
    (void)WorldDataVersion;
    if (!Engine_LoadBlob(pGameWorldData, size, 0, 0))
        Engine_Exit();
}
