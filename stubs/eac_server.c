/*
 * Stand-in for the native anti-cheat module eac_server, which can't be had here. It is not the
 * real module and talks to no backend: it keeps what the library hands it, answers from that, and
 * writes what it does through the log callback that the game server set.
 *
 * - Each Create* returns a handle only for the interface version that the library passes.
 * - Initialize fails for a missing or empty server name.
 * - A registered client gets one queued update: authenticated locally, or banned when its player
 *   GUID was banned beforehand through Stub_BanPlayer, which only tests call.
 * - Scout reports and Cerberus events are written, with every value they carry, to the log.
 * - A client challenge is CHALLENGE_SIZE (32) fresh random bytes, as the library passes its buffers
 *   with no length; a client's response passes only when it echoes the challenge byte for byte.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/random.h>

#define TEXT_SIZE 256
#define TOKEN_SIZE 1024
#define CHALLENGE_SIZE 32

/* The numbers of the library's LogLevel and ClientStatus. */
enum { LOG_ERROR, LOG_WARNING, LOG_DEBUG };
enum { CLIENT_AUTHENTICATED_LOCAL, CLIENT_AUTHENTICATED_REMOTE, CLIENT_BANNED };

typedef void (*log_callback)(int level, const char *message);

/* Layout as NativeModule.EAC_CLIENTUPDATE. */
typedef struct {
    uint32_t SizeOfToken;
    uint8_t Token[TOKEN_SIZE];
    char PlayerGUID[TEXT_SIZE];
    char OwnerGUID[TEXT_SIZE];
    int32_t Status;
    char Message[TEXT_SIZE];
    int64_t TimeBanExpires;
} EAC_CLIENTUPDATE;

typedef struct client {
    uint32_t size_of_token;
    uint8_t token[TOKEN_SIZE];
    char player_guid[TEXT_SIZE], owner_guid[TEXT_SIZE], name[TEXT_SIZE];
    struct client *next;
} client;

typedef struct update {
    EAC_CLIENTUPDATE message;
    struct update *next;
} update;

typedef struct ban {
    char player_guid[TEXT_SIZE];
    int64_t expires;
    struct ban *next;
} ban;

typedef struct {
    char eac_server[TEXT_SIZE];
} cerberus;

typedef struct {
    char name[TEXT_SIZE], eac_server[TEXT_SIZE];
    uint32_t game_id;
    client *clients;
    update *first, *last;
    cerberus cerberus;
} game_server;

typedef struct {
    int initialized;
} service;

static log_callback log_writer;
static int log_level;
static ban *bans;

static void say(const char *format, ...)
{
    char text[1024];
    va_list args;

    if (log_writer == NULL || LOG_DEBUG > log_level)
        return;
    va_start(args, format);
    vsnprintf(text, sizeof text, format, args);
    va_end(args);
    log_writer(LOG_DEBUG, text);
}

static const char *text(const char *value)
{
    return value != NULL ? value : "";
}

static void copy_text(char *to, const char *from)
{
    snprintf(to, TEXT_SIZE, "%s", text(from));
}

static void *create(const char *version, const char *expected, size_t size)
{
    return version != NULL && strcmp(version, expected) == 0 ? calloc(1, size) : NULL;
}

/* A Scout or ClientAuth handle does its work only once it is initialized. */
static int ready(const service *handle)
{
    return handle != NULL && handle->initialized;
}

static const ban *find_ban(const char *player_guid)
{
    const ban *b;

    for (b = bans; b != NULL; b = b->next)
        if (strcmp(b->player_guid, player_guid) == 0)
            return b;
    return NULL;
}

/* Test only: bans a player GUID from its next registration on; expires in epoch ms, 0 for never. */
void Stub_BanPlayer(const char *player_guid, int64_t expires)
{
    ban *b = calloc(1, sizeof *b);

    copy_text(b->player_guid, player_guid);
    b->expires = expires;
    b->next = bans;
    bans = b;
}

void *CreateGameServer(const char *version)
{
    return create(version, "GameServerInterfaceV005", sizeof(game_server));
}

int GameServerLegacy_Initialize(game_server *server, uint32_t register_timeout, const char *server_name)
{
    if (server == NULL || text(server_name)[0] == '\0')
        return 0;
    copy_text(server->name, server_name);
    say("Initialize: server '%s', register timeout %u", server->name, register_timeout);
    return 1;
}

