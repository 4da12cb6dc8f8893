/* Plain stand-in for the native rules engine TwilightLib: shared types and declarations.
   Layouts match the C# structs that the scripts marshal. */
#ifndef TWILIGHTLIB_H
#define TWILIGHTLIB_H

#include <stdint.h>

#define EXPORT __attribute__((visibility("default")))

typedef int32_t BOOL;

/* ---- GameEvent.EventType: event tags (1..49) and log entry types (100..129) ---- */
enum
{
    EV_OutputEventPause = 1, EV_OutputEventAnimationCard, EV_OutputEventAnimationAddInfluence,
    EV_OutputEventAnimationRemoveInfluence, EV_OutputEventAnimationTargetCountry, EV_OutputEventAnimationVictoryPoints,
    EV_EffectRoll, EV_Reshuffle, EV_EndTurn, EV_ScoringCardPlayed, EV_FinalScoring, EV_TrapRoll, EV_SpaceRaceRoll,
    EV_Realignment, EV_CoupRoll, EV_WarRoll, EV_BiddingResults, EV_TurnZero, EV_TurnZeroCrisisCard, EV_CrisisCardRoll,
    EV_SetStatecraftCardRevealed, EV_CardLocation, EV_CountryDefinition, EV_CountryInfluence, EV_CardInPlayStatus,
    EV_ActionRound, EV_PhasingPlayer, EV_TurnNumber, EV_HeadlineAnnounce, EV_VPTrack, EV_DefconLevel, EV_MilitaryOps,
    EV_SpaceRaceTrack, EV_CardsSpaced, EV_ChinaCard, EV_GameOver, EV_AssignSides, EV_PushResolveCard, EV_PopResolveCard,
    EV_PushRevealCard, EV_PopRevealCard, EV_SetRevealCardPlayer, EV_SetHeadlineCardRevealed, EV_LoadProgress,
    EV_CommitPlayerDecision, EV_PauseForRevealedCards, EV_LogUpdated, EV_Achievement, EV_TutorialAISelectedOption,

    LOG_BeginTurn = 100, LOG_EndTurn, LOG_BeginActionRound, LOG_EndActionRound, LOG_BeginCardEvent, LOG_EndCardEvent,
    LOG_BeginOps, LOG_EndOps, LOG_InfluenceChange, LOG_RevealHeadline, LOG_CoupResult, LOG_RealignmentResult,
    LOG_WarResult, LOG_MilitaryOps, LOG_DefconLevel, LOG_VPTrack, LOG_SpaceRaceResult, LOG_SpaceRaceAdvance,
    LOG_Discard, LOG_CardInPlayStatus, LOG_CancelAction, LOG_ReportSides, LOG_RevealCard, LOG_PlayAdditionalCard,
    LOG_TrapResult, LOG_BiddingResult, LOG_GrainSalesResult, LOG_Chernobyl, LOG_Olympics, LOG_Reshuffle
};

/* ---- constants shared with the C# ---- */
#define TOTAL_CHECKS 10            /* TwilightLib.EInitLoadSteps.TOTAL_CHECKS */
#define MAX_HANDSIZE 32            /* TwilightLib.EDataStates.MAX_HANDSIZE */
#define NUMCARDS 147
#define NUMCOUNTRIES 88
#define CARD_ID_BASE 100           /* instance id = 100 + definition index */

/* ECardLocation */
enum { LOC_USSRHAND = 0, LOC_USHAND, LOC_DISCARDED, LOC_REMOVED, LOC_DECK, LOC_INPLAY, LOC_USSRHEADLINE, LOC_USAHEADLINE, LOC_NONE = -1 };
/* EGameElements / instance types */
enum { INST_GAMEWORLD = 0, INST_PLAYERVIEW = 1, INST_ENTITY = 2, INST_CARDLIST_BASE = 3, INST_CARDINPLAY = 8,
       INST_HEADLINE_USSR = 9, INST_HEADLINE_USA = 10, INST_RESOLVING_CARD_LIST = 11, INST_REVEALED_CARD_LIST = 12 };
/* EAnimateLocator */
enum { LOCATOR_HAND = 0, LOCATOR_DRAW_PILE, LOCATOR_DISCARD_TRAY, LOCATOR_REMOVED_TRAY, LOCATOR_HEADLINE,
       LOCATOR_CARDS_IN_PLAY, LOCATOR_RESOLVING_CARDS, LOCATOR_REVEALED_CARD, LOCATOR_CARD_ANIMATION,
       LOCATOR_CARD_DISCARD, LOCATOR_VICTORY_POINTS, LOCATOR_COUNTRY };
