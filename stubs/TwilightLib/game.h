/* Plain stand-in for the native rules engine TwilightLib: internal game state (not part of the C# contract). */
#ifndef GAME_H
#define GAME_H

#include "twilightlib.h"
#include <stdio.h>

#define QUEUE_BYTES 65536
#define MAX_OPTIONS 140
#define MAX_LOG 1024
#define MAX_LOG_GROUPS 256
#define MAX_INPLAY 16
#define INPLAY_ID_BASE 300
#define ABILITY_ID_BASE 500
#define CARD_CHINA 6
#define CARD_CRISIS_FIRST 141

enum { CTRY_CANADA = 3, CTRY_UK = 4, CTRY_FINLAND = 7, CTRY_WESTGERMANY = 15, CTRY_EASTGERMANY = 16, CTRY_ISRAEL = 26,
       CTRY_SYRIA = 28, CTRY_IRAQ = 29, CTRY_IRAN = 30, CTRY_PAKISTAN = 35, CTRY_INDIA = 36, CTRY_THAILAND = 39,
       CTRY_AUSTRALIA = 42, CTRY_PHILIPPINES = 44, CTRY_JAPAN = 45, CTRY_SOUTHKOREA = 47, CTRY_NORTHKOREA = 48,
       CTRY_SOUTHAFRICA = 59, CTRY_PANAMA = 72, CTRY_CZECHOSLOVAKIA = 18, CTRY_ROMANIA = 21, CTRY_BULGARIA = 22,
       CTRY_CUBA = 74 };

enum { PH_NONE = 0, PH_BID, PH_SETUP, PH_HEADLINE, PH_TURN };
enum { CTX_NONE = 0, CTX_BID, CTX_PLACE, CTX_HEADLINE, CTX_CARD, CTX_CARDACTION, CTX_INFLUENCE, CTX_COUP, CTX_REALIGN,
       CTX_WAR, CTX_YESNO, CTX_EFFECT, CTX_REGION, CTX_DEFCON, CTX_TRAP, CTX_DISCARD, CTX_ABILITY, CTX_MATCH };

typedef struct { int id, inst, type, side, forfeit; char name[32]; uint16_t av[2], rating[2]; } Seat;
typedef struct { int id, card, owner, duration, ability; } InPlay;

typedef struct
{
    int active, begun, online, tutorial, hotseat, localSeat;
    uint32_t gameID, rng;
    GameParameters params;
    Seat seat[2];
    int turn, ar, phasing, vp, defcon, milops[2], space[2], spaced[2];
    int chinaSide, chinaFaceUp;
    int inf[NUMCOUNTRIES][2];
    int8_t loc[NUMCARDS];
    int deck[NUMCARDS], deckCount;
    int phase, ctx, decider, pendingContinue, pendingCardDone, waitCommit;
    int saveAtDecision;                 /* hotseat: the commit's save is written once the next player decides */
    int pendingSpace, spaceWait;        /* a space race roll (1 + side + 2 if it succeeded), applied after the roll was shown */
    int setupStep, placeSide, placeLeft, placeMask, placeCard;
    int placeMax, placeNoOpp;           /* event placement: most per country (0 any), not where the opponent controls */
    uint8_t placed[NUMCOUNTRIES];
    int headline[2], headlineRevealed, headlineOrder, headlineDone;
    int arCount[2];
    int card, cardSide, cardFrom, cardAsEvent, ops, opsUsed;
    int oppEvent;                       /* opponent's event of the card played for ops: 1 after the ops, 2 played first, 3 ops after it */
    int bid[2], bidSide[2], bidDone[2];
    int bonus;                          /* the setup's additional influence: the handicap, with the bid won (positive: the USA's) */
    int over, overSent, winner, winType;
    int trap[2], trapRoll, trapDiscard;
    int noradUsed, chernobylRegion, turnZeroDone;
    int revealed[NUMCARDS], revealedCount, revealPlayer, revealPause;
    InPlay inPlay[MAX_INPLAY];
    int inPlayCount;
    GameTurnLogEntry log[MAX_LOG];
    int logCount, groupStart[MAX_LOG_GROUPS], groupCount;
    int played[11][2][10], playedCount[11][2];
    int coupCountry, realignCountry;
    PlayerCoupCountryState coup;
    PlayerRealignmentCountryState realign;
    PlayerWarCountryState war;
    CrisisCardResolutionState crisis;
    int tutSetupN, tutAIN, tutDrawN, tutDieN, tutSetupPos, tutAIPos, tutDrawPos, tutDiePos;
    TutorialAIStep tutSetup[64], tutAI[256];
    uint16_t tutDraw[256];
    uint8_t tutDie[256];
} Game;

extern Game g;
extern uint8_t g_Queue[QUEUE_BYTES];
extern int g_QueueLen, g_QueueCount, g_OptDirty, g_NeedLoad, g_LogDirty;
extern GameOption g_SentOptions[MAX_OPTIONS];   /* the options last sent to the listener */
extern int g_SentCount;
extern GameOptionsListenerFn g_Listener;
extern SaveWorldDataFn g_SaveFn;

void Ev(int tag, const void* p, int size);
void Evi(int tag, int n, ...);
int EventSize(int tag);
uint32_t Rand(void);
int D6(void);
int SideID(int side);
int SeatOf(int side);
int SeatOfID(int id);
int SeatSide(int seat);
int DeciderSeat(void);
int CardOps(int c);
int Controls(int c, int side);
int OnMap(int c);
int ScoreRegionOf(int c);
int HandCount(int side);
int InPlayCard(int c);
void Log(int type, int source, int target, int data);
void AddInf(int c, int side, int n, int sourceCard);
void SetCardLoc(int c, int loc);
void MoveCard(int c, int loc, int fromResolving, int hint);
void GainVP(int side, int n, int sourceCard);
void SetDefcon(int d, int causeSide);
void AddMilOps(int side, int n);
void EndGame(int winnerSide, int type);
void ScoreState(int region, GameRegionScoreState* s);
int ScoringCardRegion(int c);
int RegionScoringCard(int region);
int SpaceNeed(int level);
int SpaceOps(int level);
int SpaceVP(int side);
void ContinueFlow(void);
void CardDone(void);
void PlayEvent(int side, int c);
void FinishReveal(void);
void RunTurnZero(void);
void RemoveInPlay(int c, int toLoc);
int BuildOptions(GameOption* o, char* prompt, int promptSize);
void Advance(void);
void HumanSelect(int index, uint32_t data);
int HasSnapshot(void);
void Commit(void);
void Revert(void);
void ClearSnapshot(void);
void NewGame(const GameParameters* params, const AppPlayerData* players, uint32_t seed, int online, uint32_t gameID);
void BeginGame(void);
void SaveAfterCommit(void);

#endif