int GameServerLegacy_InitializeWithGameID(game_server *server, uint32_t game_id, uint32_t register_timeout,
    const char *server_name)
{
    if (server == NULL)
        return 0;
    server->game_id = game_id;
    return GameServerLegacy_Initialize(server, register_timeout, server_name);
}

void GameServerLegacy_SetLogCallback(game_server *server, log_callback callback, int level)
{
    if (server == NULL)
        return;
    log_writer = callback;
    log_level = level;
    say("SetLogCallback: level %d", level);
}

void GameServerLegacy_Destroy(game_server *server)
{
    if (server == NULL)
        return;
    while (server->clients != NULL) {
        client *next = server->clients->next;
        free(server->clients);
        server->clients = next;
    }
    while (server->first != NULL) {
        update *next = server->first->next;
        free(server->first);
        server->first = next;
    }
    say("Destroy: server '%s'", server->name);
    log_writer = NULL;
    free(server);
}

void GameServerLegacy_RegisterClient(game_server *server, const uint8_t *token, uint32_t size_of_token,
    const char *player_guid, const char *owner_guid, const char *player_name, uint32_t flags)
{
    client *c;
    update *u;
    const ban *b;

    if (server == NULL || token == NULL)
        return;
    c = calloc(1, sizeof *c);
    c->size_of_token = size_of_token < TOKEN_SIZE ? size_of_token : TOKEN_SIZE;
    memcpy(c->token, token, c->size_of_token);
    copy_text(c->player_guid, player_guid);
    copy_text(c->owner_guid, owner_guid);
    copy_text(c->name, player_name);
    c->next = server->clients;
    server->clients = c;

    u = calloc(1, sizeof *u);
    u->message.SizeOfToken = c->size_of_token;
    memcpy(u->message.Token, c->token, c->size_of_token);
    copy_text(u->message.PlayerGUID, c->player_guid);
    copy_text(u->message.OwnerGUID, c->owner_guid);
    b = find_ban(c->player_guid);
    u->message.Status = b != NULL ? CLIENT_BANNED : CLIENT_AUTHENTICATED_LOCAL;
    if (b != NULL) {
        copy_text(u->message.Message, "Banned from this server");
        u->message.TimeBanExpires = b->expires;
    }
    if (server->last != NULL)
        server->last->next = u;
    else
        server->first = u;
    server->last = u;
    say("RegisterClient: player '%s', owner '%s', name '%s', flags %u, status %d", c->player_guid,
        c->owner_guid, c->name, flags, u->message.Status);
}

void GameServerLegacy_UnregisterClient(game_server *server, const uint8_t *token, uint32_t size_of_token)
{
    client **link;

    if (server == NULL || token == NULL)
        return;
    for (link = &server->clients; *link != NULL; link = &(*link)->next) {
        client *c = *link;
        if (c->size_of_token == size_of_token && memcmp(c->token, token, size_of_token) == 0) {
            say("UnregisterClient: player '%s'", c->player_guid);
            *link = c->next;
            free(c);
            return;
        }
    }
    say("UnregisterClient: no client with that token");
}

int GameServerLegacy_GetNextClientUpdate(game_server *server, EAC_CLIENTUPDATE *message)
{
    update *u;

    if (server == NULL || server->first == NULL)
        return 0;
    u = server->first;
    *message = u->message;
    server->first = u->next;
    if (server->first == NULL)
        server->last = NULL;
    free(u);
    return 1;
}

void *GameServerLegacy_Cerberus(game_server *server)
{
    return server != NULL ? &server->cerberus : NULL;
}

void GameServerLegacy_SetEACServer(game_server *server, const char *eac_server_name)
{
    if (server == NULL)
        return;
    copy_text(server->eac_server, eac_server_name);
    say("SetEACServer: '%s'", server->eac_server);
}

uint32_t GameServerLegacy_GetGameID(game_server *server)
{
    return server != NULL ? server->game_id : 0;
}

void *CreateScout(const char *version)
{
    return create(version, "ScoutInterfaceV002", sizeof(service));
}

void Scout_Initialize(service *scout)
{
    if (scout != NULL)
        scout->initialized = 1;
}

void Scout_Destroy(service *scout)
{
    free(scout);
}

void *CreateClientAuth(const char *version)
{
    return create(version, "ClientAuthInterfaceV001", sizeof(service));
}