/* TwilightLib.EAnimationDestinationHint */
#define ANIM_DELAY_BEFORE_CARD_BACK 0x1
#define ANIM_CARD_BACK 0x2
#define ANIM_OPPONENT_CARD 0x4
#define ANIM_ANNOUNCE_PLAY 0x8
/* GameOverType = GameWorld.EWinReason = GameOverData.EGameOverEndType */
enum { WIN_UNKNOWN = 0, WIN_VP, WIN_EUROPE, WIN_FINAL_SCORING, WIN_DEFCON, WIN_HELD_SCORING, WIN_CUBAN_MISSILE,
       WIN_WARGAMES, WIN_FORFEIT };
/* GameParameters.scenario */
enum { SCEN_STANDARD = 0, SCEN_CCW = 1, SCEN_LATE_WAR = 2, SCEN_TURN_ZERO = 3 };
/* GameParameters.chooseSidesMethod (offline: 1 = slot 0 USSR) */
enum { SIDES_CREATORUSSR = 0, SIDES_CREATORUS = 1, SIDES_RANDOM = 2, SIDES_BID = 3 };
/* AppPlayerData.playerType */
enum { PT_HUMAN = 0, PT_HOTSEAT = 1, PT_AI = 2 };

/* SelectionHint values */
#define H_NONE 0xA000
#define H_CANCEL 0xA001
#define H_PLAY_EVENT_CARD 0xA010
#define H_PLAY_SCORING_CARD 0xA011
#define H_PLAY_EVENT_CARD_REVEALED 0xA013
#define H_SELECT_HEADLINE_EVENT 0xA020
#define H_SELECT_PLAY_EVENT 0xA021
#define H_SELECT_RESOLVE_OPPONENT_EVENT 0xA022
#define H_SELECT_OPERATIONS_INFLUENCE 0xA030
#define H_OPERATIONS_INFLUENCE_COUNTRY 0xA031
#define H_PLACE_INFLUENCE_COUNTRY 0xA032
#define H_MATCH_INFLUENCE_COUNTRY 0xA036
#define H_REMOVE_OPPONENT_INFLUENCE_COUNTRY 0xA033
#define H_SELECT_OPERATIONS_REALIGNMENT 0xA040
#define H_SELECT_REALIGNMENT_COUNTRY 0xA041
#define H_SELECT_OPERATIONS_COUP 0xA050
#define H_SELECT_COUP_COUNTRY 0xA051
#define H_SELECT_WAR_COUNTRY 0xA052
#define H_SELECT_SPACE_RACE 0xA060
#define H_SELECT_DEFCON_1 0xA071
#define H_SELECT_REGION_EUROPE 0xA081
#define H_DISCARD_CARD_FROM_HAND 0xA091
#define H_DISCARD_CARD_FOR_TRAP 0xA094
#define H_PLAY_SCORING_CARD_FOR_TRAP 0xA09B
#define H_SKIP_ACTION_ROUND_FOR_TRAP 0xA09C
#define H_TRAP_INTERFACE 0xA09F
#define H_CHOOSE_EFFECT 0xA0A0
#define H_USE_ABILITY 0xA0AA
#define H_SELECT_BIDFORSIDES 0xA0B0
#define H_YES 0xA0F0
#define H_NO 0xA0F1
#define H_SPECIAL_CARD_INTERFACE 0xA0FF

/* ---- structs passed in ---- */
typedef struct { uint32_t additionalCardFlags; int32_t scenario; int32_t chooseSidesMethod; int32_t additionalInfluence; } GameParameters; /* 16 */
typedef struct { char name[32]; int32_t id, playerType, aiDifficultyLevel; uint16_t userAvatars[2], userRatings[2];
                 int32_t networkPlayerState, networkPlayerTimer; } AppPlayerData;                                   /* 60 */
typedef struct { uint16_t selectionHint; uint16_t selectionID; uint32_t data; } TutorialAIStep;                       /* 8 */

/* ---- options ---- */
typedef struct { uint16_t selectionHint; uint16_t selectionID; uint8_t isHidden; uint8_t pad[3];
                 uint32_t selectionData; char optionText[64]; } GameOption;                                        /* 76 */

/* ---- structs given out ---- */
typedef struct { int32_t playerID, superpower, playerType, forfeit; uint16_t avatarIndex0, avatarIndex1, rating0, rating1;
                 char displayName[32]; } GamePlayerInfo;                                                           /* 56 */