void ClientAuth_Initialize(service *client_auth)
{
    if (client_auth != NULL)
        client_auth->initialized = 1;
}

void ClientAuth_Destroy(service *client_auth)
{
    free(client_auth);
}

void Scout_SendPlayerReport(service *scout, const char *reported_player_guid, const char *reporting_player_guid,
    uint32_t category, const char *description)
{
    if (ready(scout))
        say("SendPlayerReport: reported '%s', reporting '%s', category %u, description '%s'",
            text(reported_player_guid), text(reporting_player_guid), category, text(description));
}

void Scout_SendKickReport(service *scout, const char *player_guid, const char *description, uint32_t category)
{
    if (ready(scout))
        say("SendKickReport: player '%s', description '%s', category %u", text(player_guid), text(description),
            category);
}

void Scout_SendInvalidPlayerStateReport(service *scout, const char *player_guid, uint32_t category,
    const char *report)
{
    if (ready(scout))
        say("SendInvalidPlayerStateReport: player '%s', category %u, report '%s'", text(player_guid), category,
            text(report));
}

void ClientAuth_ServerGenerateChallenge(service *client_auth, uint8_t *challenge)
{
    if (!ready(client_auth) || challenge == NULL)
        return;
    if (getrandom(challenge, CHALLENGE_SIZE, 0) != CHALLENGE_SIZE)
        say("GenerateChallenge: no random bytes to be had");
}

int ClientAuth_ServerVerifyChallenge(service *client_auth, const uint8_t *server_challenge,
    const uint8_t *client_response)
{
    int echoed = ready(client_auth) && server_challenge != NULL && client_response != NULL
        && memcmp(server_challenge, client_response, CHALLENGE_SIZE) == 0;

    say("VerifyChallenge: %s", echoed ? "the response echoes the challenge" : "refused");
    return echoed;
}

void CerberusLegacy_LogGameRoundStart(cerberus *tracker, const char *map_name)
{
    if (tracker != NULL)
        say("LogGameRoundStart: map '%s'", text(map_name));
}

void CerberusLegacy_LogPlayerDespawn(cerberus *tracker, const char *player_guid)
{
    if (tracker != NULL)
        say("LogPlayerDespawn: player '%s'", text(player_guid));
}

void CerberusLegacy_LogPlayerTick(cerberus *tracker, const char *player_guid, float x, float y, float z,
    float view_x, float view_y, float view_z, uint32_t flags)
{
    if (tracker != NULL)
        say("LogPlayerTick: player '%s', position (%g, %g, %g), view angles (%g, %g, %g), flags %u",
            text(player_guid), x, y, z, view_x, view_y, view_z, flags);
}

void CerberusLegacy_LogPlayerUseWeapon(cerberus *tracker, const char *player_guid, float x, float y, float z,
    float view_x, float view_y, float view_z, uint32_t weapon_id)
{
    if (tracker != NULL)
        say("LogPlayerUseWeapon: player '%s', position (%g, %g, %g), view angles (%g, %g, %g), weapon %u",
            text(player_guid), x, y, z, view_x, view_y, view_z, weapon_id);
}

void CerberusLegacy_LogPlayerTakeDamage(cerberus *tracker, const char *victim_guid,
    float victim_x, float victim_y, float victim_z, float victim_view_x, float victim_view_y, float victim_view_z,
    const char *attacker_guid, float attacker_x, float attacker_y, float attacker_z,
    float attacker_view_x, float attacker_view_y, float attacker_view_z,
    uint32_t weapon_id, uint32_t hit_bone_id, uint32_t flags)
{
    if (tracker != NULL)
        say("LogPlayerTakeDamage: victim '%s', position (%g, %g, %g), view angles (%g, %g, %g); "
            "attacker '%s', position (%g, %g, %g), view angles (%g, %g, %g); weapon %u, bone %u, flags %u",
            text(victim_guid), victim_x, victim_y, victim_z, victim_view_x, victim_view_y, victim_view_z,
            text(attacker_guid), attacker_x, attacker_y, attacker_z, attacker_view_x, attacker_view_y,
            attacker_view_z, weapon_id, hit_bone_id, flags);
}

void CerberusLegacy_SetEACServer(cerberus *tracker, const char *eac_server_name)
{
    if (tracker == NULL)
        return;
    copy_text(tracker->eac_server, eac_server_name);
    say("Cerberus SetEACServer: '%s'", tracker->eac_server);
}