typedef struct { int32_t userID, timerHours, timerMinutes, timerSeconds; } GamePlayerTimer;
typedef struct { int32_t handCardCount, chinaCardFaceUp, chinaCardFaceDown; } GamePlayerHandState;
typedef struct { int32_t isAIThinking, aiThinkingPercentage; } GamePlayerAIState;
typedef struct { int32_t space_race_player_index, space_race_current_level, space_race_next_level, space_race_opponent_level,
                 space_race_required_roll, space_race_advance_victory_points, space_race_remaining_attempts,
                 player_used_coup_reroll, opponent_used_coup_reroll; } GamePlayerSpaceRaceState;                   /* 36 */
typedef struct { int32_t score_region_index, score_card_number, player_score_state_ussr, player_score_state_usa,
                 region_victory_points_ussr, region_victory_points_usa, player_state_victory_points_ussr,
                 player_state_victory_points_usa;
                 int32_t control_battleground_count_ussr, control_battleground_list_ussr[8];
                 int32_t control_battleground_count_usa, control_battleground_list_usa[8];
                 int32_t control_nonbattleground_count_ussr, control_nonbattleground_list_ussr[20];
                 int32_t control_nonbattleground_count_usa, control_nonbattleground_list_usa[20];
                 int32_t control_adjacent_to_enemy_count_ussr, control_adjacent_to_enemy_list_ussr[8];
                 int32_t control_adjacent_to_enemy_count_usa, control_adjacent_to_enemy_list_usa[8]; } GameRegionScoreState; /* 344 */
typedef struct { int32_t coup_player_index, coup_phasing_player, coup_source_card_id, coup_country_stability,
                 coup_country_before_influence_ussr, coup_country_before_influence_usa, coup_stability_target,
                 coup_gain_military_ops, coup_operations_points, coup_operations_bonus, coup_die_roll_adjust,
                 coup_die_result, coup_die_reroll, coup_cuban_missile_crisis, coup_degrade_defcon, coup_current_defcon,
                 coup_operations_adjust_count, coup_operations_adjust_id[8]; } PlayerCoupCountryState;              /* 100 */
typedef struct { int32_t realign_player_index, realign_country_before_influence_ussr, realign_country_before_influence_usa,
                 realign_die_result_ussr, realign_die_result_usa, realign_die_roll_adjust_ussr, realign_die_roll_adjust_usa,
                 realign_die_roll_bonus_ussr, realign_die_roll_bonus_usa, realign_adjacent_control_ussr[6],
                 realign_adjacent_control_usa[6], realign_die_roll_adjust_count, realign_die_roll_adjust_id[8]; } PlayerRealignmentCountryState; /* 120 */
typedef struct { int32_t war_player_index, war_source_card_id, war_country_id, war_country_before_influence_ussr,
                 war_country_before_influence_usa, war_country_after_influence_ussr, war_country_after_influence_usa,
                 war_die_result, war_success_roll_target, war_military_ops_gain, war_victory_point_gain,
                 war_die_adjust_adjacent_control, war_die_adjust_opponent_control, war_die_adjust_chinese_civil_war,
                 war_adjacent_control_count, war_adjacent_control[8]; } PlayerWarCountryState;                     /* 92 */
typedef struct { int32_t trap_player_index, trap_source_id, trap_required_operations_points, trap_escape_roll_target,
                 trap_discard_card_id; } PlayerTrapState;
typedef struct { uint16_t score_state_ussr, vp_ussr, score_state_usa, vp_usa, scoring_card_discarded, scoring_card_removed,
                 defcon_restriction, formosan, shuttle, chernobyl, allied_berlin; } GameFinalRegionScoreState;     /* 22 */
typedef struct { GameFinalRegionScoreState region[8]; int32_t china_card; } GameFinalScoreState;                  /* 180 */
typedef struct { int32_t crisis_result_index, crisis_card_instance_id, statecraft_card_ussr, statecraft_card_usa,
                 statecraft_cards_revealed, die_roll, modifier_ussr, modifier_usa, final_result, resolved_crisis_card_count,
                 resolved_crisis_card_instance_id[8], resolved_crisis_card_result[8]; } CrisisCardResolutionState;  /* 104 */
typedef struct { int32_t logType, source, target, data; } GameTurnLogEntry;
typedef struct { int32_t count_ussr, cards_ussr[10], count_usa, cards_usa[10]; } GameTurnPlayedCards;             /* 88 */
typedef struct { int32_t draw, discard, removed; } GameDeckCounts;
typedef struct { int32_t cardinplay_instance_id, sourcecard_instance_id, owner_index, duration_type, inplay; } CardInPlayStatus;
typedef struct { int32_t card_instance_id, resolve_state; } CardEventResolveState;
typedef struct { int32_t superpower, playerID; } PlayerData;
typedef struct { int32_t turnNumber, actionRound, phasingPlayer, endOfTurn, VPTrack, defconLevel, ussr_milops, us_milops,
                 ussr_space, us_space, ussr_cardsspaced, us_cardsspaced, chinacard_ID, chinacard_player, chinacard_faceup,
                 reveal_card_list_player; } WorldData;                                                             /* 64 */
typedef struct { int32_t index, is_battleground, stability_value, ussr_influence, us_influence; } CountryData;
typedef struct { int32_t ability_count, ability_instance_id_list[4]; } CardInPlayData;

typedef struct {
    char bellevoHeader[8]; int32_t saveFileVersionNumber, gameID, gameState, scenario, useOptionalCards,
    chooseSidesMethod, additionalInfluence, roundNumber, decisionPlayerFlags, currentTurnPlayerIndex,
    packedPlayerCount, updateTime, worldDataVersion, savedDataSize, player1ID, player2ID, player1Side,
    player2Side, player1State, player2State, player1Rating, player2Rating; uint32_t player1Timer, player2Timer;
    uint16_t player1Avatar0, player1Avatar1, player2Avatar0, player2Avatar1; char player1Name[32], player2Name[32];
    char bellevoFooter[8];
} ShortSaveStruct;                                                                                                 /* 184 */

typedef void (*GameOptionsListenerFn)(int32_t playerID, const char* pOptionPrompt, int32_t numOptions, const GameOption* pOptions);
typedef void (*SaveWorldDataFn)(const void* pSaveData, int32_t size, const ShortSaveStruct* pShortSave);
typedef void (*DebugFn)(const char* str);

/* ---- static tables (tables.c) ---- */
typedef struct { const char* name; int region; int stability; int battleground; int adj[7]; } CountryDef;
typedef struct { const char* name; int type; int faction; int ops; } CardDef;
enum { REG_NONE = 0, REG_WESTERN_EUROPE, REG_EUROPE, REG_EASTERN_EUROPE, REG_MIDDLE_EAST, REG_ASIA, REG_SOUTHEAST_ASIA,
       REG_AFRICA, REG_CENTRAL_AMERICA, REG_SOUTH_AMERICA };
enum { CT_NONE = 0, CT_SCORING, CT_EVENT, CT_STATECRAFT, CT_CRISIS };
enum { CF_NONE = 0, CF_USSR, CF_USA, CF_NEUTRAL };
extern const CountryDef g_Countries[NUMCOUNTRIES];
extern const CardDef g_Cards[NUMCARDS];

/* ---- engine functions a network part may call (game.c) ---- */
/* Start an engine game between two users. online = 1 marks it online (no save callback), gameID is
   what GetCurrentGameID answers. players[0]/[1] as in StartGame (playerType PT_AI = the bot plays it). */
void Engine_StartGame(const GameParameters* params, const AppPlayerData* players, uint32_t seed, int online, uint32_t gameID);
/* Serialise the current game into buf (NULL = just size); returns the size. */
int  Engine_SaveBlob(void* buf, int maxSize);
/* Restore a blob made by Engine_SaveBlob as the current game; returns 1 on success. Sets online/gameID. */
int  Engine_LoadBlob(const void* blob, int size, int online, uint32_t gameID);
/* Fill a ShortSaveStruct summary of the current game. */
void Engine_ShortSave(ShortSaveStruct* s);
/* Let AI seats move until a human must decide or the game is over (called inside UpdateGame anyway). */
void Engine_RunAI(void);
/* 1 when there is a game; winner player id (0 none) and win type once over. */
int  Engine_HasGame(void);
int  Engine_IsGameOver(int* winnerID, int* winType);
/* Player id who must decide now (0 when none). */
int  Engine_DecisionPlayer(void);
/* Mark a player as forfeited (game over, the other one wins). */
void Engine_Forfeit(int playerID);
/* Drop the current game (same as ExitCurrentGame). */
void Engine_Exit(void);
/* Make the seat of playerID the local one (whose options are sent, GetLocalPlayerIndex). */
void Engine_SetLocalPlayer(int playerID);
/* Called after each committed step of an online game (so the server part can store the blob); NULL = none. */
void Engine_SetCommitHook(void (*fn)(void));

#endif
